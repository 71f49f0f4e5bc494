/*
 * Rebuilds a rack of reds and colours for video playback. The white ball sits at index 0, the reds
 * are ids 1 to RedBallNum and the colours follow, so a ball's index in balls, rigidbodies and
 * GameManager.balls equals its id. A ball counts as on the table when it is active and its z is
 * approximately -0.24. judeGetOutBall brings off-table colours back through GetBallOnTable, under
 * rules that depend on whether reds remain, and optimalPos chooses where each one goes. Update
 * follows the same stop detection as the nine-ball replay class, and the send hooks have empty
 * bodies.
 */
using System.Collections.Generic;
using GameMain;
using QualeZo;
using UnityEngine;

// 射幸1090视频回放


public class SpawnBallsScriptVideoSnk : SpawnBallsScriptSnk
{
    /// <summary>
    /// The white ball prefab sits at index 0 of all four parallel lists. doSetAllBalls only
    /// appends, so this reset has to come first.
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
                // RedBallNum + 6 zero positions make doSetAllBalls skip the computed layout. For
                // example, 15 reds give 21 slots, so ids 1 to 21 spawn at the origin.
                GameManager.Instance.initPositions = new Vector3[GameManager.Instance.RedBallNum + 6];
            }
        }
    }

    /// <summary>
    /// 重置视频进度
    /// </summary>
    protected override void resetReplay()
    {
        // Defers entirely to SpawnBallsScriptSnk.
        base.resetReplay();
    }


    /// <summary>
    /// Destroys the previous GameManager.balls objects, spawns one ball per initPositions entry at
    /// scale 0.3, and clears initPositions so the next call computes a fresh layout. Unlike the
    /// nine-ball spawner, it stores no target id and leaves the white ball's shader alone.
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
            // The default layout is spaced by the white ball's collider radius times SnkModeScale.
            GameManager.Instance.initPositions = GameUtilsSnk.InitBallsPosSnk(GameUtilsSnk.InitPosSnk, whiteBallPrefab.GetComponent<SphereCollider>().radius * GameUtilsSnk.SnkModeScale);
        }

        var ballId = 1;
        for (var i = 0; i < GameManager.Instance.initPositions.Length; i++)
        {
            var ball = GameUtils.Instantiate<GameObject>(ballPrefab);
            ball.GetComponent<Transform>().localScale = Vector3.one * 0.3f;
            ball.GetComponent<SphereCollider>().enabled = false;
            setBallMaterial(ball, ballId);
            ball.GetComponent<LockZPosition>().ballId = ballId;

            ball.transform.position = GameManager.Instance.initPositions[i];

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

            ball.SetActive(true);
            ballId++;
        }

        GameManager.Instance.balls = balls.ToArray();
        GameManager.Instance.initPositions = null;

    }

    /// <summary>
    /// All reds share texture index 15, and a colour with id i uses index i - RedBallNum + 15, so
    /// colours always start at index 16 whatever the red count. With 15 reds, ids 16 to 21 map to
    /// 16 to 21; with 6 reds, ids 7 to 12 also map to 16 to 21.
    /// </summary>
    protected override void setBallMaterial(GameObject ball, int i)
    {
        ball.GetComponent<MeshRenderer>().materials[0].shader = Shader.Find("ShenZhen/BallShader");
        Material material = ball.GetComponent<Renderer>().material;
        if (i <= GameManager.Instance.RedBallNum) //红球共用一张图
        {
            i = 16;
        }
        else
        {
            i = i - GameManager.Instance.RedBallNum + 16;
        }

        material.SetTexture("_BaseRGB", texturesArray[i - 1]);
    }

    /// <summary>
    /// 重写-检测是否有红色球在球台上
    /// </summary>
    /// <returns></returns>
    public override bool IfHasRedBalls()
    {
        bool hasRedBall = false;
        if (GameManager.Instance.balls.Length > 0)
        {
            // Starts at 1 to skip the white ball. The id comes from the name after the
            // four-character Ball prefix set in doSetAllBalls, and the first on-table red returns
            // true at once.
            for (int i = 1; i < GameManager.Instance.balls.Length; i++)
            {
                if (GameManager.Instance.balls[i].activeSelf)
                {
                    if (GameUtils.Approximately(GameManager.Instance.balls[i].transform.position.z, -0.24f))
                    {
                        if (GameUtilsSnk.IsRedBall(int.Parse(GameManager.Instance.balls[i].transform.name.Substring(4))))
                        {
                            hasRedBall = true;
                            return hasRedBall;
                        }
                    }
                }
            }
        }

        return hasRedBall;
    }

    /// <summary>
    /// 重写-从台面上的球中获取最小ID
    /// </summary>
    /// <returns></returns>
    public override int MinBallID()
    {
        // ReturnColorBallID is the ceiling. Any red on the table returns ReturnRedBallID straight
        // away; otherwise the lowest id of an on-table ball below the ceiling is returned.
        int minID = GameUtilsSnk.ReturnColorBallID();
        if (IfHasRedBalls())
        {
            minID = GameUtilsSnk.ReturnRedBallID();
            return minID;
        }

        for (int i = 1; i < GameManager.Instance.balls.Length; i++)
        {
            if (GameManager.Instance.balls[i].activeSelf)
            {
                // rigidbodies[i] belongs to balls[i] because both lists are filled in step.
                if (GameUtils.Approximately(rigidbodies[i].transform.position.z, -0.24f))
                {
                    int ballID = int.Parse(GameManager.Instance.balls[i].transform.name.Substring(4));
                    if (ballID < minID)
                        minID = ballID;
                }
            }
        }

        return minID;
    }

    /// <summary>
    /// 将球放到球台上
    /// </summary>
    /// <param name="ballIndex"></param>
    public override void GetBallOnTable(int ballIndex, bool needGet)
    {
        // With needGet false, the ball is left untouched.
        if (needGet)
        {
            // The list index is passed as the id, which matches because index 0 is the white ball.
            Vector3 pos = optimalPos(ballIndex);

            GameObject ballGo = balls[ballIndex];
            ballGo.GetComponent<LockZPosition>().MovePosition();

            // Position is set both before and after the state reset, so the final placement is
            // pos whatever the reset moves.
            ballGo.transform.position = pos;

            Rigidbody rigidbody = ballGo.GetComponent<Rigidbody>();
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
            // Only Z is frozen, so the ball can move in x and y but keeps the z it is placed at.
            rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
            rigidbody.maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;

            // Clears pending invokes and movement data on LockZPosition and resets the pocket
            // state to potedNum -1, so the ball counts as in play again; its renderer and shadow
            // are re-enabled.
            ballGo.GetComponent<LockZPosition>()._CanelInvoke();
            // 清零加速度
            ballGo.GetComponent<LockZPosition>().resetMoveData();
            ballGo.GetComponent<LockZPosition>().ballActive = true;
            ballGo.GetComponent<LockZPosition>().poted = false;
            ballGo.GetComponent<LockZPosition>().potedNum = -1;
            ballGo.GetComponent<MeshRenderer>().enabled = true;
            ballGo.GetComponent<FakeShadowController>().enabled = true;

            ballGo.transform.position = pos;
            ballGo.SetActive(true);
        }
    }

    /// <summary>
    /// 获取最终的darwing位置
    /// </summary>
    private Vector3 optimalPos(int ballID)
    {
        //获取广义位置
        Vector3 GeneralPos = GameUtilsSnk.ReturnColorBallPos(ballID);

        // A zero vector from ReturnColorBallPos means the ball has no own spot, and zero is
        // returned unchanged.
        if (GeneralPos != Vector3.zero)
        {
            if (IfCanMove(ballID, GeneralPos))
            {
                return GeneralPos;
            }

            // The own spot is blocked, so the first free fixed spot is taken. A zero result means
            // all six are blocked, so the search moves along x from the own spot instead.
            GeneralPos = judgeColorPosIfCanMove(ballID);
            if (GeneralPos == Vector3.zero)
            {
                GeneralPos = setOptimalPos(ballID, GameUtilsSnk.ReturnColorBallPos(ballID));
            }
            else
            {
                return GeneralPos;
            }
        }

        return GeneralPos;
    }

    /// <summary>
    /// 判断颜色球位置是否能放置
    /// </summary>
    /// <param name="ballID"></param>
    /// <returns></returns>
    private Vector3 judgeColorPosIfCanMove(int ballID)
    {
        // Spots are tried black, pink, blue, coffee, green, yellow; the first that passes
        // IfCanMove wins, and Vector3.zero means none passed.
        Vector3 generalPos = Vector3.zero;
        //依次判断
        if (IfCanMove(ballID, GameUtilsSnk.SnkBlackBallPos))
        {
            generalPos = GameUtilsSnk.SnkBlackBallPos;
            return generalPos;
        }

        if (IfCanMove(ballID, GameUtilsSnk.SnkPinkBallPos))
        {
            generalPos = GameUtilsSnk.SnkPinkBallPos;
            return generalPos;
        }

        if (IfCanMove(ballID, GameUtilsSnk.SnkBlueBallPos))
        {
            generalPos = GameUtilsSnk.SnkBlueBallPos;
            return generalPos;
        }

        if (IfCanMove(ballID, GameUtilsSnk.SnkCoffeeBallPos))
        {
            generalPos = GameUtilsSnk.SnkCoffeeBallPos;
            return generalPos;
        }

        if (IfCanMove(ballID, GameUtilsSnk.SnkGreenBallPos))
        {
            generalPos = GameUtilsSnk.SnkGreenBallPos;
            return generalPos;
        }

        if (IfCanMove(ballID, GameUtilsSnk.SnkYellowBallPos))
        {
            generalPos = GameUtilsSnk.SnkYellowBallPos;
            return generalPos;
        }

        return generalPos;
    }

    /// <summary>
    /// 设定颜色球位置
    /// </summary>
    /// <param name="ballID"></param>
    /// <param name="tempPos"></param>
    /// <returns></returns>
    private Vector3 setOptimalPos(int ballID, Vector3 startPos)
    {
        Vector3 optimalPos = startPos;
        bool blocked = true;
        float distance = 0;
        // On each miss, distance alternately becomes its absolute value plus 0.1 and then its
        // negation, while x accumulates it. The offsets tried from startPos are therefore 0, +0.1,
        // 0, +0.2, 0, +0.3 and so on: each new probe lies further along +x, with the start
        // rechecked in between.
        int moveDirection = 1;
        // Loops while the trial x fails IfCanMove and returns the first x that passes.
        while (blocked)
        {
            blocked = false;
            optimalPos.x += distance;
            blocked = !IfCanMove(ballID, optimalPos);
            if (blocked)
            {
                if (moveDirection == -1)
                {
                    distance *= moveDirection;
                }
                else
                {
                    distance = System.Math.Abs(distance) + 0.1f;
                }

                moveDirection *= -1;
            }
        }

        return optimalPos;
    }

    /// <summary>
    /// 离线模式下，依据颜色样板球的得分判断是否超分
    /// </summary>
    /// <returns></returns>
    public override bool IfOverScoreOffline(bool isSelf)
    {
        // Remaining points are summed over active balls from index 1, with each red counted eight
        // times and the index used as the ball id; position on the table is not checked.
        bool isOver = false;
        int offlineScore = 0;
        for (int i = 1; i < GameManager.Instance.balls.Length; i++)
        {
            if (GameManager.Instance.balls[i].activeSelf)
            {
                if (GameUtilsSnk.IsRedBall(i))
                {
                    offlineScore += GameUtilsSnk.ReturnBallScore(i) * 8;
                }
                else
                {
                    offlineScore += GameUtilsSnk.ReturnBallScore(i);
                }
            }
        }

        // Over means the player's score plus everything remaining is still below the other's. For
        // example, 20 + 30 against 60 gives true, and equal totals give false.
        if (isSelf)
        {
            if ((Singleton<TableDataSnk>.Instance.SelfSnkScore + offlineScore) < Singleton<TableDataSnk>.Instance.OpponentSnkScore)
            {
                isOver = true;
                return isOver;
            }
        }
        else
        {
            if ((Singleton<TableDataSnk>.Instance.OpponentSnkScore + offlineScore) < Singleton<TableDataSnk>.Instance.SelfSnkScore)
            {
                isOver = true;
                return isOver;
            }
        }

        return isOver;
    }

    /// <summary>
    /// Rebuilds the rack only; no target id is stored here.
    /// </summary>
    public override void setAllBalls()
    {
        doSetAllBalls();
    }

    /// <summary>
    /// 发送击球数据 .**缓存数据
    /// - 视频录制关闭命令
    /// </summary>
    public override void sendData()
    {
    }

    /// <summary>
    /// Empty, so the stop request from Update does nothing here.
    /// </summary>
    protected override void sendBallStopReq(int isChange)
    {
    }

    /// <summary>
    /// ballsList holds four entries per ball with the position first, so ball i reads ballsList[i *
    /// 4]. A ball is restored only when that entry exists and tagList[i] is -1, and tagList is read
    /// only after the length check passes.
    /// </summary>
    public override void ResetAllBalls(List<Vec3> ballsList , List<int> tagList)
    {
        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            if (ballsList.Count > (i * 4) && tagList[i] == -1)
            {
                bool isActive = true;
                GameManager.Instance.balls[i].SetActive(isActive);
                GameManager.Instance.balls[i].GetComponent<LockZPosition>().ballActive = isActive;
                GameManager.Instance.balls[i].GetComponent<MeshRenderer>().enabled = true;
                GameManager.Instance.balls[i].GetComponent<FakeShadowController>().enabled = true;
                GameManager.Instance.balls[i].GetComponent<LockZPosition>().poted = false;
                GameManager.Instance.balls[i].GetComponent<LockZPosition>().potedNum = -1;
                GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitOtherBallCount = 0;
                GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitAdgeCount = 0;
                GameManager.Instance.balls[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
                GameManager.Instance.balls[i].GetComponent<LockZPosition>().resetMoveData();
                GameManager.Instance.balls[i].GetComponent<LockZPosition>()._CanelInvoke();

                GameManager.Instance.balls[i].transform.position = GameUtils.getVector3(ballsList[i * 4]);

                GameManager.Instance.balls[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only indices above RedBallNum, which are the colours, are examined.
    /// </summary>
    protected override void judeGetOutBall()
    {
        // While any red is on the table, every colour off it is returned.
        if (IfHasRedBalls())
        {
            for (int i = GameManager.Instance.RedBallNum + 1; i < GameManager.Instance.balls.Length; i++)
            {
                if (!GameUtils.Approximately(GameManager.Instance.balls[i].transform.position.z, -0.24f))
                {
                    GetBallOnTable(i, true);
                }
            }
        }
        else
        {
            // With no reds left, colours are scanned in ascending order and minValidID tracks the
            // lowest on-table one seen so far; an off-table colour is returned only if a lower one
            // is still on. For example, with 15 reds where 16 and 17 are off, 18 is on and 19 is
            // off: 16 and 17 stay off since minValidID is still balls.Length, 18 sets it, and 19
            // is returned.
            int minValidID = GameManager.Instance.balls.Length;
            for (int i = GameManager.Instance.RedBallNum + 1; i < GameManager.Instance.balls.Length; i++)
            {
                if (GameUtils.Approximately(GameManager.Instance.balls[i].transform.position.z, -0.24f))
                {
                    if (i < minValidID)
                    {
                        minValidID = i;
                    }
                }
                else
                {
                    if (i > minValidID)
                        GetBallOnTable(i, true);
                }
            }
        }
    }

    /// <summary>
    /// Follows the same flow as the nine-ball replay Update. The non-server branch acts on a stop
    /// only after more than 30 counted frames of movement, and the server branch runs the stop
    /// handling once after motion has set dataSent.
    /// </summary>
    protected override void Update()
    {
        if (!GameManager.Instance.isInGameScene) return;

        var allStop = allBallStop();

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
                        // Invoke resolves handleSomeBallinData, showLines, setTurnOfflineDelay and
                        // setClickPveBtn by name, so renaming any of them breaks these calls
                        // without a compile error.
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

                        // Four vectors per ball: position, velocity, angular velocity and Euler
                        // rotation.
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
                            // AI turns continue after 0.1 s, other offline turns after 0.6 s. The
                            // pve, teach and bonus modes also get setClickPveBtn after 0.5 s.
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

                // Runs once per stop because it sets lastAllStoped, so later all-stopped frames
                // skip it. In PVP and friend games it starts the disconnect tip timer.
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
