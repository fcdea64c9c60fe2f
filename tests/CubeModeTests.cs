/*
 * Tests of the cube mode start a game and can seed filled red cells into the saved cube data
 * before entering the mode. They can swap the pieces in hand for known shapes with SetPiece, then
 * act through host commands: drag places piece n, hammer strikes a cell, click presses a panel
 * button, show prints the screen and wait passes time. The board is read through
 * CubeGameProgressMgr.GetCell and Fits, which take the row first. The drag takes the column first:
 * dragging the T with 2 7 fills rows 7 and 8 at columns 2 to 4. Mgr and Data are singletons that
 * the helpers and tests share.
 */
using System.Collections.Generic;
using System.Linq;
using Ixberex;
using SydaTia.Example;
using SydaTia.Game;
using Xunit;

namespace SydaTia.Tests
{
    /// <summary>
    /// The cube mode through CubeGameProgressMgr as GameInit sets it going.
    /// </summary>
    [Collection("Game")]
    public class CubeModeTests
    {
        /// <summary>
        /// Both are looked up on each use rather than stored.
        /// </summary>
        private static CubeGameProgressMgr Mgr => CubeGameProgressMgr.S;
        private static CubeModeData Data => GameDataMgr.S.GetCubeModeData();

        /// <summary>
        /// Starts the game with these cells saved (red) and enters the cube mode.
        /// </summary>
        private static GameHost StartCube(string dir, IEnumerable<(int row, int col)> filled = null)
        {
            // Seeded cells are added after the game starts and before the mode opens, and the
            // tests then find them on the board; the click must return empty text.
            var host = GameCollection.Start(dir);
            foreach (var (row, col) in filled ?? new (int, int)[0])
                Data.AddFilledItem(new GridItemData { rowIndex = row, colIndex = col, type = (int)GridItemType.Red });
            Assert.Equal("", host.Execute("click MainGamePanel m_CubeModeBtn"));
            return host;
        }

        private static CubeItem SetPiece(int index, CubeType type, int rotate = 0)
        {
            // Replaces the shape of piece index with a fresh one of the given type and rotation,
            // coloured blue, so its placed cells read back as Blue, as the restart test checks.
            Mgr.Items[index].Set(new CubeItemDataFactory().CreateCubeItemData(type, false, rotate), GridItemType.Blue);
            return Mgr.Items[index];
        }

        private static IEnumerable<(int, int)> Cells(System.Func<int, int, bool> where)
        {
            // Walks the 10 by 10 board row by row, so the pairs come out sorted by row and then
            // column, which the array asserts rely on.
            for (int r = 0; r < 10; r++)
                for (int c = 0; c < 10; c++)
                    if (where(r, c)) yield return (r, c);
        }

        private static string Pieces(GameHost host)
        {
            string shown = host.Execute("show");
            // Keeps only the text from piece 0 on, so two snapshots compare the pieces in hand and
            // not the rest of the screen.
            return shown.Substring(shown.IndexOf("piece 0"));
        }

        private static bool Filled(int row, int col) => Mgr.GetCell(row, col) != GridItemType.None;

        /// <summary>
        /// Enters the cube mode with only the diagonal free (no line full) and three 1x2 pieces: no move.
        /// </summary>
        private static GameHost StartStuck(bool toolsLeft)
        {
            // Every cell off the diagonal is filled. Each row and column keeps one free cell, so
            // no line is full, and no two free cells are side by side, so none of the three 1x2
            // pieces fits.
            var host = StartCube(null, Cells((r, c) => r != c));
            for (int i = 0; i < 3; i++)
                SetPiece(i, CubeType._1x2, i);
            // Rechecks the game now that the pieces are set.
            Mgr.RefreshGameState();
            // The hammer and change counts each start at 3 here, so the -3 below brings both to 0
            // and the stuck board has no tool left.
            if (!toolsLeft)
            {
                // Each count change looks at the game again.
                Data.OnHammerCountRefresh(-3);
                Data.OnChangeCountRefresh(-3);
            }
            return host;
        }

