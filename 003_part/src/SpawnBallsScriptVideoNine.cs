/*
 * Rebuilds a nine-ball rack for video playback and moves it to recorded states. SetSomeArr resets
 * four parallel lists with the white ball prefab at index 0. doSetAllBalls then appends one ball
 * per initial position, with ids counting from 1, and resetReplay writes recorded position,
 * velocity, spin and rotation back onto those balls in the same index order. sendData and
 * sendBallStopReq are overridden with empty bodies. Update finds the moment every ball has stopped
 * after a shot, runs the stop handling once, snapshots each ball as four vectors and schedules
 * follow-up methods by name through Invoke.
 */
using System.Collections.Generic;
using GameMain;
using QualeZo;
using UnityEngine;

// 球台生成类视频相关
public class SpawnBallsScriptVideoNine : SpawnBallsScriptNine

{
    /// <summary>
    /// balls, renderers, rigidbodies and enabledScripts stay parallel with the white ball at index
    /// 0, so a ball's list index equals the ballId that doSetAllBalls gives it. doSetAllBalls only
    /// appends, so this reset has to run before it or the old entries remain.
    /// </summary>
    public override void SetSomeArr()
    {
        balls = new List<GameObject>();
        renderers = new List<MeshRenderer>();
        rigidbodies = new List<Rigidbody>();
        enabledScripts = new List<LockZPosition>();
        whiteBallPrefab.transform.tag = "WhiteBall";
        balls.Add(whiteBallPrefab);
        renderers.Add(whiteBallPrefab.GetComponent<MeshRenderer>());
        rigidbodies.Add(whiteBallPrefab.GetComponent<Rigidbody>());
        enabledScripts.Add(whiteBallPrefab.GetComponent<LockZPosition>());
    }

    /// <summary>
    /// 视频回放 重置某些操作
    /// </summary>
    protected override void resetReplayInitPosFun()
    {
        if (GameManager.Instance.isReplay)
        {
            if (Singleton<TableData>.Instance.GameResult == null || Singleton<TableData>.Instance.GameResult.Winnerid == 0)
            {
                // A non-null array makes doSetAllBalls skip GameUtilsNine.initBallsPos and spawn
                // nine balls at the zero vector, whose positions resetReplay can then overwrite
                // from the recorded status.
                GameManager.Instance.initPositions = new Vector3[9];
            }
        }
    }

    /// <summary>
    /// 重置视频进度
    /// </summary>
    protected override void resetReplay()
    {
        if (Singleton<TableData>.Instance.BallStatus.Count > 0)
        {
            // Each ball takes four slots: position, velocity, angular velocity and Euler rotation.
            // Slots beyond BallStatus.Count stay zero, so those balls are set to the origin with
            // no motion.
            Vector3[] ballsData = new Vector3[GameManager.Instance.balls.Length * 4];
            for (var i = 0; i < Singleton<TableData>.Instance.BallStatus.Count; i++)
            {
                ballsData[i] = GameUtils.getVector3(Singleton<TableData>.Instance.BallStatus[i]);
            }

            // endIndex is the first slot of the last ball. For example, 10 balls give 40 slots and
            // i takes 0, 4, ..., 36, covering balls 0 to 9. With a single status entry, only ball
            // 0 is touched.
            var endIndex = ballsData.Length - 4;
            if (Singleton<TableData>.Instance.BallStatus.Count == 1)
            {
                endIndex = 0;
            }

            bool isStep = false;
            for (var i = 0; i <= endIndex; i += 4)
            {
                var ballIndex = i / 4;

                //如果不在球台内，则停留
                balls[ballIndex].GetComponent<Rigidbody>().velocity = ballsData[i + 1];
                balls[ballIndex].GetComponent<Rigidbody>().angularVelocity = ballsData[i + 2];
                balls[ballIndex].transform.rotation = Quaternion.Euler(ballsData[i + 3]);
                balls[ballIndex].transform.position = ballsData[i];


                // A ball recorded off the table is put to sleep with zero motion, hidden, and
                // moved to z = 10 after its position was written.
                if (GameUtils.isBallInTable(ballsData[i]))
                {
                    balls[ballIndex].SetActive(true);
                }
                else
                {
                    Rigidbody ballRigid = balls[ballIndex].GetComponent<Rigidbody>();
                    ballRigid.Sleep();
                    ballRigid.velocity = Vector3.zero;
                    ballRigid.angularVelocity = Vector3.zero;
                    balls[ballIndex].SetActive(false);
                    Vector3 pos = balls[ballIndex].transform.position;
                    pos.z = 10f;
                    balls[ballIndex].transform.position = pos;
                }

                if (!isStep)
                {
                    if (ballsData[i + 1] != Vector3.zero || ballsData[i + 2] != Vector3.zero)
                    {
                        if (ballsData[i].z > -0.25f && ballsData[i].z < -0.23f)
                        {
                            isStep = true;
                        }
                    }
                }
            }
        }

        // PotedNum is matched by ball index. An active ball past its end gets -1, while an
        // inactive ball with no entry only logs an error and keeps its old potedNum.
        for (var i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            if (i < Singleton<TableData>.Instance.PotedNum.Count)
            {
                balls[i].GetComponent<LockZPosition>().potedNum = Singleton<TableData>.Instance.PotedNum[i];
            }
            else if (balls[i].activeSelf)
            {
                balls[i].GetComponent<LockZPosition>().potedNum = -1; //局间缓存
            }
            else
            {
                Log.Error("同步球的数据出错，请检查！！！！");
            }
        }
    }

