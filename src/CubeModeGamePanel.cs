/*
 * Shows cube-mode progress and handles two buttons. Refresh fills the texts on open and again on
 * each of five events that the manager and the tool counts send; only the target score is read
 * every frame. The change button either calls CubeGameProgressMgr.ChangePieces or opens the tool
 * panel, and pause opens the settings panel. Handlers are registered in OnUIInit and removed in
 * OnClose, so the two lists must stay matched.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// The cube mode's screen: score, best, level and target, the tool counts (the hammer is the
    /// HammerTool on it), the change button and the pause button.
    /// </summary>
    public class CubeModeGamePanel : AbstractPanel
    {
        #region UI
        [SerializeField]
        private Text m_ScoreText;

        [SerializeField]
        private Text m_BestText;

        [SerializeField]
        private Text m_LevelText;

        [SerializeField]
        private Text m_TargetText;

        [SerializeField]
        private Text m_HammerCountText;

        [SerializeField]
        private Text m_ChangeCountText;

        [SerializeField]
        private Text m_TipsText;

        [SerializeField]
        private Button m_ChangeBtn;

        [SerializeField]
        private Button m_PauseBtn;
        #endregion

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_ChangeBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                var mgr = TMonoSingleton<CubeGameProgressMgr>.S;
                // While GameOver or GameFinish holds, the click does nothing, so no count is spent
                // and no pieces change; LevelUp sets GameFinish, and ReStartPlay clears it a
                // second later.
                if (mgr.GameOver || mgr.GameFinish)
                    return;
                // With none left, the tool panel offers three for an ad.
                if (TSingleton<GameDataMgr>.S.GetCubeModeData().changeCount <= 0)
                    TMonoSingleton<UIMgr>.S.OpenPanel(UIID.CubeModeToolPanel, 1);
                else
                    mgr.ChangePieces();
            });

            m_PauseBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.CubeModeSetting);
            });

            // Registered once for the panel's life and removed in OnClose.
            TSingleton<EventSystem>.S.Register(EventID.OnAddCubeModeScore, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnAddLevel, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnHammerToolCountChange, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnChangeToolCountChange, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnShowToolTips, HandleEvent);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // Events fire only on changes, so opening fills every text from the saved data and the
            // manager's current score.
            Refresh();
        }

        protected override void OnClose()
        {
            base.OnClose();
            TSingleton<EventSystem>.S.UnRegister(EventID.OnAddCubeModeScore, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnAddLevel, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnHammerToolCountChange, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnChangeToolCountChange, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnShowToolTips, HandleEvent);
        }

        private void HandleEvent(int key, params object[] args)
        {
            // The key and arguments are ignored, and any of the five events redraws all texts.
            Refresh();
        }

        private void Update()
        {
            // The level's score may come from remote config after the panel opened.
            m_TargetText.text = TMonoSingleton<CubeGameProgressMgr>.S.TargetScore.ToString();
        }

        private void Refresh()
        {
            var data = TSingleton<GameDataMgr>.S.GetCubeModeData();
            var mgr = TMonoSingleton<CubeGameProgressMgr>.S;
            m_ScoreText.text = mgr.Score.ToString();
            m_BestText.text = data.historyScore.ToString();
            m_LevelText.text = data.level.ToString();
            m_HammerCountText.text = data.hammerCount.ToString();
            m_ChangeCountText.text = data.changeCount.ToString();
            // NoMoveLeft is false outside play, so the tip stays empty there; it is also blank
            // when a piece still fits or both counts are zero, and in the zero case
            // RefreshGameState opens the tool or revive panel instead.
            bool toolsLeft = data.hammerCount > 0 || data.changeCount > 0;
            m_TipsText.text = toolsLeft && mgr.NoMoveLeft ? "放不下了,用锤子或换一换吧" : "";
        }
    }
}
