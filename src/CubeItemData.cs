using System.Collections.Generic;

namespace SydaTia.Game
{
    /// <summary>
    /// Cell layout of one piece: Row by Col cells, row-major, 1 = filled.
    /// </summary>
    public class CubeItemData
    {
        public CubeType CubeType { get; set; }
        public int Row { get; set; }
        public int Col { get; set; }
        public List<int> Datas { get; set; } = new List<int>();

        public bool IsFilled(int row, int col)
        {
            return Datas[row * Col + col] == 1;
        }
    }
}
