/*
 * Starts a Spine animation on track 0 of a skeleton animation or a UI skeleton graphic and can run
 * a callback once; a null component does nothing.
 */
using System;
using Spine;
using Spine.Unity;

namespace Ixberex
{
    public static class SpineHelper
    {
        public static void PlayAnim(SkeletonAnimation anim, string name, bool loop, Action onComplete = null)
        {
            if (anim != null)
            {
                Play(anim.AnimationState, name, loop, onComplete);
            }
        }

        public static void PlayUIAnim(SkeletonGraphic anim, string name, bool loop, Action onComplete)
        {
            if (anim != null)
            {
                Play(anim.AnimationState, name, loop, onComplete);
            }
        }

        /// <summary>
        /// Plays on track 0; onComplete runs once, at the first completion.
        /// </summary>
        private static void Play(AnimationState state, string name, bool loop, Action onComplete)
        {
            TrackEntry entry = state.SetAnimation(0, name, loop);
            if (onComplete == null)
            {
                return;
            }
            bool done = false;
            // Complete fires at the end of every loop of a looping animation, so the done flag
            // limits onComplete to the first one. The handler itself stays attached to the entry.
            entry.Complete += e =>
            {
                if (!done)
                {
                    done = true;
                    onComplete();
                }
            };
        }
    }
}
