/*
 * Builds each control out of bare GameObjects, named and parented as the scene has them, sets its
 * fields by hand, then scripts mouse events on the coming frames and checks what the control wrote
 * into the CueController, GameManager, the playback log or its own children. Most tests begin with
 * Table(), which gives the main camera that ToScreen projects with and the WhiteBall that
 * SpinPanel finds by name, so it must run before those helpers. Positions are written in world
 * units and turned into screen pixels only when an event is scripted.
 */
using System.Collections.Generic;
using GameMain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The 8-ball controls on the table: the power bar, the spin point, the pocket call buttons and
    /// the poted-balls panel, wired as GameSceneInit wires them and driven by the engine's mouse
    /// messages (a main camera at z -10 looking at the origin: 128 screen pixels a world unit).
    /// </summary>
    public class ControlTests
    {
        /// <summary>
        /// Because position is assigned after SetParent, the point given is a world position even
        /// for a child: PositionDetector, given (0, 7) under Cue at (0, 3), ends up at world y 7,
        /// not 10.
        /// </summary>
        static GameObject Obj(string name, Transform parent, Vector3 position)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.transform.position = position;
            return go;
        }

        /// <summary>A fresh world with a main camera and the white ball carrying the cue, whose turn it is.</summary>
        static CueController Table()
        {
            // Reset comes before any object is made, so the camera and ball below belong to the
            // fresh world.
            Engine.Reset();
            GameManager.Instance.SetMode("MODE_8BALL_PVP");
            GameObject cam = Obj("MainCamera", null, new Vector3(0f, 0f, -10f));
            // Camera.main looks the camera up by this tag, and ToScreen and so every Drag rely on
            // it.
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            GameObject white = Obj("WhiteBall", null, new Vector3(0f, 3f, 0f));
            CueController cue = white.AddComponent<CueController>();
            cue.enabled = false;
            // isServer is what the controls check for this player's turn; tests set it false to
            // act out of turn.
            cue.isServer = true;
            return cue;
        }

        static Sprite NewSprite()
        {
            // Only the identity of these sprites matters: tests compare them with Assert.Same, so
            // each call makes a new one.
            return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100, 0, SpriteMeshType.Tight, new Vector4(0, 0, 0, 0));
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // Spin positions come out of float maths and a 0.01 scale, so they are compared within
            // 0.001 rather than exactly.
            Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + ", got " + actual);
        }

        static Vector3 ToScreen(Vector3 world)
        {
            return Camera.main.WorldToScreenPoint(world);
        }

        static void Drag(Vector3 from, Vector3 to)
        {
            // One event per frame on the three frames after the current one, so down, move and up
            // reach the controls in that order; RunFrames(3) plays exactly those frames. A Drag
            // with equal ends is a click.
            int f = Time.frameCount;
            Input.Script(new Input.ScriptedEvent { frame = f + 1, kind = "down", position = ToScreen(from) });
            Input.Script(new Input.ScriptedEvent { frame = f + 2, kind = "move", position = ToScreen(to) });
            Input.Script(new Input.ScriptedEvent { frame = f + 3, kind = "up", position = ToScreen(to) });
            Engine.RunFrames(3);
        }

        static ShotPowerScript PowerBar()
        {
            GameObject power = Obj("ShotPower", null, Vector3.zero);
            GameObject bg = Obj("ShotBackground", power.transform, Vector3.zero);
            // Every press below, at y 0.5, 1 or 1.5, falls inside this radius-2 collider around
            // the origin.
            bg.AddComponent<SphereCollider>().radius = 2f;
            ShotPowerScript bar = bg.AddComponent<ShotPowerScript>();
            GameObject indicator = Obj("ColorIndicator", bg.transform, Vector3.zero);
            bar.shotColorIndicator = indicator;
            bar.colorIndicatorMask = Obj("ColorIndicatorMask", indicator.transform, Vector3.zero);
            bar.colorIndicatorArr = Obj("ColorIndicatorArr", indicator.transform, Vector3.zero);
            bar.colorIndicatorArr.AddComponent<ColorIndicatorArr>().enabled = false;
            // The bar runs 2 units, from its cue at y 1 down to EndPosition at y -1.
            bar.cue = Obj("CuePowerIndicator", bg.transform, new Vector3(0f, 1f, 0f));
            bar.moveTo = Obj("CuePowerMoveTo", bar.cue.transform, new Vector3(0f, -1f, 0f));
            // EndPosition and CuePowerMoveTo both sit at world y -1, the bottom of the bar.
            bar.posEnd = Obj("EndPosition", bg.transform, new Vector3(0f, -1f, 0f));
            bar.textPower = Obj("textPower", bg.transform, Vector3.zero);
            bar.textPower.AddComponent<TextMesh>();
            bar.trimFixGui = Obj("TrimFixGui", null, Vector3.zero);
            bar.mainObject = power;
            power.AddComponent<Animator>();
            bar.cueMain = Obj("Cue", null, new Vector3(0f, 3f, 0f));
            // The table cue thus runs from world y 3 to 7: half the bar puts it at 5, as the
            // second test checks.
            bar.cueMainMoveTo = Obj("PositionDetector", bar.cueMain.transform, new Vector3(0f, 7f, 0f));
            bar.isLeaveControl = true;
            return bar;
        }

        [Fact]
        public void DraggingThePowerBarGivesTheCueTheShareOfItsMaxStepsAndShootsOnRelease()
        {
            CueController cue = Table();
            ShotPowerScript bar = PowerBar();
            // One frame with no input, so the new components have run once before the first drag.
            Engine.Step();

            // A quarter of the bar: a quarter of the cue's steps; the cue and the bar come back.
            Drag(new Vector3(0f, 0.5f, 0f), new Vector3(0f, 0f, 0f));
            // From y 0.5 to y 0 is 0.5 of the bar's 2 units, and 0.5 / 2 = 0.25: power follows how
            // far the finger moved, not where on the bar it pressed.
            Assert.Equal(cue.getMaxSteps() * 0.25f, cue.steps, 3);
            Assert.True(cue.shouldShot);
            Assert.Equal(new Vector3(0f, 3f, 0f), bar.cueMain.transform.position);
            Assert.Equal(new Vector3(0f, 1f, 0f), bar.cue.transform.position);

            // Past the end: full power.
            cue.shouldShot = false;
            // shouldShot is cleared above so this assert sees only this drag; y 1.5 to -1.8 is 3.3
            // units, more than the 2-unit bar, and steps stop at getMaxSteps.
            Drag(new Vector3(0f, 1.5f, 0f), new Vector3(0f, -1.8f, 0f));
            Assert.Equal(cue.getMaxSteps(), cue.steps, 3);
            Assert.True(cue.shouldShot);
        }

        [Fact]
        public void ThePowerBarPullsTheCueBackWhileHeldAndShootsNothingOutOfTurnOrWithoutPower()
        {
            CueController cue = Table();
            ShotPowerScript bar = PowerBar();
            Engine.Step();
            // Not this player's turn: the bar does nothing.
            cue.isServer = false;
            Drag(new Vector3(0f, 1f, 0f), new Vector3(0f, -1f, 0f));
            Assert.False(cue.shouldShot);
            Assert.Equal(0f, cue.steps);

            cue.isServer = true;
            // f is read once, so the events at f+3 and f+4 land on the two frames right after the
            // first RunFrames(2) and the press stays held between them.
            int f = Time.frameCount;
            Input.Script(new Input.ScriptedEvent { frame = f + 1, kind = "down", position = ToScreen(new Vector3(0f, 1f, 0f)) });
            Input.Script(new Input.ScriptedEvent { frame = f + 2, kind = "move", position = ToScreen(new Vector3(0f, 0f, 0f)) });
            Engine.RunFrames(2);
            // Half the bar: the table cue is half way to its PositionDetector, the bar shows the steps.
            Assert.Equal(new Vector3(0f, 5f, 0f), bar.cueMain.transform.position);
            Assert.Equal(cue.getMaxSteps() * 0.5f, bar.checkSteps(), 3);

            // Back to the start before letting go: no shot.
            Input.Script(new Input.ScriptedEvent { frame = f + 3, kind = "move", position = ToScreen(new Vector3(0f, 1f, 0f)) });
            Input.Script(new Input.ScriptedEvent { frame = f + 4, kind = "up", position = ToScreen(new Vector3(0f, 1f, 0f)) });
            Engine.RunFrames(2);
            // Moving back to the start makes the dragged distance 0 at release, so no shot is made
            // and steps stay 0.
            Assert.False(cue.shouldShot);
            Assert.Equal(0f, cue.steps);
        }

        /// <summary>BackgroundAlpha with both spin controllers; the big ball (radius 180 UI units) at the origin, 0.01 world units a UI unit.</summary>
        static SpinController SpinPanel(out GameObject circle1, out GameObject circle2)
        {
            GameObject canvas = Obj("UICanvas", null, Vector3.zero);
            GameObject spin = Obj("CueSpin", canvas.transform, Vector3.zero);
            GameObject back = Obj("BackgroundAlpha", spin.transform, Vector3.zero);
            back.AddComponent<SphereCollider>().radius = 5f;
            back.AddComponent<Animator>();
            GameObject panel = Obj("CueSpin_1", spin.transform, Vector3.zero);
            GameObject bg = Obj("cueSpinBallBg", panel.transform, Vector3.zero);
            GameObject ball = Obj("cueSpinBallBig", bg.transform, Vector3.zero);
            ball.AddComponent<RectTransform>();
            // Scale 0.01 makes the ball's 180 UI-unit radius 1.8 world units; a finger at world x
            // 0.9 is half the radius and local x 90.
            ball.transform.localScale = Vector3.one * 0.01f;
            circle1 = Obj("cueSpinCircle", ball.transform, Vector3.zero);
            GameObject button = Obj("BtnCueSpin", null, new Vector3(3f, -5f, 0f));
            circle2 = Obj("cueSpinCircle", button.transform, new Vector3(3f, -5f, 0f));

            SpinController spinController = back.AddComponent<SpinController>();
            spinController.circle1 = circle1;
            spinController.circle2 = circle2;
            spinController.bigCueSpin = bg;
            spinController.blackRect = back;
            SpinController2 spinController2 = back.AddComponent<SpinController2>();
            GameObject bg2 = Obj("cueSpinBallBg2", spin.transform, new Vector3(20f, 0f, 0f));
            bg2.AddComponent<RectTransform>();
            bg2.transform.localScale = Vector3.one * 0.01f;
            spinController2.big = bg2;
            spinController2.lineBig = Obj("hitAngle2", bg2.transform, Vector3.zero);
            spinController2.lineSmall = Obj("hitAngle", button.transform, Vector3.zero);
            spinController2.txtAngle = Obj("textAngle", bg2.transform, Vector3.zero);
            spinController2.txtAngle.AddComponent<Text>();
            // Found by name, so Table must have made the WhiteBall before this helper runs.
            spinController2.whiteBall = GameObject.Find("WhiteBall");
            return spinController;
        }

        [Fact]
        public void TheSpinPointFollowsTheFingerInsideTheBallAndSetsTheCuesSideAndTopSpin()
        {
            CueController cue = Table();
            GameObject circle1;
            GameObject circle2;
            SpinController spin = SpinPanel(out circle1, out circle2);
            Engine.Step();
            // Resetting puts the point back in the centre and keeps the elevation (x).
            cue.trickShotAdd = new Vector3(30f, 0.7f, 0.7f);
            // trickShotAdd keeps elevation in x, side spin in y and top spin in z; resetting
            // zeroes y and z and keeps x.
            spin.resetPositions();
            Assert.Equal(new Vector3(30f, 0f, 0f), cue.trickShotAdd);
            Assert.Equal(Vector3.zero, circle1.transform.localPosition);

            // Half the radius to the right and a quarter down.
            Drag(new Vector3(0.1f, 0.1f, 0f), new Vector3(0.9f, -0.45f, 0f));
            // The point goes where the finger ends, not by how far it moved: end x 0.9 / 1.8 = 0.5
            // side spin, end y -0.45 / 1.8 = -0.25 top spin, and the circle's local position is
            // those world offsets over the 0.01 scale.
            Assert.Equal(30f, cue.trickShotAdd.x, 3);
            Assert.Equal(0.5f, cue.trickShotAdd.y, 3);
            Assert.Equal(-0.25f, cue.trickShotAdd.z, 3);
            Near(new Vector3(90f, -45f, 0f), circle1.transform.localPosition);
            Assert.True(spin.isInMove());

            // Beyond the ball: the point stays on its edge.
            Drag(new Vector3(0f, 0f, 0f), new Vector3(0f, 3f, 0f));
            // The finger at y 3 is past the 1.8 radius, so the point is held on the top edge: side
            // 0, top 1.
            Assert.Equal(0f, cue.trickShotAdd.y, 3);
            Assert.Equal(1f, cue.trickShotAdd.z, 3);

            // The opponent's spin only moves the points.
            spin.changePositionOpponent(new Vector3(0f, -1f, 0f));
            // The argument is read like trickShotAdd, y being side spin: y -1 puts the point at
            // local (-180, 0), the left edge, while the cue keeps the top spin of 1 from the last
            // drag.
            Near(new Vector3(-180f, 0f, 0f), circle1.transform.localPosition);
            Assert.Equal(1f, cue.trickShotAdd.z, 3);
        }

        static CallPocketButtonController Pocket(int potNumber, string pot, Vector3 at)
        {
            // Button, mark and guide all sit at the pocket's point, so a click there lands inside
            // the button's radius-0.5 collider.
            GameObject potObj = Obj(pot, null, at);
            GameObject button = Obj("CallPocket", potObj.transform, at);
            button.AddComponent<SphereCollider>().radius = 0.5f;
            CallPocketButtonController call = button.AddComponent<CallPocketButtonController>();
            call.calledPocket = Obj("CalledPocket", potObj.transform, at);
            call.calledPocket.AddComponent<SpriteRenderer>();
            call.calledPocket.SetActive(false);
            // Two different sprites let the test tell which mark is shown; a pocket called by this
            // player shows selfSurePocket.
            call.selfSurePocket = NewSprite();
            call.oppentSurePocket = NewSprite();
            call.potNumber = potNumber;
            call.CanClick = true;
            call.guideTrn = Obj("guide", button.transform, at).transform;
            return call;
        }

        [Fact]
        public void CallingAPocketInTurnRecordsItsNumberMarksItAndKeepsItForTheReplay()
        {
            CueController cue = Table();
            CallPocketButtonController upCenter = Pocket(2, "potUpCenter", new Vector3(-2f, 0f, 0f));
            CallPocketButtonController downRight = Pocket(6, "potDownRight", new Vector3(2f, -4f, 0f));
            cue.callPocketsButtons = new[] { upCenter.gameObject, downRight.gameObject };
            // GameManager is shared between tests, so its called-pocket state is cleared before
            // checking what one click sets.
            GameManager.Instance.calledPocket = false;
            GameManager.Instance.calledPocketID = 0;
            // The message count is taken first, so the test can check that the click adds exactly
            // one message.
            int recorded = PlayBackData.Instance.m_messageList.Datas.Count;
            Engine.Step();

            // Out of turn the buttons do nothing.
            cue.isServer = false;
            // Equal ends make this a click on the down-right pocket at (2, -4).
            Drag(new Vector3(2f, -4f, 0f), new Vector3(2f, -4f, 0f));
            Assert.False(GameManager.Instance.calledPocket);
            Assert.False(downRight.calledPocket.activeSelf);

            cue.isServer = true;
            Drag(new Vector3(2f, -4f, 0f), new Vector3(2f, -4f, 0f));
            Assert.True(GameManager.Instance.calledPocket);
            Assert.Equal(6, GameManager.Instance.calledPocketID);
            Assert.True(downRight.calledPocket.activeSelf);
            Assert.Same(downRight.selfSurePocket, downRight.calledPocket.GetComponent<SpriteRenderer>().sprite);
            // Calling one pocket leaves the other pocket's mark hidden.
            Assert.False(upCenter.calledPocket.activeSelf);
            // Recorded as the 0-based pocket, as game_call_pot_syn_toc comes from the server.
            PlayBackMsg last = PlayBackData.Instance.m_messageList.Datas[PlayBackData.Instance.m_messageList.Datas.Count - 1];
            Assert.Equal(recorded + 1, PlayBackData.Instance.m_messageList.Datas.Count);
            Assert.Equal(5, ((game_call_pot_syn_toc)last.Msg).Status);
        }

        static PotedBallsGUIController PotedPanel()
        {
            GameObject canvas = Obj("UICanvas", null, Vector3.zero);
            Obj("PotedBallsGUIBeforeHaveTypes", canvas.transform, Vector3.zero);
            GameObject gui = Obj("PotedBallsGUI", canvas.transform, Vector3.zero);
            PotedBallsGUIController panel = gui.AddComponent<PotedBallsGUIController>();
            panel.prefab = PrefabData.Blank("ballsUIPrefab_@tmp");
            panel.spotPrefab = PrefabData.Blank("BallUISpot_@tmp");
            // Sprite i is ball i + 1: ball 11 uses sprite 10, and the black, ball 8, uses sprite
            // 7.
            panel.sprite = new Sprite[15];
            for (int i = 0; i < 15; i++)
            {
                panel.sprite[i] = NewSprite();
            }
            panel.ballsTypeMessage = Obj("ImageBallTypeMessage", canvas.transform, Vector3.zero);
            panel.ballsTypeMessage.AddComponent<Image>();
            ChangeBallsMessageText message = panel.ballsTypeMessage.AddComponent<ChangeBallsMessageText>();
            message.effect1 = PrefabData.Blank("SolidsEffect");
            message.effect2 = PrefabData.Blank("StripesEffect");
            panel.spotArrs = new GameObject[15];
            for (int i = 0; i < 15; i++)
            {
                // Named as duplicated objects are named: BallUISpot, then BallUISpot (1) up to
                // BallUISpot (14).
                panel.spotArrs[i] = Obj(i == 0 ? "BallUISpot" : "BallUISpot (" + i + ")", gui.transform, Vector3.zero);
            }
            panel.removedBalls = new List<int>();
            panel.removedBallsSolid = new List<int>();
            panel.removedBallsStriped = new List<int>();
            panel.potedBallsVisible = false;
            return panel;
        }

        static Sprite Shown(PotedBallsGUIController panel, int spot)
        {
            Transform s = panel.spotArrs[spot].transform;
            // A spot counts as empty when it or its first child is inactive or it has no child, so
            // a hidden ball and a spot never filled both give null.
            if (!panel.spotArrs[spot].activeSelf || s.childCount == 0 || !s.GetChild(0).gameObject.activeSelf)
            {
                return null;
            }
            return s.GetChild(0).GetComponent<Image>().sprite;
        }

        [Fact]
        public void ThePotedBallsPanelShowsEachPottedBallInTheRowOfThePlayerWhoseGroupItIs()
        {
            Engine.Reset();
            GameManager.Instance.SetMode("MODE_8BALL_PVP");
            PotedBallsGUIController panel = PotedPanel();
            Engine.Step();
            Assert.False(panel.spotArrs[0].activeSelf);

            // Ball 11 (striped) and ball 3 (solid) are in; this player owns the stripes.
            panel.removedBallsStriped.Add(10);
            // The lists hold sprite indexes: 10 is ball 11 and 2 is ball 3.
            panel.removedBallsSolid.Add(2);
            // The first argument is false here for a stripes owner and true below for a solids
            // owner; spots 0 to 6 show the player's group, 7 to 13 the other group, and 14 the
            // black.
            panel.showPotedBalls(false, true, true);
            Assert.Same(panel.sprite[10], Shown(panel, 0));
            Assert.Null(Shown(panel, 1));
            Assert.Same(panel.sprite[2], Shown(panel, 7));
            Assert.Null(Shown(panel, 14));
            Assert.True(panel.ballsTypeMessage.activeSelf);

            // The same pots for a player who owns the solids; then the black goes in.
            panel.removedBalls.Add(7);
            // The same pots seen by a solids owner: the two rows swap, and the black, index 7,
            // appears in spot 14.
            panel.showPotedBalls(true, true, true);
            Assert.Same(panel.sprite[2], Shown(panel, 0));
            Assert.Same(panel.sprite[10], Shown(panel, 7));
            Assert.Same(panel.sprite[7], Shown(panel, 14));
        }
    }
}
