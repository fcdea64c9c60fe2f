/*
 * Abstract base for a grid of GridItem cells, sized width by height and holding a match checker.
 * The constructor stores these before calling the virtual Init, so an override runs before the
 * subclass constructor body, with only the base fields set. m_GridItemArray is indexed [x, y],
 * width first.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public abstract class GridBase 
    {
        public enum State
        {
            IDLE,
            INIT,
            CLEARING,
            DROPPING,
            DEAD
        }
        /*网格数组*/
        protected GridItem[,] m_GridItemArray;
        
        /*网格数组*/
        public GridItem[,] GridItemArray
        {
            get => m_GridItemArray;
            set => m_GridItemArray = value;
        }
        
        /*长和宽*/
        protected int m_GridWidth;
        protected int m_GridHeight;

        /*网格的状态*/
        protected State m_State = State.INIT;

        /*消除检查类*/
		protected IMatchChecker m_MatchChecker;

		public GridBase(int width, int height, IMatchChecker matchChecker)
		{
			m_GridWidth = width;
			m_GridHeight = height;
			m_MatchChecker = matchChecker;
			Init();
		}
		
		protected virtual void Init()
		{
			InitGridItemArray();
		}

		/// <summary>
		/// 初始化数组方块
		/// </summary>
		protected virtual void InitGridItemArray()
		{
			m_GridItemArray = new GridItem[m_GridWidth, m_GridHeight];
		}
    }
}
