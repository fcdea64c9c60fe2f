/*
 * Home screen with buttons that start classic or cube mode, each closing the panel, and a button
 * that opens the credit panel. While open it listens for the credit-points update event. It shows
 * the stored point string divided by 100 with a currency suffix. It registers the handler on open
 * and removes it on close.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class MainGamePanel : AbstractPanel
    {
        #region UI
        [SerializeField]
        private Button m_ClassicModeBtn;

        [SerializeField]
        private Button m_CubeModeBtn;

        [SerializeField]
        private Button m_ClaimBtn;

        [SerializeField]
        private Text m_BonusValueText;

        [SerializeField]
        private Text m_ClassicModeText;

        [SerializeField]
        private Text m_CubeModeText;
        #endregion

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_ClassicModeBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySound("logo_btn");
                TSingleton<GameWorldMgr>.S.PlayClassicMode();
                CloseSelfPanel();
            });

            m_CubeModeBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySound("logo_btn");
                TSingleton<GameWorldMgr>.S.PlayCubeMode();
                CloseSelfPanel();
            });

            m_ClaimBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySound("logo_btn");
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.CreditPanel);
            });
        }

        private void RegisterEvent()
        {
           TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditPtUpdate,UpdatePt);
        }

        private void UnregisterEvent()
        {
            TSingleton<EventSystem>.S.UnRegister(CreditEventID.OnCreditPtUpdate,UpdatePt);

        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // Paired with UnregisterEvent in OnClose, so UpdatePt is not called after the panel
            // closes.
            RegisterEvent();

            TSingleton<MusicMgr>.S.PlayBgMusic("logo_bgm");
            string strPt = DataClassHandler<CreditLocalData>.data.strPt;
            // strPt holds points in hundredths: "1250" shows 12.5. float.Parse uses the current
            // culture and throws on a null or non-numeric string.
            m_BonusValueText.text = ((float.Parse(strPt)/100f).ToString() + "元");
        }

        protected override void OnClose()
        {
            base.OnClose();
            UnregisterEvent();
        }

        private void HandleEvent(int id, params object[] param)
        {
        }

        /// <summary>
        /// Ignores both the key and args and re-reads the stored points, formatting them as
        /// OnPanelOpen does.
        /// </summary>
        private void UpdatePt(int key, params object[] args)
        {
            string strPt = DataClassHandler<CreditLocalData>.data.strPt;
            m_BonusValueText.text = ((float.Parse(strPt) / 100f).ToString() + "元");

        }
    }
}
