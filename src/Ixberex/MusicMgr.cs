namespace Ixberex
{
    /// <summary>
    /// Stand-in for the music player: plays nothing, keeps the background track asked for.
    /// </summary>
    public class MusicMgr : TSingleton<MusicMgr>
    {
        public string bgMusic;

        public void PlayBgMusic(string name)
        {
            bgMusic = name;
        }
    }
}
