/*
 * Component that records a cell's type and grid coordinate, with both coordinates at -1 until set.
 * The constructors only fill these fields, and SetPosition places the object relative to its
 * parent through localPosition.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GridItem : MonoBehaviour
    {
        /// <summary>
        /// 方块类型
        /// </summary>
        public GridItemType itemType = GridItemType.None;

        /// <summary>
        /// gird中的位置（x）
        /// </summary>
        public int posX = -1;

        /// <summary>
        /// gird中的位置（y）
        /// </summary>
        public int posY = -1;

        public GridItem(int x, int y, GridItemType itemType)
        {
           this.posX = x;
           this.posY = y;
           this.itemType = itemType;
        }

        public GridItem(int x, int y, GameObject go, GridItemType itemType)
        {
            this.posX = x;
            this.posY = y;
            this.itemType = itemType;
        }

        public void SetPosition(Vector3 pos)
        {
            transform.localPosition = pos;
        }
    }
}
