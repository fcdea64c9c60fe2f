/*
 * Instantiates the named prefab from Resources/Effect at a world position and destroys it after
 * the given seconds of game time; an unknown name does nothing.
 */
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Shows effect prefabs from Resources/Effect for a while.
    /// </summary>
    public class EffectMgr : TMonoSingleton<EffectMgr>
    {
        public void ShowEffect(string name, Vector3 pos, float seconds)
        {
            var prefab = Resources.Load("Effect/" + name) as GameObject;
            if (prefab == null)
            {
                return;
            }
            GameObject go = Object.Instantiate(prefab);
            go.transform.position = pos;
            // The null check skips the destroy when the object is already gone by the time the
            // delay ends.
            this.CallWithDelay(() =>
            {
                if (go != null)
                {
                    Object.Destroy(go);
                }
            }, seconds);
        }
    }
}
