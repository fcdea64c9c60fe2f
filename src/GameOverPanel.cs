/*
 * Shows the final and best cube-mode scores on open and offers two exits: restart resets the
 * manager's board, score and pieces in place, while home hides the panel and has GameWorldMgr end
 * the mode and open the main panel.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// End of a cube-mode game: the score and the best score, restart and home.
    /// </summary>
    public class GameOverPanel : AbstractAnimPanel
    {
        #region UI
        [SerializeField]
        private Text m_ScoreText;

        [SerializeField]
        private Text m_BestText;

        [SerializeField]
        private Button m_RestartBtn;

        [SerializeField]
        private Button m_HomeBtn;
        #endregion

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_RestartBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                // ReStartPlay runs before the hide, so the cleared board and zero score are
                // already sent through OnAddCubeModeScore.
                TMonoSingleton<CubeGameProgressMgr>.S.ReStartPlay();
                HideSelfWithAnim();
            });

            m_HomeBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                HideSelfWithAnim();
                TSingleton<GameWorldMgr>.S.OnEnterHome();
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // Read from the manager, because game over zeroes the saved last score.
            m_ScoreText.text = TMonoSingleton<CubeGameProgressMgr>.S.Score.ToString();
            m_BestText.text = TSingleton<GameDataMgr>.S.GetCubeModeData().historyScore.ToString();
        }
    }
}
