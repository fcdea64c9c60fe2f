/*
 * Keeps cube-mode progress: level, best and last score, hammer and change tool counts, and the
 * grid items placed in the last play. Tool changes clamp the count and send a count-change event
 * before SetDataDirty. The item list is keyed by column and row.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public class CubeModeData : DataDirtyHandler
    {
        public int level;
        public int historyScore;
        public int hammerCount;
        public int changeCount;
        public int lastScore;
        public List<GridItemData> lastPlayItems;

        /// <summary>
        /// The list methods below use lastPlayItems directly, so it must be set here or elsewhere
        /// before they run. Unlike the other setters, this one does not call SetDataDirty.
        /// </summary>
        public void SetDefaultData()
        {
            level = 1;
            historyScore = 0;
            lastScore = 0;
            hammerCount = 3;
            changeCount = 3;
            lastPlayItems = new List<GridItemData>();
        }

        public void SetHistoryScore(int score)
        {
            historyScore = score;
            SetDataDirty();
        }

        public void SetLastScore(int score)
        {
            lastScore = score;
            SetDataDirty();
        }

        public void OnHammerCountRefresh(int delta)
        {
            hammerCount += delta;
            // Kept within 0..3: from 2, a delta of +5 gives 7, capped to 3; a delta of -4 gives
            // -2, raised to 0.
            hammerCount = Mathf.Min(3, hammerCount);
            hammerCount = Mathf.Max(0, hammerCount);

            TSingleton<EventSystem>.S.Send(EventID.OnHammerToolCountChange);

            SetDataDirty();
        }

        public void OnChangeCountRefresh(int delta)
        {
            changeCount += delta;
            // Only the lower bound of 0 applies to this count; there is no cap of 3.
            changeCount = Mathf.Max(0, changeCount);

            TSingleton<EventSystem>.S.Send(EventID.OnChangeToolCountChange);

            SetDataDirty();
        }

        public void AddFilledItem(GridItemData item)
        {
            // Cells are matched by colIndex and rowIndex, not by reference; an item for an
            // occupied cell is ignored and nothing is flagged.
            for (int i = 0; i < lastPlayItems.Count; i++)
            {
                if (lastPlayItems[i].colIndex == item.colIndex && lastPlayItems[i].rowIndex == item.rowIndex)
                {
                    return;
                }
            }

            lastPlayItems.Add(item);

            SetDataDirty();
        }

        public void RemoveFilledItem(GridItemData item)
        {
            for (int i = 0; i < lastPlayItems.Count; i++)
            {
                if (lastPlayItems[i].colIndex == item.colIndex && lastPlayItems[i].rowIndex == item.rowIndex)
                {
                    lastPlayItems.Remove(lastPlayItems[i]);
                    SetDataDirty();
                }
            }
        }


        public void ClearLastPlayData()
        {
            lastPlayItems.Clear();
            lastScore = 0;
        }

        public void AddLevel(int delta)
        {
            level += delta;
            SetDataDirty();
        }
    }
}
