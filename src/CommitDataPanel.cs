using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Opens when classic mode starts on a game already under way: continue it or start over.
    /// </summary>
    public class CommitDataPanel : AbstractAnimPanel
    {
        #region UI
        [SerializeField]
        private Button m_ContinueBtn;

        [SerializeField]
        private Button m_RestartBtn;
        #endregion

        protected override void OnUIInit()
        {
            base.OnUIInit();

            // Both spawn a new board; continue keeps the level and score, restart clears them.
            m_ContinueBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                HideSelfWithAnim();
                TMonoSingleton<ClassicModeMgr>.S.Resume();
            });

            m_RestartBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                HideSelfWithAnim();
                TMonoSingleton<ClassicModeMgr>.S.Restart();
            });
        }
    }
}
