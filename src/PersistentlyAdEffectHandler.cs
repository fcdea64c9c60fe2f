/*
 * Base for timed ad handlers that adds an ad type to PersistentlyTimeHandler, read back through
 * GetAdType.
 */
using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
	public class PersistentlyAdEffectHandler : PersistentlyTimeHandler 
	{
		private AdType m_AdType;
		public PersistentlyAdEffectHandler (AdType adType)
		{
			this.m_AdType = adType;
		}

		public AdType GetAdType()
		{
			return m_AdType;
        }
	}
}
