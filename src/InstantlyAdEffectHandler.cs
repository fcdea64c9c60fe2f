/*
 * Handlers for ads whose effect happens at once. The abstract base stores the ad type and always
 * reports zero remaining time. InstantMethodAdHandler runs a callback passed as its first
 * argument.
 */
using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
	public abstract class InstantlyAdEffectHandler : IAdEffectHandler
	{ 

		private AdType m_AdType;
		public InstantlyAdEffectHandler(AdType adType)
        {
			m_AdType = adType;
        }
		public virtual void Handle(params object[] args)
		{
			
		}
		public AdType GetAdType()
		{
			return m_AdType;
        }
		public float GetLeftTime()
		{
			return 0;
        }
	}
	public class InstantMethodAdHandler : InstantlyAdEffectHandler
    {

		public InstantMethodAdHandler(AdType adType) : base(adType)
        {

        }


		public override void Handle(params object[] args)
        {
            base.Handle(args);
			System.Action onComplete = null;
            // The first argument must be a System.Action or null; any other type makes the cast
            // throw, and a null or absent callback is skipped.
            if (args.Length >= 1)
			{
				onComplete = (System.Action)args[0];
            }
			if(onComplete != null)
            {
				onComplete();
            }
        }
    }
}
