using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Ticks its observers once a second of real time; the timer starts with the first observer.
    /// </summary>
    public class TimeUpdateMgr : TSingleton<TimeUpdateMgr>
    {
        private List<ITimeObserver> m_ObserverList = new List<ITimeObserver>();
        private int m_TimerId = -1;

        public void AddObserver(ITimeObserver observer)
        {
            if (!m_ObserverList.Contains(observer))
            {
                m_ObserverList.Add(observer);
            }

            if (m_TimerId == -1)
            {
                m_TimerId = TMonoSingleton<Timer>.S.Post2Really(OnTick, 1, -1);
            }
        }

        private void OnTick(int count)
        {
            for (int i = 0; i < m_ObserverList.Count; i++)
            {
                m_ObserverList[i].OnTimeUpdate();
            }
        }
    }
}
