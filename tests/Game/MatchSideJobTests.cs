using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameMain;
using Google.Protobuf;
using LocalServer;
using QualeZo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The side jobs the match reaches: a match entered
    /// through TableInit, driven by clicking the Buttons GameSceneEventInit wired and by dispatching
    /// events as GameMain and the server would. Each frame also plays GameMainInit.UpdateGameMain's
    /// part (timers, received messages). Sends are watched on the game server stand-in.
    /// </summary>
    public class MatchSideJobTests
    {
        /// <summary>Enters the match (hall: what the hall prepares before the scene is up) and links NetService to a game server stand-in.</summary>
        static MatchRun Enter(string mode, GameServer server, Action hall = null)
        {
            MatchRun run = new MatchRun(mode);
            if (hall != null)
            {
                hall();
            }
            File.WriteAllText(Path.Combine(Application.persistentDataPath, NetService.SettingFile), "127.0.0.1:" + server.Port);
            NetService.Instance.Init();
            Singleton<TimerAxis>.Instance.Create();
            Run(0.2f);
            Assert.True(run.InitComplete);
            return run;
        }

        /// <summary>Frames for this much game time, each followed by GameMain's per-frame work.</summary>
        static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / Engine.FrameTime); i++)
            {
                Engine.Step();
                Singleton<TimerAxis>.Instance.CheckTimer();
                NetService.Instance.Update();
            }
        }

        /// <summary>Runs frames until the condition holds; the game time that took.</summary>
        static float Until(Func<bool> condition, float maxSeconds)
        {
            float start = Time.time;
            while (!condition() && Time.time - start < maxSeconds)
            {
                Run(Engine.FrameTime);
            }
            Assert.True(condition());
            return Time.time - start;
        }

        /// <summary>The scene object whose path ends so, as the wiring found it.</summary>
        static GameObject InScene(string pathEnd)
        {
            foreach (Transform t in SceneManager.GetActiveScene().GetRootGameObjects()[0].GetComponentsInChildren<Transform>(true))
            {
                if (PathOf(t).EndsWith("/" + pathEnd))
                {
                    return t.gameObject;
                }
            }
            throw new ArgumentException("not in the scene: " + pathEnd);
        }

        static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        static void Click(string pathEnd)
        {
            InScene(pathEnd).GetComponent<Button>().onClick.Invoke();
        }

        static void Dispatch(EventID id, object content)
        {
            Singleton<EventEngine>.Instance.DispatchEvent(id, content);
        }

        /// <summary>The messages of type T the server got, waiting up to half a second for count of them.</summary>
        static List<T> Sent<T>(GameServer server, int count = 1) where T : IMessage
        {
            for (int i = 0; i < 500 && server.Received.OfType<T>().Count() < Math.Max(count, 1); i++)
            {
                Thread.Sleep(10);
            }
            return server.Received.OfType<T>().ToList();
        }

        static void NoErrors(MatchRun run)
        {
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors));
        }

        // ---- commentary ----

        [Fact]
        public void TipsWarningsAndTheDisconnectCountdownFollowTheirEvents()
        {
            using (GameServer server = new GameServer())
            using (MatchRun run = Enter("EMGT_ONLINE", server))
            {
                GameBroadcastController broadcast = InScene("GameController").GetComponent<GameBroadcastController>();
                Transform canvas = InScene("UICanvas").transform;

                // A synced tip (type 2) clones its banner under UICanvas; a cut shot (3) is an "up" banner.
                Dispatch(EventID.SYN_EFFECT, new game_table_effect_syn_toc { EffectType = 2, EffectId = 3 });
                Run(0.1f);
                Transform tip = canvas.Find("TableEffectTips_up");
                Assert.NotNull(tip);
                Assert.NotNull(tip.GetComponent<AutoRemoveOnAniEnd>());

                // An own effect goes to the opponent two seconds later.
                broadcast.DispatchEventEffectSelf(3);
                Run(2.1f);
                Assert.Equal(3, Sent<game_table_effect_syn_tos>(server).Single().EffectId);

                // A disconnect warning shows at once; a delay warning waits for the turn change.
                Dispatch(EventID.SYN_BROADCAST, BROADCAST_TYPE.DISCONNECT_NETWORK);
                Assert.True(UIManager.Instance.IsShowPanel(PanelID.MESSAGETIP));
                UIManager.Instance.HidePanel(PanelID.MESSAGETIP);
                Dispatch(EventID.SYN_BROADCAST, BROADCAST_TYPE.DELAY_NETWORK);
                Assert.False(UIManager.Instance.IsShowPanel(PanelID.MESSAGETIP));
                broadcast.ShowWarnTipOnChange();
                Assert.True(UIManager.Instance.IsShowPanel(PanelID.MESSAGETIP));

                // The opponent drops: after a 5 s lead-in the bubble shows the 20 s countdown, which
                // stays up and counts down each second.
                Dispatch(EventID.ROOM_BEHAVIOR, new room_behavior_toc { PlayerId = HallStandIn.OpponentId, ActionId = 6 });
                float shownAfter = Until(() => broadcast.messageBubbleTrans.gameObject.activeSelf, 10f);
                Assert.InRange(shownAfter, 5f, 5.3f);
                Assert.Equal("对方已经断线，请等待服务器判决 20s", broadcast.messageBubbleText.text);
                Run(1f);
                Assert.True(broadcast.messageBubbleTrans.gameObject.activeSelf);
                Assert.Equal("对方已经断线，请等待服务器判决 19s", broadcast.messageBubbleText.text);
                NoErrors(run);
            }
        }

        // ---- chat ----

        [Fact]
        public void BtnChatOpensTheChatPanelAndAMessageShowsInTheBubbleWithA5sCooldown()
        {
            using (GameServer server = new GameServer())
            using (MatchRun run = Enter("EMGT_ONLINE", server))
            {
                GameChatControllerScript chat = InScene("GameChatController").GetComponent<GameChatControllerScript>();
                Click("UICanvas/BtnChat");
                Assert.True(UIManager.Instance.IsShowPanel(PanelID.Chat));

                // Own canned phrase: seat 1's bubble, and the send cooldown counts down from 5 S.
                Dispatch(EventID.DispatchChatMsg, new ChatMsgToC { isMy = true, msgType = 0, msg = "101" });
                Assert.True(chat.chatMsg1.gameObject.activeSelf);
                Assert.Equal("你好，很高兴认识你！", chat.chatText1.text);
                Assert.Equal("5S", chat.textChatTime.text);
                Assert.True(ChatData.Instance.ChatCD);
                Run(2f);
                Assert.Equal("3S", chat.textChatTime.text);
                // The bubble goes after 3 s (and its 0.3 s shrink); the cooldown ends at 5 s.
                Run(1.5f);
                Assert.False(chat.chatMsg1.gameObject.activeSelf);
                Run(1.5f);
                Assert.Equal("0S", chat.textChatTime.text);
                Assert.False(ChatData.Instance.ChatCD);

                // The computer's scheduled message (sent as NET_MESSAGE) shows as the opponent's, on seat 2.
                GameObject.Find("GameController").GetComponent<GameControllerScript>().Invoke("_aiSendMsg", 0f);
                Run(0.1f);
                Assert.Contains(chat.chatText2.text, new[] { "你好，很高兴认识你！", "加油！" });
                Assert.True(chat.chatMsg2.gameObject.activeSelf);
                NoErrors(run);
            }
        }

        // ---- bet ----

        [Fact]
        public void ARaiseIsSentTheOpponentsRaiseIsAnsweredWithin30sAndTheComputerDeclinesAfter3s()
        {
            using (GameServer server = new GameServer())
            {
                // The server echoes a raise with the raiser's id.
                server.Rules[typeof(game_add_chip_req_tos)] = msg => new game_add_chip_req_toc { Userid = PlayerModule.Instance.PlayerId };
                using (MatchRun run = Enter("EMGT_ONLINE", server))
                {
                    GameBetControllerScript bet = InScene("GameBetControllerScript").GetComponent<GameBetControllerScript>();
                    Click("PrizeImage/BtnAddChip");
                    Assert.True(bet.betPanel.activeSelf);
                    Click("betPanel/BtnOk");
                    Assert.Single(Sent<game_add_chip_req_tos>(server));
                    Assert.Equal("等待答复", bet.betStateText.text);
                    Assert.False(bet.betPanel.activeSelf);

                    // The opponent raises: 30 s to answer, then it is declined for us.
                    server.Push(new game_add_chip_req_toc { Userid = HallStandIn.OpponentId, Chip = 100 });
                    for (int i = 0; i < 500 && !bet.betPanel.activeSelf; i++)
                    {
                        Thread.Sleep(10);
                        NetService.Instance.Update();
                    }
                    Run(0.1f);
                    Assert.True(bet.betPanel.activeSelf);
                    Assert.Equal("对方请求加注:金币x100", bet.msgTxt.text);
                    Assert.Equal("拒绝(30S)", bet.cancelTxt.text);
                    Run(1f);
                    Assert.Equal("拒绝(29S)", bet.cancelTxt.text);
                    Run(29.5f);
                    Assert.False(Sent<game_add_chip_decide_tos>(server).Single().Agree);
                    Assert.False(bet.betPanel.activeSelf);
                    NoErrors(run);
                }
            }
            using (GameServer server = new GameServer())
            using (MatchRun run = Enter("MODE_8BALL_AI", server))
            {
                GameBetControllerScript bet = InScene("GameBetControllerScript").GetComponent<GameBetControllerScript>();
                Click("PrizeImage/BtnAddChip");
                Click("betPanel/BtnOk");
                Run(2.9f);
                Assert.Equal("等待答复", bet.betStateText.text);
                Run(0.2f);
                Assert.Equal("拒绝加注", bet.betStateText.text);
                Assert.True(UIManager.Instance.IsShowPanel(PanelID.InfoPanel));
                Assert.Empty(Sent<game_add_chip_req_tos>(server, 0));
                NoErrors(run);
            }
        }

        // ---- campaign ----

        /// <summary>A level as the hall's level select hands it over: the white and two balls, tools 0 and 2.</summary>
        static void PveLevel()
        {
            PveData.Instance.CurrSection = new Config.PveSection { Id = 2 };
            PveData.Instance.CurrConfig = new Config.PveLevel
            {
                Id = 7, OrderId = 7, PveMode = 0, GoalBall = 1, BallPos = "0:-2.8,-1.2;3:1.5,0.4;11:1,-0.5", RedPos = "",
                StartShotPos = "null", StarType = "1,2,1", StarSpecific2 = "", StarSpecific3 = "", ToolsID = "0,2", CueID = 0,
            };
        }

        static string[] Sprites(Transform parent)
        {
            return parent.Cast<Transform>().Select(c => c.GetComponent<Image>().sprite.name).ToArray();
        }

        [Fact]
        public void ALevelStartSendsGamePveStartAndItsToolsStarsAndHeartsFollowTheEvents()
        {
            using (GameServer server = new GameServer())
            using (MatchRun run = Enter("PveGame", server, PveLevel))
            {
                Transform hearts = InScene("pveparent/heart").transform;
                Transform tools = InScene("UIRect/Pve_ToolsParent").transform;
                Image star2 = InScene("star2_txt/image").GetComponent<Image>();
                Assert.Equal(new[] { "ui_cgjn_heart_1", "ui_cgjn_heart_1", "ui_cgjn_heart_1" }, Sprites(hearts));
                Assert.Equal(new[] { "tool_btn0", "tool_btn2" }, tools.Cast<Transform>().Select(t => t.name).ToArray());
                Assert.Single(Sent<game_pve_loading_complete_tos>(server));

                // Restarting the level from the menu asks the server for a new start.
                Click("GameObject/PveRestartButton");
                game_pve_start_tos start = Sent<game_pve_start_tos>(server).Single();
                Assert.Equal(2, start.Section);
                Assert.Equal(7, start.Level);

                // The server's sync: one heart lost, the second star won.
                Dispatch(EventID.EVEVT_GAME_PVE_SYNC_INFO, new game_pve_sync_info_toc { Heart = 2 });
                Assert.Equal(new[] { "ui_cgjn_heart_1", "ui_cgjn_heart_1", "ui_cgjn_heart_2" }, Sprites(hearts));
                Assert.Equal("ui_icon_star_2", star2.sprite.name);
                game_pve_condition_sync_toc stars = new game_pve_condition_sync_toc();
                stars.Star.Add(new[] { 0, 1, 0 });
                Dispatch(EventID.EVENT_GAME_PVE_SYNC_CONDITION, stars);
                Assert.Equal("ui_icon_star_1", star2.sprite.name);

                // A used tool (super aim): its state is on and the tool bar is rebuilt from the bag.
                Dispatch(EventID.USE_TOOLS, 700007);
                Assert.True(GameManager.Instance.IsSuperTarget);
                Assert.Single(Sent<player_prop_list_tos>(server));
                Run(0.3f);
                Assert.Equal(new[] { "tool_btn0", "tool_btn2" }, tools.Cast<Transform>().Select(t => t.name).ToArray());
                NoErrors(run);
            }
        }

        // ---- rewards ----

        [Fact]
        public void TheRedPacketAndCoinBankButtonsOpenTheirRewardPopUps()
        {
            using (GameServer server = new GameServer())
            using (MatchRun run = Enter("EMGT_ONLINE", server))
            {
                Click("redparent/BtnRedEnvelopes");
                Assert.True(UIManager.Instance.IsShowPanel(PanelID.PANEL_ID_WITHDRAW));
                UIManager.Instance.HidePanel(PanelID.PANEL_ID_WITHDRAW);
                Click("RedEnvelopes1/RedEnvelopesBtn");
                Assert.True(UIManager.Instance.IsShowPanel(PanelID.PANEL_ID_WITHDRAW));
                Click("UIRect/BtnCoinBank");
                Assert.True(UIManager.Instance.IsShowPanel(PanelID.PANEL_ID_EXTRACT));
                NoErrors(run);
            }
        }

        // ---- opponent and social ----

        [Fact]
        public void TheAvatarsFollowAndUseTableButtonsSendTheirMessages()
        {
            using (GameServer server = new GameServer())
            using (MatchRun run = Enter("EMGT_ONLINE", server))
            {
                Click("AvatarClock1/Avatar1");
                Click("AvatarClock2/Avatar2");
                Assert.Equal(new long[] { PlayerModule.Instance.PlayerId, HallStandIn.OpponentId },
                    Sent<player_info_query_req_tos>(server, 2).Select(m => m.Userid).ToArray());
                Click("Follow1Msg2/MsgArr2/BtnUseSelf");
                Assert.Equal(HallStandIn.OpponentId, Sent<comm_follow_tos>(server).Single().Userid);
                Click("TableMsg2/MsgArr2/BtnUseSelf");
                Assert.Equal(PlayerModule.Instance.TableID, Sent<game_use_table_req_tos>(server).Single().TableId);

                // Muting the opponent drops its typed chat.
                Click("AvatarClock2/BtnDisMsg");
                Assert.False(GameManager.Instance.IsCanShowMsg);
                Dispatch(EventID.DispatchChatMsg, new ChatMsgToC { isMy = false, msgType = 99, msg = "hi" });
                Assert.NotEqual("hi", InScene("GameChatController").GetComponent<GameChatControllerScript>().chatText2.text);
                NoErrors(run);
            }
        }

        // ---- camera ----

        [Fact]
        public void TheCameraLooksDownOnTheTableAndFitsItsWidthToTheScreen()
        {
            using (GameServer server = new GameServer())
            using (MatchRun run = Enter("EMGT_ONLINE", server))
            {
                Camera camera = Camera.main;
                Assert.True(camera.orthographic);
                Assert.Equal(new Vector3(0.4f, -0.3f, -10f), camera.transform.position);
                // 9:16: 4.22 world units across the width.
                Assert.Equal(4.22f * 1280 / 720, camera.orthographicSize, 3);
                int height = Engine.screenHeight;
                try
                {
                    Engine.screenHeight = 1440;
                    Run(Engine.FrameTime);
                    Assert.Equal(8.44f, camera.orthographicSize, 3);
                    // Wider than 9:16: the width fit moves along the line from it to 4.25 at aspect 0.45.
                    Engine.screenHeight = 1024;
                    Run(Engine.FrameTime);
                    float fit = 4.22f * 1024 / 720;
                    Assert.Equal(fit + (4.25f - fit) * (720f / 1024 - 9f / 16) / (0.45f - 9f / 16), camera.orthographicSize, 3);
                }
                finally
                {
                    Engine.screenHeight = height;
                }
                NoErrors(run);
            }
        }

        // ---- item tooltip ----

        [Fact]
        public void TheItemTooltipShowsTheItemsNameAndTextAndPopsUpAtThePoint()
        {
            using (GameServer server = new GameServer())
            using (MatchRun run = Enter("EMGT_ONLINE", server))
            {
                ToolTipsInScene tips = InScene("ToolDesTip").GetComponent<ToolTipsInScene>();
                tips.ShowTips(102, Vector3.zero);
                Assert.True(tips.TipsParent.gameObject.activeSelf);
                Assert.Equal("烈焰球杆", tips.ToolName.text);
                Assert.Equal("击球后留下火焰拖尾", tips.ToolDes.text);
                Assert.Equal("item_102", tips.ToolIcon.sprite.name);
                Assert.Equal(Vector3.zero, tips.TipsParent.localScale);
                Run(0.3f);
                Assert.Equal(Vector3.one, tips.TipsParent.localScale);
                tips.CloseTips.onClick.Invoke();
                Assert.False(tips.TipsParent.gameObject.activeSelf);
                NoErrors(run);
            }
        }

        // ---- shadows, trails and rings ----

        /// <summary>One of the objects a ball's FakeShadowController made (shadow, ring, trail).</summary>
        static GameObject Part(GameObject ball, string field)
        {
            return (GameObject)typeof(FakeShadowController).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ball.GetComponent<FakeShadowController>());
        }

        [Fact]
        public void ShotIdleRingsTheLegalTargetsAndAMovingBallDropsItsRingAndCarriesItsShadowAndTrail()
        {
            using (GameServer server = new GameServer())
            using (MatchRun run = Enter("EMGT_ONLINE", server))
            {
                GameObject[] balls = GameManager.Instance.balls;
                Assert.All(balls, b => Assert.False(Part(b, "lightCycleInstance").activeSelf));
                // The cue shows it is idle: before the groups are set every ball but the white and the 8.
                Dispatch(EventID.GAME_SHOT_GIDLE, 1);
                Assert.All(balls, b => Assert.Equal(GameUtils.BallTagNum(b) != 0 && GameUtils.BallTagNum(b) != 8, Part(b, "lightCycleInstance").activeSelf));

                // The flame cue (102) gives a trail, hidden at rest.
                GameObject three = balls.First(b => GameUtils.BallTagNum(b) == 3);
                three.GetComponent<FakeShadowController>().updateTrail(102);
                GameObject trail = Part(three, "fireTrailInstance");
                Assert.Equal("trail_fire", trail.name);
                Assert.False(trail.activeSelf);

                three.GetComponent<Rigidbody>().AddForce(new Vector3(1f, 0f, 0f), ForceMode.VelocityChange);
                Run(Engine.FrameTime);
                Assert.False(Part(three, "lightCycleInstance").activeSelf);
                GameObject shadow = Part(three, "shadow");
                Assert.Equal(GameUtils.ShadowPosZ, shadow.transform.position.z);
                Assert.True(Vector2.Distance(three.transform.position, shadow.transform.position) < 0.11f);
                Assert.True(trail.activeSelf);
                Assert.Equal((Vector2)three.transform.position, (Vector2)trail.transform.position);

                Dispatch(EventID.GAME_SHOT_GIDLE, 0);
                Assert.All(balls, b => Assert.False(Part(b, "lightCycleInstance").activeSelf));
                NoErrors(run);
            }
        }
    }
}
