/*
 * Starts the game through GameCollection, checks the text dump of the open home panel from
 * host.Execute("show"), and drives buttons with "click panel button" commands. Passing the same
 * save directory to a second Start acts as a restart, so saved data and daily-reset rules can be
 * checked across starts. The tests share TSingleton instances and PlayerPrefs, which is why they
 * run in one collection and re-read each singleton after every Start.
 */
using Ixberex;
using SydaTia.Example;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace SydaTia.Tests
{
    /// <summary>
    /// GameInit sets the game going and the home screen opens.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        [Fact]
        public void StartOpensHomeScreenWithZeroBalance()
        {
            var host = GameCollection.Start();

            string shown = host.Execute("show");

            Assert.Contains("panel MainGamePanel", shown);
            // The balance label must read zero on a plain start.
            Assert.Contains("m_BonusValueText: 0元", shown);
            Assert.Contains("[m_ClassicModeBtn]", shown);
            Assert.Contains("[m_CubeModeBtn]", shown);
            Assert.Contains("[m_ClaimBtn]", shown);
        }

        [Fact]
        public void DailyCountersResetOnANewDayOnly()
        {
            string dir = GameCollection.NewSaveDir();
            GameCollection.Start(dir);
            var info = TSingleton<GameDataMgr>.S.GetPlayerInfoData();
            Assert.Equal(1, info.GetDay());
            info.AddGameBonusCount();
            info.AddDailyBonusValue(2.5f);

            // A second start on the same day must keep the daily counters. The info object is
            // fetched again because the checks must see what this start loaded.
            GameCollection.Start(dir);
            info = TSingleton<GameDataMgr>.S.GetPlayerInfoData();
            Assert.Equal(1, info.dailyRandomBonusCount);
            Assert.Equal(2.5f, info.GetDailyBonusValue());
            Assert.Equal(1, info.GetDay());

            // Stores a day number different from today's DayOfYear so the next start should count
            // as a new day. For example, day 100 stores 101 and day 365 stores 1.
            PlayerPrefs.SetInt("DailyRefresh_LastDayKey", System.DateTime.Today.DayOfYear % 365 + 1);
            GameCollection.Start(dir);
            info = TSingleton<GameDataMgr>.S.GetPlayerInfoData();

            Assert.Equal(0, info.dailyRandomBonusCount);
            Assert.Equal(0f, info.GetDailyBonusValue());
            // The day counter goes up by one while both daily values go back to zero.
            Assert.Equal(2, info.GetDay());
        }

        [Fact]
        public void SavedDataLastsToTheNextStart()
        {
            string dir = GameCollection.NewSaveDir();
            GameCollection.Start(dir);
            var data = TSingleton<GameDataMgr>.S;
            data.GetClassicModeData().AddLevel(2);
            data.GetClassicModeData().AddScore(40);
            data.GetCubeModeData().SetHistoryScore(120);
            data.GetCubeModeData().SetLastScore(60);
            DataClassHandler<CreditLocalData>.data.AddPt(880);

            var host = GameCollection.Start(dir);

            data = TSingleton<GameDataMgr>.S;
            // Level 1 plus AddLevel(2) gives 3.
            Assert.Equal(3, data.GetClassicModeData().level);
            Assert.Equal(40, data.GetClassicModeData().score);
            Assert.False(data.GetClassicModeData().isNewGame);
            Assert.Equal(120, data.GetCubeModeData().historyScore);
            Assert.Equal(60, data.GetCubeModeData().lastScore);
            // The 880 points added above show as 8.8元, which is 880 divided by 100.
            Assert.Contains("m_BonusValueText: 8.8元", host.Execute("show"));
        }

        [Fact]
        public void HomeButtonsReachTheirModesAndPanels()
        {
            var host = GameCollection.Start();

            host.Execute("click MainGamePanel m_ClassicModeBtn");
            Assert.Equal(GamePlayMode.ClassicMode, TSingleton<GameWorldMgr>.S.CurrentMode);
            Assert.NotNull(GameHost.FindPanel("ClassicModeGamePanel"));
            Assert.Null(GameHost.FindPanel("MainGamePanel"));

            TSingleton<GameWorldMgr>.S.OnEnterHome();
            // Runs one engine step so the switch back to home takes effect before the classic
            // panel is checked.
            EngineHost.Step();
            Assert.Null(GameHost.FindPanel("ClassicModeGamePanel"));
            host.Execute("click MainGamePanel m_CubeModeBtn");
            Assert.Equal(GamePlayMode.CubeMode, TSingleton<GameWorldMgr>.S.CurrentMode);
            Assert.NotNull(GameHost.FindPanel("CubeModeGamePanel"));

            TSingleton<GameWorldMgr>.S.OnEnterHome();
            host.Execute("click MainGamePanel m_ClaimBtn");
            Assert.NotNull(GameHost.FindPanel("CreditPanel"));
        }
    }
}
