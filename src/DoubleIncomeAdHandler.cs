/*
 * Timed ad handler that raises the shared double-income flag when its effect starts and lowers it
 * when it ends, leaving timing to the base class.
 */
using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
	public class DoubleIncomeAdHandler : PersistentlyAdEffectHandler 
	{
		public DoubleIncomeAdHandler(AdType adType) : base(adType)
        {
			// Sets the base class's m_PerAddTime field to 1800 for this ad type.
			m_PerAddTime = 1800;
        }

        protected override void StartAdEffect()
        {
            base.StartAdEffect();
            AdEffectParams.isInDoubleIncomeAdEnhance = true;
        }

        protected override void EndAdEffect()
        {
            base.EndAdEffect();
            AdEffectParams.isInDoubleIncomeAdEnhance = false;
        }


        public override void OnTick(int count)
        {
            base.OnTick(count);
        }
    }
}
