/*
 * Holds a piece's shape as a flat list of ints plus its row and column counts; CubeGameProgressMgr
 * and CubeItem walk it with IsFilled to fit, place and draw the piece.
 */
using System.Collections.Generic;

namespace SydaTia.Game
{
    /// <summary>
    /// Cell layout of one piece: Row by Col cells, row-major, 1 = filled.
    /// </summary>
    public class CubeItemData
    {
        private CubeType m_CubeType;
        private int m_Row;
        private int m_Col;
        private List<int> m_Datas = new List<int>();

        public CubeType CubeType
        {
            get { return m_CubeType; }
            set { m_CubeType = value; }
        }

        public int Row
        {
            get { return m_Row; }
            set { m_Row = value; }
        }

        public int Col
        {
            get { return m_Col; }
            set { m_Col = value; }
        }

        public List<int> Datas
        {
            get { return m_Datas; }
            set { m_Datas = value; }
        }

        public bool IsFilled(int row, int col)
        {
            // The index is row * Col + col, so with Col 3 the cell (1, 2) reads Datas[5]; any
            // value other than 1 counts as empty.
            return Datas[row * Col + col] == 1;
        }
    }
}
