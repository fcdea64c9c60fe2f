/*
 * Shows the player's credit point balance as a money amount and offers a claim button that opens
 * the credit withdraw panel. Both the claim and close buttons start the animated hide, and the
 * panel closes itself once the hide completes.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class ClaimPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Text m_TitleText;

        [SerializeField]
        private Text m_BonusText;

        [SerializeField]
        private Text m_BonusValueText;

        [SerializeField]
        private Text m_ClaimBtnText;

        [SerializeField]
        private Button m_ClaimBtn;

        [SerializeField]
        private Button m_CloseBtn;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_ClaimBtn.onClick.AddListener(() =>
            {
                UIMgr.S.OpenPanel(CreditUI.CreditWithdrawPanel);
                HideSelfWithAnim();
            });
            m_CloseBtn.onClick.AddListener(() =>
            {
                HideSelfWithAnim();
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            string strPt = DataClassHandler<CreditLocalData>.data.strPt;
            // strPt must hold text that float.Parse accepts, and it is read as hundredths, so
            // "1234" displays as 12.34 followed by the unit suffix.
            m_BonusValueText.text = ((float.Parse(strPt) / 100f)).ToString() + "元";
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // Closing waits until the hide has completed rather than happening in the button
            // handlers.
            CloseSelfPanel();
        }
    }
}
