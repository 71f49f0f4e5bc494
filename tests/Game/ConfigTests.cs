/*
 * Checks that the game's data tables load from a res/table folder under the persistent data path,
 * and that row lookups, text and item helpers, time helpers and the step guide give the expected
 * values. The table-reading tests first call LoadShippedTables, so each works on its own freshly
 * loaded copy through the shared TableManager.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Config;
using GameMain;
using QualeZo;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class ConfigTests
    {
        /// <summary>
        /// Lays GameMain's shipped tables (copied to the test output under table/) out in a fresh
        /// persistent data folder as res/table/, the way the launcher does, and loads them.
        /// </summary>
        static string LoadShippedTables()
        {
            // A GUID-named folder gives each call an empty data folder, so a table rewritten by
            // one test, such as Cue.json below, does not reach another.
            string dir = Path.Combine(Path.GetTempPath(), "pool-config-" + Guid.NewGuid().ToString("N"));
            string tableDir = Path.Combine(dir, "res", "table");
            MatchRun.CopyTables(tableDir);
            Engine.persistentDataPath = dir;
            TableManager.Instance.Load();
            return tableDir;
        }

        [Fact]
        public void TablesLoadFromResTableAndRowsAreFoundById()
        {
            LoadShippedTables();
            // -1 as the second argument picks the row that has only one key.
            Assert.Equal("effect_16", TableManager.Instance.GetTableItem<PotFeedback>(16, -1).Effect);
            Assert.Contains("@$@", TableManager.Instance.GetTableItem<Broadcast1>(1, -1).BroadcastName);
            Room room = TableManager.Instance.GetTableItem<Room>(2);
            Assert.Equal(2u, room.RoomId);
            Assert.Equal(1, room.PriceTye);
            // An id with no row gives null rather than throwing.
            Assert.Null(TableManager.Instance.GetTableItem<Broadcast2>(999, -1));
        }

        [Fact]
        public void SecondArgumentPicksTheRowOfATwoKeyTableAndMinusOneMeansTheOneKeyRow()
        {
            string tableDir = LoadShippedTables();
            // Both rows have Id 7 and only the second has a SubId, so they differ only by the
            // second key.
            File.WriteAllText(Path.Combine(tableDir, "Cue.json"),
                "[{\"Id\": 7, \"EffectId\": \"a\"}, {\"Id\": 7, \"SubId\": 2, \"EffectId\": \"b\"}]");
            // The rewritten file takes effect only after this second Load.
            TableManager.Instance.Load();
            Assert.Equal("a", TableManager.Instance.GetTableItem<Cue>(7).EffectId);
            Assert.Equal("b", TableManager.Instance.GetTableItem<Cue>(7, 2).EffectId);
            // A SubId with no row gives null, not the one-key row.
            Assert.Null(TableManager.Instance.GetTableItem<Cue>(7, 3));
        }

        [Fact]
        public void TextsAreTakenInTheAskedLanguageAndItemsByIdFromTheItemTable()
        {
            LoadShippedTables();
            // With no language, the part before "|" comes back; with English, the part after it; a
            // string with no "|" comes back whole.
            Assert.Equal("一杆清台", CommonFun.ReturnTxt("一杆清台|Clearance"));
            Assert.Equal("Clearance", CommonFun.ReturnTxt("一杆清台|Clearance", LanguageType.English));
            Assert.Equal("好球", "好球".ReturnTxt(LanguageType.English));
            Assert.Equal("体力", CommonFun.GetItemName(3));
            Assert.Equal("每开始一局闯关消耗体力", CommonFun.GetItemDes(3));
            // An id missing from the item table gives an empty string.
            Assert.Equal("", CommonFun.GetItemName(999));
        }

        [Fact]
        public void TimeHelpersFormatSecondsAndGiveTheCurrentUnixSecond()
        {
            // 3725 seconds is 1 hour (3600) plus 2 minutes (120) plus 5 seconds, each padded to
            // two digits.
            Assert.Equal("01:02:05", CommonFun.ConvertTimeFormat("3725", CommonFun.TimeFormatType.HourMinuteSecond));
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // The upper bound now + 1 allows for the clock passing a second boundary between the
            // two readings.
            Assert.InRange(CommonFun.ReturnTimeNow(), now, now + 1);
        }

        [Fact]
        public void GuideShowsItsStepsInOrderAndEndsAfterTheLastRow()
        {
            LoadShippedTables();
            List<int> shown = new List<int>();
            EventCallback onTarget = (id, content) => shown.Add(((GuideTarget)content).TargetId);
            EventEngine.Instance.AddEventListener(EventID.EVENT_RIZHONG_TIPS_ADD_TARGET, onTarget);
            GuideManager guide = GuideManager.Instance;
            guide.IsGuide = true;
            guide.ShowNextTargetGuide(12);
            guide.ShowNextTargetGuide(0);
            guide.ShowNextTargetGuide();
            guide.ShowNextTargetGuide();
            Assert.Equal(15, guide.CurrGuideConfig.TargetId);
            guide.ShowNextTargetGuide();
            // The listener is removed before the asserts, so it is gone from the shared
            // EventEngine even when an assert fails.
            EventEngine.Instance.RemoveEventListener(EventID.EVENT_RIZHONG_TIPS_ADD_TARGET, onTarget);
            Assert.Equal(new[] { 12, 13, 14, 15 }, shown);
            // Five calls raise four events, 12 to 15; the fifth call, past the last row, ends the
            // guide and clears its current row.
            Assert.False(guide.IsGuide);
            Assert.Null(guide.CurrGuideConfig);
        }
    }
}
