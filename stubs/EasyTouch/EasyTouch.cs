// Stand-in for EasyTouch 5 (HedgehogTeam.EasyTouch): the gesture events, raised by the host with a
// screen position instead of by a touch screen.
using System;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 position, startPosition;
        public bool isOverGui;
        public bool IsOverUIElement() { return isOverGui; }
    }

    public static class EasyTouch
    {
        public static event Action<Gesture> On_TouchStart, On_TouchDown, On_TouchUp, On_Swipe, On_LongTap, On_Drag;

        public static void RaiseTouchStart(Vector2 screenPos, bool overGui = false) { Raise(On_TouchStart, screenPos, overGui); }
        public static void RaiseTouchUp(Vector2 screenPos, bool overGui = false) { Raise(On_TouchUp, screenPos, overGui); }

        static void Raise(Action<Gesture> handlers, Vector2 pos, bool overGui)
        {
            if (handlers != null) handlers(new Gesture { position = pos, startPosition = pos, isOverGui = overGui });
        }

        // Called by EngineHost.Reset: the old scene's subscribers go with it.
        internal static void Clear()
        {
            On_TouchStart = On_TouchDown = On_TouchUp = On_Swipe = On_LongTap = On_Drag = null;
        }
    }
}
