/*
 * UIMgr drives each panel: OpenByMgr runs OnUIInit only on the first open, then activates the
 * object and calls OnPanelOpen and OnPanelShowComplete every time. CloseByMgr acts once, closing
 * depend panels before OnClose and then destroying the GameObject. Depend panels are remembered by
 * OpenDependPanel and closed through UIMgr.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// A panel opened by UIMgr: OnUIInit at its first open, then OnPanelOpen and
    /// OnPanelShowComplete at each open; OnClose when it closes.
    /// </summary>
    public class AbstractPanel : MonoBehaviour
    {
        private bool m_IsInited;
        private bool m_IsClosed;
        private List<AbstractPanel> m_DependPanels = new List<AbstractPanel>();

        protected bool isClosed
        {
            get { return m_IsClosed; }
        }

        protected virtual void OnUIInit()
        {
        }

        protected virtual void OnPanelOpen(params object[] args)
        {
        }

        protected virtual void OnPanelShowComplete()
        {
        }

        protected virtual void OnClose()
        {
        }

        public void CloseSelfPanel()
        {
            TMonoSingleton<UIMgr>.S.ClosePanel(this);
        }

        /// <summary>
        /// Opens a panel that closes (or hides) with this one.
        /// </summary>
        public void OpenDependPanel<T>(T uiId)
        {
            AbstractPanel panel = TMonoSingleton<UIMgr>.S.OpenPanel(uiId);
            // Skips a failed open, this panel itself and one already listed, so no panel is closed
            // twice from here.
            if (panel != null && panel != this && !m_DependPanels.Contains(panel))
            {
                m_DependPanels.Add(panel);
            }
        }

        internal void OpenByMgr(object[] args)
        {
            if (!m_IsInited)
            {
                m_IsInited = true;
                OnUIInit();
            }
            gameObject.SetActive(true);
            OnPanelOpen(args);
            OnPanelShowComplete();
        }

        internal void CloseByMgr()
        {
            // A second close returns here, so depend panels and OnClose run once.
            if (m_IsClosed)
            {
                return;
            }
            m_IsClosed = true;
            CloseDependPanels();
            OnClose();
            Destroy(gameObject);
        }

        protected void CloseDependPanels()
        {
            foreach (AbstractPanel panel in m_DependPanels)
            {
                if (panel != null)
                {
                    panel.CloseSelfPanel();
                }
            }
            // Emptied so a later hide or close does not close them again.
            m_DependPanels.Clear();
        }
    }
}
