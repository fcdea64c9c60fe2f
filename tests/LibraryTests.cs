using System;
using System.Collections.Generic;
using System.IO;
using Ixberex;
using Ixberex.API;
using SydaTia.Example;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace SydaTia.Tests
{
    /// <summary>
    /// The library parts (JSON, main tasks, ad effects, credit tasks and draws, equip) through
    /// their users' calls, then their rules.
    /// </summary>
    [Collection("Game")]
    public class LibraryTests
    {
        /// <summary>
        /// Records the id of every task whose state change MainTaskMgr reports, in the order the
        /// reports arrive, so a test can check which tasks were announced and when.
        /// </summary>
        class Observer : IMainTaskObserver
        {
            public List<int> heard = new List<int>();
            public void OnTaskStateChanged(TaskItem task) { heard.Add(task.GetId()); }
        }

        /// <summary>
        /// Looks up the GameDataMgr singleton on every access, so after a restart it returns the
        /// new game's data and not an earlier object.
        /// </summary>
        static PlayerInfoData Player { get { return TSingleton<GameDataMgr>.S.GetPlayerInfoData(); } }
        /// <summary>
        /// Ids come in list order, and the tests compare them with arrays, so a change in how the
        /// list is refilled shows up as a failure.
        /// </summary>
        static List<int> OpenIds() { return MainTaskMgr.S.CurTaskList.ConvertAll(t => t.GetId()); }
        /// <summary>
        /// Indexes the current list, whose entries shift after each claim: Open(1) is task 2 before
        /// any claim and task 3 once task 1 is claimed.
        /// </summary>
        static TaskItem Open(int index) { return MainTaskMgr.S.CurTaskList[index]; }
        /// <summary>
        /// The first argument names the check and an optional second gives the count. One trigger
        /// with no count plus one with count 3 adds up to 4 further down.
        /// </summary>
        static void Send(params object[] args) { TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger, args); }

        /// <summary>
        /// Sets the save folder before Reset, so the reset engine starts against a new, unique
        /// folder.
        /// </summary>
        static void FreshEngine()
        {
            EngineHost.SaveDir = GameCollection.NewSaveDir();
            EngineHost.Reset();
        }

        [Fact]
        public void JsonParseReadsEveryKindOfValue()
        {
            var root = JSON.Parse("{\"name\": \"cat\\n\\u0041\", \"lv\": 3, \"rate\": -1.5e1, \"on\": true, \"off\": null, \"list\": [1, \"two\", {}]}");

            Assert.True(root.IsObject);
            Assert.Equal(6, root.Count);
            Assert.Equal("cat\nA", root["name"].Value);
            Assert.Equal("3", root["lv"].Value);
            Assert.Equal(JSONNodeType.Number, root[1].Tag);
            // A number comes back as plain text, so -1.5e1 reads as "-15".
            Assert.Equal("-15", root["rate"].Value);
            Assert.Equal("true", root["on"].Value);
            Assert.Equal(JSONNodeType.NullValue, root["off"].Tag);
            var list = root["list"];
            Assert.Equal("two", list[1].Value);
            Assert.True(list[2].IsObject);
            Assert.Equal(3, list.Count);
            var arr = JSON.Parse("[1, 2, 3]");
            // On an array, Remove with an index out of range returns null. Removing by node
            // returns that same node, and removing by index returns the removed node. After these
            // three calls only 3 is left.
            Assert.Null(arr.Remove(9));
            Assert.Same(arr[1], arr.Remove(arr[1]));
            Assert.Equal("1", arr.Remove(0).Value);
            Assert.Equal("[3]", arr.ToString());
            Assert.Same(list, root.Remove("list"));
            Assert.Equal(5, new List<JSONNode>(root.Children).Count);
            // A missing value or an unclosed array throws FormatException instead of returning
            // part of a tree.
            Assert.Throws<FormatException>(() => JSON.Parse("{\"a\": }"));
            Assert.Throws<FormatException>(() => JSON.Parse("[1, 2"));
        }

        [Fact]
        public void JsonLazyCreatorAddsItselfOnlyWhenSet()
        {
            var obj = new JSONObject();
            // Reading a missing key returns a placeholder and does not add the key, so the count
            // stays 0 until something is set through it.
            var hero = obj["hero"];
            Assert.IsType<JSONLazyCreator>(hero);
            Assert.Equal(0, obj.Count);

            hero["hp"] = new JSONNumber(120);
            // Chained placeholders build the whole path on one set. The integer index makes
            // "items" an array and the string keys make objects.
            obj["bag"]["items"][0] = new JSONString("sword");

            Assert.Equal(2, obj.Count);
            Assert.Equal("120", obj["hero"]["hp"].Value);
            Assert.Equal("sword", obj["bag"]["items"][0].Value);

            // A kept creator sets into the container its first set made; a keyless Add makes an array.
            hero["mp"] = new JSONNumber(30);
            var a = obj["a"];
            a["b"]["c"] = new JSONNumber(1);
            a["b"]["d"] = new JSONNumber(2);
            obj["list"].Add(new JSONString("x"));
            // Compact text puts ", " between members and no space around colons. Keys keep the
            // order in which they were first set.
            Assert.Equal("{\"hero\":{\"hp\":120, \"mp\":30}, \"bag\":{\"items\":[\"sword\"]}, \"a\":{\"b\":{\"c\":1, \"d\":2}}, \"list\":[\"x\"]}", obj.ToString());
        }

        [Fact]
        public void JsonObjectSerialisesAsTextAndBinary()
        {
            var obj = new JSONObject();
            obj["a"] = new JSONNumber(1);
            obj["s"] = new JSONString("q\"t");
            obj.Add("arr", JSON.Parse("[true, null]"));
            // Setting null keeps the key with a null value instead of removing it, so "gone" is
            // printed and counted.
            obj["gone"] = null;

            Assert.Equal("{\"a\":1, \"s\":\"q\\\"t\", \"arr\":[true, null], \"gone\":null}", obj.ToString());
            Assert.Equal("{ \n\t\"a\" : 1, \n\t\"s\" : \"q\\\"t\", \n\t\"arr\" : [ \n\t\ttrue, \n\t\tnull\n\t], \n\t\"gone\" : null\n}", obj.ToString("\t"));
            Assert.Equal(obj.ToString(), JSON.Parse(obj.ToString("  ")).ToString());

            var ms = new MemoryStream();
            // The binary form writes each node as a tag byte followed by its content. Containers
            // add an Int32 count, each object member writes its key as a length-prefixed string
            // before the value, and numbers are doubles.
            obj.Serialize(new BinaryWriter(ms));
            var r = new BinaryReader(new MemoryStream(ms.ToArray()));
            Assert.Equal(2, r.ReadByte());
            // The count of 4 includes the null-valued "gone" member.
            Assert.Equal(4, r.ReadInt32());
            Assert.Equal("a", r.ReadString());
            Assert.Equal(4, r.ReadByte());
            Assert.Equal(1.0, r.ReadDouble());
            Assert.Equal("s", r.ReadString());
            Assert.Equal(3, r.ReadByte());
            Assert.Equal("q\"t", r.ReadString());
            Assert.Equal("arr", r.ReadString());
            Assert.Equal(1, r.ReadByte());
            Assert.Equal(2, r.ReadInt32());
            Assert.Equal(6, r.ReadByte());
            Assert.True(r.ReadBoolean());
            Assert.Equal(5, r.ReadByte());
            Assert.Equal("gone", r.ReadString());
            Assert.Equal(5, r.ReadByte());
            // The reader ends exactly at the stream's end, so nothing is written after the last
            // value.
            Assert.Equal(ms.Length, r.BaseStream.Position);
        }

        [Fact]
        public void MainTaskFinishesOnCoinsAndClaimPaysIntoPlayerInfo()
        {
            // A new save folder means the open tasks start at 1, 2, 3.
            GameCollection.Start();
            var ob = new Observer();
            MainTaskMgr.S.AddMainTaskObserver(ob);
            Assert.Equal(new[] { 1, 2, 3 }, OpenIds());

            // Task 1 finishes at 100 coins. At 99 it stays open, and the 100th coin finishes it,
            // tells the observer once and records it in the saved finished list.
            Player.AddCoinNum(99);
            Assert.False(Open(0).IsFinished());
            Player.AddCoinNum(1);
            Assert.True(Open(0).IsFinished());
            Assert.Equal(new[] { 1 }, ob.heard);
            Assert.Equal(1, TSingleton<GameDataMgr>.S.GetMainTaskData().finishedTaskList[0].taskId);

            // Task 1 pays 50 coins (GoldRewardHandler); 150 coins reach the targets of 2 (120) and 3 (150).
            MainTaskMgr.S.ClaimReward(Open(0));
            // Claiming pays 50 (100 + 50 = 150) and refills the list with task 4. Because 150
            // already meets the targets of tasks 2 and 3, the observer hears of both as well.
            Assert.Equal(150, Player.GetCoinNum());
            Assert.Equal(new[] { 2, 3, 4 }, OpenIds());
            Assert.Equal(new[] { 1, 2, 3 }, ob.heard);

            // After the refill, Open(1) is task 3. Its reward is 2 diamonds, and the list refills
            // to 2, 4, 5.
            MainTaskMgr.S.ClaimReward(Open(1));
            Assert.Equal(2, Player.GetDiamondNum());
            Assert.Equal(new[] { 2, 4, 5 }, OpenIds());
        }

        [Fact]
        public void RefillTakesTheLowestUnclaimedAndSavedStateLasts()
        {
            // The same folder is passed to both starts, so the second start loads what the first
            // one saved.
            string dir = GameCollection.NewSaveDir();
            GameCollection.Start(dir);
            Player.AddCoinNum(150);
            // 150 coins finish tasks 1 to 3. Claiming task 2 adds 30 (180), and 4 joins the list
            // as the lowest id not yet claimed, while finished but unclaimed task 1 stays.
            MainTaskMgr.S.ClaimReward(Open(1));
            Assert.Equal(180, Player.GetCoinNum());
            Assert.Equal(new[] { 1, 3, 4 }, OpenIds());
            // With the coins set to 0, anything still finished after the restart must come from
            // the save, not from a new coin check: task 1 reloads as finished and task 4 does not.
            Player.SetCoinNum(0);

            GameCollection.Start(dir);
            Assert.Equal(new[] { 1, 3, 4 }, OpenIds());
            Assert.True(Open(0).IsFinished());
            Assert.False(Open(2).IsFinished());
        }

        [Fact]
        public void AdEffectsLastTheirTimeOrRunAtOnce()
        {
            FreshEngine();
            var ad = new DoubleIncomeAdHandler(AdType.DoubleIncome);
            ad.Handle();
            // A double-income ad sets the global flag and lasts 1800 seconds.
            Assert.True(AdEffectParams.isInDoubleIncomeAdEnhance);
            Assert.Equal(1800f, ad.GetLeftTime());

            bool called = false;
            // An instant ad runs the given Action during Handle and has no duration.
            new InstantMethodAdHandler(AdType.InstantMethod).Handle((Action)(() => called = true));
            Assert.True(called);
            Assert.Equal(0f, new InstantMethodAdHandler(AdType.InstantMethod).GetLeftTime());
        }

        [Fact]
        public void TimedEffectEndsWhenItsTimeRunsOut()
        {
            FreshEngine();
            var ad = new DoubleIncomeAdHandler(AdType.DoubleIncome);
            ad.Handle();
            EngineHost.Run(1000.5f);
            // 1800 − 1000.5 = 799.5 remaining, which reads as 800. A second Handle adds another
            // 1800, giving 2600.
            Assert.Equal(800f, ad.GetLeftTime());
            ad.Handle();
            Assert.Equal(2600f, ad.GetLeftTime());
            EngineHost.Run(2599f);
            Assert.True(AdEffectParams.isInDoubleIncomeAdEnhance);

            // The flag holds through 2599 seconds, and the final second ends it and sets the left
            // time to 0.
            EngineHost.Run(1f);
            Assert.False(AdEffectParams.isInDoubleIncomeAdEnhance);
            Assert.Equal(0f, ad.GetLeftTime());
        }

        [Fact]
        public void CreditTasksCountTheirTypeAndDrawsAreRecorded()
        {
            FreshEngine();
            var task = new CreditJPTaskData { taskType = CreditTaskType.CheckActLevelPass };
            var handler = new CreditJackpotHandler();
            handler.RegisterHandler(task);
            // Only triggers named after the task's type are counted: 1 + 3 = 4, and the red pack
            // trigger is ignored. After UnRegisterHandler, nothing more is counted.
            Send("CheckActLevelPass");
            Send("CheckActLevelPass", 3);
            Send("CheckActRedPackOpen", 5);
            Assert.Equal(4, task.current);
            handler.UnRegisterHandler();
            Send("CheckActLevelPass");
            Assert.Equal(4, task.current);

            var draws = new CreditDrawData();
            // One draw of id 2 creates a record with count 1, and one AddDailyCount leaves
            // dailyCount at 9. ResetDaily removes all records and sets both daily counters to 10.
            draws.AddDrawRecord(2);
            draws.AddDailyCount();
            Assert.Equal(1, draws.GetRecord(2).count);
            Assert.Equal(9, draws.dailyCount);
            draws.ResetDaily();
            Assert.Null(draws.GetRecord(2));
            Assert.Equal(10, draws.dailyCount);
            Assert.Equal(10, draws.dailyBreakCount);

            // Loaded data without its record list resets too.
            draws = LitJson.JsonMapper.ToObject<CreditDrawData>("{\"lstItemRecords\": null, \"dailyCount\": 0}");
            draws.ResetDaily();
            Assert.Equal(10, draws.dailyCount);
        }

        [Fact]
        public void AdShowTaskDoesNotCountDuringTheCooldown()
        {
            FreshEngine();
            var task = new CreditJPADTaskData();
            var handler = new CreditJackpotHandler();
            handler.RegisterHandler(task);
            // The first show counts. DORunTime then starts a cooldown, and a show during it is not
            // counted.
            Send("CheckActAdShow");
            handler.DORunTime();
            Send("CheckActAdShow");
            Assert.Equal(1, task.current);

            EngineHost.Run(45.5f);
            // The remaining time is minutes:seconds with no zero padding ("0:1"). At 299.5 seconds
            // a show still isn't counted, and at 300.5 seconds it counts, with a count of 2 giving
            // 3.
            Assert.Equal("4:15", handler.GetRemainTimeStr());
            EngineHost.Run(254f);
            Send("CheckActAdShow");
            Assert.Equal(1, task.current);
            EngineHost.Run(1f);
            Send("CheckActAdShow", 2);
            Assert.Equal(3, task.current);
            Assert.Equal("0:1", handler.GetRemainTimeStr());
        }

        [Fact]
        public void DrawRecordsBecomeLimitedByTheirRule()
        {
            FreshEngine();
            // Records are kept per id, and only id 3 becomes limited on its third draw. Id 99
            // reaches a count of 3 and is still not limited.
            var draws = new CreditDrawData();
            for (int i = 0; i < 2; i++)
            {
                draws.AddDrawRecord(3);
                draws.AddDrawRecord(1);
                draws.AddDrawRecord(99);
            }
            Assert.False(draws.GetRecord(3).limited);
            draws.AddDrawRecord(3);
            draws.AddDrawRecord(1);
            draws.AddDrawRecord(99);

            Assert.True(draws.GetRecord(3).limited);
            Assert.False(draws.GetRecord(1).limited);
            Assert.False(draws.GetRecord(99).limited);
            Assert.Equal(3, draws.GetRecord(99).count);
        }

        [Fact]
        public void EquipKeyPutsTheFirstHooksSpriteOnTheSkeleton()
        {
            var host = GameCollection.Start();
            var visual = EquipScene.Hero;
            var data = visual.skeletonAnimation.skeletonDataAsset.skeletonData;
            var slot = visual.skeletonAnimation.Skeleton.FindSlot("gun");
            Assert.Null(slot.Attachment.Sprite);

            // Key F sets the sprite on the live skeleton's gun attachment, while the default skin
            // in the shared skeleton data keeps no sprite.
            host.Execute("key F");

            Assert.Equal("gun_sprite", slot.Attachment.Sprite.name);
            Assert.Null(data.DefaultSkin.GetAttachment(0, "gun").Sprite);
        }

        [Fact]
        public void WrongPatternsOfCheckersAndHandlers()
        {
            GameCollection.Start();
            var facility = new FacilityLevelChecker();
            // A pattern without a second part gives target "-1" and zero progress instead of
            // failing, while a non-number part throws FormatException.
            facility.Init("3");
            Assert.Equal("-1", facility.GetTargetValue());
            Assert.Equal(0f, facility.GetProgressPercent());
            Assert.Throws<FormatException>(() => new FacilityLevelChecker().Init("3_x"));
            new ChipsNumberRewardHandler().Init("7");
            Assert.Throws<FormatException>(() => new CollectCoinChecker().Init("lots"));
            // Handle casts its argument to Action, so a string throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => new InstantMethodAdHandler(AdType.InstantMethod).Handle("no action"));

            // An unfinished task pays nothing and comes back at the end of the list.
            MainTaskMgr.S.ClaimReward(Open(0));
            Assert.Equal(0, Player.GetCoinNum());
            Assert.Equal(new[] { 2, 3, 1 }, OpenIds());

            // A count must be a whole number.
            var handler = new CreditJackpotHandler();
            handler.RegisterHandler(new CreditJPTaskData { taskType = CreditTaskType.CheckActLevelPass });
            // The count is parsed while the event is being sent, so FormatException comes out of
            // Send itself.
            Assert.Throws<FormatException>(() => Send("CheckActLevelPass", "two"));
        }
    }
}
