/*
 * Pause menu for both play modes, with the mode set in the inspector. Restart calls the matching
 * mode manager's restart and hides the panel; resume only hides it. Home hides the panel and tells
 * the world manager to enter home. The two sound buttons form a toggle pair: each sets both the
 * sound and music flags at once, then shows the button that matches the new sound state.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class PausePanel : AdMixViewPanel
    {
        /// <summary>
        /// Serialized, so each panel instance is fixed to one mode; any value but ClassicMode or
        /// CubeMode makes restart only hide the panel.
        /// </summary>
        [SerializeField]
        GamePlayMode m_GamePlayMode;

        #region UI
        [SerializeField]
        private Button m_RestartBtn;
        [SerializeField]
        private Button m_ResumeBtn;

        [SerializeField]
        private Button m_HomeBtn;

        [SerializeField]
        private Button m_SoundOnBtn;

        [SerializeField]
        private Button m_SoundOffBtn;

        #endregion
        protected override void OnUIInit()
        {
            base.OnUIInit();

            // Exactly one of the pair is active, chosen from the sound flag alone; the music flag
            // is never read here.
            m_SoundOnBtn.gameObject.SetActive(TMonoSingleton<AudioMgr>.S.isSoundEnable);
            m_SoundOffBtn.gameObject.SetActive(!TMonoSingleton<AudioMgr>.S.isSoundEnable);

            m_RestartBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                if (m_GamePlayMode == GamePlayMode.ClassicMode)
                {
                    TMonoSingleton<ClassicModeMgr>.S.Restart();

                }
                else if (m_GamePlayMode == GamePlayMode.CubeMode)
                {
                    TMonoSingleton<CubeGameProgressMgr>.S.ReStartPlay();
                }
                HideSelfWithAnim();
            });

            m_SoundOnBtn.onClick.AddListener(() =>
            {
                // The click sound is requested before sound is turned off.
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                TMonoSingleton<AudioMgr>.S.isSoundEnable = false;
                TMonoSingleton<AudioMgr>.S.isMusicEnable = false;

                m_SoundOnBtn.gameObject.SetActive(TMonoSingleton<AudioMgr>.S.isSoundEnable);
                m_SoundOffBtn.gameObject.SetActive(!TMonoSingleton<AudioMgr>.S.isSoundEnable);
            });

            m_SoundOffBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                TMonoSingleton<AudioMgr>.S.isSoundEnable = true;
                TMonoSingleton<AudioMgr>.S.isMusicEnable = true;

                m_SoundOnBtn.gameObject.SetActive(TMonoSingleton<AudioMgr>.S.isSoundEnable);
                m_SoundOffBtn.gameObject.SetActive(!TMonoSingleton<AudioMgr>.S.isSoundEnable);
            });

            m_ResumeBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                HideSelfWithAnim();
            });

            m_HomeBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                // The panel starts hiding before the world manager is told to enter home.
                HideSelfWithAnim();
                TSingleton<GameWorldMgr>.S.OnEnterHome();
            });

        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
        }

        protected override void OnClose()
        {
            base.OnClose();
        }
    }
}
