using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Opens when a classic-mode prop is at zero and offers one of it for a rewarded ad. The prop
    /// comes as (int)ToolType in the first open argument.
    /// </summary>
    public class OutOfPropTipsPanel : AdMixViewPanel
    {
        #region UI
        [SerializeField]
        private Button m_CloseBtn;

        [SerializeField]
        private Text m_DescribeText;

        [SerializeField]
        private Button m_AdBtn;
        #endregion

        private ToolType m_ToolType;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_CloseBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                HideSelfWithAnim();
            });

            m_AdBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("UseItem", m_ToolType.ToString());

                // The prop is given only when the ad completes; otherwise close is the way out.
                TSingleton<AdHelper>.S.ShowRewardAD(() =>
                {
                    var data = TSingleton<GameDataMgr>.S.GetClassicModeData();
                    if (m_ToolType == ToolType.Refresh)
                        data.AddRefreshPropCount(1);
                    else if (m_ToolType == ToolType.ClickClear)
                        data.AddClickClearPropCount(1);
                    else
                        data.AddClickToChangePropCount(1);

                    TSingleton<EventSystem>.S.Send(EventID.OnClassicModeRefreshPropCount);
                    HideSelfWithAnim();
                }, "Reward", null, "Reward0");
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            if (args.Length > 0)
            {
                m_ToolType = (ToolType)(int)args[0];
            }

            if (m_ToolType == ToolType.Refresh)
                m_DescribeText.text = "获得一次“刷新”,所有方块重新换色";
            else if (m_ToolType == ToolType.ClickClear)
                m_DescribeText.text = "获得一次“锤子”,点击消除任意方块";
            else
                m_DescribeText.text = "获得一次“换色”,点击方块换成想要的颜色";
        }
    }
}
