/*
 * Tests of classic mode play a whole game through a GameHost. Each test starts a game, sends text
 * commands such as click, tap and show, and advances engine time with EngineHost.Run so that
 * animations and delays finish before the asserts. Play opens classic mode from the home panel
 * and, when rows are given, recolours the dealt board through GameCollection.SetBoard; Board and
 * Packed read the board back from the show text. Layouts are written top row first and row 0 is
 * the bottom row, so Tap(1, 0) on R..., BB.P, YBRP hits the B in YBRP. The tests read and set game
 * state through singletons such as GameDataMgr, AdHelper and ClassicModeMgr.
 */
using System.Linq;
using HedgehogTeam.EasyTouch;
using Ixberex;
using SydaTia.Example;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Tests
{
    /// <summary>
    /// Classic mode from the home screen's button, on seeded boards recoloured to a layout.
    /// </summary>
    [Collection("Game")]
    public class ClassicModeTests
    {
        /// <summary>
        /// Each test sets this anew, through Play or GameCollection.Start, and Show and Tap use
        /// whichever host was set last.
        /// </summary>
        private GameHost m_Host;

        /// <summary>
        /// Looked up on every read rather than stored, so it gives whatever GetClassicModeData
        /// returns at that moment.
        /// </summary>
        private static ClassicModeData Data => TSingleton<GameDataMgr>.S.GetClassicModeData();

        private string Show() => m_Host.Execute("show");

        /// <summary>
        /// Starts the game, presses classic and waits until the tiles are in.
        /// </summary>
        private void Play(params string[] board)
        {
            m_Host = GameCollection.Start();
            // No level red packet between boards: the red packet tests have it.
            TSingleton<AdHelper>.S.adReady = false;
            m_Host.Execute("click MainGamePanel m_ClassicModeBtn");
            // Two seconds of engine time let the dealt tiles settle before SetBoard recolours
            // them; when no rows are given, the dealt board stays as it is.
            EngineHost.Run(2);
            if (board.Length > 0) GameCollection.SetBoard(board);
        }

        private string[] Board()
        {
            // Show prints the board as the ten lines after the line classic board. Trimming makes
            // the search exact, and without that line the result is empty, so Packed then gives an
            // empty string.
            var lines = Show().Split('\n').Select(l => l.Trim()).ToList();
            int at = lines.IndexOf("classic board");
            return at < 0 ? new string[0] : lines.Skip(at + 1).Take(10).ToArray();
        }

        /// <summary>
        /// The board without the empty rows and columns: rows top first.
        /// </summary>
        private string Packed() => string.Join("/", Board().Select(r => r.TrimEnd('.')).Where(r => r.Length > 0));

        private void Tap(int col, int row, float wait)
        {
            // Engine time runs for wait seconds after the tap so the clear, the fall and the
            // closing of columns can finish; short waits test what happens mid-move.
            m_Host.Execute("tap " + col + " " + row);
            EngineHost.Run(wait);
        }

        /// <summary>
        /// Reads the named member through Scene.Get and casts it to T, which lets tests reach panel
        /// fields such as m_ScoreProgressBar.
        /// </summary>
        private static T Field<T>(object o, string name) => (T)Scene.Get(o, name);

        /// <summary>
        /// Gives null once the panel is closed, as the home step checks, because a null from
        /// FindPanel casts to null.
        /// </summary>
        private static ClassicModeGamePanel Panel => (ClassicModeGamePanel)GameHost.FindPanel("ClassicModeGamePanel");

        private static int TileCount() => Object.FindObjectsOfType<ClassicGridItem>().Length;

        [Fact]
        public void PlayStartsWithLevelScoreTargetPropsAndAFullBoard()
        {
            Play();

            string shown = Show();
            // Level 1 opens with score 0, target 1000 and none of the three props.
            Assert.Contains("m_LevelText: 1", shown);
            Assert.Contains("m_ScoreText: 0", shown);
            Assert.Contains("m_TargetScoreText: 1000", shown);
            Assert.Contains("m_RefreshPropText: 0", shown);
            Assert.Contains("m_ClickClearPropText: 0", shown);
            Assert.Contains("m_ClickChangeText: 0", shown);
            Assert.Contains("m_BonusValueText: ￥0", shown);
            Assert.Contains("m_NameText: 用户", shown);
            // A full board: each of the ten rows is ten letters from the five colours, with no
            // gap.
            Assert.All(Board(), r => Assert.Matches("^[RBYGP]{10}$", r));
            var tiles = Object.FindObjectsOfType<ClassicGridItem>();
            Assert.Equal(100, tiles.Length);
            // Every tile has reached its slot: its world position equals posX, posY with z 0.
            Assert.All(tiles, t => Assert.Equal(new Vector3(t.posX, t.posY, 0), t.transform.position));
        }

        [Fact]
        public void TapClearsGroupWithRisingPointsThenTilesFallAndColumnsClose()
        {
            Play("R...",
                 "BB.P",
                 "YBRP");

            // Column 1, row 0 is the B in YBRP; it joins the B above it and the B to that one's
            // left, three tiles in all.
            Tap(1, 0, 0.8f);

            // Worked trace: removing the three Bs drops R onto Y in column 0 and empties column 1,
            // so the columns to its right close up. That leaves YRP at the bottom and R.P above;
            // Packed trims trailing dots and drops empty rows.
            Assert.Equal("R.P/YRP", Packed());
            // The three tiles are worth 5, 15 and 25 points, each ten more than the one before, so
            // 45 in all.
            Assert.Equal(45, Data.score);
            string shown = Show();
            Assert.Contains("m_ScoreText: 45", shown);
            Assert.Contains("m_ValueText: 5", shown);
            Assert.Contains("m_ValueText: 15", shown);
            Assert.Contains("m_ValueText: 25", shown);
            // The bar is score over target, 45 / 1000 = 0.045, checked to three decimals.
            Assert.Equal(0.045f, Field<Image>(Panel, "m_ScoreProgressBar").fillAmount, 3);
            // The points fly to the score label and go back to their pool.
            EngineHost.Run(1f);
            Assert.DoesNotContain("m_ValueText", Show());
        }

        [Fact]
        public void FiveOrMoreTilesCheerWithAnimationAndSound()
        {
            Play("GG",
                 "RRRRR");
            var spine = Field<Spine.Unity.SkeletonGraphic>(Panel, "m_Spine").gameObject;

            // The touch goes straight to EasyTouch, with no engine time run before the check, so
            // the clear_5 sound must be recorded at once.
            EasyTouch.RaiseTouchStart(Camera.main.WorldToScreenPoint(new Vector3(0, 0, 0)));
            Assert.Equal("clear_5", TMonoSingleton<AudioMgr>.S.lastSound);
            // The cheer animation is on 0.7 seconds after the touch and off again by 1.7 seconds.
            EngineHost.Run(0.7f);
            Assert.True(spine.activeSelf);
            EngineHost.Run(1f);
            Assert.False(spine.activeSelf);
        }

        [Fact]
        public void FewerThanFiveTilesDoNotCheer()
        {
            Play("GG",
                 "RRRRY");
            var spine = Field<Spine.Unity.SkeletonGraphic>(Panel, "m_Spine").gameObject;

            // Four reds score 5 + 15 + 25 + 35 = 80, and four is below the five that bring the
            // cheer.
            Tap(0, 0, 0.7f);

            Assert.Equal(80, Data.score);
            Assert.False(spine.activeSelf);
        }

        [Fact]
        public void NoGroupLeftFinishesLevelBelowTargetAndDealsTheNextBoard()
        {
            Play("RRB");

            // RR scores 5 + 15 = 20 and leaves one B with no neighbour of its colour. No group is
            // left, so the level ends at once and the finish group is fully shown.
            Tap(0, 0, 0.6f);
            Assert.Equal("B", Packed());
            Assert.True(TMonoSingleton<ClassicModeMgr>.S.IsLevelComplete);
            Assert.Equal(1f, Field<CanvasGroup>(Panel, "m_LevelFinishGroup").alpha);
            // After 1.5 more seconds the lone tile is gone, and after 3 seconds more the next
            // board is dealt.
            EngineHost.Run(1.5f);
            Assert.Equal("", Packed());

            EngineHost.Run(3f);
            Assert.False(TMonoSingleton<ClassicModeMgr>.S.IsLevelComplete);
            // 20 is below the 1000 target, so the level stays 1 and the score carries into the
            // next board.
            Assert.Equal(1, Data.level);
            Assert.Equal(20, Data.score);
            Assert.All(Board(), r => Assert.Matches("^[RBYGP]{10}$", r));
        }

        [Fact]
        public void LevelEndAtTheTargetGoesUpALevel()
        {
            Play("RRB");
            // 990 plus the 20 from RR is 1010, at or above the 1000 target, so the level goes up
            // when the board runs out of groups.
            Data.AddScore(990);

            // Five seconds cover the clear, the level finish and the new deal.
            Tap(0, 0, 5f);

            Assert.Equal(2, Data.level);
            string shown = Show();
            Assert.Contains("m_LevelText: 2", shown);
            Assert.Contains("m_TargetScoreText: 2200", shown);
            // Counts every cell that is not a dot: 100 means a full new board.
            Assert.Equal(100, Board().Sum(r => r.Count(c => c != '.')));
        }

        [Fact]
        public void FiveSecondsWithoutATapPulseTheHintGroup()
        {
            Play("R...",
                 "BB.P",
                 "YBRP");
            // Tap waits one second, so the later runs reach 4.5 seconds, with no hint yet, and
            // then 5.2 seconds after the tap.
            Tap(1, 0, 1f);
            var tiles = Object.FindObjectsOfType<ClassicGridItem>();
            EngineHost.Run(3.5f);
            Assert.All(tiles, t => Assert.Equal(1f, t.transform.localScale.x));

            EngineHost.Run(0.7f);

            // Left after the clear are R.P above YRP. The two Rs touch only corner to corner, so
            // the P pair is the only group and only its tiles grow.
            Assert.All(tiles, t => Assert.Equal(t.itemType == GridItemType.Purple, t.transform.localScale.x > 1.01f));
        }

        [Fact]
        public void EachPropWorksAndCostsOne()
        {
            // An all-red board, so any other colour after the refresh shows that the refresh
            // worked.
            Play(Enumerable.Repeat("RRRRRRRRRR", 10).ToArray());
            Data.AddRefreshPropCount(1);
            Data.AddClickClearPropCount(1);
            Data.AddClickToChangePropCount(1);

            m_Host.Execute("click ClassicModeGamePanel m_RefreshItemBtn");
            Assert.True(Board().Count(r => r.Contains("B")) > 0);
            Assert.Equal(0, Data.refreshPropCount);

            GameCollection.SetBoard("RGR");
            m_Host.Execute("click ClassicModeGamePanel m_ClickClearItemBtn");
            // The lone G has no group, yet the hammer removes it and the two Rs close the gap into
            // RR.
            Tap(1, 0, 0.6f);
            Assert.Equal("RR", Packed());
            Assert.Equal(0, Data.clickClearPropCount);

            m_Host.Execute("click ClassicModeGamePanel m_ClickChangeColorBtn");
            // The tap opens the colour picker, and the board stays RR until a colour is chosen;
            // invoking onClick runs the blue button's listeners as a press would.
            Tap(0, 0, 0.1f);
            var select = Field<SelectGridItem>(Panel, "m_SelectGridItem");
            Assert.True(select.gameObject.activeSelf);
            Assert.Equal("RR", Packed());
            Field<Button>(select, "m_BlueBtn").onClick.Invoke();
            // The tapped tile at column 0 turns blue, the picker closes and the change mode ends.
            Assert.Equal("BR", Packed());
            Assert.False(select.gameObject.activeSelf);
            Assert.False(TMonoSingleton<ClassicModeMgr>.S.IsUsingClickToChangeProp);
            Assert.Contains("m_ClickChangeText: 0", Show());

            // A refreshed board with no group left ends the level.
            GameCollection.SetBoard("B");
            Data.AddRefreshPropCount(1);
            m_Host.Execute("click ClassicModeGamePanel m_RefreshItemBtn");
            Assert.True(TMonoSingleton<ClassicModeMgr>.S.IsLevelComplete);
        }

        [Fact]
        public void PropAtZeroOffersItForARewardedAd()
        {
            Play();

            m_Host.Execute("click ClassicModeGamePanel m_ClickClearItemBtn");
            // With no hammer left, the hammer button opens the OutOfPropTips panel and its offer.
            Assert.Contains("m_DescribeText: 获得一次“锤子”", Show());
            TSingleton<AdHelper>.S.adReady = true;
            // A failed ad grants nothing and leaves the panel open; a successful one adds one
            // hammer only, closes the panel and leaves the refresh prop at 0.
            TSingleton<AdHelper>.S.adFails = true;
            m_Host.Execute("click OutOfPropTips m_AdBtn");
            Assert.Equal(0, Data.clickClearPropCount);
            Assert.NotNull(GameHost.FindPanel("OutOfPropTips"));

            TSingleton<AdHelper>.S.adFails = false;
            m_Host.Execute("click OutOfPropTips m_AdBtn");
            Assert.Equal(1, Data.clickClearPropCount);
            Assert.Null(GameHost.FindPanel("OutOfPropTips"));
            Assert.Contains("m_ClickClearPropText: 1", Show());
            Assert.Equal(0, Data.refreshPropCount);
        }

        [Fact]
        public void PauseRestartsResumesGoesHomeAndSwitchesSound()
        {
            Play("RR",
                 "BB");
            Data.AddScore(40);
            m_Host.Execute("click ClassicModeGamePanel m_PauseBtn");
            Assert.Contains("panel Setting", Show());
            // The pause panel takes the tap.
            Tap(0, 1, 0.8f);
            // The tap on the R row did nothing while the pause panel was open.
            Assert.Equal("RR/BB", Packed());

            // m_SoundOnBtn turns sound off and the panel then shows m_SoundOffBtn, which turns it
            // back on.
            m_Host.Execute("click Setting m_SoundOnBtn");
            Assert.False(TMonoSingleton<AudioMgr>.S.isSoundEnable);
            Assert.Contains("[m_SoundOffBtn]", Show());
            m_Host.Execute("click Setting m_SoundOffBtn");
            Assert.True(TMonoSingleton<AudioMgr>.S.isSoundEnable);
            m_Host.Execute("click Setting m_ResumeBtn");
            Assert.DoesNotContain("panel Setting", Show());
            // Row 1 is the RR row, so after resuming the same tap clears it and BB is left.
            Tap(0, 1, 0.8f);
            Assert.Equal("BB", Packed());

            m_Host.Execute("click ClassicModeGamePanel m_PauseBtn");
            // Restart resets the score and marks a new game at once; the new board needs two
            // seconds of engine time to reach 100 tiles.
            m_Host.Execute("click Setting m_RestartBtn");
            Assert.Equal(0, Data.score);
            Assert.True(Data.isNewGame);
            EngineHost.Run(2);
            Assert.Equal(100, TileCount());
            Assert.Contains("m_ScoreText: 0", Show());

            m_Host.Execute("click ClassicModeGamePanel m_PauseBtn");
            m_Host.Execute("click Setting m_HomeBtn");
            Assert.Null(Panel);
            Assert.NotNull(GameHost.FindPanel("MainGamePanel"));
        }

        [Fact]
        public void StartedGameOffersContinueOrRestartAndLeavesNoOldTiles()
        {
            string dir = GameCollection.NewSaveDir();
            // The first host leaves a score of 30 for dir, so the second start on the same dir
            // finds a game in progress.
            GameCollection.Start(dir);
            Data.AddScore(30);
            m_Host = GameCollection.Start(dir);

            m_Host.Execute("click MainGamePanel m_ClassicModeBtn");
            // A game in progress brings up the continue or restart choice, and no tiles are dealt
            // while it waits, even after two seconds.
            Assert.Contains("panel CommitDataPanel", Show());
            EngineHost.Run(2);
            Assert.Equal(0, TileCount());
            m_Host.Execute("click CommitDataPanel m_ContinueBtn");
            EngineHost.Run(2);
            Assert.Equal(100, TileCount());
            Assert.Contains("m_ScoreText: 30", Show());

            // Goes back home directly, without the pause panel.
            TSingleton<GameWorldMgr>.S.OnEnterHome();
            m_Host.Execute("click MainGamePanel m_ClassicModeBtn");
            m_Host.Execute("click CommitDataPanel m_RestartBtn");
            EngineHost.Run(2);
            Assert.Equal(100, TileCount());
            Assert.Equal(0, Data.score);

            // The restart is saved: a new game again, no panel, the board is dealt at once.
            m_Host = GameCollection.Start(dir);
            Assert.Equal(0, Data.score);
            m_Host.Execute("click MainGamePanel m_ClassicModeBtn");
            Assert.DoesNotContain("CommitDataPanel", Show());
            EngineHost.Run(2);
            Assert.Equal(100, TileCount());
        }

        [Fact]
        public void GroupsJoinSideBySideNotCornerToCorner()
        {
            Play("RBY.",
                 "BRYY");

            // Both taps hit a B whose same-coloured neighbours lie only at a corner: the Bs at
            // column 0 row 0 and column 1 row 1 touch diagonally, as do the Rs. Neither tap clears
            // anything, so the score stays 0.
            Tap(0, 0, 0.5f);
            Tap(1, 1, 0.5f);
            Assert.Equal("RBY/BRYY", Packed());
            Assert.Equal(0, Data.score);

            // The Y at column 3, row 0 joins the Y beside it and the Y above that one, three tiles
            // for 45. Columns 2 and 3 empty out, which leaves RB over BR.
            Tap(3, 0, 0.8f);
            Assert.Equal("RB/BR", Packed());
            Assert.Equal(45, Data.score);
        }

        [Fact]
        public void TapsWhileTilesMoveAreIgnored()
        {
            m_Host = GameCollection.Start();
            m_Host.Execute("click MainGamePanel m_ClassicModeBtn");
            // At 0.7 seconds the dealt tiles are still arriving, so the tap clears nothing and no
            // row shows a gap.
            EngineHost.Run(0.7f);
            Tap(0, 0, 0.02f);
            Assert.All(Board(), r => Assert.DoesNotContain(".", r));

            EngineHost.Run(2);
            GameCollection.SetBoard("GG", "GG", "YYB");
            // The first tap clears the two Ys and leaves only 0.05 seconds for the fall. The
            // second tap comes while the Gs are still moving and clears nothing, so all four Gs
            // remain over the B.
            Tap(0, 0, 0.05f);
            Tap(0, 2, 0.8f);
            Assert.Equal("GG/GGB", Packed());
        }
    }
}
