using System.Collections.Generic;
using System.IO;
using GameMain;
using QualeZo;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class ModeTests
    {
        /// <summary>
        /// Lists the set flags separated by single spaces, always in this fixed order, so expected
        /// strings must follow it; with no flag set the result is the empty string, as expected for
        /// EMGT_WATCH_SNK.
        /// </summary>
        static string Flags(GameManager gm)
        {
            List<string> on = new List<string>();
            if (gm.PVPMode) on.Add("PVP");
            if (gm.FriendMode) on.Add("Friend");
            if (gm.AIMode) on.Add("AI");
            if (gm.pveAIMode) on.Add("pveAI");
            if (gm.PracticeMode) on.Add("Practice");
            if (gm.PreviewMode) on.Add("Preview");
            if (gm.pveMode) on.Add("pve");
            if (gm.pveBonusMode) on.Add("pveBonus");
            if (gm.TeachMode) on.Add("Teach");
            if (gm.InfiniteMode) on.Add("Infinite");
            if (gm.LuckyMode) on.Add("Lucky");
            if (gm.offlineMode) on.Add("offline");
            if (gm.isReplay) on.Add("replay");
            if (gm.roomOwner) on.Add("owner");
            return string.Join(" ", on);
        }

        [Fact]
        public void EachHallModeSetsItsTableAndTheFlagsOfItsKind()
        {
            GameManager gm = new GameManager();
            // Each case is the name passed to SetMode, the table GameMode must then hold, and the
            // flags in Flags order; a friend match sets both PVP and Friend, while AI, training
            // and the single-player modes also set offline and owner.
            var cases = new (string, GameModeType, string)[]
            {
                ("MODE_8BALL_PVP", GameModeType.EMGT_ONLINE, "PVP"),
                ("MODE_9BALL_AI", GameModeType.EMGT_ONLINE_NINE, "AI offline owner"),
                ("MODE_8BALL_FRIEND", GameModeType.EMGT_ONLINE, "PVP Friend"),
                ("TRAINING", GameModeType.EMGT_ONLINE, "Practice offline owner"),
                ("Preview", GameModeType.EMGT_ONLINE, "Practice Preview offline owner"),
                ("PveGame", GameModeType.EMGT_ONLINE, "pve offline owner"),
                ("Teach", GameModeType.EMGT_ONLINE, "Teach offline owner"),
                ("InfiniteGame", GameModeType.EMGT_ONLINE, "Infinite offline owner"),
                ("LuckyGame", GameModeType.EMGT_ONLINE, "Lucky offline owner"),
                ("EMGT_WATCH_SNK", GameModeType.EMGT_WATCH_SNK, ""),
                ("EMGT_VIDEO_NINE", GameModeType.EMGT_VIDEO_NINE, "replay"),
            };
            foreach (var c in cases)
            {
                Assert.True(gm.SetMode(c.Item1));
                // Table and flags go into one string prefixed with the mode name, so a failing
                // case shows which mode it was and both halves at once.
                Assert.Equal(c.Item1 + ": " + c.Item2 + " " + c.Item3, c.Item1 + ": " + gm.GameMode + " " + Flags(gm));
            }
            // An unknown name returns false and leaves GameMode as the last case set it,
            // EMGT_VIDEO_NINE.
            Assert.False(gm.SetMode("NoSuchMode"));
            Assert.Equal(GameModeType.EMGT_VIDEO_NINE, gm.GameMode);
        }

        [Fact]
        public void OtherFamiliesSeeTheTableTheyArePlayedOnAndTheAimLineLabelsStayDistinct()
        {
            GameManager gm = new GameManager();
            gm.SetMode("MODE_8BALL_AI");
            // The assertion holds only if all these GameModeType names share the value that
            // SetMode gives MODE_8BALL_AI.
            Assert.True(gm.GameMode == GameModeType.OnlineMode && gm.GameMode == GameModeType.ONLINE_8BALL
                && gm.GameMode == GameModeType.MODE_WATER_AI && gm.GameMode == GameModeType.Eight);
            // None of these names, including those from the other enums, may compare equal to that
            // value.
            Assert.False(gm.GameMode == GameModeType.TRAINING || gm.GameMode == GameModeType.PveGame
                || gm.GameMode == GameModel.PRIMARY_GENERAL || gm.GameMode == GameMode.FiveFlowerPve);
            gm.SetMode("EMGT_VIDEO_SNK");
            // The video snooker table must equal both names and at least one of the three EMode
            // record names.
            Assert.True(gm.GameMode == GameModeType.VideoSnookerMode && gm.GameMode == GameMode.SnkVideo
                && (gm.GameMode == EMode.Record || gm.GameMode == EMode.RecordFriend || gm.GameMode == EMode.RecordPip));
            GameModeType[] labels =
            {
                GameModeType.TRAINING, GameModeType.ONLINE_8BALL, GameModeType.TWITCH_GM_8BALL, GameModeType.TWITCH_GM_PVP_S8,
                GameModeType.INTER_GM_8BALL, GameModeType.INTER_GM_PVP_S8, GameModeType.ONLINE_SNOOKER,
                GameModeType.TWITCH_GM_SNOOKER, GameModeType.INTER_GM_SNOOKER,
            };
            // The HashSet drops duplicates, so its count equals the array length only if no two
            // labels share a value.
            Assert.Equal(labels.Length, new HashSet<GameModeType>(labels).Count);
            // The member's numeric value must be exactly 1001.
            Assert.Equal(1001, (int)GameModeEnum.Multiplayer1001);
        }

        [Fact]
        public void BroadcastsShowForAllModesOrForTheListedTables()
        {
            GameManager gm = new GameManager();
            gm.SetMode("EMGT_WATCH");
            // "0" shows the broadcast whatever the mode.
            Assert.True(gm.isShowBroadcastByMode("0"));
            // A comma-separated list shows it when it contains the current mode's number; "1,2"
            // contains neither, so the next check expects it hidden.
            Assert.True(gm.isShowBroadcastByMode("1," + (int)GameModeType.EMGT_WATCH));
            Assert.False(gm.isShowBroadcastByMode("1,2"));
        }

        [Fact]
        public void ResetAllDataClearsTheGameButKeepsModeRoomAndBalls()
        {
            Engine.Reset();
            GameManager gm = new GameManager();
            gm.SetMode("PveGame");
            GameObject[] balls = { new GameObject("WhiteBall"), new GameObject("Ball1") };
            // whiteBall is expected to come from this array's first entry, which is checked after
            // the reset.
            gm.balls = balls;
            gm.isReplay = true;
            gm.wasFault = true;
            gm.faultMessageID = 7;
            gm.iWon = true;
            gm.playersHaveTypes = true;
            gm.myLink = 3;
            gm.offlinePlayerTurn = 2;
            gm.IsFirstShot = false;
            gm.potedBallList.Add(0, 2);
            gm.BallsInPerSteps.Add(5);
            gm.PveGoalBallsID.Add(3);
            gm.pveBallIn.Balls.Add(new ballin { Ballid = 3 });
            gm.ballsState = new List<ballState>();
            gm.changeOperater = true;
            // Setting changeOperater back to false leaves HasChangeOppenerate true, so the test
            // can see resetAllData clear a flag that a later false does not.
            gm.changeOperater = false;
            Assert.True(gm.HasChangeOppenerate);

            gm.resetAllData();

            Assert.False(gm.wasFault || gm.iWon || gm.playersHaveTypes || gm.HasChangeOppenerate);
            // The sum is 0 when every counter and list here is back to 0, which checks all of them
            // in one assert.
            Assert.Equal(0, gm.faultMessageID + gm.myLink + gm.potedBallList.Count + gm.BallsInPerSteps.Count
                + gm.PveGoalBallsID.Count + gm.pveBallIn.Balls.Count);
            // The offline turn returns to 1, not 0, and IsFirstShot is set again.
            Assert.Equal(1, gm.offlinePlayerTurn);
            Assert.True(gm.IsFirstShot);
            Assert.Null(gm.ballsState);
            // Mode flags and isReplay survive the reset, so the PveGame flags plus replay remain.
            Assert.Equal("pve offline replay owner", Flags(gm));
            Assert.Equal(GameModeType.EMGT_ONLINE, gm.GameMode);
            Assert.Same(balls[0], gm.whiteBall);
        }

        [Fact]
        public void TheHallHandsTheModeOverOnceThroughGameModeChangedAndOnlyWithAFile()
        {
            Engine.Reset();
            // The old path is restored in finally, since Engine.persistentDataPath is shared with
            // later tests.
            string old = Engine.persistentDataPath;
            string dir = Path.Combine(Path.GetTempPath(), "hall_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            Engine.persistentDataPath = dir;
            // The config tables are placed under res/table in the temporary folder and then
            // loaded.
            MatchRun.CopyTables(Path.Combine(dir, "res", "table"));
            Config.TableManager.Instance.Load();
            List<object> got = new List<object>();
            EventCallback listener = (id, content) => got.Add(content);
            EventEngine.Instance.AddEventListener(EventID.GameModeChanged, listener);
            try
            {
                // With no hall.txt in the folder, a hall's tick raises nothing.
                new HallStandIn().Tick();
                Assert.Empty(got);

                File.WriteAllText(Path.Combine(dir, "hall.txt"), "EMGT_WATCH_NINE\n");
                HallStandIn hall = new HallStandIn();
                // Two ticks on one hall still give a single GameModeChanged whose content is the
                // mode read from the file, and the shared GameManager.Instance takes that mode.
                hall.Tick();
                hall.Tick();
                Assert.Equal(new object[] { GameModeType.EMGT_WATCH_NINE }, got);
                Assert.Equal(GameModeType.EMGT_WATCH_NINE, GameManager.Instance.GameMode);
            }
            finally
            {
                EventEngine.Instance.RemoveEventListener(EventID.GameModeChanged, listener);
                Engine.persistentDataPath = old;
                Directory.Delete(dir, true);
            }
        }
    }
}
