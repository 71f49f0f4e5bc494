using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GameMain;
using Google.Protobuf;
using LocalServer;
using QualeZo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Online play, spectating and replay: the match's messages through NetService, with the game
    /// server stand-in on 127.0.0.1 playing the other seat as at the start.
    /// </summary>
    public class OnlineTests
    {
        /// <summary>A match of the mode whose NetService finds the server through server.txt, as at the start.</summary>
        static MatchRun Online(string mode, GameServer server)
        {
            MatchRun run = new MatchRun(mode);
            File.WriteAllText(Path.Combine(Engine.persistentDataPath, "server.txt"), "127.0.0.1:" + server.Port);
            NetService.Instance.Init();
            return run;
        }

        /// <summary>Frames, reading the link each frame as GameMainInit.UpdateGameMain does, until done.</summary>
        static bool Run(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                Engine.Step();
                NetService.Instance.Update();
                Thread.Sleep(1);
            }
            return done();
        }

        /// <summary>A message handed to NetService as received from the server.</summary>
        static void Receive(IMessage msg)
        {
            NetService.Instance.OnReceive(new PackageIn(NetMsgTable.CmdOf(msg.Descriptor), msg.ToByteArray()));
            NetService.Instance.Update();
        }

        static T Field<T>(IMessage msg, string name)
        {
            return (T)msg.Descriptor.FindFieldByName(name).Accessor.GetValue(msg);
        }

        static CueController Cue
        {
            get { return (CueController)GameManager.Instance.cueController; }
        }

        static Vector3 White
        {
            get { return GameManager.Instance.whiteBall.transform.position; }
        }

        /// <summary>The white ball's place in each ball frame the client sent.</summary>
        static List<Vector3> SentWhite(GameServer server)
        {
            return server.Received.Select(m => m is game_self_power_dir_syn_tos f ? f.Status[0] : m is game_snk_ball_status_syn_tos s ? s.Status[0] : null)
                .Where(v => v != null).Select(GameUtils.getVector3).ToList();
        }

        /// <summary>Strikes as the power bar does when let go, and runs until the turn has gone to seat 2 and come back.</summary>
        static void PlayFirstShot(GameServer server, List<Vector3> whiteInSeat2Turn)
        {
            Assert.True(Run(() => Cue != null && Cue.isServer, 100));
            Cue.steps = 10;
            Cue.shouldShot = true;
            Assert.True(Run(() => TableData.Instance.OperateId == 2, 20000));
            Assert.True(Run(() =>
            {
                whiteInSeat2Turn.Add(White);
                return TableData.Instance.OperateId == 1;
            }, 20000));
        }

        [Theory]
        [InlineData("EMGT_ONLINE", typeof(game_first_power_dir_syn_tos), typeof(game_ball_stop_req_tos))]
        [InlineData("EMGT_ONLINE_NINE", typeof(game_first_power_dir_syn_tos), typeof(game_ball_stop_req_tos))]
        [InlineData("EMGT_ONLINE_SNK", typeof(game_snk_first_power_dir_syn_tos), typeof(game_snk_ball_stop_req_tos))]
        public void MyShotGoesToTheServerAndTheOtherSeatsShotIsPlayedHereBeforeTheTurnComesBack(string mode, Type firstPower, Type stop)
        {
            using (GameServer server = new GameServer())
            using (MatchRun run = Online(mode, server))
            {
                List<Vector3> whiteInSeat2Turn = new List<Vector3>();
                PlayFirstShot(server, whiteInSeat2Turn);

                // sent: the stroke (cue, force, force point, cue angle, power steps), the balls as they rolled, the stop
                IMessage first = server.Received.First(m => m.GetType() == firstPower);
                Assert.Equal(10f, Field<IList<Vec3>>(first, "status")[4].X);
                Assert.Equal(1, server.Received.Count(m => m.GetType() == stop && Field<int>(m, "step") == 0));
                List<Vector3> sent = SentWhite(server);
                Assert.True(sent[sent.Count - 1].y > sent[0].y + 0.5f, "the white ball rolled");

                // received: in seat 2's turn the white ball went through seat 2's frames (its shot, the
                // same as mine), the client reported the stop of that turn and the turn came back
                Assert.Contains(whiteInSeat2Turn, w => Vector3.Distance(w, sent[1]) < 0.001f);
                Assert.Contains(server.Received, m => m.GetType() == stop && Field<int>(m, "step") == 1);
                Assert.True(Run(() => Cue.isServer, 50));
                Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors));
            }
        }

        [Theory]
        [InlineData("EMGT_WATCH")]
        [InlineData("EMGT_WATCH_NINE")]
        [InlineData("EMGT_WATCH_SNK")]
        public void AWatcherMovesTheBallsOfEitherSeatsShotAndFollowsTheTurn(string mode)
        {
            using (MatchRun run = new MatchRun(mode))
            {
                Engine.RunFrames(20);
                bool snooker = mode == "EMGT_WATCH_SNK";
                Func<Vector3, IMessage> frame = white =>
                {
                    List<Vec3> balls = GameManager.Instance.balls.Select(b => GameUtils.getVec3(b.transform.position)).ToList();
                    balls[0] = GameUtils.getVec3(white);
                    return snooker ? (IMessage)new game_snk_ball_status_syn_toc { Status = { balls } } : new game_self_power_dir_syn_toc { Status = { balls } };
                };
                Vector3 start = White;

                // seat 1 shoots: its ball frames move the balls here
                Assert.True(Cue.isServer);
                Receive(frame(start + new Vector3(0f, 1f, 0f)));
                Engine.RunFrames(2);
                Assert.True(Vector3.Distance(start + new Vector3(0f, 1f, 0f), White) < 0.001f);

                // the turn goes to seat 2, and its frames move the balls too
                Receive(snooker ? (IMessage)new game_snk_change_player_notify { HitPos = 2, Step = 1, GoalType = 1, Score = { 0, 0 } } : new game_change_player_notify { HitPos = 2, Step = 1 });
                Engine.RunFrames(2);
                Assert.Equal(2, TableData.Instance.OperateId);
                // (the snooker watcher's cue keeps its side: its turn change switches sides only in AI and PVP play)
                Assert.Equal(snooker, Cue.isServer);
                Receive(frame(start + new Vector3(0.5f, 2f, 0f)));
                Engine.RunFrames(2);
                Assert.True(Vector3.Distance(start + new Vector3(0.5f, 2f, 0f), White) < 0.001f);

                // the table's texts stay as they are for a Chinese viewer and turn Traditional for a Traditional one
                Text label = new GameObject("Label").AddComponent<Text>();
                label.text = "剩余";
                Engine.RunFrames(1);
                Assert.Equal("剩余", label.text);
                PlayerModule.language = PlayerModule.ELanguage.TRADITIONAL_CHINESE;
                try
                {
                    Engine.RunFrames(1);
                }
                finally
                {
                    PlayerModule.language = PlayerModule.ELanguage.Chinese;
                }
                Assert.Equal("剩餘", label.text);
                Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors));
            }
        }

        [Fact]
        public void APlayedMatchIsKeptAndAVideoStartPlaysItToTheEndPopupWhoseReplayPlaysItAgain()
        {
            string dir;
            Vector3 start;
            Vector3 end;
            using (GameServer server = new GameServer())
            using (MatchRun run = Online("EMGT_ONLINE", server))
            {
                dir = Engine.persistentDataPath;
                Assert.True(Run(() => Cue != null, 100));
                start = White;
                PlayFirstShot(server, new List<Vector3>());
                end = White;
                // leaving ends the record (GameControllerScript's doLeave)
                PlayBackData.Instance.ResetData();
            }

            using (MatchRun run = new MatchRun("EMGT_VIDEO", dir))
            {
                Assert.True(Run(() => UIManager.Instance.getPopTypeCount() == 1, 3000));
                GameObject popup = GameObject.Find("OkCancelPop");
                Assert.True(GameObject.Find("UICanvas").transform.Find("YouWinMessage").gameObject.activeSelf);
                Assert.Equal("重 播", popup.transform.Find("BtnCancel/Text").GetComponent<Text>().text);
                Assert.True(Vector3.Distance(end, White) < 0.001f);
                Assert.Equal(1, TableData.Instance.OperateId);

                // replay: from the start again, to the end popup again
                popup.transform.Find("BtnCancel").GetComponent<Button>().OnPointerClick(null);
                Assert.True(Run(() => Vector3.Distance(start, White) < 0.001f, 50));
                Assert.Equal(0, UIManager.Instance.getPopTypeCount());
                Assert.True(Run(() => UIManager.Instance.getPopTypeCount() == 1, 3000));
                Assert.True(Vector3.Distance(end, White) < 0.001f);
                Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors));
            }
        }
    }
}
