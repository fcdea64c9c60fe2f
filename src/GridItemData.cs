namespace SydaTia.Game
{
    /// <summary>
    /// One filled cell of the cube board, saved in CubeModeData.lastPlayItems.
    /// </summary>
    public class GridItemData
    {
        public int colIndex;
        public int rowIndex;
        // GridItemType as int
        public int type;
    }
}
