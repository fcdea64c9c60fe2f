namespace SydaTia.Game
{
    /// <summary>
    /// Called by TimeUpdateMgr once a second.
    /// </summary>
    public interface ITimeObserver
    {
        void OnTimeUpdate();
    }
}
