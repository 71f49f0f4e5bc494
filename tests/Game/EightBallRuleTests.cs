/*
 * Drives the live table's 8-ball rules end to end in the test engine. Table resets the engine,
 * loads a fresh copy of the config tables and builds the match scene. Layout then places the
 * balls, and Touch, Cushion and Pot feed contacts and pockets into each ball's private
 * LockZPosition handlers by reflection. A shot is judged either at once through checkShot, or by
 * BallsStop, which raises the cue's in-flight flags and lets frames run. Every test calls Table
 * first, because later steps read the GameManager.Instance state it rebuilds.
 */
using System;
using System.IO;
using System.Reflection;
using Config;
using GameMain;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The 8-ball rules of the live table (CueController, LockZPosition, SpawnBallsScript), on the
    /// match scene as the start builds it: GameScene_@tmp loaded as a blank placeholder and wired by
    /// GameSceneInit for EMGT_ONLINE. Contacts and pots go through LockZPosition's handlers, called as
    /// the engine would; the end of a shot goes through SpawnBallsScript seeing the balls stopped.
    /// </summary>
    public class EightBallRuleTests
    {
        /// <summary>
        /// Every ball is moved to this layer in Table, the layer the cue's casts see according to
        /// the comment there.
        /// </summary>
        const int BallLayer = 10;

        /// <summary>
        /// The match scene for a hall mode, with its shipped config tables and a racked table; broken:
        /// the break is already played.
        /// </summary>
        static CueController Table(string mode, bool broken = true)
        {
            // Comes first so nothing from an earlier test's engine run is left over when the
            // singletons are rebuilt.
            Engine.Reset();
            // A new GUID-named folder on each call keeps each table's copied config apart from
            // every other run.
            string dir = Path.Combine(Path.GetTempPath(), "pool-8ball-" + Guid.NewGuid().ToString("N"));
            string tableDir = Path.Combine(dir, "res", "table");
            MatchRun.CopyTables(tableDir);
            // Copy, then point the data path at the folder, then Load: the tables are already in
            // place under that path when Load runs.
            Engine.persistentDataPath = dir;
            TableManager.Instance.Load();
            GameManager.Instance.resetAllData();
            // Cleared so no earlier test's balls are used; the array is read again only after the
            // scene has loaded.
            GameManager.Instance.balls = new GameObject[0];
            GameManager.Instance.SetMode(mode);
            // With broken false, ballsStriked stays false and the next shot counts as the break.
            GameManager.Instance.ballsStriked = broken;
            TableData.Instance.CurRoomConfig = TableManager.Instance.GetTableItem<Room>(2);
            // Subscribed before loadScene and removed after the frames, so the wiring runs for
            // this load only and not for later scene loads in other tests.
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = (scene, loadMode) =>
            {
                new GameSceneInit().Init(scene);
                // As in the scene: the main camera is tagged, the result message starts hidden.
                GameObject camera = GameObject.Find("MainCamera");
                camera.tag = "MainCamera";
                // The component is added only when missing, so a camera already on the object is
                // not doubled.
                if (camera.GetComponent<Camera>() == null)
                {
                    camera.AddComponent<Camera>();
                }
                GameObject.Find("YouWinMessage").SetActive(false);
            };
            SceneManager.sceneLoaded += onLoaded;
            ResourceManager.Instance.InitAssetBundle();
            ResourceManager.Instance.loadScene("GameScene_@tmp");
            // A fixed number of frames lets the load finish and the callback fire; nothing here
            // waits on a condition.
            Engine.RunFrames(30);
            SceneManager.sceneLoaded -= onLoaded;
            GameManager.Instance.isInGameScene = true;
            CueController cue = (CueController)GameManager.Instance.cueController;
            // The stick's detector sits behind the white ball, so the cue points up the table; the
            // balls are on a layer the cue's casts see.
            cue.posDetector.transform.SetParent(cue.cue.transform);
            // One unit along the stick's local y; the tests take the aim as the white's position
            // minus this detector's, so the aim follows the stick.
            cue.posDetector.transform.localPosition = new Vector3(0, -1, 0);
            foreach (GameObject ball in GameManager.Instance.balls)
            {
                ball.layer = BallLayer;
            }
            // The rules only: no poted-balls panel (its ball-type message spawns effect prefabs).
            cue.potedBallsGUI = null;
            return cue;
        }

        /// <summary>These balls at these places; the other balls still on the table wait in a row by the bottom cushion.</summary>
        static void Layout(params (int ball, float x, float y)[] balls)
        {
            int parked = 0;
            // Starts at 1, skipping the white at index 0; potted balls keep their place and take
            // no slot.
            for (int i = 1; i < GameManager.Instance.balls.Length; i++)
            {
                if (!GameManager.Instance.balls[i].GetComponent<LockZPosition>().poted)
                {
                    // Eight slots per row, 0.4 apart: with parked = 9 the ball goes to x = -1.4 +
                    // 0.4*1 = -1.0 and y = -4.85 + 0.4*1 = -4.45.
                    GameManager.Instance.balls[i].transform.position = new Vector3(-1.4f + 0.4f * (parked % 8), -4.85f + 0.4f * (parked / 8), GameUtils.ballPosZ);
                    parked++;
                }
            }
            // Listed balls are placed after the parking pass, so each one, the white included,
            // ends at its given spot even if it was parked first.
            foreach ((int ball, float x, float y) b in balls)
            {
                GameManager.Instance.balls[b.ball].transform.position = new Vector3(b.x, b.y, GameUtils.ballPosZ);
            }
        }

        static GameObject Ball(int number)
        {
            return GameManager.Instance.balls[number];
        }

        /// <summary>As the engine: a message to the ball's LockZPosition.</summary>
        static void Send(GameObject ball, string message, object arg)
        {
            LockZPosition script = ball.GetComponent<LockZPosition>();
            // The handlers are non-public instance methods, so they are looked up by name with
            // these flags; a name that matches nothing gives null, and the Invoke below then
            // throws.
            MethodInfo m = typeof(LockZPosition).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic);
            // The argument's runtime type must fit the handler's parameter: a Collision for the
            // contact handler, a Collider for the trigger handler.
            m.Invoke(script, new[] { arg });
        }

        static void Touch(GameObject ball, GameObject other)
        {
            // The Collision wraps the other ball's SphereCollider, so the handler sees that ball
            // as the thing hit.
            Send(ball, "OnCollisionEnter", new Collision(other.GetComponent<SphereCollider>()));
        }

        static void Cushion(GameObject ball)
        {
            // A new object on each call; only its bumper tag marks the contact as a cushion rather
            // than a ball.
            GameObject bumper = new GameObject("bumper");
            bumper.tag = "bumper";
            Send(ball, "OnCollisionEnter", new Collision(bumper.AddComponent<BoxCollider>()));
        }

        /// <summary>The ball drops into pocket potNumber: a pocket trigger (tag "Pot" + n under a "Pot") around it.</summary>
        static void Pot(GameObject ball, int potNumber)
        {
            // A new tagged parent and child are made on each call, and the pocket number travels
            // in the child's tag, so Pot(ball, 3) gives the tag Pot3.
            GameObject pots = new GameObject("Pots");
            pots.tag = "Pot";
            GameObject pot = new GameObject("pot" + potNumber);
            pot.tag = "Pot" + potNumber;
            pot.layer = GameUtils.PotsLayerIndex;
            pot.transform.SetParent(pots.transform);
            // The trigger is placed on the ball itself, so the two overlap.
            pot.transform.position = ball.transform.position;
            Send(ball, "OnTriggerEnter", pot.AddComponent<SphereCollider>());
        }

        /// <summary>The shot was struck (white in hand put down) and its balls have come to rest: run frames until the table judged it.</summary>
        static void BallsStop(CueController cue)
        {
            cue.HideHand();
            // Together these flags mark a struck shot in flight; the balls are not actually
            // moving, so the frames that follow find them at rest and judge the shot.
            cue.dataSent = true;
            cue.ballsInMovement = true;
            Engine.RunFrames(60);
        }

        [Fact]
        public void TheTableStaysOpenOnTheBreakAndTheFirstLegalPotAfterItGivesTheShooterThatGroupAndTheTurn()
        {
            // An unbroken table, so this first shot is judged as the break.
            CueController cue = Table("TRAINING", false);
            Layout((0, 0, -3), (3, 0, 0), (12, 1, 1), (8, 0, 3));
            Touch(cue.gameObject, Ball(3));
            Pot(Ball(3), 2);
            BallsStop(cue);
            // Potting solid 3 on the break sets ballsStriked but leaves groups unassigned, and
            // player 1 keeps the turn.
            Assert.True(GameManager.Instance.ballsStriked);
            Assert.False(GameManager.Instance.playersHaveTypes);
            Assert.Equal(1, GameManager.Instance.offlinePlayerTurn);

            Layout((0, 0, -3), (12, 1, 1), (8, 0, 3));
            Touch(cue.gameObject, Ball(12));
            Pot(Ball(12), 3);
            BallsStop(cue);
            // After the break, the legal pot of stripe 12 gives the shooter stripes: ownSolids is
            // false, player 1 shoots again, one stripe is counted, and there is no ball in hand.
            Assert.True(GameManager.Instance.playersHaveTypes);
            Assert.False(GameManager.Instance.ownSolids);
            Assert.False(GameManager.Instance.offlinePlayer1OwnSolid);
            Assert.Equal(1, GameManager.Instance.offlinePlayerTurn);
            Assert.Equal(1, GameManager.Instance.stripedPoted);
            Assert.False(GameManager.Instance.hasCueInHand);
        }

        public enum Foul
        {
            NoBallHit,
            WrongBallFirst,
            WhitePotted,
        }

        [Theory]
        [InlineData(Foul.NoBallHit)]
        [InlineData(Foul.WrongBallFirst)]
        [InlineData(Foul.WhitePotted)]
        public void AFoulIsNamedPassesTheTurnAndGivesTheOpponentTheWhiteInHandOnTheTable(Foul foul)
        {
            CueController cue = Table("TRAINING");
            // The table is broken and groups are assigned, with player 1 on solids.
            GameManager.Instance.playersHaveTypes = true;
            GameManager.Instance.ownSolids = true;
            GameManager.Instance.offlinePlayer1OwnSolid = true;
            Layout((0, 0, -3), (3, 0, 0), (12, 1, 1), (8, 0, 3));
            int expected = 0;
            if (foul == Foul.NoBallHit)
            {
                Cushion(cue.gameObject);
                // checkShot judges at once, without waiting for the balls to stop.
                cue.checkShot();
                // The expected ID is taken from the broadcast controller for each foul rather than
                // written as a number.
                expected = GameBroadcastController.Instance.NullHit();
            }
            else if (foul == Foul.WrongBallFirst)
            {
                // Stripe 12 is hit first while solids are owned, so the foul stands even though a
                // solid then drops.
                Touch(cue.gameObject, Ball(12));
                Pot(Ball(3), 1);
                cue.checkShot();
                expected = GameBroadcastController.Instance.HitError();
            }
            else
            {
                Touch(cue.gameObject, Ball(3));
                Pot(Ball(3), 1);
                // The white itself drops in pocket 4 after a legal hit and pot.
                Pot(cue.gameObject, 4);
                cue.checkShot();
                expected = GameBroadcastController.Instance.WhiteBallIn();
            }
            Assert.True(GameManager.Instance.wasFault);
            Assert.Equal(expected, GameManager.Instance.faultMessageID);
            Assert.True(GameManager.Instance.changeOperater);

            // The same flags as BallsStop, without HideHand, so the white is not put down before
            // the turn change.
            cue.dataSent = true;
            cue.ballsInMovement = true;
            Engine.RunFrames(60);
            // The turn passes to player 2, who holds stripes, hence ownSolids reads false.
            Assert.Equal(2, GameManager.Instance.offlinePlayerTurn);
            Assert.False(GameManager.Instance.ownSolids);
            Assert.True(GameManager.Instance.hasCueInHand && GameManager.Instance.isEnableDragWhiteBall);
            // The white in hand sits back on the table by both table checks.
            Assert.True(GameUtils.isBallInTable(cue.gameObject) && GameUtils.isBallInTable2(cue.gameObject));
        }

        [Fact]
        public void ALegalPotKeepsTheTurnAndAMissPassesItWithoutBallInHand()
        {
            CueController cue = Table("TRAINING");
            GameManager.Instance.playersHaveTypes = true;
            GameManager.Instance.ownSolids = true;
            GameManager.Instance.offlinePlayer1OwnSolid = true;
            Layout((0, 0, -3), (3, 0, 0), (5, -1, 1), (12, 1, 1), (8, 0, 3));
            Touch(cue.gameObject, Ball(3));
            Pot(Ball(3), 2);
            BallsStop(cue);
            Assert.Equal(1, GameManager.Instance.offlinePlayerTurn);
            Assert.Equal(1, GameManager.Instance.solidPoted);

            // The second shot hits solid 5, which only reaches a cushion and nothing drops: a
            // plain miss, so the turn passes with no ball in hand.
            Touch(cue.gameObject, Ball(5));
            Cushion(Ball(5));
            BallsStop(cue);
            Assert.Equal(2, GameManager.Instance.offlinePlayerTurn);
            Assert.False(GameManager.Instance.hasCueInHand);
        }

        [Fact]
        public void TheEightLosesBeforeTheGroupIsClearedAndWinsOnlyInTheCalledPocketAfter()
        {
            CueController cue = Table("TRAINING");
            Layout((0, 0, -3), (8, 0, 0), (3, 1, 1));
            Touch(cue.gameObject, Ball(3));
            // No groups are assigned and 3 is hit first, yet the 8 drops: the loss is set by the
            // pot itself, before any shot is judged.
            Pot(Ball(8), 2);
            Assert.True(GameManager.Instance.iLost);

            foreach (int pocket in new[] { 2, 5 })
            {
                // A fresh table on each pass keeps iWon and iLost from the pass before out of the
                // check; pocket 2 is the called one and 5 is not.
                cue = Table("TRAINING");
                GameManager.Instance.playersHaveTypes = true;
                GameManager.Instance.ownSolids = true;
                Layout((0, 0, -3), (8, 0, 0), (12, 1, 1));
                // Balls 1 to 7 are marked potted, so solids are cleared and checkPoted counts all
                // seven.
                for (int i = 1; i < 8; i++)
                {
                    Ball(i).GetComponent<LockZPosition>().poted = true;
                }
                cue.checkPoted();
                Assert.Equal(7, GameManager.Instance.solidPoted);
                // With the group cleared, resetOffline brings up the call-pocket buttons.
                cue.resetOffline();
                Assert.True(cue.callPocketsButtons[0].activeSelf);
                GameManager.Instance.calledPocketID = 2;
                Touch(cue.gameObject, Ball(8));
                Pot(Ball(8), pocket);
                cue.checkShot();
                Assert.Equal(pocket == 2, GameManager.Instance.iWon);
                Assert.Equal(pocket != 2, GameManager.Instance.iLost);
            }
        }

        [Fact]
        public void TheComputerAimsAtABallWithAClearLineToAPocketAndStrikesIt()
        {
            CueController cue = Table("MODE_8BALL_AI");
            GameManager.Instance.playersHaveTypes = true;
            GameManager.Instance.ownSolids = true;
            // Solid 3 lies straight up from the white, and stripe 11 lies beyond it on the same
            // line, blocking pocket 2.
            Layout((0, 0, -3), (3, 0, 0), (11, 0, 2));
            float z = GameUtils.ballPosZ;
            // Six pocket spots for potsList, where index i is tagged Pot(i+1); pockets[2], tagged
            // Pot3, is at (2.4, 5).
            Vector3[] pockets = { new Vector3(-2.4f, 2, z), new Vector3(0, 4, z), new Vector3(2.4f, 5, z), new Vector3(-2.4f, 0, z), new Vector3(2.4f, 0, z), new Vector3(0, -1, z) };
            for (int i = 0; i < cue.potsList.Length; i++)
            {
                cue.potsList[i].tag = "Pot" + (i + 1);
                cue.potsList[i].transform.position = pockets[i];
            }
            GameObject.Find("GameController").GetComponent<GameControllerScript>().resetTimers(2);

            cue.ShowAllControllers();
            // Frames for the computer to choose its shot and begin the stroke, shown by steps > 0.
            Engine.RunFrames(55);
            // Pocket 2 is straight on but ball 11 is in the way: it plays ball 3 into pocket 3.
            Vector3 toPocket = (pockets[2] - Ball(3).transform.position).normalized;
            // The contact point lies two radii back from ball 3 along its line to pocket 3, where
            // the white's centre must be at impact.
            Vector3 contact = Ball(3).transform.position - toPocket * 2 * cue.radius;
            Vector3 aim = cue.transform.position - cue.posDetector.transform.position;
            aim.z = 0;
            // The stick must point within 1 degree of that contact point.
            Assert.True(Vector3.Angle(aim, contact - cue.transform.position) < 1f);
            Assert.True(cue.steps > 0);

            // Further frames let the strike happen; the white's velocity must follow the same aim.
            Engine.RunFrames(60);
            Assert.True(cue.ballsInMovement);
            Assert.True(Vector3.Angle(cue.GetComponent<Rigidbody>().velocity, aim) < 1f);
        }
    }
}
