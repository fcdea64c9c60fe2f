using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Example
{
    /// <summary>
    /// Stands in for a panel of the credit service (CreditPanel, CreditWithdrawPanel, MyInfoPanel),
    /// which is not rebuilt: blank, with the close button that the service's own panels have.
    /// </summary>
    public class CreditServicePanel : AbstractPanel
    {
        // Filled by the scene, as Unity fills a serialized field.
        [SerializeField] private Button m_CloseBtn = null;

        protected override void OnUIInit()
        {
            m_CloseBtn.onClick.AddListener(CloseSelfPanel);
        }
    }
}
