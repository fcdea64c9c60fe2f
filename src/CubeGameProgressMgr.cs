using System.Collections;
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Runs the cube mode: a 10 by 10 board, three pieces at a time dragged onto it, full rows and
    /// columns clear, the hammer and change tools, revive, game over and levels.
    /// </summary>
    public class CubeGameProgressMgr : TMonoSingleton<CubeGameProgressMgr>
    {
        public const int Size = 10;
        // A level's score when remote config gives none.
        public const int DefaultLevelScore = 1000;
        public const int CellScore = 10;
        public const int LineScore = 100;

        private CubeGridItemView[,] m_Cells;
        private CubeItem[] m_Items;
        private CubeItemDataFactory m_Factory = new CubeItemDataFactory();
        private int m_Score;
        private bool m_Playing;
        private bool m_ShowedToolsPanel;
        private bool m_GameOver;
        private bool m_GameFinish;

        #region property
        public int Score => m_Score;
        public bool GameOver => m_GameOver;
        public bool GameFinish => m_GameFinish;
        public bool ShowedToolsPanel { set => m_ShowedToolsPanel = value; }
        public CubeItem[] Items => m_Items;
        public bool NoMoveLeft => m_Playing && !AnyFit();

        public int TargetScore
        {
            get
            {
                var handler = TSingleton<CreditRemoteConfMgr>.S.levelScoreHandler;
                int remote = handler != null ? handler.CubeModeLevelScore : 0;
                return remote > 0 ? remote : DefaultLevelScore;
            }
        }

        private static CubeModeData Data => TSingleton<GameDataMgr>.S.GetCubeModeData();
        #endregion

        /// <summary>
        /// Builds the board cells under GridBoard and the piece views; both stay hidden until play.
        /// </summary>
        public void Init()
        {
            if (m_Cells != null)
            {
                return;
            }
            var board = TMonoSingleton<GridBoard>.S;
            var prefab = TMonoSingleton<CubeGameAssetLoaderMgr>.S.cubeItemLoader.m_LoadHandler.Result;
            float step = board.itemSize + board.interval;
            m_Cells = new CubeGridItemView[Size, Size];
            for (int r = 0; r < Size; r++)
            {
                for (int c = 0; c < Size; c++)
                {
                    var go = Object.Instantiate(prefab, board.gridRoot, false);
                    go.transform.localPosition = board.starPos + new Vector3(step * c, -step * r, 0);
                    m_Cells[r, c] = go.GetComponent<CubeGridItemView>();
                    SetCell(r, c, GridItemType.None);
                }
            }

            var views = TMonoSingleton<CubeItemRoot>.S.CubeItemViews;
            m_Items = new CubeItem[views.Length];
            for (int i = 0; i < views.Length; i++)
            {
                views[i].Init();
                views[i].DoOnPointerUp();
                m_Items[i] = new CubeItem(i, views[i]);
            }
            TSingleton<EventSystem>.S.Register(EventID.OnHammerToolCountChange, OnToolCountChange);
            TSingleton<EventSystem>.S.Register(EventID.OnChangeToolCountChange, OnToolCountChange);
            ShowBoard(false);
        }

        /// <summary>
        /// Starts play with the saved board and score, else an empty board.
        /// </summary>
        public void StartPlay()
        {
            Init();
            ShowBoard(true);
            // The saved board comes back as it is, so nothing is written while it is laid.
            m_Playing = false;
            ClearBoard();
            var data = Data;
            if (data.lastPlayItems != null)
            {
                foreach (var item in data.lastPlayItems)
                {
                    SetCell(item.rowIndex, item.colIndex, (GridItemType)item.type);
                }
            }
            m_Playing = true;
            m_Score = data.lastScore;
            // Coming back keeps the pieces in hand; the first play of a run or a new game draws new ones.
            ResetState(m_Items[0].Data == null || GameOver || GameFinish);
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.CubeModeGamePanel);
            TSingleton<EventSystem>.S.Send(EventID.OnAddCubeModeScore);
            RefreshGameState();
        }

        public void EndPlay()
        {
            m_Playing = false;
            StopAllCoroutines();
            ShowBoard(false);
            TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(UIID.CubeModeGamePanel);
        }

        public void ReStartPlay()
        {
            ClearBoard();
            m_Score = 0;
            Data.ClearLastPlayData();
            Data.SetLastScore(0);
            ResetState();
            TSingleton<EventSystem>.S.Send(EventID.OnAddCubeModeScore);
        }

        /// <summary>
        /// After the revive ad: the board is freed and play goes on with the score kept.
        /// </summary>
        public void Revive()
        {
            ClearBoard();
            Data.ClearLastPlayData();
            Data.SetLastScore(m_Score);
            m_GameOver = false;
            m_ShowedToolsPanel = false;
        }

        private void ResetState(bool newPieces = true)
        {
            m_GameOver = false;
            m_GameFinish = false;
            m_ShowedToolsPanel = false;
            if (newPieces)
            {
                NewPieces();
            }
        }

        /// <summary>
        /// When no piece fits: wait while tools are left, else offer the tool panel once, then game over.
        /// </summary>
        public void RefreshGameState()
        {
            if (!m_Playing || GameOver || GameFinish)
            {
                return;
            }
            // The screen shows a tip while no piece fits and tools are left.
            TSingleton<EventSystem>.S.Send(EventID.OnShowToolTips);
            var data = Data;
            if (AnyFit() || data.hammerCount > 0 || data.changeCount > 0)
            {
                return;
            }
            if (!m_ShowedToolsPanel)
            {
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.CubeModeToolPanel, 1);
                return;
            }
            m_GameOver = true;
            // A game that ended is not continued after a restart of the program.
            data.ClearLastPlayData();
            data.SetLastScore(0);
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.CubeModeRevivePanel);
        }

        private void OnToolCountChange(int key, params object[] args)
        {
            RefreshGameState();
        }

        #region pieces
        public void OnCubeItemSelected(CubeItem item)
        {
            // The piece tracks its drop cell itself (CubeItem.OnDragging).
        }

        public void OnCubeItemUnSelected(CubeItem item)
        {
            if (!item.CanPlace)
            {
                item.View.DoOnPointerUp();
                return;
            }
            Place(item, item.TargetRow, item.TargetCol);
        }

        /// <summary>
        /// Puts the piece with its top-left cell at (row, col); scores, clears lines, refills.
        /// </summary>
        public void Place(CubeItem item, int row, int col)
        {
            var data = item.Data;
            int cells = 0;
            for (int r = 0; r < data.Row; r++)
            {
                for (int c = 0; c < data.Col; c++)
                {
                    if (data.IsFilled(r, c))
                    {
                        SetCell(row + r, col + c, item.Color);
                        cells++;
                    }
                }
            }
            item.OnPlaced();
            int lines = ClearLines();
            AddScore(CellScore * cells + LineScore * lines * lines);
            if (System.Array.TrueForAll(m_Items, i => i.Placed))
            {
                NewPieces();
            }
            if (m_Score >= TargetScore)
            {
                StartCoroutine(LevelUp());
            }
            else
            {
                RefreshGameState();
            }
        }

        /// <summary>
        /// Change tool: three new pieces, costs one.
        /// </summary>
        public void ChangePieces()
        {
            NewPieces();
            Data.OnChangeCountRefresh(-1);
        }

        /// <summary>
        /// Puzzle popup: a new piece at that index, one that fits if a few draws find it.
        /// </summary>
        public void ReplacePiece(int index)
        {
            for (int i = 0; i < 20 && !m_Items[index].CanPut; i++)
            {
                m_Items[index].Set(RandomData(), RandomColor());
            }
            if (!m_Items[index].CanPut)
            {
                m_Items[index].Set(m_Factory.CreateCubeItemData(CubeType._1x1, false, 0), RandomColor());
            }
            RefreshGameState();
        }

        private void NewPieces()
        {
            foreach (var item in m_Items)
            {
                item.Set(RandomData(), RandomColor());
            }
        }

        private CubeItemData RandomData()
        {
            var type = (CubeType)Random.Range(0, (int)CubeType._T + 1);
            return m_Factory.CreateCubeItemData(type, Random.Range(0, 2) == 1, Random.Range(0, 4));
        }

        private static GridItemType RandomColor()
        {
            return (GridItemType)Random.Range((int)GridItemType.Red, (int)GridItemType.Purple + 1);
        }
        #endregion

        #region board
        public GridItemType GetCell(int row, int col)
        {
            return m_Cells[row, col].Type;
        }

        public bool Fits(CubeItemData data, int row, int col)
        {
            if (row < 0 || col < 0 || row + data.Row > Size || col + data.Col > Size)
            {
                return false;
            }
            for (int r = 0; r < data.Row; r++)
            {
                for (int c = 0; c < data.Col; c++)
                {
                    if (data.IsFilled(r, c) && GetCell(row + r, col + c) != GridItemType.None)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool FitsAnywhere(CubeItemData data)
        {
            for (int r = 0; r < Size; r++)
            {
                for (int c = 0; c < Size; c++)
                {
                    if (Fits(data, r, c))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool AnyFit()
        {
            return System.Array.Exists(m_Items, i => i.CanPut);
        }

        /// <summary>
        /// The board cell nearest to a world point, if the point is on the board.
        /// </summary>
        public bool WorldToCell(Vector3 worldPos, out int row, out int col)
        {
            var board = TMonoSingleton<GridBoard>.S;
            float step = board.itemSize + board.interval;
            var local = worldPos - board.gridRoot.position - board.starPos;
            col = Mathf.RoundToInt(local.x / step);
            row = Mathf.RoundToInt(-local.y / step);
            return row >= 0 && row < Size && col >= 0 && col < Size;
        }

        public bool CheckGridFilledByPosition(Vector3 worldPos, out int row, out int col)
        {
            return WorldToCell(worldPos, out row, out col) && m_Playing && GetCell(row, col) != GridItemType.None;
        }

        /// <summary>
        /// The hammer clears the 3 by 3 cells around (row, col).
        /// </summary>
        public void OnUsingHammer(int row, int col)
        {
            for (int r = Mathf.Max(0, row - 1); r <= Mathf.Min(Size - 1, row + 1); r++)
            {
                for (int c = Mathf.Max(0, col - 1); c <= Mathf.Min(Size - 1, col + 1); c++)
                {
                    SetCell(r, c, GridItemType.None);
                }
            }
        }

        /// <summary>
        /// Clears every full row and column at once; returns how many.
        /// </summary>
        private int ClearLines()
        {
            var rows = new List<int>();
            var cols = new List<int>();
            for (int i = 0; i < Size; i++)
            {
                bool row = true, col = true;
                for (int j = 0; j < Size; j++)
                {
                    row &= GetCell(i, j) != GridItemType.None;
                    col &= GetCell(j, i) != GridItemType.None;
                }
                if (row)
                {
                    rows.Add(i);
                }
                if (col)
                {
                    cols.Add(i);
                }
            }
            foreach (int r in rows)
            {
                for (int c = 0; c < Size; c++)
                {
                    SetCell(r, c, GridItemType.None);
                }
            }
            foreach (int c in cols)
            {
                for (int r = 0; r < Size; r++)
                {
                    SetCell(r, c, GridItemType.None);
                }
            }
            return rows.Count + cols.Count;
        }

        /// <summary>
        /// Shows the cell in a colour (None hides it) and keeps the saved board in step.
        /// </summary>
        private void SetCell(int row, int col, GridItemType type)
        {
            var cell = m_Cells[row, col];
            if (cell.Type == type && cell.gameObject.activeSelf == (type != GridItemType.None))
            {
                return;
            }
            cell.SetSprite(type);
            var item = new GridItemData { rowIndex = row, colIndex = col, type = (int)type };
            if (type == GridItemType.None)
            {
                cell.Hide();
                if (m_Playing)
                {
                    Data.RemoveFilledItem(item);
                }
            }
            else
            {
                cell.Show();
                if (m_Playing)
                {
                    Data.AddFilledItem(item);
                }
            }
        }

        private void ClearBoard()
        {
            for (int r = 0; r < Size; r++)
            {
                for (int c = 0; c < Size; c++)
                {
                    SetCell(r, c, GridItemType.None);
                }
            }
        }

        private void ShowBoard(bool show)
        {
            TMonoSingleton<GridBoard>.S.gridRoot.gameObject.SetActive(show);
            TMonoSingleton<CubeItemRoot>.S.gameObject.SetActive(show);
        }
        #endregion

        #region score
        private void AddScore(int delta)
        {
            m_Score += delta;
            var data = Data;
            data.SetLastScore(m_Score);
            if (m_Score > data.historyScore)
            {
                data.SetHistoryScore(m_Score);
            }
            TSingleton<EventSystem>.S.Send(EventID.OnAddCubeModeScore);
        }

        /// <summary>
        /// The level's score is reached: a level more, then a fresh board for the next after a moment.
        /// </summary>
        private IEnumerator LevelUp()
        {
            m_GameFinish = true;
            Data.AddLevel(1);
            Data.ClearLastPlayData();
            Data.SetLastScore(0);
            TSingleton<EventSystem>.S.Send(EventID.OnAddLevel);
            yield return new WaitForSeconds(1f);
            ReStartPlay();
        }
        #endregion
    }
}
