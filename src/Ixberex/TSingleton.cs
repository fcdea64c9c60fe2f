using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Plain singleton: created on first use of S, dropped when the engine resets.
    /// </summary>
    public class TSingleton<T> where T : class, new()
    {
        private static T s_Instance;

        static TSingleton()
        {
            EngineHost.Resetting += () => s_Instance = null;
        }

        public static T S
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new T();
                }
                return s_Instance;
            }
        }
    }
}
