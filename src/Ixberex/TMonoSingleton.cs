using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Component singleton: the instance set in Awake, else the scene's one, else a new object
    /// holding one. A subclass may hide Awake, so S never relies on it.
    /// </summary>
    public class TMonoSingleton<T> : MonoBehaviour where T : TMonoSingleton<T>
    {
        private static T s_Instance;

        static TMonoSingleton()
        {
            EngineHost.Resetting += () => s_Instance = null;
        }

        public static T S
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = Object.FindObjectOfType<T>();
                }
                if (s_Instance == null)
                {
                    s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return s_Instance;
            }
        }

        protected virtual void Awake()
        {
            if (s_Instance == null)
            {
                s_Instance = (T)this;
            }
        }
    }
}
