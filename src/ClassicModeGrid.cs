/*
 * Runs the classic tap-to-clear board. The board is a column-major array of tiles, and tapping a
 * connected same-colour group of at least m_MinMatchCount tiles removes it, lets the survivors
 * fall and closes emptied columns leftwards. OnTapped acts only in the IDLE state. OnTapGridItem
 * flood-fills with Match, schedules staggered kills, gives each survivor a target and switches to
 * DROPPING. The drop coroutine moves the tiles, shifts columns, returns to IDLE and calls
 * CheckAvailable, which either keeps a hint group for the idle tip in Update or ends the level.
 * Coroutines and delayed calls run on ClassicModeMgr's MonoBehaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class ClassicModeGrid : GridBase
	{
        #region Private Fields
        private int m_Score;
		/// <summary>
		/// Smallest group a tap clears and that CheckAvailable accepts as a hint. The click-clear
		/// prop lowers it to 1 for one tap.
		/// </summary>
		private int m_MinMatchCount = 2;
        private float m_CellWidth = 1;
        private float m_CellHeight = 1;
        /// <summary>
        /// Speed passed to PrepareMoveTarget for both falls and column shifts.
        /// </summary>
        private float m_DropSpeed = 8;
        private float m_DropDelay = 0.2f;
        /// <summary>
        /// Points for the first tile cleared by a tap. Each later tile in the same tap earns
        /// m_DeltaScore more, so a four-tile group scores 5, 15, 25 and 35.
        /// </summary>
        private int m_StartScore = 5;
        private int m_DeltaScore = 10;
        /// <summary>
        /// Time.time of the last accepted tap. A value of 0 means no tap since the board was reset,
        /// which keeps Update from showing a tip.
        /// </summary>
        private float m_LastTapTime = 0;
        private bool m_IsShowingTip = false;
        private float m_TipTapInterval = 5;
        /// <summary>
        /// Tiles cleared by the current tap. It also orders their delayed kills 0.1 s apart.
        /// </summary>
        private  int m_ClearGridItemCount;
        /// <summary>
        /// Group found by CheckAvailable. ShowTapTip highlights it only if it holds at least
        /// m_MinMatchCount tiles.
        /// </summary>
        private List<ClassicGridItem> m_TipItemList = null;
        /// <summary>
        /// Indexed [column, row] with row 0 at the bottom, since world y is row * m_CellHeight and
        /// falling lowers the row. Null marks an empty cell.
        /// </summary>
        private ClassicGridItem[,] m_ClassicGridItemArray;
        private bool m_IsLevelCompleteSpineAnimShowed = false;
        private ClassicModeGamePanel m_GamePanel;
        private bool m_IsLevelFinished = false;
        /// <summary>
        /// Wait before drops begin. It equals the kill stagger, so survivors move only after the
        /// last matched tile has gone.
        /// </summary>
        private float m_DropDelayTime;
        /// <summary>
        /// Counts taps that cleared two or more tiles. A bonus is tried each time it reaches
        /// BonusMgr's interval.
        /// </summary>
        private int m_ClearCount;
        /// <summary>
        /// Height above its cell at which each new tile appears. FallRowCor moves tiles down by the
        /// same amount.
        /// </summary>
        private int m_InitDeltaY = 10;
        #endregion
        public ClassicModeGrid(int width, int height, IMatchChecker matchChecker) : base(width, height, matchChecker)
        {
        }

        /// <summary>
        /// Builds the per-type pools before any spawn and caches the game panel. OnTapGridItem
        /// looks the panel up again if it was not found here.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            InitPool();
            m_GamePanel = MonoBehaviour.FindObjectOfType<ClassicModeGamePanel>();
        }

        /// <summary>
        /// Recycles leftover tiles and spawns a new board through a coroutine run on the manager.
        /// </summary>
        public void Start()
        {
            RecycleAllItems();
            ClassicModeMgr.S.Mono().StartCoroutine(SpawnItemCor());
        }

        /// <summary>
        /// Unlike Start, also clears the finished flag, the tap timer and the hint. A new board
        /// therefore accepts taps and shows no tip until the first tap.
        /// </summary>
        public void Reset()
        {
            m_IsLevelFinished = false;
            m_LastTapTime = 0;
            m_TipItemList = null;
            RecycleAllItems();
            ClassicModeMgr.S.Mono().StartCoroutine(SpawnItemCor());
        }

        public void OnTapped(Vector3 screenPos)
        {
            // A raycast with zero direction returns the collider at that world point, if there is
            // one.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(screenPos), Vector2.zero);

            if (hit.transform != null)
            {
                ClassicGridItem gridItem = hit.transform.GetComponent<ClassicGridItem>();

                if (gridItem != null)
                {
                    Log.i("Class mode item obj clicked");

                    // Taps during spawning, dropping or the end-of-level sequence are ignored, and
                    // only accepted taps restart the idle timer.
                    if (m_State == State.IDLE)
                    {
                        m_LastTapTime = Time.time;
                        m_IsShowingTip = false;
                        OnTapGridItem(gridItem);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the bonus flag of the tile whose transform matches, so ShowBonusItem may pick
        /// that tile again.
        /// </summary>
        public void OnBonusItemClicked(Transform tileTransform)
        {
            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    ClassicGridItem item = m_ClassicGridItemArray[col, row];

                    if (item != null && item.transform == tileTransform)
                    {
                        item.isContainBonus = false;
                    }
                }
            }
        }

        public void Update()
        {
            // Shows the hint once per idle spell, when m_TipTapInterval seconds pass after a tap
            // with no further tap. The next accepted tap re-arms it.
            if (m_LastTapTime != 0f && Time.time - m_LastTapTime > m_TipTapInterval && m_IsShowingTip == false)
            {
                m_IsShowingTip = true;
                ShowTapTip();
            }
        }

        public void Refresh()
        {
            // Recolouring is refused while tiles are moving or the level is over.
            if (m_State != State.IDLE)
                return;

            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    ClassicGridItem item = m_ClassicGridItemArray[col, row];

                    if (item != null)
                    {
                        // The int overload of Random.Range excludes its maximum, so the +1 lets
                        // Purple be chosen.
                        GridItemType type = (GridItemType)UnityEngine.Random.Range((int)GridItemType.Red, (int)GridItemType.Purple + 1);
                        item.ChangeType(type, GetGridItemSprite(type));
                    }
                }
            }

            // The new colours get a new hint, or end the level when no group is left.
            CheckAvailable();
        }

        /// <summary>
        /// Entering DROPPING starts the drop coroutine; every other state is simply stored. Setting
        /// the current state again returns early, so a second DROPPING cannot start a second
        /// coroutine.
        /// </summary>
        private void SetState(State state)
        {
            if (m_State == state)
                return;

            if (state == State.DROPPING)
            {
                if (m_State != state)
                {
                    ClassicModeMgr.S.Mono().StartCoroutine(StartDroppingNodesRoutine());
                    m_State = state;
                }
            }
            else
            { 
                m_State = state;
            }
        }

        /// <summary>
        /// Runs one drop. It waits for the staggered kills, starts every tile toward the target
        /// OnTapGridItem prepared, clears both search flags for the next flood fill, waits for the
        /// slowest move and then closes empty columns.
        /// </summary>
        IEnumerator StartDroppingNodesRoutine()
        {
            yield return new WaitForSeconds(m_DropDelayTime);

            float moveDuration = 0;

            for (int i = 0; i < m_GridWidth; i++)
            {
                for (int j = 0; j < m_GridHeight; j++)
                {
                    ClassicGridItem item = m_ClassicGridItemArray[i, j];

                    if (item != null) 
                    {
                        item.StartMoveToTarget();              
                        item.isChecked = false;
                        item.isMatched = false;

                        // Keeps the longest move, so the wait below covers every tile.
                        if (item.MoveDuration > moveDuration)
                        {
                            moveDuration = item.MoveDuration;

                        }
                    } 
                }
            }

            yield return new WaitForSeconds(moveDuration);

            // MoveColumnIfNeed returns -1 when no tile moved, which skips the extra wait.
            float columnMoveDuration = MoveColumnIfNeed();

            if (columnMoveDuration > 0)
            {
                yield return new WaitForSeconds(columnMoveDuration);
            }

            // IDLE is set first, so the INIT that CheckAvailable sets when the level ends stays.
            SetState(State.IDLE);
            CheckAvailable();
        }

        /// <summary>
        /// Reports whether any group of at least m_MinMatchCount tiles exists, using the same
        /// isChecked flood fill as CheckAvailable.
        /// </summary>
        private bool CanClear()
        {
            bool canClear = false;

            // isChecked must be cleared first, because Check skips marked tiles and stale marks
            // from an earlier search would shrink every group.
            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    ClassicGridItem item = m_ClassicGridItemArray[col, row];

                    if (item != null)
                    { 
                        item.isChecked = false;
                    }
                }
            }

            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    ClassicGridItem item = m_ClassicGridItemArray[col, row];

                    if (item != null)
                    {
                        if (Check(col, row, item.itemType).Count >= m_MinMatchCount)
                        {
                            canClear = true;
                            break;
                        }
                    }
                }
            }

            return canClear;
        }

        /// <summary>
        /// Flood-fills from each tile in column order. A tile already reached by an earlier fill
        /// returns an empty list, so each group is measured once, at its first cell. The first
        /// group of at least m_MinMatchCount becomes the hint and ends the search. If no group
        /// qualifies, the level ends.
        /// </summary>
        private void CheckAvailable()
        {
            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    ClassicGridItem item = m_ClassicGridItemArray[col, row];

                    if (item != null)
                    { 
                        item.isChecked = false;
                    }
                }
            }

            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    ClassicGridItem item = m_ClassicGridItemArray[col, row];

                    if (item != null)
                    {
                        // When no group qualifies, this is left holding a list shorter than
                        // m_MinMatchCount, which ShowTapTip then ignores.
                        m_TipItemList = Check(col, row, item.itemType);

                        if (m_TipItemList.Count >= m_MinMatchCount)
                            return;
                    }
                }
            }

            // can't clear, level complete.
            OnLevelFinish();
        }


        /// <summary>
        /// Returns the position of the first tile of the last group, in column order, that has more
        /// than m_MinMatchCount tiles. SpawnItemCor sends this point with the clear-guide event.
        /// </summary>
        private Vector3 GetGuideTipItemPos()
        {
            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    ClassicGridItem item = m_ClassicGridItemArray[col, row];

                    if (item != null)
                    {
                        item.isChecked = false;
                    }
                }
            }

            var resultList = new List<ClassicGridItem>();
            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    ClassicGridItem item = m_ClassicGridItemArray[col, row];

                    if (item != null)
                    {
                        List<ClassicGridItem> matchedItem = Check(col, row, item.itemType);

                        if (matchedItem.Count > m_MinMatchCount)
                            resultList = matchedItem;
                    }
                }
            }

            return resultList[0].transform.position;
        }

        /// <summary>
        /// Recursive four-way flood fill over tiles of one type, marking each with isChecked so
        /// that no tile is counted twice. An out-of-range cell returns null, and an empty, already
        /// visited or differently typed cell returns an empty list. Callers must therefore reset
        /// isChecked before a fresh search. Example: from a red tile whose only red neighbour is to
        /// its right, the result is those two tiles.
        /// </summary>
        protected List<ClassicGridItem> Check(int posX, int posY, GridItemType type)
        {
            if (posX < 0 || posY < 0 || posX >= m_GridWidth || posY >= m_GridHeight)
                return null;

            List<ClassicGridItem> nodeList = new List<ClassicGridItem>();
            ClassicGridItem node = m_ClassicGridItemArray[posX, posY];

            if (node != null && node.isChecked == false && node.itemType == type)
            {
                node.isChecked = true;
                nodeList.Add(node);
                //check from left
                List<ClassicGridItem> matchedList = Check(posX - 1, posY, type);

                if (matchedList != null)
                    nodeList.AddRange(matchedList);

                //check from right
                matchedList = Check(posX + 1, posY, type);

                if (matchedList != null)
                    nodeList.AddRange(matchedList);

                //check from below
                matchedList = Check(posX, posY - 1, type);

                if (matchedList != null)
                    nodeList.AddRange(matchedList);

                //check from above
                matchedList = Check(posX, posY + 1, type);

                if (matchedList != null)
                    nodeList.AddRange(matchedList);
            }

            return nodeList;
        }

        private void ShowTapTip()
        {
            if (m_TipItemList != null && m_TipItemList.Count >= m_MinMatchCount)
            {
                for (int i = 0; i < m_TipItemList.Count; i++)
                {
                    m_TipItemList[i].ShowTipEffect();
                }
            }
        }

        /// <summary>
        /// Shifts every column left by the number of empty columns to its left, keeping rows
        /// unchanged. Example: with columns 2 and 5 empty, column 3 moves to 2, column 4 to 3 and
        /// column 6 to 4. Columns are handled in ascending order, so each target column is already
        /// empty or already vacated. Returns the longest move time, or -1 when nothing moved.
        /// </summary>
        private float MoveColumnIfNeed()
        {
            float moveDuration = -1;
            List<int> ColumnEmpty = new List<int>();

            //find empty column
            for (int col = 0; col < m_GridWidth; col++)
            {
                bool isEmptyColumn = true;
                for (int row = 0; row < m_GridHeight; row++)
                {
                    if (m_ClassicGridItemArray[col, row] != null)
                    {
                        isEmptyColumn = false;
                        break;
                    }
                }

                if (isEmptyColumn)
                {
                    ColumnEmpty.Add(col);
                }
            }

            if (ColumnEmpty.Count > 0)
            {
                // 重新排序 不为0的col列表
                for (int col = 0; col < m_GridWidth; col++)
                {
                    int colTarget = col;

                    for (int i = 0; i < ColumnEmpty.Count; i++)
                    {
                        // Each empty column to the left moves this column one more step left.
                        if (ColumnEmpty[i] < col)
                        {
                            colTarget--;
                        }
                    }

                    if (colTarget != col)
                    {
                        for (int row = 0; row < m_GridHeight; row++)
                        {
                            ClassicGridItem node = m_ClassicGridItemArray[col, row];

                            if (node != null)
                            {
                                node.posX = colTarget;
                                node.posY = row;
                                node.PrepareMoveTarget(new Vector2(node.posX * m_CellWidth, node.posY * m_CellHeight), m_DropSpeed);
                                // colTarget is always smaller than col here, so writing the target
                                // before clearing the source never overwrites the tile being
                                // moved.
                                m_ClassicGridItemArray[node.posX, node.posY] = node;
                                m_ClassicGridItemArray[col, row] = null;
                                // Unlike a drop, this move starts at once, because the falls have
                                // already finished.
                                node.StartMoveToTarget();

                                if (node.MoveDuration > moveDuration)
                                {
                                    moveDuration = node.MoveDuration;
                                }
                            }
                        }
                    }
                }
            }

            return moveDuration;
        }

        /// <summary>
        /// Finds the prefab whose ClassicGridItem has the given type, reading the list at each enum
        /// value minus one from Red to Purple, and returns its sprite. Returns null if no prefab
        /// matches.
        /// </summary>
        private Sprite GetGridItemSprite(GridItemType type)
        {
            for (int i = (int)GridItemType.Red; i <= (int)GridItemType.Purple; i++)
            {
                GameObject itemObj = ClassicModeMgr.S.itemPrefabList[i - 1]; ;
                ClassicGridItem item = itemObj.GetComponent<ClassicGridItem>();

                if (item.itemType == type)
                {
                    return itemObj.GetComponent<SpriteRenderer>().sprite;
                }
            }

            return null;

        }

        /// <summary>
        /// Creates one pool per prefab, keyed by its type name. SpawnItems allocates with the same
        /// ToString key, so the names must agree.
        /// </summary>
        private void InitPool()
        {
            for (int i = (int)GridItemType.Red; i <= (int)GridItemType.Purple; i++)
            {
                GameObject itemObj = ClassicModeMgr.S.itemPrefabList[i - 1];
                ClassicGridItem item = itemObj.GetComponent<ClassicGridItem>();
                GameObjectPoolMgr.S.AddPool(item.itemType.ToString(), itemObj, 100, 100);
            }
        }

        /// <summary>
        /// Removes the pools InitPool created, using the same type-name keys.
        /// </summary>
        private void ClearPool()
        {
            for (int i = (int)GridItemType.Red; i <= (int)GridItemType.Purple; i++)
            {
                GameObject itemObj = ClassicModeMgr.S.itemPrefabList[i - 1];
                GridItemType itemType = itemObj.GetComponent<ClassicGridItem>().itemType;
                GameObjectPoolMgr.S.RemovePool(itemType.ToString(), true);
            }
        }

        /// <summary>
        /// Kills every tile with false and empties its cell. Does nothing before the first spawn,
        /// when the array has not been created yet.
        /// </summary>
        private void RecycleAllItems()
        {
            if (m_ClassicGridItemArray == null)
            {
                return;
            }

            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    ClassicGridItem item = m_ClassicGridItemArray[col, row];

                    if (item != null)
                    {
                        item.Kill(false);
                        m_ClassicGridItemArray[col, row] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Fills every cell with a pooled tile of random type, placed m_InitDeltaY above its cell.
        /// The array is created once and reused across levels.
        /// </summary>
        private void SpawnItems()
        {
            if (m_ClassicGridItemArray == null)
            {
                m_ClassicGridItemArray = new ClassicGridItem[m_GridWidth, m_GridHeight];
            }
            int count = 0;
            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    // The int overload excludes its maximum, so types run from Red up to
                    // itemPrefabList.Count inclusive.
                    GridItemType type = (GridItemType)UnityEngine.Random.Range((int)GridItemType.Red, ClassicModeMgr.S.itemPrefabList.Count + 1);
                    GameObject itemObj = GameObjectPoolMgr.S.Allocate(type.ToString());
                    itemObj.transform.parent = ClassicModeMgr.S.transform;
                    itemObj.transform.position = new Vector3(col * m_CellWidth, row * m_CellHeight + m_InitDeltaY, 0);
                    ClassicGridItem item = itemObj.GetComponent<ClassicGridItem>();

                    item.Init();

                    item.posX = col;
                    item.posY = row;

                    m_ClassicGridItemArray[col, row] = item;
                    count++;
                    Log.i("Couont: " + count + "Spawn grid item,x: " + col + " y : " + row + " gameObject position: " + itemObj.transform.position);
                }
            }
        }

        /// <summary>
        /// Spawns the board after 0.6 s and drops it row by row. Each FallRowCor starts 0.01 s
        /// after the previous one and also staggers its own tiles by 0.01 s. The state turns IDLE
        /// once every row has started falling, not when the tiles land. Half a second later, the
        /// clear guide is sent a target tile if that guide is not finished.
        /// </summary>
        private IEnumerator SpawnItemCor()
        {
            yield return new WaitForSeconds(0.6f);
            SpawnItems();
            yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < m_GridHeight; i++)
            {
                ClassicModeMgr.S.Mono().StartCoroutine(FallRowCor(i));
                yield return new WaitForSeconds(0.01f);
            }
            SetState(State.IDLE);

            yield return new WaitForSeconds(0.5f);

            if (GuideMgr.S.IsGuideFinish(GuideID.ClassicModeClearGuide) == false)
            {
                EventSystem.S.Send(EventID.OnStartClassicModeClearGuide, GetGuideTipItemPos());
            }
        }

        IEnumerator FallRowCor(int i)
        {
            for (int j = 0; j < m_GridWidth; j++)
            {
                ClassicGridItem item = m_ClassicGridItemArray[j, i];

                if (item != null)
                {
                    // SetRelative makes the move an offset, so each tile comes down exactly the
                    // height SpawnItems raised it.
                    item.transform.DOMoveY(-m_InitDeltaY, 0.2f).SetRelative();
                }

                yield return new WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// Handles one accepted tap, checking props before the group clear. Matched tiles leave the
        /// array at once, but their kills and scores run later through delayed calls. Survivors
        /// only receive targets here; StartDroppingNodesRoutine moves them after the last kill.
        /// </summary>
        private void OnTapGridItem(ClassicGridItem gridItem)
        {
            if (m_IsLevelFinished)
            {
                return;
            }

            if (gridItem != null)
            {
                if (ClassicModeMgr.S.IsUsingClickToChangeProp)
                {
                    // While the change prop is active, the tap only reports the tile and clears
                    // nothing. The flag is not reset here.
                    EventSystem.S.Send(EventID.OnChangePropItemTapped, gridItem.transform.position, gridItem);
                    return;
                }

                if (m_GamePanel == null)
                {
                    m_GamePanel = MonoBehaviour.FindObjectOfType<ClassicModeGamePanel>();
                }

                // A tap is ignored while the panel's grid selection is open.
                if (ClassicModeMgr.S.IsUsingClickToChangeProp == false && m_GamePanel != null && m_GamePanel.IsSelectGridClosed() == false)
                {
                    return;
                }

                m_ClearGridItemCount = 0;
                m_Score = m_StartScore;
                // Match marks the whole group with isMatched, and the column scan below relies on
                // those marks.
                List<ClassicGridItem> matchedItems = Match(gridItem.posX, gridItem.posY, gridItem.itemType);

                int mincount = m_MinMatchCount;

                // The clear prop lets a single tile go and is used up by this tap.
                if (ClassicModeMgr.S.IsUsingClickClearProp)
                {
                    mincount = 1;
                    ClassicModeMgr.S.IsUsingClickClearProp = false;
                }

                if (matchedItems.Count >= mincount)
                {
                    for (int col = 0; col < m_GridWidth; col++)
                    {
                        int numOfKill = 0;

                        // Rows are scanned bottom up, so numOfKill counts the matched tiles below
                        // the current one, and each survivor falls that many rows. Example:
                        // matches at rows 1 and 3 move row 2 to row 1 and row 4 to row 2.
                        for (int row = 0; row < m_GridHeight; row++)
                        {
                            ClassicGridItem node = m_ClassicGridItemArray[col, row];

                            if (node != null)
                            {
                                if (node.isMatched)
                                {
                                    m_ClassicGridItemArray[col, row] = null;
                                    numOfKill++;

                                    // Each kill is delayed 0.1 s more than the previous one.
                                    ClassicModeMgr.S.Mono().CallWithDelay(() =>
                                    {
                                        node.Kill(true);
                                        Vector3 scorePos = node.transform.position;
                                        // m_Score is read when the delayed call runs, so each kill
                                        // takes the running value and then raises it. The first
                                        // tile earns m_StartScore.
                                        EventSystem.S.Send(EventID.OnSpawnScoreItem, scorePos, m_Score);
                                        ClassicModeMgr.S.AddScore(m_Score);
                                        m_Score += m_DeltaScore;
                                        EffectMgr.S.ShowEffect(GetClearEffectNameByType(node.itemType), scorePos, 3);
                                    }, m_ClearGridItemCount * 0.1f);
                                    m_ClearGridItemCount++;
                                }

                                else if (numOfKill > 0)
                                {
                                    node.posX = col;
                                    node.posY = row - numOfKill;
                                    node.PrepareMoveTarget(new Vector2(node.posX * m_CellWidth, node.posY * m_CellHeight), m_DropSpeed);
                                    // Survivors always move into cells already emptied in this
                                    // scan, so writing before nulling never overwrites a live
                                    // tile.
                                    m_ClassicGridItemArray[node.posX, node.posY] = node;
                                    m_ClassicGridItemArray[col, row] = null;
                                }
                            }
                        }
                    }

                    // Every cleared tile adds red-pack power, and groups of five or more also
                    // trigger the cheer animation.
                    GameDataMgr.S.GetClassicModeData().AddRedpackPower(m_ClearGridItemCount);
                    if (m_ClearGridItemCount >= 5)
                    {
                        EventSystem.S.Send(EventID.OnShowCheerSpine, m_ClearGridItemCount);
                    }

                    // Only clears of two or more count toward the bonus interval. PlayClearSound
                    // stays silent below five.
                    if (m_ClearGridItemCount >= 2)
                    {
                        PlayClearSound(m_ClearGridItemCount);
                        m_ClearCount++;

                        if (m_ClearCount >= BonusMgr.S.classicModeBonusInterval)
                        {
                            m_ClearCount = 0;
                            ShowBonusItem();
                        }
                    }

                    // This matches the kill stagger: with four tiles, the kills run at 0, 0.1, 0.2
                    // and 0.3 s, and the drop waits 0.4 s.
                    m_DropDelayTime = m_ClearGridItemCount * 0.1f;
                    SetState(State.DROPPING);
                }
                else
                {
                    // A group that is too small is unmarked, so later taps and Match can reach
                    // these tiles again.
                    for (int i = 0; i < matchedItems.Count; i++)
                    {
                        matchedItems[i].isMatched = false;
                    }
                }

                matchedItems.Clear();
                matchedItems = null;
            }
        }

        /// <summary>
        /// If BonusMgr allows it, puts a bonus on a random tile that has none, passing that tile's
        /// transform and position to BonusMgr. Nothing happens when every tile already holds one.
        /// </summary>
        private void ShowBonusItem()
        {
            if (BonusMgr.S.ShouldSpawnRandomRedpack() == false)
            {
                return;
            }

            List<ClassicGridItem> emptyList = new List<ClassicGridItem>();

            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    ClassicGridItem node = m_ClassicGridItemArray[col, row];

                    if (node != null && node.isContainBonus == false)
                    {
                        emptyList.Add(node);
                    }
                }
            }

            if (emptyList.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, emptyList.Count);
                ClassicGridItem item = emptyList[index];
                item.isContainBonus = true;
                BonusMgr.S.SpawnBonusItem(item.transform, item.transform.position);
            }
        }

        /// <summary>
        /// Plays a clip chosen by group size from five tiles up. Counts above seven keep the
        /// five-tile clip.
        /// </summary>
        private void PlayClearSound(int count)
        {
            if (count < 5)
                return;

            string clip = "clear_5";

            if (count == 5)
            {
                clip = "clear_5";
            }
            else if (count == 6)
            {
                clip = "clear_6";
            }
            else if (count == 7)
            { 
                clip = "clear_7";
            }

            AudioMgr.S.PlaySound(clip, false);
        }


        /// <summary>
        /// The same four-way recursive flood fill as Check, but it marks isMatched. That flag stays
        /// set on cleared tiles and is reset by StartDroppingNodesRoutine or by the small-group
        /// branch of OnTapGridItem.
        /// </summary>
        private List<ClassicGridItem> Match(int x, int y, GridItemType type)
        {
            if (x < 0 || y < 0 || x >= m_GridWidth || y >= m_GridHeight)
                return null;

            List<ClassicGridItem> nodeList = new List<ClassicGridItem>();
            ClassicGridItem node = m_ClassicGridItemArray[x, y];

            if (node != null && node.isMatched == false && node.itemType == type)
            {
                node.isMatched = true;
                nodeList.Add(node);
                //check from left
                List<ClassicGridItem> matchedList = Match(x - 1, y, type);

                if (matchedList != null) 
                    nodeList.AddRange(matchedList);

                //check from right
                matchedList = Match(x + 1, y, type);

                if (matchedList != null)
                    nodeList.AddRange(matchedList);

                //check from below
                matchedList = Match(x, y - 1, type);

                if (matchedList != null)
                    nodeList.AddRange(matchedList);

                //check from above
                matchedList = Match(x, y + 1, type);

                if (matchedList != null)
                    nodeList.AddRange(matchedList);
            }

            return nodeList;
        }

        /// <summary>
        /// Ends the level when no group is left. INIT and the finished flag block taps, and the
        /// level advances if the saved score reached the table target. Bonuses are then removed,
        /// and every tile is killed 0.09 s apart, starting after one second. Example: with three
        /// tiles, the kills run at 1, 1.09 and 1.18 s, and the follow-up runs at 2.77 s.
        /// </summary>
        private void OnLevelFinish()
        {
            SetState(State.INIT);
            m_IsLevelFinished = true;
            int score = GameDataMgr.S.GetClassicModeData().score;
            int targetScore = TDClassicModeLevelTable.GetData(GameDataMgr.S.GetClassicModeData().level).score;

            if (score >= targetScore)
            {
                GameDataMgr.S.GetClassicModeData().AddLevel(1);
            }
            
            // remove the bonus
            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    ClassicGridItem item = m_ClassicGridItemArray[col, row];
                    if (item != null)
                    {
                        BonusItem bonusItem = item.GetComponentInChildren<BonusItem>();
                        if (bonusItem != null)
                        {
                            MonoBehaviour.DestroyImmediate(bonusItem.gameObject);
                        }
                        item.ShowClearTipEffect();
                    }
                }
            }
            
            int delayCount = 0;
            for (int col = 0; col < m_GridWidth; col++)
            {
                for (int row = 0; row < m_GridHeight; row++)
                {
                    // Copies of the loop indices for the delayed call, which runs after the loop
                    // has finished.
                    int localCol = col;
                    int localRow = row;
                    ClassicGridItem item = m_ClassicGridItemArray[col, row];

                    if (item != null)
                    {
                        ClassicModeMgr.S.Mono().CallWithDelay(() =>
                        {
                            EffectMgr.S.ShowEffect(GetClearEffectNameByType(item.itemType), item.transform.position, 3);
                            item.Kill(true);
                            m_ClassicGridItemArray[localCol, localRow] = null;
                        }, 1 + delayCount * 0.09f);
                        delayCount++;
                    }
                }
            }

            ClassicModeMgr.S.OnLevelFinished();
            // Offers the level red pack when one is due and a rewarded ad is ready. Otherwise it
            // shows an interstitial and starts the next level directly.
            ClassicModeMgr.S.Mono().CallWithDelay(()=> 
            {
                if (BonusMgr.S.ShouldSpawnLevelRedpack() && AdHelper.S.IsADRewardReady())
                {
                    UIMgr.S.OpenTopPanel(UIID.GetRedPackPanel, null, RedpackType.levelRedPack);
                }
                else
                {
                    AdHelper.S.ShowInterAD("InterFace", "Inter0");
                    ClassicModeMgr.S.StartNextLevel();
                }
            }, 2.5f + delayCount * 0.09f);
        }



        /// <summary>
        /// Maps a type to its clear effect name. Any type without a case gets blue-1.
        /// </summary>
        private string GetClearEffectNameByType(GridItemType type)
        {
            string result = "blue-1";

            switch (type)
            {
                case GridItemType.Blue:
                    result = "blue-1";
                    break;

                case GridItemType.Green:
                    result = "green-1";
                    break;

                case GridItemType.Purple:
                    result = "purple-1";
                    break;

                case GridItemType.Red:
                    result = "red-1";
                    break;

                case GridItemType.Yellow:
                    result = "yellow-1";
                    break;
            }

            return result;
        }


	}
}
