/*
 * Checks the nine-ball and snooker rule handling by driving one shot at a time without a real
 * stroke: Match starts a table, Hit and Pot call the non-public LockZPosition handlers by
 * reflection, and ShotEnds asks the cue to judge the shot. Within a test the order is always
 * contact, then pots, then ShotEnds, as on a real table. The assertions read the state that the
 * handlers and the judgement write into the GameManager, TableDataNine and TableDataSnk
 * singletons. Each match sits in a using block, so it is disposed before the next one starts.
 */
using System.Collections.Generic;
using System.Reflection;
using GameMain;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The nine-ball and snooker rules of the tables the start enters (nine-ball against the
    /// computer, snooker practice): contacts and pots go through the balls' LockZPosition handlers,
    /// called as the engine would; the end of a shot through the cue's setTurnOffline, as the balls
    /// stopping calls it.
    /// </summary>
    public class NineBallSnookerRuleTests
    {
        static MatchRun Match(string mode)
        {
            // The helpers below read GameManager.Instance, so they only work once this run has
            // started and its init has completed.
            MatchRun run = new MatchRun(mode);
            GameExtraDataMon.Instance.SaveExtraDataToService(GameExtraDataMon.Instance.IsFirstPvpAi, "2");
            // Fails the test if init does not finish within 100 frames, rather than letting later
            // steps run against a half-built table.
            Assert.True(Engine.RunUntil(() => run.InitComplete, 100));
            Engine.RunFrames(40);
            // Set by hand because no test strikes the cue; the handlers are called as if a stroke
            // had been played.
            GameManager.Instance.ballsStriked = true;
            if (GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_SNK)
            {
                // The turn's target as a turn change sets it (the lowest ball: a red)
                GameUtilsSnk.SetTarget();
            }
            return run;
        }

        static CueController Cue()
        {
            return (CueController)GameManager.Instance.cueController;
        }

        static GameObject Ball(int number)
        {
            return GameManager.Instance.balls[number];
        }

        /// <summary>As the engine: a message to the ball's LockZPosition.</summary>
        static void Send(GameObject ball, string message, object arg)
        {
            // BindingFlags.Instance | NonPublic finds only non-public instance methods, so a
            // message with no such handler yields null and the Invoke below throws.
            MethodInfo m = typeof(LockZPosition).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic);
            m.Invoke(ball.GetComponent<LockZPosition>(), new[] { arg });
        }

        /// <summary>The white ball hits this ball first.</summary>
        static void Hit(int number)
        {
            // The contact goes to the LockZPosition on the cue controller's object, with the
            // numbered ball's collider as the other party.
            Send(Cue().gameObject, "OnCollisionEnter", new Collision(Ball(number).GetComponent<SphereCollider>()));
        }

        /// <summary>The ball drops into pocket 2: its trigger (tag "Pot2" under a "Pot") around it.</summary>
        static void Pot(int number)
        {
            // New objects are made on each call, so potting several balls leaves one pocket pair
            // per call in the scene.
            GameObject pots = new GameObject("Pots");
            pots.tag = "Pot";
            GameObject pot = new GameObject("pot2");
            pot.tag = "Pot2";
            pot.layer = GameUtils.PotsLayerIndex;
            pot.transform.SetParent(pots.transform);
            // The trigger is placed on the ball so that it encloses it, as a pocket would when the
            // ball drops in.
            pot.transform.position = Ball(number).transform.position;
            Send(Ball(number), "OnTriggerEnter", pot.AddComponent<SphereCollider>());
        }

        /// <summary>The balls have stopped: the table judges the shot (the cue's judgement, without the wait).</summary>
        static void ShotEnds()
        {
            Cue().setTurnOffline(true);
        }

        [Fact]
        public void NineBallTheLowestBallMustBeHitFirstAndTheTargetMovesUpAsBallsArePotted()
        {
            using (Match("MODE_9BALL_AI"))
            {
                // The target is 1, and ball 3 is struck first, so this shot is a foul with the
                // HitError message.
                Assert.Equal(1, TableDataNine.Instance.TargetID);
                Hit(3);
                Assert.True(GameManager.Instance.wasFault);
                Assert.Equal(GameBroadcastController.Instance.HitError(), GameManager.Instance.faultMessageID);

                // Starts a new shot, so that the wasFault checks below reflect only this shot's
                // contacts.
                Cue().resetOffline();
                Hit(1);
                Pot(1);
                Assert.False(GameManager.Instance.wasFault);
                Assert.True(GameManager.Instance.validPot);
                ShotEnds();
                // A legal pot of the target moves the target from 1 to 2 and leaves CurTurn at 1:
                // the same player keeps the table.
                Assert.Equal(2, TableDataNine.Instance.TargetID);
                Assert.Equal(1, GameObject.Find("GameController").GetComponent<GameControllerScript>().CurTurn);
            }
        }

        [Fact]
        public void NineBallPottingTheNineWinsAfterALegalHitAndLosesAfterAFoul()
        {
            using (Match("MODE_9BALL_AI"))
            {
                Hit(1);
                Pot(9);
                // The win is set as soon as the nine drops, before any ShotEnds judgement.
                Assert.True(GameManager.Instance.iWon);
            }
            using (Match("MODE_9BALL_AI"))
            {
                // Ball 4 is not the lowest ball, so the first contact is a foul and potting the
                // nine then loses instead of winning.
                Hit(4);
                Pot(9);
                Assert.True(GameManager.Instance.iLost);
                Assert.False(GameManager.Instance.iWon);
            }
        }

        [Fact]
        public void SnookerARedPottedMakesAColourTheNextTargetAndARedThenIsAFoul()
        {
            using (Match("TRAINING_SNK"))
            {
                Assert.True(GameUtilsSnk.IsRedBall(TableDataSnk.Instance.TargetID));
                Hit(5);
                // Ball 5 is a legal first contact here, since the target is a red; potting it
                // scores its value and keeps seat 1 at the table.
                Pot(5);
                Assert.False(GameManager.Instance.wasFault);
                ShotEnds();
                Assert.Equal(1, GameManager.Instance.offlinePlayerTurn);
                Assert.Equal(GameUtilsSnk.ReturnColorBallID(), TableDataSnk.Instance.TargetID);
                Assert.Equal(GameUtilsSnk.ReturnBallScore(5), TableDataSnk.Instance.SelfSnkScore);

                Hit(6);
                // With a colour as the target, a red as the first contact is a foul, scored at 7.
                Assert.True(GameManager.Instance.wasFault);
                Assert.Equal(GameBroadcastController.Instance.ConHitRedScore(), GameManager.Instance.faultMessageID);
                Assert.Equal(7, TableDataSnk.Instance.FaultScore);
            }
        }

        [Theory]
        [InlineData(21, 7)]
        [InlineData(16, 4)]
        public void SnookerHittingAColourOnARedIsAFoulWorthItsValueAtLeastFourToTheOtherPlayer(int first, int points)
        {
            using (Match("TRAINING_SNK"))
            {
                // For example, with ball 21 the foul scores 7; ShotEnds then hands the table to
                // seat 2 and credits those 7 to the opponent, while the shooter's score stays 0.
                Hit(first);
                Assert.True(GameManager.Instance.wasFault);
                Assert.Equal(points, TableDataSnk.Instance.FaultScore);
                ShotEnds();
                Assert.Equal(2, GameManager.Instance.offlinePlayerTurn);
                Assert.Equal(points, TableDataSnk.Instance.OpponentSnkScore);
                Assert.Equal(0, TableDataSnk.Instance.SelfSnkScore);
            }
        }

        [Fact]
        public void SnookerTheAimLineTakesTheColourOfEachColourBallItPointsAt()
        {
            using (Match("EMGT_ONLINE_SNK"))
            {
                DrawLineController line = (DrawLineController)typeof(CueController).GetField("lineRenderer_2", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Cue());
                FieldInfo color = typeof(DrawLineController).GetField("arrColor", BindingFlags.Instance | BindingFlags.NonPublic);
                int[] colours = { GameUtilsSnk.ReturnYellowBallID(), GameUtilsSnk.ReturnGreenBallID(), GameUtilsSnk.ReturnCoffeeBallID(),
                    GameUtilsSnk.ReturnBlueBallID(), GameUtilsSnk.ReturnPinkBallID(), GameUtilsSnk.ReturnBlackBallID() };
                HashSet<Vector3> seen = new HashSet<Vector3>();
                foreach (int ball in colours)
                {
                    // The line runs from the origin 3 units along x with the colour's ball id, and
                    // arrColor is read back after each call.
                    line.updateLine(Vector3.zero, new Vector3(3f, 0f, 0f), ball);
                    seen.Add((Vector3)color.GetValue(line));
                }
                // The set uses Vector3.Equals, which compares components exactly, so six entries
                // means the six colours gave six different line colours.
                Assert.Equal(colours.Length, seen.Count);
            }
        }

        [Fact]
        public void SnookerAColourPottedWhileRedsRemainGoesBackOnItsSpot()
        {
            using (Match("TRAINING_SNK"))
            {
                int pink = GameUtilsSnk.ReturnPinkBallID();
                Hit(3);
                // Potting the pink after a first contact on ball 3 is a foul, and the pink stays
                // inactive until the shot is judged.
                Pot(pink);
                Assert.True(GameManager.Instance.wasFault);
                Assert.False(Ball(pink).GetComponent<LockZPosition>().ballActive);
                ShotEnds();
                LockZPosition script = Ball(pink).GetComponent<LockZPosition>();
                Assert.True(script.ballActive && !script.poted && Ball(pink).activeSelf);
                // Judging the shot puts the pink back: active, not potted, and exactly on its
                // spot.
                Assert.Equal(GameUtilsSnk.SnkPinkBallPos, Ball(pink).transform.position);
            }
            // With its spot and every other colour's taken, it goes on the first free place beside its spot.
            using (Match("TRAINING_SNK"))
            {
                int pink = GameUtilsSnk.ReturnPinkBallID();
                Hit(3);
                Pot(pink);
                // Ball 5 now covers the pink's spot, so the respot has to fall back to another
                // place.
                Ball(5).transform.position = GameUtilsSnk.SnkPinkBallPos;
                ShotEnds();
                Assert.Equal(GameUtilsSnk.SnkPinkBallPos.y, Ball(pink).transform.position.y);
                // The fallback place keeps the spot's y and must be a place the spawner accepts
                // for the pink.
                Assert.True(GameObject.FindObjectOfType<SpawnBallsScript>().IfCanMove(pink, Ball(pink).transform.position));
            }
        }
    }
}
