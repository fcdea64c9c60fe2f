/*
 * Offers a revive after a cube-mode loss. On open it shows the current score from the progress
 * manager and starts a once-per-second countdown coroutine, which the hide-complete hook stops.
 * The revive button logs an event, plays a rewarded ad and hides the panel. The skip button hides
 * the panel, plays an interstitial ad and opens the game-over panel.
 */
using Ixberex;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CubeModeRevivePanel : AdMixViewPanel
    {
        #region UI
        [SerializeField]
        private Text m_ScoreText;

        [SerializeField]
        private Text m_ScoreValueText;

        [SerializeField]
        private Text m_CountDownText;

        [SerializeField]
        private Text m_ReviveText;

        [SerializeField]
        private Button m_ReviveBtn;

        [SerializeField]
        private Button m_SkipBtn;
        #endregion

        /// <summary>
        /// Handle set in OnPanelOpen and passed to StopCoroutine when the hide finishes, so the
        /// countdown stops writing to the text once the panel is gone.
        /// </summary>
        private Coroutine m_CountDownCoroutine;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_ReviveBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Reborn", "PutMatch");

                // Revive runs only in the ad's completion callback; a failed ad opens the game-over
                // panel. The panel hides right away without waiting for the ad result.
                TSingleton<AdHelper>.S.ShowRewardAD(() =>
                {
                    TMonoSingleton<CubeGameProgressMgr>.S.Revive();
                }, "Reward", () =>
                {
                    TMonoSingleton<UIMgr>.S.OpenPanel(UIID.GameOverPanel);
                }, "Reward0");

                HideSelfWithAnim();
            });

            m_SkipBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");

                // The hide starts before the interstitial and the game-over panel are requested,
                // so both come up while this panel animates out.
                HideSelfWithAnim();

                TSingleton<AdHelper>.S.ShowInterAD("InterFace", "Inter0");
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.GameOverPanel);
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            m_ScoreValueText.text = TMonoSingleton<CubeGameProgressMgr>.S.Score.ToString();

            m_CountDownCoroutine = StartCoroutine(CountDown());
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            StopCoroutine(m_CountDownCoroutine);
        }

        /// <summary>
        /// Shows 9, 8, … 0, one value per second, then ends: ten values over about ten seconds.
        /// Nothing in this coroutine acts when it reaches 0.
        /// </summary>
        IEnumerator CountDown()
        {
            int countDown = 9;
            while(countDown >= 0)
            {
                m_CountDownText.text = countDown.ToString();
                yield return new WaitForSeconds(1f);
                countDown--;
            }
        }
    }
}
