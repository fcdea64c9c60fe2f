using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// One of the three pieces on offer: its layout, its colour and the view that shows it.
    /// While dragged it tracks the board cell under its top-left cell.
    /// </summary>
    public class CubeItem
    {
        private int m_Index;
        private CubeItemView m_View;
        private CubeItemData m_Data;
        private GridItemType m_Color;
        private bool m_Placed;
        private int m_TargetRow = -1;
        private int m_TargetCol = -1;

        public CubeItem(int index, CubeItemView view)
        {
            m_Index = index;
            m_View = view;
            view.SetItem(this);
        }

        public int Index { get { return m_Index; } }
        public CubeItemView View { get { return m_View; } }
        public CubeItemData Data { get { return m_Data; } }
        public GridItemType Color { get { return m_Color; } }
        public bool Placed { get { return m_Placed; } }

        /// <summary>
        /// Whether this piece fits anywhere on the board.
        /// </summary>
        public bool CanPut
        {
            get { return !m_Placed && TMonoSingleton<CubeGameProgressMgr>.S.FitsAnywhere(m_Data); }
        }

        /// <summary>
        /// Whether the last drag point lets the piece drop where it is.
        /// </summary>
        public bool CanPlace
        {
            get { return m_TargetRow >= 0 && TMonoSingleton<CubeGameProgressMgr>.S.Fits(m_Data, m_TargetRow, m_TargetCol); }
        }
        public int TargetRow { get { return m_TargetRow; } }
        public int TargetCol { get { return m_TargetCol; } }

        public void Set(CubeItemData data, GridItemType color)
        {
            m_Data = data;
            m_Color = color;
            m_Placed = false;
            m_TargetRow = m_TargetCol = -1;
            View.gameObject.SetActive(true);
            View.HideAll();
            for (int r = 0; r < data.Row; r++)
            {
                for (int c = 0; c < data.Col; c++)
                {
                    if (data.IsFilled(r, c))
                    {
                        View.GridItems[r, c].SetSprite(color);
                        View.GridItems[r, c].Show();
                    }
                }
            }
            View.DoOnPointerUp();
        }

        public void OnPlaced()
        {
            m_Placed = true;
            View.DoOnPointerUp();
            View.HideAll();
            View.gameObject.SetActive(false);
        }

        public void OnDragging(Vector3 touch)
        {
            // The view has moved with the finger already; its cell [0,0] names the board cell.
            if (!TMonoSingleton<CubeGameProgressMgr>.S.WorldToCell(View.GridItems[0, 0].transform.position, out m_TargetRow, out m_TargetCol))
                m_TargetRow = m_TargetCol = -1;
        }
    }
}
