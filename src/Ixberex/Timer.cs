/*
 * Driven by the Timer component's Update. Each frame, every item whose due time has passed fires,
 * and its due time moves on by one interval. An item with a positive repeat is removed at its
 * repeat-th tick. Ids start at 1 and only grow, so the -1 that callers keep as "no timer" never
 * names one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Repeating callbacks on real or scaled time. Each tick passes its count (1, 2, 3 ...);
    /// a repeat count of -1 (or 0) ticks until cancelled.
    /// </summary>
    public class Timer : TMonoSingleton<Timer>
    {
        private class Item
        {
            public int id;
            public Action<int> callback;
            public float interval;
            public float next;
            public int repeat;
            public int count;
            public bool real;
        }

        private List<Item> m_Items = new List<Item>();
        private int m_NextId;

        public int Post2Really(Action<int> callback, float interval, int repeat)
        {
            return Post(callback, interval, repeat, true);
        }

        public int Post2Scale(Action<int> callback, float interval, int repeat)
        {
            return Post(callback, interval, repeat, false);
        }

        public void Cancel(int id)
        {
            m_Items.RemoveAll(t => t.id == id);
        }

        private int Post(Action<int> callback, float interval, int repeat, bool real)
        {
            // Intervals below 0.001 seconds are raised to that value, which keeps the while loop
            // from spinning forever on a zero interval.
            var item = new Item { id = ++m_NextId, callback = callback, interval = Mathf.Max(interval, 0.001f), repeat = repeat, real = real };
            item.next = Now(real) + item.interval;
            m_Items.Add(item);
            return item.id;
        }

        private static float Now(bool real)
        {
            return real ? Time.realtimeSinceStartup : Time.time;
        }

        private void Update()
        {
            foreach (var item in m_Items.ToArray())
            {
                // A callback may cancel its own or another timer.
                while (m_Items.Contains(item) && Now(item.real) >= item.next)
                {
                    // Stepping next from its old value rather than from now makes the loop catch
                    // up after a long frame: with interval 1 and 3.5 seconds since posting, next
                    // goes 1, 2, 3, 4, and three ticks fire at once.
                    item.next += item.interval;
                    item.count++;
                    if (item.repeat > 0 && item.count >= item.repeat)
                    {
                        // Removal comes before the callback, so on the last tick the timer is
                        // already gone and a Cancel from its callback removes nothing.
                        m_Items.Remove(item);
                    }
                    if (item.callback != null)
                    {
                        item.callback(item.count);
                    }
                }
            }
        }
    }
}
