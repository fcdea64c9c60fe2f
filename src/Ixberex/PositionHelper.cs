using UnityEngine;

namespace Ixberex
{
    public static class PositionHelper
    {
        /// <summary>
        /// A world point seen by the UI camera, as a local position in the rect (its anchored
        /// position there).
        /// </summary>
        public static Vector2 ConverWorldPosToUIAnchorPos(Camera uiCamera, RectTransform rect, Vector3 worldPos)
        {
            Camera cam = uiCamera != null ? uiCamera : Camera.main;
            Vector2 local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, cam.WorldToScreenPoint(worldPos), uiCamera, out local);
            return local;
        }
    }
}
