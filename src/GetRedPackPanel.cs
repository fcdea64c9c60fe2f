/*
 * Presents a level-complete or power red pack that the player opens by watching a rewarded ad. On
 * open, the type from the first argument picks the amount from BonusMgr and the title. Ad success
 * submits a mission to the credit server with the amount in hundredths, sets the classic-mode
 * commit flag and raises the per-type count. The close button, a failed ad and a missing ready ad
 * each start the next level after a finished classic level. The panel closes itself once its hide
 * animation ends.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GetRedPackPanel : AbstractAnimPanel
    {
        #region UI
        [SerializeField]
        private Text m_TitleText;
        [SerializeField]
        private Text m_OpenBtnText;

        [SerializeField]
        private Button m_OpenBtn;
        [SerializeField]
        private Button m_CloseBtn;
        #endregion
        private float m_Bonus;
        private GamePlayMode m_GamePlayMode;
        /// <summary>
        /// Kept between opens; opening without arguments reuses the last type.
        /// </summary>
        private RedpackType m_RedpackType;


        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_CloseBtn.onClick.AddListener(() =>
            {
                HideSelfWithAnim();
                TSingleton<AdHelper>.S.ShowInterAD("InterFace", "Inter0");

                if (TSingleton<GameWorldMgr>.S.CurrentMode == GamePlayMode.ClassicMode
                    && TMonoSingleton<ClassicModeMgr>.S.IsLevelComplete)
                {
                    TMonoSingleton<ClassicModeMgr>.S.StartNextLevel();
                }
            });

            m_OpenBtn.onClick.AddListener(() =>
            {
                // With no reward ad ready the panel stays open and only the next-level check runs;
                // the click sound and analytics event fire in both cases.
                if (TSingleton<AdHelper>.S.IsADRewardReady())
                {
                    TSingleton<AdHelper>.S.ShowRewardAD(OnAdSuccess, "GetBonusPanel", OnAdFailed, "Reward0");
                }
                else
                {
                    if (TSingleton<GameWorldMgr>.S.CurrentMode == GamePlayMode.ClassicMode
                     && TMonoSingleton<ClassicModeMgr>.S.IsLevelComplete)
                    {
                        TMonoSingleton<ClassicModeMgr>.S.StartNextLevel();
                    }
                   
                }
                TMonoSingleton<AudioMgr>.S.PlaySound("default_Btn");
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("OpenRedPack", m_RedpackType.ToString()); 
            });
        }

        private void OnAdSuccess()
        {
            // The amount is turned into hundredths, truncated and raised to at least 1: 1.5 gives
            // 150, and 0.004 gives 0 and then 1.
            int intValue = (int)(m_Bonus * 100);
            if (intValue < 1) intValue = 1;

            // A day id of 3 gives "day3_single"; the special 8.8 amount replaces it with
            // "first_bonus".
            string missionId = "day" + TSingleton<BonusMgr>.S.GetDayId() + "_single";
            if (m_Bonus == 8.8f) missionId = "first_bonus";

            TSingleton<CreditServerMgr>.S.MissionSubmit(missionId, intValue, 0, 1, false);

            if (TSingleton<GameWorldMgr>.S.CurrentMode == GamePlayMode.ClassicMode)
            {
                TMonoSingleton<ClassicModeMgr>.S.IsCommitLevelCompleteBonusMissionToServer = true;
            }

            // Types other than these two add no count.
            switch (m_RedpackType)
            {
                case RedpackType.levelRedPack:
                    TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddLevelBonusCount();
                    break;

                case RedpackType.powerRedPack:
                    TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddPowerRedpackCount();
                    break;
            }
            
            HideSelfWithAnim();

        }

        private void OnAdFailed()
        {
            if (TSingleton<GameWorldMgr>.S.CurrentMode == GamePlayMode.ClassicMode
                   && TMonoSingleton<ClassicModeMgr>.S.IsLevelComplete)
            {
                TMonoSingleton<ClassicModeMgr>.S.StartNextLevel();
            }
            HideSelfWithAnim();
        }

       
        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            if (args.Length > 0)
            {
                m_RedpackType = (RedpackType)args[0];
            }

            // For any other type, m_Bonus and the title keep their values from the previous open.
            if (m_RedpackType == RedpackType.levelRedPack)
            {
                m_Bonus = TSingleton<BonusMgr>.S.GetLevelCompleteBonusValue();
                m_TitleText.text = "过关红包!";
                
            }
            else if (m_RedpackType == RedpackType.powerRedPack)
            {
                m_Bonus = TSingleton<BonusMgr>.S.GetPowerBonusValue();
                m_TitleText.text = "能量红包!";
            }
            if(m_Bonus == 8.8f)
            {
                m_TitleText.text = "新人红包!";

            }

            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("GetRedPack", m_RedpackType.ToString());
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // The panel fully closes once the hide animation ends, not only hides.
            CloseSelfPanel();
        }
    }
}
