namespace SydaTia.Game
{
    /// <summary>
    /// Tile colours; Red..Purple follow the order of ClassicModeMgr.itemPrefabList.
    /// </summary>
    public enum GridItemType
    {
        None = 0,
        Red = 1,
        Blue = 2,
        Yellow = 3,
        Green = 4,
        Purple = 5,
    }
}