        #region jobs
        [Fact]
        public void PlacingAPieceFillsCellsAndClearsALine()
        {
            // Row 0 is filled from column 2 on, so the 1x2 at 0 0 completes it. Two cells at 10
            // each plus 100 for the line gives 120, and the row empties.
            var host = StartCube(null, Cells((r, c) => r == 0 && c >= 2));
            SetPiece(0, CubeType._1x2);

            Assert.Equal("placed piece 0 at 0 0, score 120", host.Execute("drag 0 0 0"));

            Assert.Empty(Cells((r, c) => Filled(r, c)));
            Assert.Equal(120, Data.lastScore);
            Assert.Equal(120, Data.historyScore);
            Assert.Empty(Data.lastPlayItems);
            Assert.Contains("m_ScoreText: 120", host.Execute("show"));
        }

        [Fact]
        public void APieceThatDoesNotFitGoesBack()
        {
            var host = StartCube(null, new[] { (5, 5) });
            var item = SetPiece(1, CubeType._2x2);
            // The resting position is kept to prove that the piece returns to it.
            var rest = item.View.transform.position;

            // At 4 4 the 2x2 would cover the filled cell 5 5; at 9 0 it would run past the board
            // edge.
            Assert.Equal("piece 1 went back", host.Execute("drag 1 4 4"));
            Assert.Equal("piece 1 went back", host.Execute("drag 1 9 0"));

            Assert.False(item.Placed);
            Assert.Equal(rest, item.View.transform.position);
            Assert.False(Filled(4, 4));
        }

        [Fact]
        public void TheHammerSmashesAroundAFilledCellOnly()
        {
            var host = StartCube(null, new[] { (3, 3), (4, 4), (5, 5), (2, 2), (6, 6) });

            // A hammer on an empty cell is not spent: the count stays 3.
            Assert.Equal("nothing at 0 9, the hammer goes back", host.Execute("hammer 0 9"));
            Assert.Equal(3, Data.hammerCount);
            // Smashing at 4 4 clears 3 3, 4 4 and 5 5, each within one step of it, and leaves 2 2
            // and 6 6; one hammer is spent.
            Assert.Equal("smashed around 4 4, hammers 2", host.Execute("hammer 4 4"));

            Assert.Equal(new[] { (2, 2), (6, 6) }, Cells((r, c) => Filled(r, c)));
            Assert.Equal(2, Data.lastPlayItems.Count);
            Assert.Contains("m_HammerCountText: 2", host.Execute("show"));
        }

        [Fact]
        public void ChangeReplacesThePiecesAndAtZeroOffersThree()
        {
            var host = StartCube(null);
            string before = Pieces(host);

            host.Execute("click CubeModeGamePanel m_ChangeBtn");
            // A change spends one of the three and deals different pieces.
            Assert.Equal(2, Data.changeCount);
            Assert.NotEqual(before, Pieces(host));

            // At zero, the change button opens the tool panel's offer instead, and its ad sets the
            // count to 3.
            Data.OnChangeCountRefresh(-2);
            host.Execute("click CubeModeGamePanel m_ChangeBtn");
            Assert.Contains("快速获得三次", host.Execute("show"));
            host.Execute("click CubeModeToolPanel m_AdBtn");
            Assert.Equal(3, Data.changeCount);
            Assert.Null(GameHost.FindPanel("CubeModeToolPanel"));
        }

        [Fact]
        public void NoMoveLeftOffersToolsThenReviveFreesTheBoard()
        {
            // With no tool and no move, the tool panel opens before the game is over; closing it
            // ends the game.
            var host = StartStuck(false);
            Assert.NotNull(GameHost.FindPanel("CubeModeToolPanel"));
            Assert.False(Mgr.GameOver);

            host.Execute("click CubeModeToolPanel m_CloseBtn");
            Assert.True(Mgr.GameOver);
            Assert.Contains("m_ScoreValueText: 0", host.Execute("show"));
            // Dragging after game over places nothing, so all 90 cells stay filled.
            host.Execute("drag 0 0 0");
            Assert.Equal(90, Cells((r, c) => Filled(r, c)).Count());
            Assert.Equal(0, Mgr.Score);

            // Revive clears the whole board and play goes on: a 1x2 now places for 2 x 10 = 20.
            host.Execute("click CubeModeRevivePanel m_ReviveBtn");
            Assert.False(Mgr.GameOver);
            Assert.Null(GameHost.FindPanel("CubeModeRevivePanel"));
            Assert.Empty(Cells((r, c) => Filled(r, c)));
            Assert.Equal("placed piece 0 at 0 0, score 20", host.Execute("drag 0 0 0"));
        }

