/*
 * Creates, positions and manages the numbered snooker-style ball set, and watches the shot cycle
 * each frame. SetSomeArr must run before setAllBalls. It resets four parallel lists (balls,
 * renderers, rigidbodies, LockZPosition scripts) with the white ball at index 0. doSetAllBalls
 * then appends one instantiated ball per initial position, so each list index equals the ball id,
 * and it publishes the list as GameManager.Instance.balls. Later methods read that array by index
 * or by the id parsed from each ball's name to find remaining reds, respot colour balls, total
 * offline scores and restore positions from a snapshot. Update watches for all balls stopping and
 * schedules follow-up steps through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QualeZo;
using GameMain;

public class SpawnBallsScriptWatchSnk : SpawnBallsScriptSnk
{
    /// <summary>
    /// Starts fresh lists and seeds index 0 with the white ball. doSetAllBalls only appends, so
    /// skipping this call would shift every ball id away from its list index.
    /// </summary>
    public override void SetSomeArr()
    {
        balls = new List<GameObject>();
        renderers = new List<MeshRenderer>();
        rigidbodies = new List<Rigidbody>();
        enabledScripts = new List<LockZPosition>();
        //white
        whiteBallPrefab.transform.tag = "WhiteBall";
        balls.Add(whiteBallPrefab);
        renderers.Add(whiteBallPrefab.GetComponent<MeshRenderer>());
        rigidbodies.Add(whiteBallPrefab.GetComponent<Rigidbody>());
        enabledScripts.Add(whiteBallPrefab.GetComponent<LockZPosition>());
    }

    /// <summary>
    /// In replay mode, when there is no result or Winnerid is 0, this pre-fills initPositions with
    /// RedBallNum + 6 zero vectors (21 for 15 reds). Because the array is then non-null,
    /// doSetAllBalls skips computing the layout and places every ball at the origin.
    /// </summary>
    protected override void resetReplayInitPosFun()
    {
        if (GameManager.Instance.isReplay)
        {
            if (Singleton<TableData>.Instance.GameResult == null || Singleton<TableData>.Instance.GameResult.Winnerid == 0)
            {
                GameManager.Instance.initPositions = new Vector3[GameManager.Instance.RedBallNum + 6];
            }
        }
    }

    protected override void resetReplay()
    {
        base.resetReplay();
    }

    protected override void doSetAllBalls()
    {
        // Old ball objects from a previous setup are destroyed before new ones are created.
        if (GameManager.Instance.balls != null && GameManager.Instance.balls.Length > 0)
        {
            for (int i = 0; i < GameManager.Instance.balls.Length; i++)
            {
                Destroy(GameManager.Instance.balls[i]);
            }
        }

        // The layout is computed only when no positions were supplied, scaled from the white
        // ball's collider radius times SnkModeScale.
        if (GameManager.Instance.initPositions == null)
        {
            GameManager.Instance.initPositions = GameUtilsSnk.InitBallsPosSnk(GameUtilsSnk .InitPosSnk, whiteBallPrefab.GetComponent<SphereCollider>().radius * GameUtilsSnk.SnkModeScale);
        }

        // Ids start at 1 because index 0 of every list is already the white ball.
        int ballId = 1;
        for (int i = 0; i < GameManager.Instance.initPositions.Length; i++)
        {

            GameObject ball = GameUtils.Instantiate(ballPrefab);
            ball.GetComponent<Transform>().localScale = Vector3.one * 0.3f;
            // The collider is switched off and the body is put to sleep below, so new balls do not
            // push each other on creation.
            ball.GetComponent<SphereCollider>().enabled = false;
            setBallMaterial(ball, ballId);

            ball.GetComponent<LockZPosition>().ballId = ballId;
            ball.transform.position = GameManager.Instance.initPositions[i];
            // The "Ball" + id name is parsed later with Substring(4), which skips exactly the four
            // letters of "Ball". Changing this prefix breaks IfHasRedBalls and MinBallID.
            ball.transform.name = "Ball" + ballId;
            ball.transform.tag = "Ball";

            balls.Add(ball);
            renderers.Add(ball.GetComponent<MeshRenderer>());
            rigidbodies.Add(ball.GetComponent<Rigidbody>());
            enabledScripts.Add(ball.GetComponent<LockZPosition>());

            //velocity       

            Rigidbody rigidbody = ball.GetComponent<Rigidbody>();
            rigidbody.velocity = rigidbody.angularVelocity = Vector3.zero;
            rigidbody.maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
            rigidbody.Sleep();
            ball.SetActive(true);

            ballId++;
        }

        // Nulling initPositions after use makes the next setup compute a fresh layout unless a
        // replay supplies one again.
        GameManager.Instance.balls = balls.ToArray();
        GameManager.Instance.initPositions = null;
    }

    /// <summary>
    /// Every id up to RedBallNum shares texturesArray[15]. Higher ids take index id - RedBallNum +
    /// 15. With 15 reds, id 16 uses [16] and id 21 uses [21], so the array needs 16 + colour-count
    /// entries.
    /// </summary>
    protected override void setBallMaterial(GameObject ball, int i)
    {
        ball.GetComponent<MeshRenderer>().materials[0].shader = Shader.Find("ShenZhen/BallShader");
        Material material = ball.GetComponent<Renderer>().material;

        if (i <= GameManager.Instance.RedBallNum)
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
    /// Returns true at the first active non-white ball whose z is approximately -0.24 and whose
    /// name-parsed id IsRedBall accepts. An empty array gives false.
    /// </summary>
    public override bool IfHasRedBalls()
    {
        bool hasRedBall = false;
        if (GameManager.Instance.balls.Length > 0)
        {
            for (int j = 1; j < GameManager.Instance.balls.Length; j++)
            {
                if (GameManager.Instance.balls[j].activeSelf && GameUtils.Approximately(GameManager.Instance.balls[j].transform.position.z, -0.24f) && GameUtilsSnk.IsRedBall(int.Parse(GameManager.Instance.balls[j].transform.name.Substring(4))))
                {
                    hasRedBall = true;
                    return hasRedBall;
                }
            }
        }
        return hasRedBall;
    }

    /// <summary>
    /// If any red qualifies, the red id wins outright. Otherwise the result is the smallest parsed
    /// id among active balls with z ≈ -0.24, starting from ReturnColorBallID, so that value is
    /// returned when no ball is lower.
    /// </summary>
    public override int MinBallID()
    {
        int minId = GameUtilsSnk.ReturnColorBallID();
        if (IfHasRedBalls())
        {
            minId = GameUtilsSnk.ReturnRedBallID();
            return minId;
        }
        else
        {
            int ballId;
            for (int j = 1; j < GameManager.Instance.balls.Length; j++)
            {
                // rigidbodies[j] and balls[j] belong to the same object only because both were
                // filled in the same order by doSetAllBalls.
                if (GameManager.Instance.balls[j].activeSelf && GameUtils.Approximately(rigidbodies[j].transform.position.z, -0.24f))
                {
                    ballId = int.Parse(GameManager.Instance.balls[j].transform.name.Substring(4));
                    if (ballId < minId)
                    {
                        minId = ballId;
                    }
                }
            }
        }
        return minId;
    }

    /// <summary>
    /// Respots a ball: it picks a free position and clears velocity, spin and LockZPosition state.
    /// It re-enables rendering and the fake shadow and keeps the ball on its plane with
    /// FreezePositionZ. It does nothing when needGet is false.
    /// </summary>
    public override void GetBallOnTable(int ballIndex, bool needGet)
    {
        if (needGet)
        {
            Vector3 pos = optimalPos(ballIndex);
            GameObject targetBall = balls[ballIndex];
            targetBall.GetComponent<LockZPosition>().MovePosition();
            targetBall.transform.position = pos;
            Rigidbody rigidbody = targetBall.GetComponent<Rigidbody>();
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
            rigidbody.maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
            targetBall.GetComponent<LockZPosition>()._CanelInvoke();
            targetBall.GetComponent<LockZPosition>().resetMoveData();
            targetBall.GetComponent<LockZPosition>().ballActive = true;
            targetBall.GetComponent<LockZPosition>().poted = false;
            targetBall.GetComponent<LockZPosition>().potedNum = -1;
            targetBall.GetComponent<MeshRenderer>().enabled = true;
            targetBall.GetComponent<FakeShadowController>().enabled = true;
            // The position is set again after the LockZPosition calls, so the ball ends at pos
            // even if those calls touch the transform.
            targetBall.transform.position = pos;
            targetBall.SetActive(true);
        }
    }

    /// <summary>
    /// It tries the ball's own spot first, then the first free colour spot, then a sideways search
    /// from the ball's own spot. A spot equal to Vector3.zero counts as "no spot" and is returned
    /// unchanged.
    /// </summary>
    private Vector3 optimalPos(int ballID)
    {
        Vector3 pos = GameUtilsSnk.ReturnColorBallPos(ballID);
        if (pos != Vector3.zero)
        {
            if (IfCanMove(ballID, pos))
            {
                return pos;
            }
            pos = judgeColorPosIfCanMove(ballID);
            if (pos == Vector3.zero) //其他颜色球位置置放满了，则找最优位置
            {
                pos = setOptimalPos(ballID, GameUtilsSnk.ReturnColorBallPos(ballID));
            }
            else
            {
                return pos;
            }
        }
        return pos;
    }

    /// <summary>
    /// Spots are tried in a fixed order, black, pink, blue, coffee, green, yellow. Vector3.zero
    /// means every one is blocked.
    /// </summary>
    private Vector3 judgeColorPosIfCanMove(int ballID)
    {
        Vector3 pos = Vector3.zero;
        if (IfCanMove(ballID, GameUtilsSnk.SnkBlackBallPos))
        {
            pos = GameUtilsSnk.SnkBlackBallPos;
            return pos;
        }
        if (IfCanMove(ballID, GameUtilsSnk.SnkPinkBallPos))
        {
            pos = GameUtilsSnk.SnkPinkBallPos;
            return pos;
        }
        if (IfCanMove(ballID, GameUtilsSnk.SnkBlueBallPos))
        {
            pos = GameUtilsSnk.SnkBlueBallPos;
            return pos;
        }
        if (IfCanMove(ballID, GameUtilsSnk.SnkCoffeeBallPos))
        {
            pos = GameUtilsSnk.SnkCoffeeBallPos;
            return pos;
        }
        if (IfCanMove(ballID, GameUtilsSnk.SnkGreenBallPos))
        {
            pos = GameUtilsSnk.SnkGreenBallPos;
            return pos;
        }
        if (IfCanMove(ballID, GameUtilsSnk.SnkYellowBallPos))
        {
            pos = GameUtilsSnk.SnkYellowBallPos;
            return pos;
        }
        return pos;
    }

    /// <summary>
    /// testPos accumulates distance, so the probes run start, +0.1, start, +0.2, start, +0.3 on x.
    /// The start is rechecked between ever-larger rightward steps until IfCanMove succeeds.
    /// </summary>
    private Vector3 setOptimalPos(int ballID, Vector3 startPos)
    {
        Vector3 testPos = startPos;
        bool blocked = true;
        float distance = 0;
        int moveDirection = 1;
        while (blocked)
        {
            blocked = false;
            testPos.x += distance;
            blocked = !IfCanMove(ballID, testPos);
            if (blocked)
            {
                if (moveDirection == -1)
                {
                    distance = distance * moveDirection;
                }
                else
                {
                    distance = Math.Abs(distance) + 0.1f;
                }
                moveDirection *= -1;
            }
        }
        return testPos;
    }

    /// <summary>
    /// Sums the score still available from active non-white balls, using the array index as the
    /// ball id, with each red counted eight times. It reports true when the chosen side cannot
    /// reach the other's score even after taking all of it.
    /// </summary>
    public override bool IfOverScoreOffline(bool isSelf)
    {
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
        if (isSelf)
        {
            // Example: self 20, remaining 30, opponent 55 gives 50 < 55, so true. A tie is not
            // "over" because the comparison is strict.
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
    /// Empty overrides mean that neither this method nor the stop request triggered from Update
    /// sends anything from this class.
    /// </summary>
    public override void sendData()
    {

    }

    protected override void sendBallStopReq(int isChange)
    {

    }

    /// <summary>
    /// ballsList holds four vectors per ball (position, velocity, angular velocity, euler rotation,
    /// as in Update's snapshot). Only the position at i * 4 is applied, and only to balls whose tag
    /// is -1.
    /// </summary>
    public override void ResetAllBalls(List<Vec3> ballsList, List<int> tagList)
    {

        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            // The count check runs first, so tagList is indexed only for balls that have an entry
            // in ballsList.
            if (ballsList.Count > i * 4 && tagList[i] == -1)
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
    /// While reds remain, every colour ball off the z ≈ -0.24 plane is respotted. Otherwise only
    /// off-plane colours with a higher index than the lowest on-plane colour are respotted.
    /// </summary>
    protected override void judeGetOutBall()
    {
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
            // Example with 15 reds: if balls 16 and 17 are off, 18 is on, 19 is off and 20 and 21
            // are on, the marker becomes 18 and only 19 is respotted. Balls 16 and 17 stay off.
            int maybePotedTag = GameManager.Instance.balls.Length;
            for (int i = GameManager.Instance.RedBallNum + 1; i < GameManager.Instance.balls.Length; i++)
            {
                if (GameUtils.Approximately(GameManager.Instance.balls[i].transform.position.z, -0.24f))
                {
                    if (i < maybePotedTag)
                    {
                        maybePotedTag = i;
                    }
                    continue;
                }
                else
                {
                    if (i > maybePotedTag)
                    {
                        GetBallOnTable(i, true);
                    }
                }
            }
        }

    }

    /// <summary>
    /// A client waits for a stop while balls move. The server runs the stop sequence once dataSent
    /// is set and the balls settle.
    /// </summary>
    protected override void Update()
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        bool stop = allBallStop();
        if (!cueController.isServer)
        {
            if (!cueController.isServer && cueController.ballsInMovement)
            {
                // More than 30 frames must pass before a stop counts, so a stop detected right
                // after the shot starts is ignored. The counter reaches 1 after resetting because
                // the increment follows.
                if (stop && updatesCount > 30)
                {
                    cueController.opponentShotStart = false;
                    cueController.ballsInMovement = false;
                    Log.Info("发送停球协议");
                    sendBallStopReq(0);
                    updatesCount = 0;
                    cueController.isServer = false;
                }
                updatesCount = updatesCount + 1;
                return;
            }
        }
        else
        {
            // updateCount cycles 0 to 9.
            updateCount = (updateCount + 1) % 10;
            if ((cueController.ballsInMovement || GameManager.Instance.offlineMode))
            {
                if (cueController.dataSent)
                {
                    if (stop)
                    {
                        sendPotedNum(true);
                        handleSomeBallinData();
                        // handleSomeBallinData runs now and again 0.2 s later. Invoke targets
                        // methods by string name, so renaming them breaks these calls without a
                        // compile error.
                        Invoke("handleSomeBallinData", 0.2f);
                        cueController.ballsInMovement = false;
                        canSendStopMsg = true;
                        cueController.canRun = false;
                        updateLine = 2;
                        cueController.dataSent = false;
                        // The cue is moved to the white ball's x and y while keeping its own z.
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
                        // Each ball takes four slots: position, velocity, angular velocity and
                        // euler angles.
                        Vector3[] state = new Vector3[balls.Count * 4];
                        for (int j = 0; j < balls.Count; j++)
                        {
                            state[j * 4] = balls[j].transform.position;
                            state[j * 4 + 1] = balls[j].GetComponent<Rigidbody>().velocity;
                            state[j * 4 + 2] = balls[j].GetComponent<Rigidbody>().angularVelocity;
                            state[j * 4 + 3] = balls[j].transform.rotation.eulerAngles;
                        }
                        dd.Add(state);
                        dd.Clear();
                        // Offline, the turn change is delayed 1.0 s against AI and 0.6 s
                        // otherwise. Pve, teach and bonus modes also schedule setClickPveBtn after
                        // 0.5 s.
                        if (GameManager.Instance.offlineMode)
                        {
                            if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
                            {
                                Invoke("setTurnOfflineDelay", 1.0f);
                            }
                            else
                            {
                                Debug.Log("全部球停，开始检测");
                                Invoke("setTurnOfflineDelay", 0.6f);
                            }
                            if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode || GameManager.Instance.pveBonusMode)
                            {
                                Invoke("setClickPveBtn", 0.5f);
                            }
                        }
                    }
                }
                // This branch runs only on the frame stop is first seen while lastAllStoped is
                // false. It sets the flag and, in PVP or friend mode, starts the disconnect tip
                // timer.
                if (!lastAllStoped)
                {
                    if (stop)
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

    /// <summary>
    /// Balls are built before resetReplay runs, so the replay reset acts on the new set.
    /// </summary>
    public override void setAllBalls()
    {
        doSetAllBalls();
        resetReplay();
    }
}
