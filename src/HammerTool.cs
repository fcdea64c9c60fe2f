/*
 * Lets the player drag a hammer over the cube-mode grid and smash a filled cell. A press refuses
 * during a swing and, with no hammers left, opens the tool panel with type 0. Otherwise the hammer
 * image appears and follows the pointer from 200 units above it. Release maps the hammer's canvas
 * position to a world point and asks the progress manager for a filled cell there. A hit plays the
 * animation and starts UseHammer, which smashes the cell after 0.4 s, spends one hammer and resets
 * the image; a miss only hides and recentres the hammer.
 */
using Ixberex;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SydaTia.Game
{
    public class HammerTool : MonoBehaviour,
        IPointerDownHandler,
        IPointerUpHandler,
        IDragHandler
    {
        [SerializeField]
        private RectTransform m_HammerRect;

        [SerializeField]
        private UnityEngine.UI.Image m_HammerImg;

        [SerializeField]
        private Animation m_Anim;

        [SerializeField]
        private Canvas m_Canvas;

        /// <summary>
        /// Set on each press; drag and release move or use the hammer only while it is true.
        /// </summary>
        private bool m_CanUseHammer;

        /// <summary>
        /// True from a smash's release until its swing ends, while its hammer is not yet spent.
        /// </summary>
        private bool m_IsSwinging;

        public void OnDrag(PointerEventData eventData)
        {
            if (!m_CanUseHammer)
                return;

            Vector2 localPoint = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                transform.rectTransform(), 
                eventData.position, 
                m_Canvas.worldCamera, 
                out localPoint);

            // The hammer sits 200 local units above the pointer, and release tests that point, not
            // the pointer.
            m_HammerRect.anchoredPosition = localPoint + Vector2.up * 200f;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            TMonoSingleton<AudioMgr>.S.PlaySound("default_Btn");

            // A press during a swing is ignored, so one hammer never smashes twice.
            if (m_IsSwinging)
            {
                m_CanUseHammer = false;
                return;
            }

            var hammerCount = TSingleton<GameDataMgr>
                .S
                .GetCubeModeData()
                .hammerCount;

            if (hammerCount <= 0)
            {
                m_CanUseHammer = false;
                // The argument 0 opens the tool panel on its hammer offer.
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.CubeModeToolPanel, 0);
                return;
            }
            else
            {
                m_CanUseHammer = true;
                m_HammerImg.enabled = true;

                Vector2 localPoint = Vector2.zero;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    transform.rectTransform(),
                    eventData.position,
                    m_Canvas.worldCamera,
                    out localPoint);

                m_HammerRect.anchoredPosition = localPoint + Vector2.up * 200f;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!m_CanUseHammer)
                return;

            // Canvas camera to screen, then main camera to world, giving the world point that
            // CheckGridFilledByPosition takes.
            var hammerWorldPos = Camera.main.ScreenToWorldPoint(
                m_Canvas.worldCamera.WorldToScreenPoint(
                    m_HammerRect.transform.position));

            int row = -1;
            int col = -1;
            if (TMonoSingleton<CubeGameProgressMgr>.S
                    .CheckGridFilledByPosition(hammerWorldPos, out row, out col))
            {
                m_Anim.Play();
                m_IsSwinging = true;
                StartCoroutine(UseHammer(row, col));
            }
            else
            {
                m_HammerRect.localPosition = Vector3.zero;
                m_HammerImg.enabled = false;
            }
        }

        /// <summary>
        /// The hammer count drops only after the cell is smashed. m_IsSwinging clears in the same
        /// step, so presses during the 0.4 s wait are refused.
        /// </summary>
        IEnumerator UseHammer(int row, int col)
        {
            yield return new WaitForSeconds(0.4f);

            TMonoSingleton<CubeGameProgressMgr>.S.OnUsingHammer(row, col);

            TSingleton<GameDataMgr>.S.GetCubeModeData().OnHammerCountRefresh(-1);
            m_IsSwinging = false;

            m_HammerRect.localPosition = Vector3.zero;
            m_HammerImg.enabled = false;
            m_Anim.Stop();
            // Undoes any rotation the stopped animation left on the hammer image.
            m_HammerImg.transform.localRotation = Quaternion.identity;
        }
    }
}
