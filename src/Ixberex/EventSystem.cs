using System;
using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// Event bus keyed by enum values as ints, so EventID and CreditEventID share one key space.
    /// </summary>
    public class EventSystem : TSingleton<EventSystem>
    {
        private Dictionary<int, List<OnEvent>> m_Handlers = new Dictionary<int, List<OnEvent>>();

        public void Register<T>(T key, OnEvent handler) where T : IConvertible
        {
            int id = Convert.ToInt32(key);
            List<OnEvent> list;
            if (!m_Handlers.TryGetValue(id, out list))
            {
                m_Handlers[id] = list = new List<OnEvent>();
            }
            // A handler registered twice is called once.
            if (handler != null && !list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        public void UnRegister<T>(T key, OnEvent handler) where T : IConvertible
        {
            List<OnEvent> list;
            if (m_Handlers.TryGetValue(Convert.ToInt32(key), out list))
            {
                list.Remove(handler);
            }
        }

        public void Send<T>(T key, params object[] args) where T : IConvertible
        {
            int id = Convert.ToInt32(key);
            List<OnEvent> list;
            if (!m_Handlers.TryGetValue(id, out list))
            {
                return;
            }
            if (args == null)
            {
                args = new object[0];
            }
            // Handlers may unregister while the event is sent; one removed meanwhile is skipped.
            foreach (var h in list.ToArray())
            {
                if (list.Contains(h))
                {
                    h(id, args);
                }
            }
        }
    }
}
