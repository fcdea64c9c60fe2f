/*
 * Helpers on Unity components: a delayed action run as a coroutine of the given behaviour, which
 * stops if that object is deactivated or destroyed, and a RectTransform lookup.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Ixberex
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Runs the action after the delay (game time) as a coroutine of the behaviour.
        /// </summary>
        public static Coroutine CallWithDelay(this MonoBehaviour mono, Action action, float delay)
        {
            return mono.StartCoroutine(DelayCall(action, delay));
        }

        private static IEnumerator DelayCall(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (action != null)
            {
                action();
            }
        }

        public static RectTransform rectTransform(this Component c)
        {
            // When the cast fails, GetComponent is tried; for an object with a plain Transform the
            // result is null.
            RectTransform rt = c.transform as RectTransform;
            if (rt == null)
            {
                rt = c.GetComponent<RectTransform>();
            }
            return rt;
        }
    }
}
