/*
 * Offers one cube-mode tool in exchange for a rewarded ad. The opener passes the tool type as the
 * first argument, 0 for the hammer and any other int for the refresh tool. That type picks the
 * icon and description and later decides both the analytics label and the reward. A finished ad
 * adds one hammer or three refreshes to the cube-mode data and hides the panel. Finishing the show
 * animation tells the progress manager the tools panel was shown, and finishing the hide makes it
 * re-check the game state.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CubeModeToolPanel : AdMixViewPanel
    {
        #region UI
        [SerializeField]
        private Button m_CloseBtn;

        [SerializeField]
        private Image m_ToolIcon;

        [SerializeField]
        private Text m_DescribeText;

        [SerializeField]
        private Button m_AdBtn;

        // 0 : hammer ; else : refresh
        [SerializeField]
        private Sprite m_HammerSprite;

        [SerializeField]
        private Sprite m_ChangeSprite;
        #endregion

        /// <summary>
        /// Kept from the last open that had arguments; opening with no arguments leaves the
        /// previous type, which is 0 before the first open.
        /// </summary>
        private int m_ToolType;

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

                // The label is sent before the ad plays, so it counts requests whether or not the
                // reward is later granted.
                if (m_ToolType == 0)
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("UseItem", "PutEliminateCube");
                else
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("UseItem", "PutRefresh");

                // Only the success callback grants a tool and hides the panel; nothing is passed
                // for failure, so that path adds no tools here.
                TSingleton<AdHelper>.S.ShowRewardAD(() =>
                {
                    // Get hammer or change-a-change
                    if (m_ToolType == 0)
                    {
                        TSingleton<GameDataMgr>
                            .S
                            .GetCubeModeData()
                            .OnHammerCountRefresh(1);
                    }
                    else
                    {
                        TSingleton<GameDataMgr>
                            .S
                            .GetCubeModeData()
                            .OnChangeCountRefresh(3);
                    }

                    HideSelfWithAnim();
                }, "Reward", null, "Reward0");
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            if (args.Length > 0)
            {
                // Unboxing to int needs a boxed int in the first argument; any other boxed type
                // throws InvalidCastException.
                m_ToolType = (int)args[0];
                if (m_ToolType == 0)
                {
                    m_ToolIcon.sprite = m_HammerSprite;
                    // Resizes the icon to the chosen sprite's own pixel size, since the two
                    // sprites are swapped into the same Image.
                    m_ToolIcon.SetNativeSize();

                    m_DescribeText.text = "锤子拖到目标位置,可敲碎3*3的方块";
                }
                else
                {
                    m_ToolIcon.sprite = m_ChangeSprite;
                    m_ToolIcon.SetNativeSize();

                    m_DescribeText.text = "快速获得三次“换一换”";
                }
            }
        }

        protected override void OnPanelShowComplete()
        {
            base.OnPanelShowComplete();

            TMonoSingleton<CubeGameProgressMgr>.S.ShowedToolsPanel = true;
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();

            // Runs after every hide, whether from the close button or after a reward, so the game
            // state is re-checked with any new tool counts.
            TMonoSingleton<CubeGameProgressMgr>.S.RefreshGameState();
        }
    }
}
