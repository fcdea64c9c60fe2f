namespace Ixberex
{
    /// <summary>
    /// A panel that hides with an animation; here the hide is done at once.
    /// </summary>
    public class AbstractAnimPanel : AbstractPanel
    {
        /// <summary>
        /// Hides the panel (inactive, still kept by UIMgr), closes its depend panels, then
        /// OnPanelHideComplete.
        /// </summary>
        public void HideSelfWithAnim()
        {
            if (isClosed || !gameObject.activeSelf)
            {
                return;
            }
            CloseDependPanels();
            gameObject.SetActive(false);
            OnPanelHideComplete();
        }

        protected virtual void OnPanelHideComplete()
        {
        }
    }
}
