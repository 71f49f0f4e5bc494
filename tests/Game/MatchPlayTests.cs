using System.Collections.Generic;
using GameMain;
using QualeZo;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Matches played as a person plays them, through the engine stand-in's scripted input (the
    /// start's input file): touches place the white ball, aim and pull the power bar, taps reach the
    /// buttons; the white ball rolls and stops by friction, the table judges the shot, the computer
    /// plays its turn; practice's reset buttons; leaving through the menu.
    /// </summary>
    public class MatchPlayTests
    {
        /// <summary>The turn changes an AI match's table announces, with the shot's foul as it stood then.</summary>
        sealed class Turns
        {
            public readonly List<(bool whiteFree, int fault, int operateId)> Changes = new List<(bool, int, int)>();
        }

        /// <summary>
        /// A match entered as the start enters it, played by a player past the newbie guide of the
        /// first AI match; the turn changes are recorded before the table's own handlers see them.
        /// </summary>
        static MatchRun Match(string mode, Turns turns = null)
        {
            MatchRun run = new MatchRun(mode);
            GameExtraDataMon.Instance.SaveExtraDataToService(GameExtraDataMon.Instance.IsFirstPvpAi, "2");
            if (turns != null)
            {
                Singleton<EventEngine>.Instance.AddEventListener(EventID.GAME_CHANGE_PLAYER_NOTIFY, (id, content) =>
                {
                    turns.Changes.Add((((game_change_player_notify)content).WhiteFree, GameManager.Instance.faultMessageID, TableData.Instance.OperateId));
                });
            }
            Assert.True(Engine.RunUntil(() => run.InitComplete, 100));
            Engine.RunFrames(40);
            return run;
        }

        static CueController Cue()
        {
            return (CueController)GameManager.Instance.cueController;
        }

        static GameControllerScript Game()
        {
            return GameObject.Find("GameController").GetComponent<GameControllerScript>();
        }

        /// <summary>A finger down at the first point, through the others and up at the last, a frame apart (world points on the table).</summary>
        static void Touch(params Vector3[] path)
        {
            int frame = Time.frameCount;
            for (int i = 0; i < path.Length; i++)
            {
                Input.Script(new Input.ScriptedEvent { frame = frame + 1 + i, kind = i == 0 ? "down" : "move", position = Camera.main.WorldToScreenPoint(path[i]) });
            }
            Input.Script(new Input.ScriptedEvent { frame = frame + 1 + path.Length, kind = "up", position = Camera.main.WorldToScreenPoint(path[path.Length - 1]) });
            Engine.RunFrames(path.Length + 1);
        }

        static void Click(string path)
        {
            Input.Script(new Input.ScriptedEvent { frame = Time.frameCount + 1, kind = "click", path = path });
            Engine.Step();
        }

        /// <summary>
        /// A shot as a person plays it: pick the white ball up and put it down (it may be in hand),
        /// tap the table at aimAt, pull the power bar by share of its length and let go.
        /// </summary>
        static void Strike(Vector3 aimAt, float share)
        {
            Vector3 white = Cue().transform.position;
            Touch(white);
            Touch(aimAt);
            ShotPowerScript bar = Object.FindObjectOfType<ShotPowerScript>();
            Vector3 top = bar.cue.transform.position;
            Vector3 along = bar.posEnd.transform.position - top;
            Touch(top + along * 0.1f, top + along * (0.1f + share / 2), top + along * (0.1f + share));
            Engine.Step();
        }

        static Vector3 On(float x, float y)
        {
            return new Vector3(x, y, GameUtils.ballPosZ);
        }

        [Theory]
        [InlineData("MODE_8BALL_AI")]
        [InlineData("MODE_9BALL_AI")]
        public void AgainstTheComputerAMissIsAFoulTheComputerTakesTheWhiteBallInHandAndPlays(string mode)
        {
            Turns turns = new Turns();
            using (Match(mode, turns))
            {
                CueController cue = Cue();
                Rigidbody white = cue.GetComponent<Rigidbody>();
                GameManager.Instance.ballsStriked = true;
                Vector3 from = cue.transform.position;
                Vector3 aim = On(from.x + 1.3f, from.y + 1.5f);

                Strike(aim, 0.2f);
                Assert.True(cue.ballsInMovement);
                Assert.True(Vector3.Angle(white.velocity, aim - from) < 1f);
                Assert.Equal(cue.getMaxSteps() * 0.2f, cue.steps, 1);
                Assert.True(Engine.RunUntil(() => !cue.ballsInMovement, 200));
                Assert.True(white.IsSleeping());
                Assert.True(GameUtils.isBallInTable2(cue.gameObject));
                Assert.InRange(Vector3.Distance(from, cue.transform.position), 0.5f, 1.2f);

                // The table finds no ball hit: a foul, the computer's turn with the white ball in hand.
                Assert.True(Engine.RunUntil(() => Game().CurTurn == 2, 100));
                Assert.Equal((true, GameBroadcastController.Instance.NullHit(), 2), turns.Changes[0]);
                Engine.RunFrames(20);
                Assert.True(GameManager.Instance.AIIsInMoveBall);

                // It aims and strikes by itself; after its shot the turn is judged again.
                Assert.True(Engine.RunUntil(() => cue.ballsInMovement, 200));
                Assert.Equal(2, Game().CurTurn);
                Assert.True(white.velocity.magnitude > 0);
                Assert.True(Engine.RunUntil(() => turns.Changes.Count == 2, 400));
            }
        }

        [Fact]
        public void InSnookerPracticeAShotThatHitsNothingGivesTheOtherPlayerTheFoulPointsAndTheTurn()
        {
            using (Match("TRAINING_SNK"))
            {
                CueController cue = Cue();
                Vector3 from = cue.transform.position;
                Strike(On(from.x + 1.3f, from.y - 1.4f), 0.2f);
                Assert.True(cue.ballsInMovement);
                Assert.True(Engine.RunUntil(() => GameManager.Instance.offlinePlayerTurn == 2, 200));
                Assert.Equal(2, Game().CurTurn);
                Assert.Equal(0, TableDataSnk.Instance.SelfSnkScore);
                Assert.Equal(GameUtilsSnk.NullFaultScore(), TableDataSnk.Instance.OpponentSnkScore);
                // The white ball is put back in the D for the next player.
                Assert.Equal(GameUtilsSnk.WhiteBallInitPosSnk, cue.transform.position);
            }
        }

        [Fact]
        public void PracticesResetButtonsLetABallBeMovedByHandAndStartTheRackAnew()
        {
            using (Match("TRAINING"))
            {
                GameManager.Instance.ballsStriked = true;
                GameManager.Instance.playersHaveTypes = true;
                GameObject apex = System.Array.Find(GameManager.Instance.balls, b => Vector2.Distance(b.transform.position, GameUtils.EightSpawnPos) < 0.01f);
                GameObject selected = GameObject.Find("UICanvas").transform.Find("UpUIAnim/BtnResetOne/Selected").gameObject;

                Click("UICanvas/UpUIAnim/BtnResetOne");
                Assert.True(GameManager.Instance.isEnableDragBall);
                Assert.True(selected.activeSelf);
                Touch(apex.transform.position, On(0.8f, 1.5f), On(1.5f, 0.5f));
                Assert.True(Vector3.Distance(On(1.5f, 0.5f), apex.transform.position) < 0.01f);

                Click("UICanvas/UpUIAnim/BtnResetOne");
                Assert.False(GameManager.Instance.isEnableDragBall);
                Assert.False(selected.activeSelf);
                Touch(apex.transform.position, On(1.5f, 1.5f));
                Assert.True(Vector3.Distance(On(1.5f, 0.5f), apex.transform.position) < 0.01f);

                Click("UICanvas/UpUIAnim/BtnReset");
                Assert.False(GameManager.Instance.ballsStriked);
                Assert.False(GameManager.Instance.playersHaveTypes);
            }
        }

        [Fact]
        public void TheSpinButtonOpensTheSpinPanelsWhoseDragsSetTheStrikingPointAndTheCueElevation()
        {
            using (Match("TRAINING"))
            {
                CueController cue = Cue();
                SpinController spin = Object.FindObjectOfType<SpinController>();
                Touch(GameObject.Find("BtnCueSpin").transform.position);
                Engine.RunFrames(20);
                Assert.True(spin.bigCueSpin.activeSelf);

                // Half the ball's radius right of its centre and a quarter below.
                Vector3 ball = spin.circle1.transform.parent.position;
                Touch(ball, ball + new Vector3(0.9f, -0.45f, 0f));
                Assert.Equal(0.5f, cue.trickShotAdd.y, 2);
                Assert.Equal(-0.25f, cue.trickShotAdd.z, 2);

                // Up and to the right of the elevation dial's centre: 45 degrees.
                Vector3 dial = Object.FindObjectOfType<SpinController2>().big.transform.position;
                Touch(dial + new Vector3(0.2f, 0.2f, 0f), dial + new Vector3(1f, 1f, 0f));
                Assert.Equal(45f, cue.trickShotAdd.x, 1);
                Assert.Equal(0.5f, cue.trickShotAdd.y, 2);
            }
        }

        [Fact]
        public void LeavingThroughTheMenuAsksFirstThenEndsTheMatchAsALossAndShowsTheResult()
        {
            using (Match("MODE_8BALL_AI"))
            {
                GameObject result = Cue().youWonMessage;
                Click("UICanvas/UIRect/BtnMenu");
                Click("UICanvas/UIRect/UIMenu/GameObject/LeaveButton");
                Assert.Equal(1, UIManager.Instance.getPopTypeCount());
                Click("VerticalOkCancelPop/BtnCancel");
                Assert.Equal(0, UIManager.Instance.getPopTypeCount());
                Assert.False(UIManager.Instance.IsShowPanel(PanelID.PANEL_ID_SELECTMODE));

                Click("UICanvas/UIRect/BtnMenu");
                Click("UICanvas/UIRect/UIMenu/GameObject/LeaveButton");
                Click("VerticalOkCancelPop/BtnOk");
                Assert.True(UIManager.Instance.IsShowPanel(PanelID.PANEL_ID_SELECTMODE));
                Assert.Empty(TableData.Instance.Seats);
                Assert.False(result.activeSelf);

                // The room answers the quit (as NetService hands on the server's reply): the match is lost.
                Singleton<EventEngine>.Instance.DispatchEvent(EventID.EVENT_QUIT_ROOM_REQ, new game_quit_room_req_toc { OptInfo = new s_opt_info { SeatId = 1 } });
                Assert.True(result.activeSelf);
                Assert.True(GameManager.Instance.iLost);
                Engine.RunFrames(10);
                Assert.Contains(result.transform.parent.gameObject.GetComponentsInChildren<Transform>(true), t => t.name == "youlose_effect");
                Engine.RunFrames(90);
                Assert.True(UIManager.Instance.IsShowPanel(PanelID.DESKTOP));
                Assert.False(GameManager.Instance.isInGameScene);
            }
        }
    }
}
