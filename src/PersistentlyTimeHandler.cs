using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// A timed effect: each Handle (a watched ad) adds m_PerAddTime seconds. The first one starts
	/// the effect and a one-second real-time tick; when the time runs out the effect ends.
	/// </summary>
	public class PersistentlyTimeHandler
	{
		protected float m_PerAddTime;
		protected float m_LeftTime;
		private int m_TimerId = -1;

		public virtual void Handle(params object[] args)
		{
			m_LeftTime += m_PerAddTime;
			if (m_TimerId < 0 && m_LeftTime > 0)
			{
				m_TimerId = TMonoSingleton<Timer>.S.Post2Really(OnTick, 1, -1);
				StartAdEffect();
			}
		}

		public float GetLeftTime()
		{
			return m_LeftTime;
		}

		protected virtual void StartAdEffect()
		{
		}

		protected virtual void EndAdEffect()
		{
		}

		public virtual void OnTick(int count)
		{
			m_LeftTime -= 1;
			if (m_LeftTime <= 0 && m_TimerId >= 0)
			{
				m_LeftTime = 0;
				TMonoSingleton<Timer>.S.Cancel(m_TimerId);
				m_TimerId = -1;
				EndAdEffect();
			}
		}
	}
}
