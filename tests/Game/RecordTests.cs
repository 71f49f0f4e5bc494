/*
 * Covers message recording and playback, plus a set of table, room and text helpers. RecordThree
 * records three messages at different frames, and ResetData closes the record. Replay plays
 * CurTotalRecordMsg through a RecordPlayMsgManager, logging each dispatched event with its delay
 * from the start in milliseconds, and can stop playback after a given count. The remaining tests
 * check snooker give-up scores, seat lookup, quick-match room choice, pve texts and layout
 * parsing, and conversion to Traditional Chinese.
 */
using System.Collections.Generic;
using System.Linq;
using GameMain;
using QualeZo;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class RecordTests
    {
        /// <summary>三条消息录在第 0、3、5 帧（0、60、100 毫秒），录完交给 CurTotalRecordMsg</summary>
        static PlayBackData RecordThree()
        {
            PlayBackData data = new PlayBackData();
            data.AddMsg(new game_snk_yield_ball_toc { Step = 1 }, "game_snk_yield_ball_toc");
            Engine.RunFrames(3);
            data.AddMsg(new game_snk_change_player_notify { GoalType = 2 }, "game_snk_change_player_notify");
            Engine.RunFrames(2);
            data.AddMsg(new game_snk_yield_ball_toc { Step = 2 }, "game_snk_yield_ball_toc");
            // ResetData moves the recorded list into CurTotalRecordMsg and leaves m_messageList
            // empty, as the first test checks.
            data.ResetData();
            return data;
        }

        static List<string> Replay(PlayBackData data, int stopAfter, int frames)
        {
            List<string> got = new List<string>();
            float start = 0;
            RecordPlayMsgManager player = new GameObject("player").AddComponent<RecordPlayMsgManager>();
            EventCallback listener = (id, content) =>
            {
                // Each entry is the event id, the message text with spaces removed and the
                // milliseconds since start, rounded; for the third message that is
                // game_snk_yield_ball_toc {"step":2} @100.
                got.Add(id + " " + content.ToString().Replace(" ", "") + " @" + Mathf.RoundToInt((Time.time - start) * 1000));
                // A stopAfter of 0 never stops playback, since got already holds at least one
                // entry when this is checked.
                if (got.Count == stopAfter)
                {
                    player.StopPlayMsg();
                }
            };
            EventEngine.Instance.AddEventListener(EventID.game_snk_yield_ball_toc, listener);
            EventEngine.Instance.AddEventListener(EventID.game_snk_change_player_notify, listener);
            try
            {
                Engine.Step();
                // start is read after one step, so offsets count from the frame in which playback
                // starts and the first message shows @0.
                start = Time.time;
                player.StartPlayMsg(data.CurTotalRecordMsg.Datas.ToList());
                Engine.RunFrames(frames);
            }
            finally
            {
                EventEngine.Instance.RemoveEventListener(EventID.game_snk_yield_ball_toc, listener);
                EventEngine.Instance.RemoveEventListener(EventID.game_snk_change_player_notify, listener);
            }
            return got;
        }

        [Fact]
        public void ARecordPlaysBackInOrderAtItsRecordedTimesUnderTheLiveEventIds()
        {
            Engine.Reset();
            PlayBackData data = RecordThree();
            Assert.Empty(data.m_messageList.Datas);
            Assert.Equal(new[] { "game_snk_yield_ball_toc", "game_snk_change_player_notify", "game_snk_yield_ball_toc" },
                data.CurTotalRecordMsg.Datas.Select(d => d.TocName));

            // A stopAfter of 0 plays everything, and ten 20 ms frames (200 ms) run past the last
            // message at 100 ms.
            List<string> got = Replay(data, 0, 10);

            Assert.Equal(new[]
            {
                "game_snk_yield_ball_toc {\"step\":1} @0",
                "game_snk_change_player_notify {\"goalType\":2} @60",
                "game_snk_yield_ball_toc {\"step\":2} @100",
            }, got);
        }

        [Fact]
        public void StoppingAPlaybackDropsTheMessagesNotYetPlayed()
        {
            Engine.Reset();
            // Stopping from the listener after the second message leaves the third, due at 100 ms,
            // unplayed.
            List<string> got = Replay(RecordThree(), 2, 10);
            Assert.Equal(2, got.Count);
        }

        [Fact]
        public void ResettingWithNothingRecordedKeepsTheLastRecord()
        {
            Engine.Reset();
            PlayBackData data = RecordThree();
            // A second ResetData with no new messages leaves the three-message record in place.
            data.ResetData();
            Assert.Equal(3, data.CurTotalRecordMsg.Datas.Count);
        }

        [Fact]
        public void SnookerFaultScoreClearsAndGivingUpNeedsMoreThanTheTableHolds()
        {
            TableDataSnk snk = new TableDataSnk();
            snk.FaultScore = 7;
            snk.ResetFaultScore();
            Assert.Equal(0, snk.FaultScore);

            snk.SurplusScore = 27;
            snk.SelfSnkScore = 20;
            snk.OpponentSnkScore = 60;
            // Giving up is allowed when the opponent's lead exceeds what the table still holds: 60
            // - 20 = 40 is more than 27, while 47 - 20 = 27 is not.
            Assert.True(snk.IsCanGiveUpSelf);
            snk.OpponentSnkScore = 47;
            Assert.False(snk.IsCanGiveUpSelf);
            // Value 3 is SNKGoalTypeBall, and Snkany shares that value.
            Assert.Equal(SNK_GOAL_TYPE.SNKGoalTypeBall, (SNK_GOAL_TYPE)3);
            Assert.Equal(SNK_GOAL_TYPE.Snkany, SNK_GOAL_TYPE.SNKGoalTypeBall);
        }

        [Fact]
        public void MySeatIsTheOneIHoldAndTheOpponentHasTheOther()
        {
            TableData table = new TableData();
            // With no seats, my seat defaults to 1 and there is no self info.
            Assert.Equal(1, table.getMySeatId());
            Assert.Null(table.getSelfInfo());

            s_room_seat other = new s_room_seat { Userid = PlayerModule.Instance.PlayerId + 1 };
            s_room_seat me = new s_room_seat { Userid = PlayerModule.Instance.PlayerId };
            table.Seats.Add(other);
            table.Seats.Add(me);
            // Seat ids follow list order from 1, so my entry, added second, is seat 2, and the
            // other entry is the opponent.
            Assert.Equal(2, table.getMySeatId());
            Assert.Same(me, table.getSelfInfo());
            Assert.Same(other, table.getOpponentInfo());

            table.CurRoomConfig = new Config.Room { Id = 3 };
            // resetTable empties the seats but keeps CurRoomConfig, whose RoomId reads the Id set
            // here.
            table.resetTable();
            Assert.Empty(table.Seats);
            Assert.Equal(3u, table.CurRoomConfig.RoomId);
        }

        [Fact]
        public void QuickMatchPicksTheDearestPaidRoomTheCoinsCover()
        {
            // Room 1 is free (PriceTye 0); the others are paid at 100, 500 and 2000.
            List<Config.Room> rooms = new List<Config.Room>
            {
                new Config.Room { Id = 1, PriceTye = 0, GamblePrice = 0 },
                new Config.Room { Id = 2, PriceTye = 1, GamblePrice = 100 },
                new Config.Room { Id = 3, PriceTye = 1, GamblePrice = 500 },
                new Config.Room { Id = 4, PriceTye = 1, GamblePrice = 2000 },
            };
            // Coin lives on the shared PlayerModule.Instance, so it is restored in finally.
            int coin = PlayerModule.Instance.Coin;
            try
            {
                Config.Room room;
                // With 1000 coins, 500 is the dearest paid price covered, giving room 3; room 4
                // costs 2000.
                PlayerModule.Instance.Coin = 1000;
                new ModeSelectData().getQuicklyConfig(rooms, out room);
                Assert.Equal(3, room.Id);
                // With 50 coins no paid room is covered, and the free room is not chosen, so room
                // is null.
                PlayerModule.Instance.Coin = 50;
                new ModeSelectData().getQuicklyConfig(rooms, out room);
                Assert.Null(room);
            }
            finally
            {
                PlayerModule.Instance.Coin = coin;
            }
        }

        [Fact]
        public void PveTextsNameNumbersAndPocketsAndReadBallLayouts()
        {
            PveData pve = new PveData();
            Assert.Equal(new[] { "三", "十", "十二", "二十", "二十五" },
                new[] { "3", "10", "12", "20", "25" }.Select(pve.PveChinesNum));
            Assert.Equal("左上袋", pve.SetPointTxt(1));
            Assert.Equal("中袋", pve.PveSpecialBag("7"));
            // Special pocket 7 maps to the normal pockets 4 and 6; a normal pocket such as 3 comes
            // back unchanged.
            Assert.Equal("4,6", pve.PveSpecialPacket2Normal("7"));
            Assert.Equal("3", pve.PveSpecialPacket2Normal("3"));

            // A layout is entries split by ';', each a ball index, then ':', then x,y; the
            // position part comes back as written.
            List<BallPosData> balls = pve.ReturnToBallPosData("0:-2.8,-1.2;3:1.5,0.4");
            Assert.Equal(new[] { "0 -2.8,-1.2", "3 1.5,0.4" }, balls.Select(b => b.ballIndex + " " + b.pos));
        }

        [Fact]
        public void TraditionalChineseReplacesOnlyTheCharactersThatDiffer()
        {
            // Only 余 and 领 change; digits, colons, spaces and 球桌 are the same in both scripts.
            Assert.Equal("剩餘:27 領先:5 球桌", ChineseConvert.ToTraditional("剩余:27 领先:5 球桌"));
        }
    }
}
