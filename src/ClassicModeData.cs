/*
 * Holds classic-mode progress: level, score, three prop counters, red-pack power and an entry
 * counter. Each mutator changes its field and then calls SetDataDirty. AddLevel also reports a
 * PassStarLevel analytics event with the new level. Red-pack power changes broadcast
 * OnAddRedPackPower through the event system.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class ClassicModeData : DataDirtyHandler
    {
        public bool isNewGame = true;
        public int level = 1;
        public int score;
        public int refreshPropCount;
        public int clickClearPropCount;
        public int clickToChangePropCount;
        public int redpackPower;
        public int enterCount;

        /// <summary>
        /// Only calls SetDataDirty; the values come from the field initializers, so a fresh
        /// instance starts at level 1 with isNewGame set.
        /// </summary>
        public void SetDefaultValue()
        {
            SetDataDirty();
        }

        public void Init()
        {
        }

        public void AddLevel(int delta)
        {
            level += delta;
            // Only the upper bound is enforced here: from 99, AddLevel(5) gives 104, capped to
            // 100.
            if (level > 100)
            {
                level = 100;
            }
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("PassStarLevel", level.ToString());
            SetDataDirty();
        }

        public void AddScore(int deltaScore)
        {
            // The first score change clears isNewGame; only Reset sets it back.
            if (isNewGame)
            {
                isNewGame = false;
            }
            score += deltaScore;
            SetDataDirty();
        }

        /// <summary>
        /// Restores level, score and isNewGame only; prop counts, red-pack power and enterCount
        /// keep their values.
        /// </summary>
        public void Reset()
        {
            isNewGame = true;
            level = 1;
            score = 0;
            SetDataDirty();
        }

        public void AddRefreshPropCount(int delta)
        {
            refreshPropCount += delta;
            if (refreshPropCount < 0)
            {
                refreshPropCount = 0;
            }
            SetDataDirty();
        }

        public void AddClickClearPropCount(int delta)
        {
            clickClearPropCount += delta;
            if (clickClearPropCount < 0)
            {
                clickClearPropCount = 0;
            }
            SetDataDirty();
        }

        public void AddClickToChangePropCount(int delta)
        {
            clickToChangePropCount += delta;
            if (clickToChangePropCount < 0)
            {
                clickToChangePropCount = 0;
            }
            SetDataDirty();
        }

        public void AddRedpackPower(int delta)
        {
            redpackPower += delta;

            TSingleton<EventSystem>.S.Send(EventID.OnAddRedPackPower);

            SetDataDirty();
        }

        public void ResetRedpackPower()
        {
            redpackPower = 0;

            TSingleton<EventSystem>.S.Send(EventID.OnAddRedPackPower);

            SetDataDirty();
        }


        public void AddEnterCount()
        {
            enterCount++;
            SetDataDirty();
        }
    }
}
