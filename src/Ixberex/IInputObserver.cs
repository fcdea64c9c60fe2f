/*
 * Callbacks that InputMgr forwards from EasyTouch gestures; InputMgr passes the gesture's
 * isOverGui flag as On_Drag's second argument.
 */
using HedgehogTeam.EasyTouch;

namespace Ixberex
{
    public interface IInputObserver
    {
        void On_TouchStart(Gesture gesture);
        void On_TouchDown(Gesture gesture);
        void On_TouchUp(Gesture gesture);
        void On_Swipe(Gesture gesture);
        void On_Drag(Gesture gesture, bool isTouchStartFromUI);
        void On_LongTap(Gesture gesture);
    }
}
