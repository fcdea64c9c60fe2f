/*
 * Shows a won cash amount behind a close button that unlocks after a countdown. Opening marks the
 * first bonus as taken, clears the classic-mode server-commit flag and adds the amount to the
 * daily total. It then shows either a double-by-ad button or a claim button, depending on the
 * fourth argument. A repeating timer counts down m_CloseDuration seconds; OnCloseTick re-enables
 * the close button and cancels the timer, and OnClose cancels it if the panel closes first.
 * Closing after a finished classic level starts the next level. A successful double ad submits the
 * stored mission and record ids with a multiplier of 2.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GetBonusPanel : AdMixViewPanel
    {
        #region UI
        [SerializeField]
        private Text m_TxtTitle;
        [SerializeField]
        private Text m_TxtBonusValue;
        [SerializeField]
        private Button m_BtnClose;
        [SerializeField]
        private Text m_TxtBtnClose;
        [SerializeField]
        private Text m_TxtBtnClaim;
        [SerializeField]
        private Text m_TxtWatchAD;
        [SerializeField]
        private Button m_AdDoubleBtn;
        [SerializeField]
        private Button m_ClaimBtn;
        #endregion

        /// <summary>
        /// Timer id from Post2Really, or -1 when no countdown is running.
        /// </summary>
        private int m_CloseTimer = -1;
        private int m_CloseDuration = 3;
        /// <summary>
        /// Amount from the first argument in hundredths, turned into whole units; never below 0.01
        /// after OnPanelOpen.
        /// </summary>
        private float m_Bonus;
        private string m_MissionId;
        private string m_RecordId;
        private string m_DoubleId;
        /// <summary>
        /// Not reset on open, so if fewer than four arguments are passed the previous open's choice
        /// decides which button shows.
        /// </summary>
        private bool m_ShowDouble;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_BtnClose.onClick.AddListener(OnClickCloseBtn);
            m_AdDoubleBtn.onClick.AddListener(() =>
            {
                // The panel hides first, and in classic mode the next level may start, before the
                // ad runs; doubling is submitted only from OnDoubleAdFinish on success.
                OnClickCloseBtn();
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("GameRedpackDouble",null);
                TSingleton<AdHelper>.S.ShowRewardAD(OnDoubleAdFinish, "Reward", null, "Reward0");
            });
            m_ClaimBtn.onClick.AddListener(() =>
            {
                OnClickCloseBtn();
                TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.MyInfoPanel);
               
            });
           
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

            //Set has get first bonus
            TSingleton<GameDataMgr>.S.GetPlayerInfoData().SetFirstBonus(false);
            if (TSingleton<GameWorldMgr>.S.CurrentMode == GamePlayMode.ClassicMode)
            {
                TMonoSingleton<ClassicModeMgr>.S.IsCommitLevelCompleteBonusMissionToServer = false;
            }

            // The close button is locked on every open, so the countdown always restarts; any
            // timer left from an earlier open is cancelled first so only one ticks.
            m_BtnClose.interactable = false;
            if (!m_BtnClose.interactable)
            {
                if (m_CloseTimer > 0)
                {
                    TMonoSingleton<Timer>.S.Cancel(m_CloseTimer);
                    m_CloseTimer = -1;
                }
                m_CloseTimer = TMonoSingleton<Timer>.S.Post2Really(OnCloseTick, 1, m_CloseDuration);
                // The button text starts at the full duration, 3, and OnCloseTick lowers it from
                // there.
                m_TxtBtnClose.text = m_CloseDuration.ToString();
            }

            // The first argument must be a boxed int in hundredths, divided as a float: 250 gives
            // 2.5. Zero or negative becomes 0.01.
            m_Bonus = (int)args[0]/100f;
            if (m_Bonus <= 0f)
            {
                m_Bonus = 0.01f;
            }

            // An argument of 880 gives 880 / 100f, the float nearest 8.8, which equals this
            // literal and selects the first title.
            if(m_Bonus == 8.8f)
            {
                m_TxtTitle.text = "新人红包！";
            }
            else
            {
                m_TxtTitle.text = "恭喜你获得";
            }
           
            m_TxtBonusValue.text = m_Bonus.ToString() + "元";
            m_TxtWatchAD.text = string.Format("当前余额：{0}元", TSingleton<BonusMgr>.S.GetCurCoinValue());

            // Added to the daily total on open, before and whatever the player does with the ad or
            // claim button.
            TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddDailyBonusValue(m_Bonus);

            if (args.Length > 1)
            { m_MissionId = (string)args[1]; }
            if (args.Length > 2)
            { m_RecordId = (string)args[2]; }
            // These casts need a string, a string and a bool; other boxed types throw.
            if (args.Length > 3)
            { m_ShowDouble = (bool)args[3]; }

            m_AdDoubleBtn.gameObject.SetActive(m_ShowDouble);
            m_ClaimBtn.gameObject.SetActive(!m_ShowDouble);
        }

        protected override void OnClose()
        {
            base.OnClose();

            if (m_CloseTimer > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(m_CloseTimer);
                m_CloseTimer = -1;
            }
        }


        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
        }

        private void OnClickCloseBtn()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound("default_Btn");
            if (TSingleton<GameWorldMgr>.S.CurrentMode == GamePlayMode.ClassicMode
                && TMonoSingleton<ClassicModeMgr>.S.IsLevelComplete)
            {
                TMonoSingleton<ClassicModeMgr>.S.StartNextLevel();
            }
            HideSelfWithAnim();
        }

        private void OnCloseTick(int count)
        {
            // With a duration of 3 and count being the ticks so far, count 1 shows "2" and count 2
            // shows "1". Count 3 or more shows "X", unlocks the button and cancels the timer.
            int leftTime = Mathf.Max(0, m_CloseDuration - count);

            if (leftTime <= 0)
            {
                m_TxtBtnClose.text = "X";
                m_BtnClose.interactable = true;
                TMonoSingleton<Timer>.S.Cancel(m_CloseTimer);
                m_CloseTimer = -1;

            }
            else
            {  
                m_TxtBtnClose.text = leftTime.ToString();
            }
        }

        private void OnDoubleAdFinish()
        {
            TSingleton<CreditServerMgr>.S.MissionSubmitMultple(m_MissionId, m_RecordId, 2);
        }
    }
}
