/*
 * Keeps named pools of inactive prefab clones so objects can be reused instead of rebuilt. AddPool
 * fills a pool, Allocate hands out a cached clone or makes a new one, and Recycle puts a clone
 * back or destroys it. m_Owners links every clone these methods make to its pool, so Recycle needs
 * only the object. After RemovePool, clones still in use are destroyed when they come back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Named pools of clones of a prefab. Cached clones are inactive children of this object.
    /// </summary>
    public class GameObjectPoolMgr : TMonoSingleton<GameObjectPoolMgr>
    {
        private class Pool
        {
            public GameObject prefab;
            public int maxCount;
            /// <summary>
            /// Set by RemovePool, so that clones still in use when the pool goes are destroyed on
            /// Recycle rather than cached.
            /// </summary>
            public bool removed;
            public Stack<GameObject> cache = new Stack<GameObject>();
        }

        private Dictionary<string, Pool> m_Pools = new Dictionary<string, Pool>();
        /// <summary>
        /// Recycle finds the pool through this map, so an object no pool made is simply destroyed.
        /// </summary>
        private Dictionary<GameObject, Pool> m_Owners = new Dictionary<GameObject, Pool>();

        /// <summary>
        /// Makes initCount clones at once; at most maxCount are kept when recycled. A pool of that
        /// name with a live prefab is kept as it is.
        /// </summary>
        public void AddPool(string poolName, GameObject prefab, int initCount, int maxCount)
        {
            Pool pool;
            // A destroyed prefab compares equal to null in Unity, so a pool whose prefab is gone
            // is replaced by a new pool of the same name.
            if (prefab == null || (m_Pools.TryGetValue(poolName, out pool) && pool.prefab != null))
            {
                return;
            }
            pool = new Pool { prefab = prefab, maxCount = maxCount };
            m_Pools[poolName] = pool;
            // Clones go straight into the cache, so maxCount limits only Recycle: initCount 5 with
            // maxCount 3 caches five.
            for (int i = 0; i < initCount; i++)
            {
                GameObject go = Object.Instantiate(prefab);
                m_Owners[go] = pool;
                Cache(pool, go);
            }
        }

        public GameObject Allocate(string poolName)
        {
            Pool pool;
            if (!m_Pools.TryGetValue(poolName, out pool))
            {
                Log.e("GameObjectPoolMgr: no pool " + poolName);
                return null;
            }
            // Cached clones destroyed elsewhere read as null and are dropped; a clone taken from
            // the cache stays a child of this object.
            while (pool.cache.Count > 0)
            {
                GameObject cached = pool.cache.Pop();
                if (cached != null)
                {
                    cached.SetActive(true);
                    return cached;
                }
            }
            if (pool.prefab == null)
            {
                Log.e("GameObjectPoolMgr: prefab of " + poolName + " is gone");
                return null;
            }
            // With an empty cache a new clone is made and registered so that it can be recycled
            // later.
            GameObject go = Object.Instantiate(pool.prefab);
            go.SetActive(true);
            m_Owners[go] = pool;
            return go;
        }

        /// <summary>
        /// Puts the object back in its pool, or destroys it when it has no pool or the pool is full.
        /// </summary>
        public void Recycle(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            Pool pool;
            // Example: with maxCount 2 and two clones cached, a third recycled clone is destroyed.
            if (m_Owners.TryGetValue(go, out pool) && !pool.removed && pool.cache.Count < pool.maxCount)
            {
                // Stops a second Recycle of the same clone from pushing it twice, which would let
                // Allocate hand it out twice.
                if (!pool.cache.Contains(go))
                {
                    Cache(pool, go);
                }
                return;
            }
            m_Owners.Remove(go);
            Object.Destroy(go);
        }

        public void RemovePool(string poolName, bool destroyObjects)
        {
            Pool pool;
            if (!m_Pools.TryGetValue(poolName, out pool))
            {
                return;
            }
            m_Pools.Remove(poolName);
            pool.removed = true;
            // Only cached clones are handled here; without destroyObjects they stay as inactive
            // children of this object.
            foreach (GameObject go in pool.cache)
            {
                m_Owners.Remove(go);
                if (destroyObjects && go != null)
                {
                    Object.Destroy(go);
                }
            }
            pool.cache.Clear();
        }

        private void Cache(Pool pool, GameObject go)
        {
            go.SetActive(false);
            go.transform.SetParent(transform);
            pool.cache.Push(go);
        }
    }
}