        [Fact]
        public void SkippingTheReviveEndsTheGameAndRestartStartsAfresh()
        {
            var host = StartStuck(false);
            host.Execute("click CubeModeToolPanel m_CloseBtn");
            // Skipping the revive shows the game-over panel with score 0 and empties
            // lastPlayItems; the restart then clears the board.
            host.Execute("click CubeModeRevivePanel m_SkipBtn");

            string shown = host.Execute("show");
            Assert.Contains("panel GameOverPanel", shown);
            Assert.Contains("m_ScoreText: 0", shown);
            Assert.Empty(Data.lastPlayItems);

            host.Execute("click GameOverPanel m_RestartBtn");
            Assert.False(Mgr.GameOver);
            Assert.Empty(Cells((r, c) => Filled(r, c)));
            Assert.Null(GameHost.FindPanel("GameOverPanel"));
            Assert.StartsWith("placed", host.Execute("drag 0 0 0"));

            // A revive whose ad fails ends the game as well.
            host = StartStuck(false);
            host.Execute("click CubeModeToolPanel m_CloseBtn");
            TSingleton<AdHelper>.S.adFails = true;
            host.Execute("click CubeModeRevivePanel m_ReviveBtn");
            Assert.True(Mgr.GameOver);
            Assert.Contains("panel GameOverPanel", host.Execute("show"));
        }

        [Fact]
        public void ReachingTheLevelScoreStartsTheNextLevel()
        {
            var host = GameCollection.Start();
            // Above the target whether remote config gave 1200 or the default 1000 is used.
            Data.SetLastScore(1195);
            host.Execute("click MainGamePanel m_CubeModeBtn");
            // One 1x1 adds 10, taking 1195 to 1205.
            SetPiece(0, CubeType._1x1);

            host.Execute("drag 0 3 3");

            Assert.True(Mgr.GameFinish);
            Assert.Equal(2, Data.level);
            int score = Mgr.Score;
            // While the finish is showing, drags place nothing and the score holds.
            host.Execute("drag 1 5 5");
            Assert.False(Filled(5, 5));
            Assert.Equal(score, Mgr.Score);
            // After 1.1 seconds the next level starts with score 0 and an empty board.
            host.Execute("wait 1.1");
            Assert.False(Mgr.GameFinish);
            Assert.Equal(0, Mgr.Score);
            Assert.False(Filled(3, 3));
            Assert.Contains("m_LevelText: 2", host.Execute("show"));
        }

        [Fact]
        public void PauseRestartsAndGoesHome()
        {
            var host = StartCube(null, new[] { (1, 1) });
            SetPiece(0, CubeType._1x1);
            host.Execute("drag 0 0 0");

            host.Execute("click CubeModeGamePanel m_PauseBtn");
            host.Execute("click CubeModeSetting m_RestartBtn");
            Assert.Equal(0, Mgr.Score);
            Assert.Empty(Cells((r, c) => Filled(r, c)));
            Assert.Empty(Data.lastPlayItems);

            host.Execute("click CubeModeGamePanel m_PauseBtn");
            // Home removes the cube panel and its board from the screen.
            host.Execute("click CubeModeSetting m_HomeBtn");
            string shown = host.Execute("show");
            Assert.Contains("panel MainGamePanel", shown);
            Assert.DoesNotContain("CubeModeGamePanel", shown);
            Assert.DoesNotContain("cube board", shown);
        }

        [Fact]
        public void PlayContinuesAfterTheProgramStartsAgain()
        {
            string dir = GameCollection.NewSaveDir();
            var host = StartCube(dir, new[] { (0, 0) });
            SetPiece(0, CubeType._T);
            // The T at column 2, row 7 fills 7 2, 7 3, 7 4 and 8 3, four cells for 40.
            host.Execute("drag 0 2 7");
            // Home and back in the same run: the same pieces in hand, no change spent.
            string pieces = Pieces(host);
            host.Execute("click CubeModeGamePanel m_PauseBtn");
            host.Execute("click CubeModeSetting m_HomeBtn");
            host.Execute("click MainGamePanel m_CubeModeBtn");
            Assert.Equal(pieces, Pieces(host));
            Assert.Equal(3, Data.changeCount);

            // A new start on the same dir restores the score, the cells and their colours: the
            // seeded cell is Red and the piece's cells are Blue.
            StartCube(dir);

            Assert.Equal(40, Mgr.Score);
            Assert.Equal(new[] { (0, 0), (7, 2), (7, 3), (7, 4), (8, 3) }, Cells((r, c) => Filled(r, c)));
            Assert.Equal(GridItemType.Red, Mgr.GetCell(0, 0));
            Assert.Equal(GridItemType.Blue, Mgr.GetCell(8, 3));
        }
        #endregion