    /// <summary>
    /// 部署四个球阵，设定当前应该赛球编号。
    /// </summary>
    public override void setAllBalls()
    {
        // The target id is computed and stored in TableDataNine only after the rack has been
        // rebuilt.
        doSetAllBalls();
        //保存当前赛球编号
        Singleton<TableDataNine>.Instance.TargetID = GameUtilsNine.SetTarget(true);
    }

    /// <summary>
    /// Destroys whatever GameManager.balls held, then spawns one ball per initPositions entry,
    /// computing a fresh layout only when initPositions is null.
    /// </summary>
    protected override void doSetAllBalls()
    {
        if (GameManager.Instance.balls != null && GameManager.Instance.balls.Length > 0)
        {
            for (int i = 0; i < GameManager.Instance.balls.Length; i++)
            {
                Object.Destroy(GameManager.Instance.balls[i]);
            }
        }

        if (GameManager.Instance.initPositions == null) //新的
        {
            GameManager.Instance.initPositions = GameUtilsNine.initBallsPos(ballPrefab);
        }

        var ballId = 1;
        for (var i = 0; i < GameManager.Instance.initPositions.Length; i++)
        {
            var ball = GameUtils.Instantiate<GameObject>(ballPrefab);

            ball.GetComponent<Transform>().localScale = Vector3.one * 0.33f;
            ball.GetComponent<SphereCollider>().enabled = false;
            // ballId starts at 1 because index 0 of the lists is the white ball; setBallMaterial
            // maps id 1 to texture 0.
            setBallMaterial(ball, ballId);
            ball.GetComponent<LockZPosition>().ballId = ballId;

            ball.transform.name = "Ball" + ballId;
            ball.transform.tag = "Ball";

            balls.Add(ball);
            renderers.Add(ball.GetComponent<MeshRenderer>());
            rigidbodies.Add(ball.GetComponent<Rigidbody>());
            enabledScripts.Add(ball.GetComponent<LockZPosition>());

            // 物理
            Rigidbody ballRigid = ball.GetComponent<Rigidbody>();
            ballRigid.velocity = ballRigid.angularVelocity = Vector3.zero;
            ballRigid.maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
            ballRigid.Sleep();

            ball.transform.position = GameManager.Instance.initPositions[i];
            ball.SetActive(true);
            ballId++;
        }

        // GameManager.balls becomes an array copy of the list, white ball included. Index 0 gets
        // the ball shader here because the loop only styled the new balls.
        GameManager.Instance.balls = balls.ToArray();
        GameManager.Instance.balls[0].GetComponent<MeshRenderer>().materials[0].shader = Shader.Find("ShenZhen/BallShader");
        // Cleared so the next rack uses a freshly computed layout, unless resetReplayInitPosFun
        // fills it again first.
        GameManager.Instance.initPositions = null;
    }
    protected override void setBallMaterial(GameObject ball, int i)
    {
        ball.GetComponent<MeshRenderer>().materials[0].shader = Shader.Find("ShenZhen/BallShader");
        // The texture index is the id minus one, so texturesArray needs at least as many entries
        // as the highest ballId.
        ball.GetComponent<Renderer>().material.SetTexture("_BaseRGB", texturesArray[i - 1]);
    }
    /// <summary>
    /// 发送击球数据 .**缓存数据
    /// - 视频录制关闭命令
    /// </summary>
    public override void sendData()
    {
    }

