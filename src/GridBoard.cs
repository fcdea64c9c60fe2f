using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Scene-wide board layout values: the start position, the cell size and the gap between cells.
    /// </summary>
    public class GridBoard : TMonoSingleton<GridBoard>
    {
        /// <summary>
        /// grid节点
        /// </summary>
        public Transform gridRoot;
        
        /// <summary>
        /// 格子起始位置
        /// </summary>
        public Vector3 starPos;

        /// <summary>
        /// 格子间隔
        /// </summary>
        public float interval;

        /// <summary>
        /// 格子宽度
        /// </summary>
        public float itemSize;
    }
}
