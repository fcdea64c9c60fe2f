namespace SydaTia.Game
{
    /// <summary>
    /// A play mode's manager, registered with GameWorldMgr.SetPlayMode.
    /// </summary>
    public interface IPlayModeMgr
    {
    }
}