    /// <summary>
    /// Empty, so the stop request from Update does nothing in this class.
    /// </summary>
    protected override void sendBallStopReq(int isChange)
    {
    }

    protected override void Update()
    {
        if (!GameManager.Instance.isInGameScene) return;

        var allStop = allBallStop();

        // On the non-server side the frame counter keeps rising while balls move. A stop is acted
        // on only once all balls are still and more than 30 frames have been counted, so an
        // all-stopped reading in the first frames is not acted on.
        if (!cueController.isServer)
        {
            if (!cueController.isServer && cueController.ballsInMovement)
            {
                if (allStop)
                {
                    if (updatesCount > 30)
                    {
                        cueController.opponentShotStart = false;

                        cueController.ballsInMovement = false;
                        Log.Info("发送停球协议");
                        sendBallStopReq(0);
                        // The counter is incremented below after this, so it reads 1, and
                        // ballsInMovement being false keeps this branch idle.
                        updatesCount = 0;
                        cueController.isServer = false;
                    }
                }

                updatesCount++;
                return;
            }
        }
        else
        {
            updateCount = (updateCount + 1) % 10;

            if (allStop == false)
            {
                // Any motion sets dataSent, so the stop handling below only runs after movement
                // has been seen.
                cueController.dataSent = true;
            }

            if (cueController.ballsInMovement)
            {
                if (cueController.dataSent)
                {
                    if (allStop)
                    {
                        sendPotedNum(true);

                        handleSomeBallinData();
                        // Runs now and again 0.2 s later. Invoke finds methods by their name
                        // string, so renaming handleSomeBallinData, showLines or
                        // setTurnOfflineDelay breaks these calls without a compile error.
                        Invoke("handleSomeBallinData", 0.2f);
                        cueController.ballsInMovement = false;
                        canSendStopMsg = true;
                        cueController.canRun = false;
                        delayTime = 2;
                        cueController.dataSent = false;

                        // The cue is moved onto the white ball's x and y and keeps its own z.
                        cueController.cue.transform.position = new Vector3(balls[0].transform.position.x, balls[0].transform.position.y, cueController.cue.transform.position.z);
                        if (GameManager.Instance.PVPMode)
                        {
                            Log.Info("showLines 1 ");
                            Invoke("showLines", 0.1f);
                        }
                        else
                        {
                            Log.Info("showLines 1 ");
                        }
                        Debug.Log("STOP - Data Sent");
                        cueController.shotMyTurnDone = false;

                        // Uses the same four-vectors-per-ball layout that resetReplay reads.
                        Vector3[] state = new Vector3[balls.Count * 4];
                        for (int i = 0; i < balls.Count; i++)
                        {
                            state[i * 4] = balls[i].transform.position;
                            state[i * 4 + 1] = balls[i].GetComponent<Rigidbody>().velocity;
                            state[i * 4 + 2] = balls[i].GetComponent<Rigidbody>().angularVelocity;
                            state[i * 4 + 3] = balls[i].transform.rotation.eulerAngles;
                        }

                        dd.Add(state);
                        dd.Clear();

                        if (GameManager.Instance.offlineMode)
                        {
                            // AI turns continue after 0.1 s, other offline turns after 0.6 s.
                            if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
                            {
                                Invoke("setTurnOfflineDelay", 0.1f);
                            }
                            else
                            {
                                Debug.Log("全部球停，开始检测");
                                Invoke("setTurnOfflineDelay", 0.6f);
                            }

                            if (GameManager.Instance.pveMode ||
                                 GameManager.Instance.TeachMode ||
                                 GameManager.Instance.pveBonusMode)
                            {
                                Invoke("setClickPveBtn", 0.5f);
                            }
                        }
                    }


                }

                // Runs only while lastAllStoped is false and then sets it, so further all-stopped
                // frames do not repeat it.
                if (lastAllStoped == false)
                {
                    if (allStop)
                    {
                        lastAllStoped = true;
                        canSendStopMsg = true;
                        Log.Warning("allBallStoped");
                        if (cueController.isServer)
                        {
                            if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
                            {
                                Debug.Log("发送同步协议");
                                GameBroadcastController.Instance.StartDisconnecttipTime();
                            }
                        }
                    }
                }
            }
        }
    }
}
