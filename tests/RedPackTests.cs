/*
 * Drives classic mode through GameHost's text commands to check each red packet kind: board
 * packets from taps, level packets after a finished level, and energy packets from a full bar. It
 * then checks the claim and withdraw panels and BonusMgr's intervals, daily maxima, values and day
 * ids, before and after the remote config arrives. Credit server replies are applied on the frame
 * loop, so tests call Settle after any step that contacts the server and before reading results.
 * Balances are kept in Credit.strPt as hundredths: "880" shows as 8.8 and "250" as 2.5. Panels are
 * found by name, and their private fields are read through Scene.Get.
 */
using System.Threading;
using Ixberex;
using SydaTia.Example;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Tests
{
    /// <summary>
    /// The board, level and energy red packets credited by the credit server stand-in,
    /// the claim button, the remote config and BonusMgr's rules.
    /// </summary>
    [Collection("Game")]
    public class RedPackTests
    {
        /// <summary>
        /// Each property reads its singleton on every access, so it follows the game made by the
        /// latest Start.
        /// </summary>
        private static CreditLocalData Credit => DataClassHandler<CreditLocalData>.data;
        private static PlayerInfoData Info => GameDataMgr.S.GetPlayerInfoData();
        private static ClassicModeData Classic => GameDataMgr.S.GetClassicModeData();
        private static BonusMgr Bonus => BonusMgr.S;
        private static CreditRemoteConfMgr Remote => CreditRemoteConfMgr.S;

        // Rows of one colour each: every tap clears a row of ten.
        private static readonly string[] Rows = { "RRRRRRRRRR", "BBBBBBBBBB", "YYYYYYYYYY", "GGGGGGGGGG", "PPPPPPPPPP",
                                                  "RRRRRRRRRR", "BBBBBBBBBB", "YYYYYYYYYY", "GGGGGGGGGG", "PPPPPPPPPP" };

        /// <summary>
        /// Server replies come back on the frame loop: runs frames until none is pending.
        /// </summary>
        private static void Settle()
        {
            do
            {
                // Waits up to 5000 ms for pending work to reach zero, then steps one frame so
                // replies are applied. It repeats while that step leaves new work pending.
                SpinWait.SpinUntil(() => EngineHost.Busy == 0, 5000);
                EngineHost.Step();
            } while (EngineHost.Busy > 0);
        }

        private static GameHost StartClassic(params string[] board)
        {
            // Settles first so the startup replies are in. The host returns an empty string for a
            // click that worked, and "wait 3" lets the mode open before the board is replaced.
            var host = GameCollection.Start();
            Settle();
            Assert.Equal("", host.Execute("click MainGamePanel m_ClassicModeBtn"));
            host.Execute("wait 3");
            if (board.Length > 0) GameCollection.SetBoard(board);
            return host;
        }

        /// <summary>
        /// Returns null when the panel is not open, and the assertions below depend on that.
        /// </summary>
        private static AbstractPanel Open(string panel) => GameHost.FindPanel(panel);

        private static string Text(string panel, string field) => ((Text)Scene.Get(Open(panel), field)).text;

        private static bool Shown(string panel, string field) => ((Component)Scene.Get(Open(panel), field)).gameObject.activeInHierarchy;

        [Fact]
        public void BoardRedPackIsCreditedAndDoubled()
        {
            var host = StartClassic(Rows);
            // With an interval of 1, a board packet appears quickly. The loop taps the bottom row,
            // which clears one row of ten per tap, until a BonusItem shows up, for at most ten
            // taps.
            Bonus.classicModeBonusInterval = 1;
            for (int i = 0; i < Rows.Length && Object.FindObjectOfType<BonusItem>() == null; i++)
            {
                host.Execute("tap 0 0");
                host.Execute("wait 3");
            }
            var tile = Object.FindObjectOfType<BonusItem>().GetComponentInParent<ClassicGridItem>();
            // The board printout marks the packet's tile with "$".
            Assert.Contains("$", host.Execute("show"));

            // Tapping the packet's tile credits the first value of 8.8 as "880" and raises the
            // daily random count to 1.
            host.Execute($"tap {tile.posX} {tile.posY}");
            Settle();

            Assert.Null(Object.FindObjectOfType<BonusItem>());
            Assert.Equal("880", Credit.strPt);
            Assert.Equal(1, Info.dailyRandomBonusCount);
            Assert.Equal("新人红包！", Text("GetBonusPanel", "m_TxtTitle"));
            Assert.Equal("8.8元", Text("GetBonusPanel", "m_TxtBonusValue"));
            Assert.Equal("￥8.8", Text("ClassicModeGamePanel", "m_BonusValueText"));
            // The close button is inactive just after the panel opens, and after "wait 3" it shows
            // "X".
            Assert.Equal("button m_BtnClose is not active", host.Execute("click GetBonusPanel m_BtnClose"));
            host.Execute("wait 3");
            Assert.Equal("X", Text("GetBonusPanel", "m_TxtBtnClose"));

            // Doubling credits the same amount again (880 + 880 = 1760) and closes the panel.
            Assert.Equal("", host.Execute("click GetBonusPanel m_AdDoubleBtn"));
            Settle();
            Assert.Null(Open("GetBonusPanel"));
            Assert.Equal("1760", Credit.strPt);
            Assert.Equal("￥17.6", Text("ClassicModeGamePanel", "m_BonusValueText"));
        }

        /// <summary>
        /// Clears the last pair of the board with the level's target score: the level ends.
        /// </summary>
        private static void FinishLevel(GameHost host)
        {
            // One pair on the board plus the level's target score means the clearing tap ends the
            // level. "wait 6" gives the end panel time to open.
            GameCollection.SetBoard("RR");
            Classic.AddScore(TDClassicModeLevelTable.GetData(Classic.level).score);
            host.Execute("tap 0 0");
            host.Execute("wait 6");
        }

        [Fact]
        public void LevelRedPackOpensOrIsClosed()
        {
            var host = StartClassic();
            FinishLevel(host);
            Assert.Equal(2, Classic.level);
            Assert.True(ClassicModeMgr.S.IsLevelComplete);
            Assert.Equal("新人红包!", Text("GetRedPackPanel", "m_TitleText"));

            // Opening credits 8.8 and shows only the claim button, without the ad double that the
            // board packet offers.
            Assert.Equal("", host.Execute("click GetRedPackPanel m_OpenBtn"));
            Settle();
            Assert.Null(Open("GetRedPackPanel"));
            Assert.Equal("880", Credit.strPt);
            Assert.Equal(1, Info.dailyLevelCompleteBonusCount);
            Assert.True(Shown("GetBonusPanel", "m_ClaimBtn"));
            Assert.False(Shown("GetBonusPanel", "m_AdDoubleBtn"));
            host.Execute("wait 3");
            host.Execute("click GetBonusPanel m_BtnClose");
            // The level stays complete until the bonus panel is closed.
            Assert.False(ClassicModeMgr.S.IsLevelComplete);

            // Past the day's interval again; close goes on without crediting.
            host.Execute("wait 3");
            // Three levels on, another level packet is due. Closing this one with its close button
            // credits nothing and opens no bonus panel.
            Classic.AddLevel(3);
            FinishLevel(host);
            Assert.Equal("过关红包!", Text("GetRedPackPanel", "m_TitleText"));
            Assert.Equal("", host.Execute("click GetRedPackPanel m_CloseBtn"));
            Settle();
            Assert.False(ClassicModeMgr.S.IsLevelComplete);
            Assert.Null(Open("GetBonusPanel"));
            Assert.Equal("880", Credit.strPt);
            Assert.Equal(1, Info.dailyLevelCompleteBonusCount);
        }

        [Fact]
        public void EnergyRedPackOpensWhenTheBarIsFull()
        {
            var host = StartClassic(Rows);
            Credit.strPt = "100";
            // This leaves power 5 short of full, so clicking the button opens nothing and counts
            // no click.
            Classic.AddRedpackPower(Bonus.GetRedpackPowerCount() - 5);
            var bar = (Image)Scene.Get(Open("ClassicModeGamePanel"), "m_RedpackPowerProgress");
            Assert.True(bar.fillAmount < 1f);
            host.Execute("click ClassicModeGamePanel m_RedPackBtn");
            Assert.Null(Open("GetRedPackPanel"));
            Assert.Equal(0, Info.powerRedpackClickCount);

            host.Execute("tap 0 0");
            // A row of ten adds 10 power (count − 5 + 10 = count + 5), and the bar stops at 1.
            Assert.Equal(Bonus.GetRedpackPowerCount() + 5, Classic.redpackPower);
            Assert.Equal(1f, bar.fillAmount);

            Assert.Equal("", host.Execute("click ClassicModeGamePanel m_RedPackBtn"));
            Assert.Equal("能量红包!", Text("GetRedPackPanel", "m_TitleText"));
            Assert.Equal(1, Info.powerRedpackClickCount);
            // Opening the energy packet counts the click and sets power to 0, dropping the 5 extra
            // as well.
            Assert.Equal(0, Classic.redpackPower);
            Assert.Equal(0f, bar.fillAmount);
            host.Execute("click GetRedPackPanel m_OpenBtn");
            Settle();
            Assert.Equal(1, Info.dailyPowerRedpackCount);
            Assert.NotNull(Open("GetBonusPanel"));
            Assert.True(int.Parse(Credit.strPt) > 100);
        }

        [Fact]
        public void ClaimButtonShowsBalanceAndOpensWithdraw()
        {
            var host = StartClassic();
            Credit.strPt = "250";
            host.Execute("click ClassicModeGamePanel m_ClaimBtn");
            // 250 hundredths show as 2.5. Claim opens the withdraw panel and closes its own, while
            // Close only closes it.
            Assert.Equal("2.5元", Text("Claim", "m_BonusValueText"));
            Assert.Equal("", host.Execute("click Claim m_ClaimBtn"));
            Assert.NotNull(Open("CreditWithdrawPanel"));
            Assert.Null(Open("Claim"));

            host.Execute("click ClassicModeGamePanel m_ClaimBtn");
            Assert.Equal("", host.Execute("click Claim m_CloseBtn"));
            Assert.Null(Open("Claim"));
        }

        [Fact]
        public void RemoteConfigReplacesDefaultsOnceAnswered()
        {
            GameCollection.Start();
            // Before the server answers, BonusMgr and the remote handlers hold defaults, such as
            // interval 20 and speed count −1.
            Assert.Equal(20, Bonus.classicModeBonusInterval);
            Assert.Equal(-1, Remote.bonusSpeedHandler.fullSpeedCount);
            Settle();
            Assert.Equal(1200, Remote.levelScoreHandler.CubeModeLevelScore);
            Assert.Equal(25, Remote.bonusSpeedHandler.fullSpeedCount);

            // BonusMgr takes the server values at its next red packet value.
            Credit.strPt = "100";
            Bonus.GetRandomBonusValue();
            Assert.Equal(10, Bonus.classicModeBonusInterval);
            Assert.Equal(8, Bonus.cubeModeBonusInterval);
            Assert.Equal(40, Bonus.levelCompleteBonusDailyMaxCount);
            Assert.Equal(30, Bonus.gameBonusDailyMaxCount);
            Assert.Equal(0.6f, Bonus.m_Rate);
            Assert.Equal(100, Bonus.GetRedpackPowerCount());
            Assert.Equal(15, Bonus.GetRedpackPowerDailyMax());
            Assert.Equal(1.5f, Bonus.GetPowerRedpackRate());
        }

        [Fact]
        public void ClassicPanelShowsGuestNameAsUser()
        {
            var host = GameCollection.Start();
            host.Execute("click MainGamePanel m_ClassicModeBtn");
            Settle();
            Assert.Equal("游客1001", Credit.nickname);
            Assert.Equal("用户1001", Text("ClassicModeGamePanel", "m_NameText"));

            Credit.wxnickname = "游客小明";
            EventSystem.S.Send(CreditEventID.OnCreditUserInfoFetched);
            Assert.Equal("用户小明", Text("ClassicModeGamePanel", "m_NameText"));
        }

        [Fact]
        public void LevelIntervalGrowsWithSpeedControlUpToDailyMax()
        {
            // No reply applied yet: day 1 of TDRewardTable, a level red packet every 2 levels.
            GameCollection.Start();
            // At level 1 the first check spawns and a repeat at the same level doesn't. With an
            // interval of 2, level 2 gives no packet and level 3 does.
            Assert.True(Bonus.ShouldSpawnLevelRedpack());
            Assert.False(Bonus.ShouldSpawnLevelRedpack());
            Classic.AddLevel(1);
            Assert.False(Bonus.ShouldSpawnLevelRedpack());
            Classic.AddLevel(1);
            Assert.True(Bonus.ShouldSpawnLevelRedpack());

            // From the speed control count (30 here) on, one level more.
            Info.dailyLevelCompleteBonusCount = 30;
            // With the interval at 3, level 5 gives none and level 6 does.
            Classic.AddLevel(2);
            Assert.False(Bonus.ShouldSpawnLevelRedpack());
            Classic.AddLevel(1);
            Assert.True(Bonus.ShouldSpawnLevelRedpack());

            // Once the daily maximum is reached, none is given however many levels pass.
            Info.dailyLevelCompleteBonusCount = Bonus.levelCompleteBonusDailyMaxCount;
            Classic.AddLevel(10);
            Assert.False(Bonus.ShouldSpawnLevelRedpack());

            // The server's speed control count (25) applies once answered.
            Settle();
            Info.dailyLevelCompleteBonusCount = 25;
            // A count of 25 now already uses the longer interval: yes at level 16, no at 18, yes
            // at 19.
            Assert.True(Bonus.ShouldSpawnLevelRedpack());
            Classic.AddLevel(2);
            Assert.False(Bonus.ShouldSpawnLevelRedpack());
            Classic.AddLevel(1);
            Assert.True(Bonus.ShouldSpawnLevelRedpack());
        }

        [Fact]
        public void DailyMaximaStopEachKindOfRedPack()
        {
            var host = StartClassic();
            // Random spawning is by chance, so 20 tries one below the maximum must give at least
            // one. Once the maximum is reached, all 20 tries give none.
            Info.dailyRandomBonusCount = Bonus.gameBonusDailyMaxCount - 1;
            bool any = false;
            for (int i = 0; i < 20; i++) any |= Bonus.ShouldSpawnRandomRedpack();
            Assert.True(any);
            Info.AddGameBonusCount();
            for (int i = 0; i < 20; i++) Assert.False(Bonus.ShouldSpawnRandomRedpack());

            Info.dailyLevelCompleteBonusCount = Bonus.levelCompleteBonusDailyMaxCount;
            Assert.False(Bonus.ShouldSpawnLevelRedpack());

            Classic.AddRedpackPower(Bonus.GetRedpackPowerCount());
            // Full power with the daily energy maximum reached opens nothing and keeps the power.
            Info.dailyPowerRedpackCount = Bonus.GetRedpackPowerDailyMax();
            host.Execute("click ClassicModeGamePanel m_RedPackBtn");
            Assert.Null(Open("GetRedPackPanel"));
            Assert.Equal(Bonus.GetRedpackPowerCount(), Classic.redpackPower);
        }

        [Fact]
        public void ValuesAreEightEightFirstThenFloored()
        {
            GameCollection.Start();
            // On a new save, each kind's first value is 8.8.
            Assert.Equal(8.8f, Bonus.GetRandomBonusValue());
            Assert.Equal(8.8f, Bonus.GetLevelCompleteBonusValue());
            Assert.Equal(8.8f, Bonus.GetPowerBonusValue());

            // Day 10 of TDRewardTable: 0.01 to 0.02, so a rate of 0.1 falls under the floor.
            Credit.strPt = "100000";
            Bonus.m_Rate = 0.1f;
            for (int i = 0; i < 10; i++)
            {
                // The random value lands on the floor of 0.01. The level value stays within 0.01
                // to 0.02 and the power value within 0.02 to 0.04.
                Assert.Equal(0.01f, Bonus.GetRandomBonusValue());
                float v = Bonus.GetLevelCompleteBonusValue();
                Assert.InRange(v, 0.01f, 0.02f);
                Assert.InRange(Bonus.GetPowerBonusValue(), 0.02f, 0.04f);
            }

            // Opened directly with these arguments, the panel shows the floor value and a
            // different title from the first packet's.
            UIMgr.S.OpenPanel(UIID.GetBonusPanel, 0, "day10_single", "r1", false);
            Assert.Equal("0.01元", Text("GetBonusPanel", "m_TxtBonusValue"));
            Assert.Equal("恭喜你获得", Text("GetBonusPanel", "m_TxtTitle"));
        }

        [Fact]
        public void DayIdFollowsCumulativeAmountsLocalThenRemote()
        {
            // Bounds: local 12, 15, 17 ... 21.8; remote 10, 14, 16 ... 20.8.
            var cases = new[] { ("0", 1, 1), ("1000", 1, 1), ("1001", 1, 2), ("1200", 1, 2), ("1201", 2, 2), ("1401", 2, 3), ("1501", 3, 3), ("2100", 8, 10), ("100000", 10, 10) };
            GameCollection.Start();
            foreach (var (pt, local, _) in cases)
            {
                Credit.strPt = pt;
                Assert.Equal(local, Bonus.GetDayId());
            }
            // After Settle the remote bounds replace the local ones.
            Settle();
            foreach (var (pt, _, remote) in cases)
            {
                Credit.strPt = pt;
                Assert.Equal(remote, Bonus.GetDayId());
            }
        }

        [Fact]
        public void WithoutServerValuesStayAtDefaults()
        {
            string url = System.Environment.GetEnvironmentVariable("CREDIT_SERVER_URL");
            // Points the credit server at a loopback port where nothing answers, and restores the
            // old value in finally so later tests reach the server again.
            System.Environment.SetEnvironmentVariable("CREDIT_SERVER_URL", "http://127.0.0.1:1/");
            try
            {
                GameCollection.Start();
                Settle();
                // Without a reply, the handlers keep null data and defaults, and no guest nickname
                // is set.
                Assert.Null(Remote.bonusHandler.bonusData);
                Assert.Null(Remote.rewardConfigHandler.rewardConfigData);
                Assert.Equal(-1, Remote.bonusSpeedHandler.fullSpeedCount);
                Assert.Equal(0, Remote.levelScoreHandler.CubeModeLevelScore);
                Assert.Null(Credit.nickname);

                // 13.00 falls between the local bounds 12 and 15, so this is day 2, while BonusMgr
                // keeps interval 20 and power count 120.
                Credit.strPt = "1300";
                Bonus.GetLevelCompleteBonusValue();
                Assert.Equal(20, Bonus.classicModeBonusInterval);
                Assert.Equal(120, Bonus.GetRedpackPowerCount());
                Assert.Equal(2, Bonus.GetDayId());

                // A mission submitted with no server leaves the balance unchanged and opens no
                // bonus panel.
                CreditServerMgr.S.MissionSubmit("day2_single", 50, 0, 1, true);
                Settle();
                Assert.Equal("1300", Credit.strPt);
                Assert.Null(Open("GetBonusPanel"));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("CREDIT_SERVER_URL", url);
            }
        }
    }
}
