using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Stand-in for the audio device: plays nothing. The sound and music switches are kept in
    /// PlayerPrefs; lastSound is the last sound asked for while sound is on.
    /// </summary>
    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        public string lastSound;

        public bool isSoundEnable
        {
            get { return PlayerPrefs.GetInt("sound_enable", 1) == 1; }
            set { PlayerPrefs.SetInt("sound_enable", value ? 1 : 0); }
        }

        public bool isMusicEnable
        {
            get { return PlayerPrefs.GetInt("music_enable", 1) == 1; }
            set { PlayerPrefs.SetInt("music_enable", value ? 1 : 0); }
        }

        public void PlaySound(string name, bool loop = false)
        {
            if (isSoundEnable)
            {
                lastSound = name;
            }
        }

        public void PlaySoundShoot(string name)
        {
            PlaySound(name);
        }
    }
}
