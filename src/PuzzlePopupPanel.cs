/*
 * The ad button logs an analytics event and asks AdHelper for a rewarded ad. Only the callback
 * passed to ShowRewardAD replaces the piece at the stored index and hides the panel, while the
 * close button just hides it.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Opened by a tap on a piece that fits nowhere (its index is the open argument): a rewarded ad
    /// replaces that piece.
    /// </summary>
    public class PuzzlePopupPanel : AdMixViewPanel
    {
        #region UI
        [SerializeField]
        private Button m_CloseBtn;

        [SerializeField]
        private Button m_AdBtn;
        #endregion

        private int m_Index;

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
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("UseItem", "PutReplace");
                TSingleton<AdHelper>.S.ShowRewardAD(() =>
                {
                    TMonoSingleton<CubeGameProgressMgr>.S.ReplacePiece(m_Index);
                    HideSelfWithAnim();
                }, "Reward", null, "Reward0");
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // The first argument must be a boxed int: an empty array throws
            // IndexOutOfRangeException and any other type throws InvalidCastException.
            // OutOfPropTipsPanel, by contrast, checks the length first.
            m_Index = (int)args[0];
        }
    }
}
