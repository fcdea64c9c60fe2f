/*
 * Relays EasyTouch gestures to registered IInputObserver instances. The constructor runs on the
 * first use of S and subscribes six handlers to EasyTouch's static events. An engine reset
 * unsubscribes them, so the dropped instance stops receiving touches, and a new instance made by
 * the next S subscribes afresh. Each handler wraps its observer call in a lambda and passes it to
 * Notify, which walks a snapshot of the list.
 */
using System;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Hands every EasyTouch gesture to its observers, in the order they were added.
    /// </summary>
    public class InputMgr : TSingleton<InputMgr>
    {
        /// <summary>
        /// List order is call order; AddTouchObserver refuses null and duplicates.
        /// </summary>
        private List<IInputObserver> m_Observers = new List<IInputObserver>();

        public InputMgr()
        {
            EasyTouch.On_TouchStart += OnTouchStart;
            EasyTouch.On_TouchDown += OnTouchDown;
            EasyTouch.On_TouchUp += OnTouchUp;
            EasyTouch.On_Swipe += OnSwipe;
            EasyTouch.On_Drag += OnDrag;
            EasyTouch.On_LongTap += OnLongTap;
            EngineHost.Resetting += Detach;
        }

        public void AddTouchObserver(IInputObserver observer)
        {
            if (observer != null && !m_Observers.Contains(observer))
            {
                m_Observers.Add(observer);
            }
        }

        public void RemoveTouchObserver(IInputObserver observer)
        {
            m_Observers.Remove(observer);
        }

        private void Detach()
        {
            EasyTouch.On_TouchStart -= OnTouchStart;
            EasyTouch.On_TouchDown -= OnTouchDown;
            EasyTouch.On_TouchUp -= OnTouchUp;
            EasyTouch.On_Swipe -= OnSwipe;
            EasyTouch.On_Drag -= OnDrag;
            EasyTouch.On_LongTap -= OnLongTap;
            // Detach also removes itself from Resetting, so the dropped instance is not called
            // again on a later reset.
            EngineHost.Resetting -= Detach;
        }

        private void Notify(Action<IInputObserver> call)
        {
            // Observers remove themselves while handling a touch; a removed or destroyed one is skipped.
            foreach (var o in m_Observers.ToArray())
            {
                var obj = o as UnityEngine.Object;
                // obj is null holds for observers that are not Unity objects. obj != null uses
                // Unity's overloaded check, which is false for a destroyed component, so destroyed
                // observers are skipped but stay in the list.
                if (m_Observers.Contains(o) && (obj is null || obj != null))
                {
                    call(o);
                }
            }
        }

        private void OnTouchStart(Gesture g) { Notify(o => o.On_TouchStart(g)); }
        private void OnTouchDown(Gesture g) { Notify(o => o.On_TouchDown(g)); }
        private void OnTouchUp(Gesture g) { Notify(o => o.On_TouchUp(g)); }
        private void OnSwipe(Gesture g) { Notify(o => o.On_Swipe(g)); }
        private void OnDrag(Gesture g) { Notify(o => o.On_Drag(g, g.isOverGui)); }
        private void OnLongTap(Gesture g) { Notify(o => o.On_LongTap(g)); }
    }
}
