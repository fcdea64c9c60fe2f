namespace Ixberex
{
    /// <summary>
    /// Stand-in for the music player: plays nothing.
    /// </summary>
    public class MusicMgr : TSingleton<MusicMgr>
    {
        public void PlayBgMusic(string name)
        {
        }
    }
}