        #region rules
        [Fact]
        public void FitChecksTheBoardEdgesAndOnlyTheFilledCellsOfAPiece()
        {
            StartCube(null, new[] { (1, 0), (1, 2) });
            var t = new CubeItemDataFactory().CreateCubeItemData(CubeType._T, false, 0);

            Assert.True(Mgr.Fits(t, 0, 0));   // the T's gaps lie over the filled cells
            // At 0 1 the T's top row covers 0 1 to 0 3 and its stem covers 1 2, which is filled.
            Assert.False(Mgr.Fits(t, 0, 1));
            // At 8 7 the T just fits in rows 8 and 9 and columns 7 to 9; one more column or row
            // runs off the board.
            Assert.True(Mgr.Fits(t, 8, 7));
            Assert.False(Mgr.Fits(t, 8, 8));
            Assert.False(Mgr.Fits(t, 9, 0));
        }

        [Fact]
        public void ARowAndAColumnClearTogetherForMore()
        {
            // Row 4 and column 4 are full except at 4 4, where they cross. A 1x1 there completes
            // both: 10 for the cell and 400 for the pair of lines, against 100 for one line alone.
            var host = StartCube(null, Cells((r, c) => (r == 4) != (c == 4)));
            SetPiece(0, CubeType._1x1);

            Assert.Equal("placed piece 0 at 4 4, score 410", host.Execute("drag 0 4 4"));
            Assert.Empty(Cells((r, c) => Filled(r, c)));
        }

        [Fact]
        public void NewPiecesComeOnceAllThreeArePlaced()
        {
            var host = StartCube(null);
            for (int i = 0; i < 3; i++)
                SetPiece(i, CubeType._1x1);

            // A placed piece leaves the hand, and the set is dealt anew only after the third piece
            // is placed. At that point no piece shows Placed and 3 x 10 = 30 has been scored.
            host.Execute("drag 0 0 0");
            host.Execute("drag 1 5 0");
            Assert.Equal("no piece 0 to drag", host.Execute("drag 0 1 0"));
            host.Execute("drag 2 9 9");

            Assert.All(Mgr.Items, i => Assert.False(i.Placed));
            Assert.Equal(30, Data.lastScore);
        }

        [Fact]
        public void ToolsInHandKeepTheGameGoingWithATip()
        {
            // With tools still in hand, a stuck board only shows the tip; a hammer at 5 4, a
            // filled cell, frees room and the tip goes.
            var host = StartStuck(true);

            Assert.False(Mgr.GameOver);
            Assert.Null(GameHost.FindPanel("CubeModeToolPanel"));
            Assert.Contains("m_TipsText: 放不下了", host.Execute("show"));

            Assert.StartsWith("smashed", host.Execute("hammer 5 4"));
            Assert.DoesNotContain("m_TipsText: 放不下了", host.Execute("show"));
        }

        [Fact]
        public void APieceThatFitsNowhereIsReplacedAfterAnAd()
        {
            // Cells whose row and column are both odd are filled. Every 2x2 block holds one such
            // cell, so the 2x2 fits nowhere, and the drag brings up the popup whose ad swaps it
            // for a piece that can be put.
            var host = StartCube(null, Cells((r, c) => r % 2 == 1 && c % 2 == 1));
            SetPiece(1, CubeType._2x2);

            Assert.Equal("piece 1 fits nowhere", host.Execute("drag 1 0 0"));
            host.Execute("click PuzzlePopupPanel m_AdBtn");

            Assert.True(Mgr.Items[1].CanPut);
            Assert.Null(GameHost.FindPanel("PuzzlePopupPanel"));
        }
        #endregion
    }
}
