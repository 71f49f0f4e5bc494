using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameMain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The components nothing in the code creates and the prefab initializers whose
    /// prefab nothing clones, joined to their host: each test plays the engine's part (adds the
    /// component to an object, clones the prefab through GameUtils.Instantiate as the game does,
    /// loads the scene) and sends the messages and input it handles. Blank art stands for the prefabs.
    /// </summary>
    public class HostedComponentTests
    {
        static GameObject Prefab(string name)
        {
            return (GameObject)ResourceManager.Instance.getAsset("Assets/UI/8Ball/Prefabs/Game/" + name + "_@tmp.prefab");
        }

        static Shader ShaderOf(GameObject root, string path, int slot)
        {
            return GameUtils.getObject(root, path).GetComponent<Renderer>().materials[slot].shader;
        }

        static Shader Shader(string name)
        {
            return (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/" + name + ".shader");
        }

        static void NoErrors(MatchRun run)
        {
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors));
        }

        // ---- achievement summary (on the result screen after a match) ----

        [Fact]
        public void TheAchievementRowsSlideIn1Point5sApartWithTheirExpTipsThenThePanelCloses()
        {
            using (MatchRun run = new MatchRun("EMGT_ONLINE"))
            {
                Engine.RunFrames(10);
                GameManager.Instance.iWon = true;
                GameManager.Instance.isReplay = true;
                GameObject panel = new GameObject("Achievement");
                AchievementController ach = panel.AddComponent<AchievementController>();
                ach.itemTemp = PrefabData.Blank("AchItem");
                ach.achAddTips = PrefabData.Blank("AchAddTips");
                ach.titleWin = new GameObject("titleWin");
                ach.titleLose = new GameObject("titleLose");

                // Two cut shots and one 4-combo; 999 is no feat and gets no row.
                ach.showAchievement(new Dictionary<int, int> { { 3, 2 }, { 12, 1 }, { 999, 4 } });
                Assert.True(ach.titleWin.activeSelf);
                Assert.False(ach.titleLose.activeSelf);
                List<Transform> rows = panel.transform.Cast<Transform>().Where(t => t.name.StartsWith("AchItem")).ToList();
                Assert.Equal(new[] { "Cut Shotx2", "Combo x4x1" }, rows.Select(r => r.Find("TextAch").GetComponent<Text>().text).ToArray());

                // The first slide brings the rows in from 1000 to the right; its tip shows 2 x 5 exp.
                Engine.Step();
                Assert.Equal(new Vector3(1215f, 0f, 0f), rows[0].localPosition);
                Engine.RunFrames(30);
                Assert.Equal(new Vector3(215f, 0f, 0f), rows[0].localPosition);
                Assert.Equal(new[] { "Exp + 10" }, Tips(panel));

                // 1.5 s in, the rows shift 165 left: the combo takes the first place, 1 x 10 exp.
                Engine.RunFrames(75);
                Assert.Equal(new Vector3(215f, 0f, 0f), rows[1].localPosition);
                Assert.Equal(new[] { "Exp + 10", "Exp + 10" }, Tips(panel));

                // 3 s in (two rows), the panel closes and the replay flag goes.
                Engine.RunFrames(50);
                Assert.False(panel.activeSelf);
                Assert.False(GameManager.Instance.isReplay);
                NoErrors(run);
            }
        }

        static string[] Tips(GameObject panel)
        {
            return panel.transform.Cast<Transform>().Where(t => t.name.StartsWith("AchAddTips"))
                .Select(t => t.Find("TextExpAdd").GetComponent<Text>().text).ToArray();
        }

        // ---- entrance scene ----

        [Fact]
        public void TheEntranceSceneWiresItsControllerAndShadersAsItLoads()
        {
            Engine.Reset();
            // The engine's part: the entrance scene loads, and its loaded callback hands it to GameEntranceInit.
            Engine.buildScenes.Add("GameEntrance_@tmp");
            GameEntranceController controller = null;
            GameObject sceneTable = null;
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> loaded = (scene, mode) =>
            {
                new GameEntranceInit().Init(scene);
                controller = GameUtils.getObject(scene, "Camera/Main Camera").GetComponent<GameEntranceController>();
                sceneTable = controller.table;
            };
            SceneManager.sceneLoaded += loaded;
            try
            {
                SceneManager.LoadScene("GameEntrance_@tmp");
                Engine.Step();
            }
            finally
            {
                SceneManager.sceneLoaded -= loaded;
            }
            Scene entrance = SceneManager.GetActiveScene();
            Assert.True(controller.enabled);
            Assert.Equal(Enumerable.Range(1, 15).Select(i => "ballTexture" + i), controller.texturesArray.Select(t => t.name));
            Assert.Equal("Ball_@tmp", controller.ballPrefab.name);
            Assert.Same(GameUtils.getObject(entrance, "Directional Light"), controller.light);
            Assert.Equal("300001", sceneTable.name);
            // Its Start puts the player's table in place of the scene's (it then stops at the roles
            // the initializer leaves null).
            Assert.Equal("table_" + PlayerModule.Instance.TableID, controller.table.name);
            GameObject root = entrance.GetRootGameObjects()[0];
            Assert.Same(Shader("UV_Flow"), ShaderOf(root, "Effect/guangxian02/rotation/guang01", 1));
            Assert.Null(ShaderOf(root, "Particle System", 1));
            Assert.Same(Shader("HairShader_4"), ShaderOf(root, "girl_200002/girl02_ani/hair", 0));

            // The entrance camera prefab's initializer gives its clone the same controller.
            GameObject camera = GameUtils.Instantiate(PrefabData.Blank("Main Camera_@tmp"));
            Assert.True(camera.GetComponent<GameEntranceController>().enabled);
            Assert.Empty(camera.GetComponent<GameEntranceController>().texturesArray);
            Assert.Same(Shader("Alpha2"), ShaderOf(camera, "Main Camera/Plane", 0));
        }

        // ---- cue, table and effect visuals ----

        [Fact]
        public void TheVisualPrefabsAreSetUpAsTheyAreClonedAndTheirComponentsDoTheirPart()
        {
            using (MatchRun run = new MatchRun("EMGT_ONLINE"))
            {
                Engine.RunFrames(10);
                // Cue models: the mesh shader cleared; the S cue's particles distorted in both slots.
                GameObject s = null;
                foreach (string cue in new[] { "A", "B", "C", "D", "S" })
                {
                    s = GameUtils.Instantiate(PrefabData.Blank("Cue_3D_01_Geo_" + cue + "_@tmp"));
                    Assert.Null(s.GetComponent<MeshRenderer>().materials[0].shader);
                }
                Assert.Same(Shader("UI Particle Add_Distort"), ShaderOf(s, "Cue_3D_01_Geo_S/GameObject/Particle System/Particle System (8)", 1));
                GameObject power = GameUtils.Instantiate(PrefabData.Blank("ShotPower_ef_@tmp"));
                Assert.Same(Shader("Add"), ShaderOf(power, "ShotPower_ef/Particle System/ShotPower_ef_glow03", 1));
                Assert.Null(ShaderOf(power, "ShotPower_ef/Particle System", 1));
                foreach (string empty in new[] { "fx_firetrail", "fx_rudai_fushi", "env" })
                {
                    GameUtils.Instantiate(PrefabData.Blank(empty + "_@tmp"));
                }

                // The potted-ball tip turns parallel to the view at scale 1; it and poted1 remove themselves.
                GameObject tip = GameUtils.Instantiate(PrefabData.Blank("potedTips_@tmp"));
                tip.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
                tip.transform.localScale = Vector3.one * 2f;
                GameObject poted = GameUtils.Instantiate(PrefabData.Blank("poted1_@tmp"));
                Engine.RunFrames(2);
                Assert.True(Vector3.Distance(Camera.main.transform.forward, tip.transform.forward) < 1e-4f);
                Assert.Equal(Vector3.one, tip.transform.localScale);
                tip.GetComponent<BillboardTips>().autoRemove();
                poted.GetComponent<PotedAnimationController>().autoRemove();
                Engine.Step();
                Assert.True(tip == null && poted == null);

                // The hidden cue part takes the camera's clear colour, opaque.
                Camera.main.backgroundColor = new Color(0.2f, 0.3f, 0.4f, 0f);
                GameObject hidden = new GameObject("CueHide", typeof(SpriteRenderer), typeof(CueHideSetColor));
                Engine.Step();
                Assert.Equal(new Color(0.2f, 0.3f, 0.4f, 1f), hidden.GetComponent<SpriteRenderer>().color);

                // The white ball's marks (ShowCase, added disabled): one each 0.3 units or more, gone after 5.3 s.
                GameObject white = GameManager.Instance.whiteBall;
                white.GetComponent<ShowCase>().enabled = true;
                int before = Marks();
                for (int i = 0; i < 10; i++)
                {
                    white.transform.position += new Vector3(0.2f, 0f, 0f);
                    Engine.Step();
                }
                Assert.Equal(before + 4, Marks());
                Engine.RunFrames(270);
                Assert.Equal(before, Marks());
                NoErrors(run);
            }
        }

        static int Marks()
        {
            return SceneManager.GetActiveScene().GetRootGameObjects().Count(g => g.name == "New Game Object" && g.GetComponent<SpriteRenderer>() != null);
        }

        // ---- prefab initializers nothing clones ----

        [Fact]
        public void ThePocketAndResultPrefabsAreSetUpAsTheyAreCloned()
        {
            using (MatchRun run = new MatchRun("EMGT_ONLINE"))
            {
                Engine.RunFrames(10);
                GameObject pocket = GameUtils.Instantiate(PrefabData.Blank("CallPocket_@tmp"));
                CallPocketButtonController call = pocket.GetComponent<CallPocketButtonController>();
                Assert.Equal(1, call.potNumber);
                Assert.Same(pocket.transform.Find("guide"), call.guideTrn);

                // The pocket effect removes itself once all its particle systems have stopped.
                GameObject fx = GameUtils.Instantiate(PrefabData.Blank("fx_01_@tmp"));
                ParticleSystem sparks = fx.transform.Find("sparks").gameObject.AddComponent<ParticleSystem>();
                sparks.isStopped = false;
                Engine.RunFrames(3);
                Assert.False(fx == null);
                sparks.isStopped = true;
                Engine.RunFrames(2);
                Assert.True(fx == null);

                GameObject win = GameUtils.Instantiate(PrefabData.Blank("YouWinMessage_ef_@tmp"));
                Assert.Same(Shader("Alpha"), ShaderOf(win, "YouWinMessage_ef/Particle System/YouWinEf_lihua", 1));
                GameObject lose = GameUtils.Instantiate(PrefabData.Blank("YouLoseMessage_ef_@tmp"));
                Assert.Same(Shader("Alpha"), ShaderOf(lose, "YouLoseMessage_ef/Particle System/YouLoseEf_smoke", 1));
                NoErrors(run);
            }
        }

        // ---- shot-path preview ----

        [Fact]
        public void TheShotPreviewCopiesTableAndCueBallIntoItsOwnPhysicsSceneAndRecordsThePath()
        {
            using (MatchRun run = new MatchRun("EMGT_ONLINE"))
            {
                Engine.RunFrames(10);
                CueController cue = GameManager.Instance.whiteBall.GetComponent<CueController>();
                PhysicsSceneController3 preview = new GameObject("ShotPreview").AddComponent<PhysicsSceneController3>();
                preview.ball = Prefab("Ball_PhysicsScene");
                preview.table = Prefab("Table_PhysicsScene");
                preview.cueController = cue;
                preview.lineRenderer2 = new GameObject("line2").AddComponent<LineRenderer>();
                preview.lineRenderer3 = new GameObject("line3").AddComponent<LineRenderer>();
                Engine.RunFrames(10);

                Scene physics = (Scene)typeof(PhysicsSceneController3).GetField("mPhysicsTestScene", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(preview);
                GameObject[] copies = physics.GetRootGameObjects();
                Assert.Equal(new[] { "Table_PhysicsScene", "Ball_PhysicsScene" }, copies.Select(c => c.name.Replace("(Clone)", "")).ToArray());
                PhysicsSceneBallController3 ball = copies[1].GetComponent<PhysicsSceneBallController3>();
                Assert.Same(preview, ball.physicsSceneController);
                Assert.True(ball.isWhite);

                // A power change strikes the copy: it runs along the aim and stops; the real ball stays.
                Vector3 white = cue.transform.position;
                Vector3 aim = white - cue.posDetector.transform.position;
                aim.z = 0f;
                cue.steps = 2f;
                Engine.Step();
                List<List<Vector3>> path = (List<List<Vector3>>)typeof(PhysicsSceneController3).GetField("lists", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(preview);
                Assert.True(path.Count > 10);
                Vector3 end = path[path.Count - 1][0];
                Assert.Equal(end, copies[1].transform.position);
                Assert.True(Vector3.Dot(end - white, aim.normalized) > 0.3f);
                Assert.True(Vector3.Cross(end - white, aim.normalized).magnitude < 1e-3f);
                Assert.Equal(white, cue.transform.position);
                NoErrors(run);

                // The whole-table preview copies every ball; struck with side spin, its cue ball's copy
                // rolls, stops and tells it so. (Its first frames, before the copies are made and
                // started, log errors of their own.)
                PhysicsSceneController2 all = new GameObject("TablePreview").AddComponent<PhysicsSceneController2>();
                all.ball = Prefab("Ball_PhysicsScene");
                all.table = Prefab("Table_PhysicsScene");
                all.cueController = cue;
                all.lineRenderer = new GameObject("line").AddComponent<LineRenderer>();
                all.lineRenderer2 = preview.lineRenderer2;
                all.lineRenderer3 = preview.lineRenderer3;
                Engine.RunFrames(10);
                cue.trickShotAdd = new Vector3(0f, 0.5f, 0f);
                Engine.Step();
                Assert.True(all.lineRenderer.positionCount > 10);
            }
        }

        // ---- legacy lobby leftovers ----

        [Fact]
        public void TheLobbyLeftoversShowSplashOrLoginPickATableAndClearThePrefs()
        {
            using (MatchRun run = new MatchRun("EMGT_ONLINE"))
            {
                Engine.RunFrames(10);
                PlayerPrefs.DeleteAll();
                StartScriptController start = new GameObject("Start").AddComponent<StartScriptController>();
                start.splashCanvas = new GameObject("Splash");
                start.LoginCanvas = new GameObject("Login");
                start.splashCanvas.SetActive(false);
                start.LoginCanvas.SetActive(false);
                Engine.Step();
                Assert.True(start.LoginCanvas.activeSelf);
                Assert.False(start.splashCanvas.activeSelf);

                // The table button: table 1 for a fee of 50; too few coins opens the dialog instead.
                GameObject button = GameUtils.Instantiate(PrefabData.Blank("TableButton_@tmp"));
                GameManager.Instance.dialog = new GameObject("Dialog");
                GameManager.Instance.dialog.SetActive(false);
                Engine.Step();
                GameManager.Instance.coinsCount = 49;
                button.GetComponent<Button>().onClick.Invoke();
                Assert.True(GameManager.Instance.dialog.activeSelf);
                GameManager.Instance.coinsCount = 50;
                button.GetComponent<Button>().onClick.Invoke();
                Assert.Equal(1, GameManager.Instance.tableNumber);
                Assert.Equal(50, GameManager.Instance.payoutCoins);

                PlayerPrefs.SetInt("LoggedType", 1);
                new GameObject("Prefs").AddComponent<ClearPlayerPrefs>().clear();
                Assert.False(PlayerPrefs.HasKey("LoggedType"));

                // The rest have empty bodies: they only run their frames.
                new GameObject("Lobby", typeof(BuyItemControl), typeof(DisconnectFromPhoton), typeof(FriendsFilteringScript),
                    typeof(EnvironmentController), typeof(AddAvatars), typeof(MoveAvatar));
                foreach (string empty in new[] { "MessageBubble", "MessageButtonGame", "MessageButton", "PotsBallsColliders" })
                {
                    GameUtils.Instantiate(PrefabData.Blank(empty + "_@tmp"));
                }
                Engine.RunFrames(2);
                NoErrors(run);
            }
        }

        // ---- the hand (lockHandRotation) ----

        [Fact]
        public void TheHandIsPinnedToTheIdentityRotationOnlyInTheGameScene()
        {
            Engine.Reset();
            GameObject hand = new GameObject("Hand", typeof(lockHandRotation));
            hand.transform.rotation = Quaternion.Euler(10f, 20f, 30f);
            GameManager.Instance.isInGameScene = false;
            Engine.Step();
            Assert.Equal(Quaternion.Euler(10f, 20f, 30f), hand.transform.rotation);
            GameManager.Instance.isInGameScene = true;
            Engine.Step();
            Assert.Equal(Quaternion.identity, hand.transform.rotation);
        }
    }
}
