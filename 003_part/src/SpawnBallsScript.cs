/*
 * Racks the balls and watches them every frame. Start puts the cue ball at index 0 of the parallel
 * lists balls, renderers, rigidbodies and enabledScripts, clones one ball per initial position
 * after it, publishes the array as GameManager.balls, and restores the server's table snapshot
 * when one exists. Update splits on CueController.isServer. The non-shooting side reports a stop
 * once the balls rest and its queue of received data is empty. The shooting side sends positions
 * every tenth frame while the balls roll. On the frame its sent shot settles, it handles balls
 * that left the table, records the state in dd, and then either schedules offline judging or
 * judges the shot and sends the stop request. The four lists must stay index-aligned, because
 * allBallStop, sendPotedNum and handleSomeBallinData read them by the same index.
 */
using System.Collections.Generic;
using GameMain;
using QualeZo;
using UnityEngine;

/// <summary>
/// 摆球和看球（八球对局）：按 GameUtils 的三角形摆好 15 颗球（Ball_@tmp 经 GameUtils.Instantiate 克隆，
/// BallInit 给每颗球加组件），交给 GameManager.balls（0 号是白球）；每帧看刚体，出杆方在球滚动时把球位
/// 发给对手，全部停下后报"停球"：离线模式延时调 CueController.setTurnOffline 判这一杆，联网模式判完
/// 犯规后发停球请求，由服务器换人。Nine / Snk / Watch / Video 子类改摆法、球的材质和收发。
/// </summary>
public class SpawnBallsScript : MonoBehaviour
{
    public GameObject ballPrefab;
    public GameObject whiteBallPrefab;
    public GameObject cueSpinBallBig;
    public GameObject setBallsAniNode;
    public GameObject jiaziBone;
    /// <summary>球的贴图：0..14 是 1..15 号球，15..21 是斯诺克的球</summary>
    public Texture[] texturesArray;
    /// <summary>
    /// In each parallel list, index 0 is the cue ball and index i is ball number i. SetSomeArr
    /// replaces all four lists.
    /// </summary>
    public List<GameObject> balls = new List<GameObject>();
    public List<MeshRenderer> renderers = new List<MeshRenderer>();
    public List<Rigidbody> rigidbodies = new List<Rigidbody>();
    public List<LockZPosition> enabledScripts = new List<LockZPosition>();
    public List<ballState> firstBallsState = new List<ballState>();
    /// <summary>正在放摆球动画（相机看摆球）</summary>
    public bool isSetBallAni;
    /// <summary>上一帧已全部停下（全部停下那一帧只处理一次）</summary>
    public bool lastAllStoped = true;

    /// <summary>
    /// Taken from the cue ball in Start.
    /// </summary>
    protected CueController cueController;
    /// <summary>出杆方停球的帧数记录（位置、速度、角速度、朝向，每颗球 4 个）</summary>
    protected List<Vector3[]> dd = new List<Vector3[]>();
    /// <summary>出杆方每 10 帧发一次球位</summary>
    protected int updateCount;
    /// <summary>对手出杆时停下后又等了的帧数</summary>
    protected int updatesCount;
    /// <summary>
    /// Incremented by every sendData call that actually sends.
    /// </summary>
    protected int sendDataCount;
    /// <summary>
    /// Set to true when a shot settles. The online branch clears it straight after sending the stop
    /// request; offline it stays true.
    /// </summary>
    protected bool canSendStopMsg;
    protected MyTurn myTurnInStart;
    protected int updateLine;
    protected int delayTime;
    protected int a;

    void Start()
    {
        cueController = whiteBallPrefab.GetComponent<CueController>();
        // Must run before setAllBalls, because in a replay without a result it fills initPositions
        // that doSetAllBalls then uses.
        resetReplayInitPosFun();
        // Puts the cue ball in first, so the cloned balls 1..N append at matching indices.
        SetSomeArr();
        setAllBalls();
        // 摆球时碰撞体是关着的，摆完打开（瞄准线和 AI 的射线要打到球）
        for (int i = 0; i < balls.Count; i++)
        {
            balls[i].GetComponent<SphereCollider>().enabled = true;
        }
        // 断线重连进来时按服务器的桌面摆回
        if (TableData.Instance.BallStatus.Count > 0)
        {
            resetReplay();
        }
    }

    /// <summary>
    /// 每帧：对手出杆时等球停稳（30 帧）后报停球；自己出杆时球滚动中每 10 帧发一次球位，
    /// 全部停下的那一帧处理进袋、离线模式延时判这一杆，联网模式判完发停球请求。
    /// </summary>
    protected virtual void Update()
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        // Computed once per frame and shared by both branches.
        bool stop = allBallStop();
        // Non-shooting side: it only waits for the balls to settle, then reports.
        if (!cueController.isServer)
        {
            if (cueController.ballsInMovement)
            {
                // multiplayerDataArray.Count == 0 means every received position frame has been
                // played. Because updatesCount is checked before it is incremented, at least 31
                // frames of movement pass before a stop is sent.
                if (stop && cueController.multiplayerDataArray.Count == 0 && updatesCount > 30)
                {
                    cueController.opponentShotStart = false;
                    cueController.ballsInMovement = false;
                    Log.Info("发送停球协议");
                    sendBallStopReq(0);
                    updatesCount = 0;
                }
                updatesCount++;
            }
            return;
        }
        // Cycles 0..9, so positions go out on one frame in ten.
        updateCount = (updateCount + 1) % 10;
        // An online shooter with nothing moving does no more work. Offline play continues so the
        // settle check below can still run.
        if (!cueController.ballsInMovement && !GameManager.Instance.offlineMode)
        {
            return;
        }
        if (cueController.ballsInMovement && !stop && updateCount == 0 && !GameManager.Instance.offlineMode)
        {
            sendData();
        }
        // dataSent is cleared inside this block, so the block runs once per shot, on the first
        // frame the balls are all stopped.
        if (cueController.dataSent && stop)
        {
            sendPotedNum(true);
            handleSomeBallinData();
            // Invoke looks the method up by name. handleSomeBallinData runs now and again 0.2 s
            // later.
            Invoke("handleSomeBallinData", 0.2f);
            cueController.ballsInMovement = false;
            canSendStopMsg = true;
            cueController.canRun = false;
            myTurnInStart = MyTurn.continueGame;
            cueController.dataSent = false;
            // Moves the cue onto the cue ball's x and y and keeps the cue's own z.
            cueController.cue.transform.position = new Vector3(balls[0].transform.position.x, balls[0].transform.position.y, cueController.cue.transform.position.z);
            if (GameManager.Instance.PVPMode)
            {
                Invoke("showLines", 0.1f);
            }
            Debug.Log("STOP - Data Sent");
            cueController.shotMyTurnDone = false;
            // Snapshot layout per ball: position, velocity, angular velocity, then Euler rotation.
            Vector3[] state = new Vector3[balls.Count * 4];
            for (int i = 0; i < balls.Count; i++)
            {
                state[i * 4] = balls[i].transform.position;
                state[i * 4 + 1] = rigidbodies[i].velocity;
                state[i * 4 + 2] = rigidbodies[i].angularVelocity;
                state[i * 4 + 3] = balls[i].transform.rotation.eulerAngles;
            }
            dd.Add(state);
            if (GameManager.Instance.offlineMode)
            {
                // AI games wait 1 s before setTurnOffline(true); other offline games wait 0.6 s.
                if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
                {
                    Invoke("setTurnOfflineDelay", 1f);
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
            else
            {
                // 联网：出杆方判这一杆（犯规、有效进球、分球），发犯规和停球请求，由服务器换人
                sendData();
                // The final positions go out before the shot is judged, so the opponent has the
                // last frame before the stop request.
                cueController.checkShot();
                if (GameManager.Instance.wasFault && GameManager.Instance.faultMessageID != 0)
                {
                    cueController.SendFaultMsg();
                }
                // Sends 1 when GameManager.changeOperater or wasFault is set, and 0 otherwise.
                sendBallStopReq(GameManager.Instance.changeOperater || GameManager.Instance.wasFault ? 1 : 0);
                canSendStopMsg = false;
            }
        }
        // Reacts only to the change from moving to stopped, because lastAllStoped is already true
        // on later still frames.
        if (!lastAllStoped && stop)
        {
            lastAllStoped = true;
            Log.Warning("allBallStoped");
            if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
            {
                GameBroadcastController.Instance.StartDisconnecttipTime();
            }
        }
    }

    /// <summary>白球放进各列表的第 0 个，其他球在 doSetAllBalls 里接着放</summary>
    public virtual void SetSomeArr()
    {
        // The new lists hold only the cue ball. Earlier clones are reached, and destroyed, only
        // through GameManager.balls in doSetAllBalls.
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

    /// <summary>回放里没有结果的一局：给 15 个空位，doSetAllBalls 不摆三角形</summary>
    protected virtual void resetReplayInitPosFun()
    {
        if (GameManager.Instance.isReplay)
        {
            if (TableData.Instance.GameResult == null || TableData.Instance.GameResult.Winnerid == 0)
            {
                // A zero-filled array still makes doSetAllBalls clone 15 balls, but at the origin
                // instead of in the rack.
                GameManager.Instance.initPositions = new Vector3[15];
            }
        }
    }

    /// <summary>摆球；联网和 AI 对局里房主把摆好的球位发给对手</summary>
    public virtual void setAllBalls()
    {
        // A replay without a result only racks the balls and sends nothing.
        if (GameManager.Instance.isReplay && (TableData.Instance.GameResult == null || TableData.Instance.GameResult.Winnerid == 0))
        {
            doSetAllBalls();
            return;
        }
        doSetAllBalls();
        // Only the room owner sends its rack in PvP, friend and AI games, so both sides start from
        // the same positions.
        if (GameManager.Instance.roomOwner && (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode || GameManager.Instance.AIMode))
        {
            sendData();
        }
    }

    /// <summary>
    /// 销毁上一盘的球，按 initPositions（没有就用 GameUtils.initBallsPos 的三角形）克隆 15 颗球，
    /// 1..15 号，交给 GameManager.balls。initPositions 只用一次。
    /// </summary>
    protected virtual void doSetAllBalls()
    {
        if (GameManager.Instance.balls != null)
        {
            // Starts at 1 so the cue ball at index 0 is kept.
            for (int i = 1; i < GameManager.Instance.balls.Length; i++)
            {
                Destroy(GameManager.Instance.balls[i]);
            }
        }
        if (GameManager.Instance.initPositions == null)
        {
            GameManager.Instance.initPositions = GameUtils.initBallsPos(ballPrefab);
        }
        int ballID = 1;
        // Ball number is i + 1, so position i becomes ball i + 1.
        for (int i = 0; i < GameManager.Instance.initPositions.Length; i++)
        {
            GameObject ball = GameUtils.Instantiate<GameObject>(ballPrefab);
            ball.transform.localScale = Vector3.one * GameUtils.EightModeScale;
            setBallMaterial(ball, ballID);
            ball.name = "Ball" + ballID;
            ball.transform.tag = "Ball";
            LockZPosition script = ball.GetComponent<LockZPosition>();
            script.ballId = ballID;
            balls.Add(ball);
            renderers.Add(ball.GetComponent<MeshRenderer>());
            rigidbodies.Add(ball.GetComponent<Rigidbody>());
            enabledScripts.Add(script);
            Rigidbody rig = ball.GetComponent<Rigidbody>();
            // New balls start still, with their spin cap set, z frozen to the table plane, and
            // asleep until hit.
            rig.velocity = rig.angularVelocity = Vector3.zero;
            rig.maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
            rig.constraints = RigidbodyConstraints.FreezePositionZ;
            rig.Sleep();
            ball.transform.position = GameManager.Instance.initPositions[i];
            ball.SetActive(true);
            ++ballID;
        }
        // The array includes the cue ball at index 0, so its indices match ball numbers.
        GameManager.Instance.balls = balls.ToArray();
        GameManager.Instance.balls[0].GetComponent<MeshRenderer>().materials[0].shader = Shader.Find("ShenZhen/BallShader");
        // Cleared after use, so the next call builds the default rack unless initPositions is set
        // again.
        GameManager.Instance.initPositions = null;
    }

    /// <summary>i 号球用 texturesArray[i - 1]</summary>
    protected virtual void setBallMaterial(GameObject ball, int i)
    {
        ball.GetComponent<MeshRenderer>().materials[0].shader = Shader.Find("ShenZhen/BallShader");
        // Ball number i uses the texture at index i - 1; for example, ball 1 uses
        // texturesArray[0].
        ball.GetComponent<Renderer>().material.SetTexture("_BaseRGB", texturesArray[i - 1]);
    }

    /// <summary>
    /// 按服务器的桌面摆回（重连、观战）：TableData.BallStatus 每颗球 4 个（位置、速度、角速度、朝向），
    /// 不在台面上的球停下、隐藏、移到 z = 10；PotedNum 是每颗球进的袋。
    /// </summary>
    protected virtual void resetReplay()
    {
        List<Vec3> status = TableData.Instance.BallStatus;
        if (status.Count > 0)
        {
            // The j * 4 bound stops at the last ball that has a position. Velocity, spin and
            // rotation are applied only when all four vectors for that ball are present.
            for (int j = 0; j * 4 < status.Count && j < balls.Count; j++)
            {
                Vector3 pos = GameUtils.getVector3(status[j * 4]);
                Rigidbody rig = balls[j].GetComponent<Rigidbody>();
                if (j * 4 + 3 < status.Count)
                {
                    rig.velocity = GameUtils.getVector3(status[j * 4 + 1]);
                    rig.angularVelocity = GameUtils.getVector3(status[j * 4 + 2]);
                    balls[j].transform.rotation = Quaternion.Euler(GameUtils.getVector3(status[j * 4 + 3]));
                }
                balls[j].transform.position = pos;
                // A ball outside the table is put to sleep, hidden, and moved to z = 10 with its x
                // and y kept.
                if (GameUtils.isBallInTable(pos))
                {
                    balls[j].SetActive(true);
                }
                else
                {
                    rig.Sleep();
                    balls[j].SetActive(false);
                    pos.z = 10f;
                    balls[j].transform.position = pos;
                }
            }
        }
        for (int k = 0; k < balls.Count; k++)
        {
            LockZPosition script = balls[k].GetComponent<LockZPosition>();
            // Example: PotedNum[5] = 3 gives ball 5 potedNum 3 and poted true, while -1 gives
            // poted false.
            if (k < TableData.Instance.PotedNum.Count)
            {
                script.potedNum = TableData.Instance.PotedNum[k];
                script.poted = script.potedNum != -1;
            }
            else if (balls[k].activeSelf)
            {
                script.potedNum = -1;
            }
            else
            {
                Log.Error("同步球的数据出错，请检查！！！！");
            }
        }
    }

    /// <summary>所有还在台面上的球都停下了</summary>
    public bool allBallStop()
    {
        for (int i = 0; i < balls.Count; i++)
        {
            // Null balls and null scripts are skipped, so an empty list counts as stopped.
            if (balls[i] != null && enabledScripts[i] != null && enabledScripts[i].isBallInMovement())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>球 ballIndex 能放到 pos：离其他台面上的球至少两个半径（台面范围由调用方管：斯诺克的置球点在八球的台面外）</summary>
    public bool IfCanMove(int ballIndex, Vector3 pos)
    {
        // Uses the controller's radius when it is positive, otherwise the cue ball's collider
        // radius times its x scale. Example: collider 0.5 at scale 0.1 gives 0.05, so other balls
        // must be at least 0.1 away.
        float radius = cueController != null && cueController.radius > 0 ? cueController.radius : whiteBallPrefab.GetComponent<SphereCollider>().radius * whiteBallPrefab.transform.localScale.x;
        for (int i = 0; i < balls.Count; i++)
        {
            // The ball itself, hidden balls and balls off the table never block the spot.
            if (i == ballIndex || !balls[i].activeSelf || !GameUtils.isBallInTable(balls[i]))
            {
                continue;
            }
            // Converting to Vector2 drops z, so only the distance in the table plane counts.
            if (Vector2.Distance(balls[i].transform.position, pos) < radius * 2)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>每颗球的位置，按球号排（进袋的球 z 不在台面上）</summary>
    protected Vector3[] getBallsData()
    {
        Vector3[] data = new Vector3[balls.Count];
        for (int i = 0; i < balls.Count; i++)
        {
            data[i] = balls[i].transform.position;
        }
        return data;
    }

    /// <summary>联网和 AI 对局：把这一帧的球位发出去，并记进录像</summary>
    public virtual void sendData()
    {
        // Sends only in PvP, friend and AI games. The same vectors go into the outgoing message
        // and a copy of it.
        if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode || GameManager.Instance.AIMode)
        {
            Vector3[] data = getBallsData();
            game_self_power_dir_syn_tos msg = new game_self_power_dir_syn_tos();
            game_self_power_dir_syn_toc record = new game_self_power_dir_syn_toc();
            foreach (Vector3 v in data)
            {
                msg.Status.Add(GameUtils.getVec3(v));
                record.Status.Add(GameUtils.getVec3(v));
            }
            NetService.Instance.Send(msg, true);
            ++sendDataCount;
            if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
            {
                // The copy is recorded only in PvP and AI games, not in friend games.
                PlayBackData.Instance.AddMsg(record, "game_self_power_dir_syn_toc");
            }
        }
    }

    /// <summary>
    /// 把每颗球进的袋（-1 为在台面上）发给服务器对账（它回 game_sync_poted_toc）；isRecord 时也记进录像
    /// </summary>
    public void sendPotedNum(bool isRecord)
    {
        // Offline games that are not AI games send nothing.
        if (GameManager.Instance.offlineMode && !GameManager.Instance.AIMode)
        {
            return;
        }
        game_sync_poted_tos msg = new game_sync_poted_tos();
        for (int i = 0; i < balls.Count; i++)
        {
            // The entries follow ball index order, so entry 0 belongs to the cue ball.
            msg.PotNum.Add(enabledScripts[i].potedNum);
        }
        NetService.Instance.Send(msg, true);
        if (isRecord && (GameManager.Instance.PVPMode || GameManager.Instance.AIMode))
        {
            game_sync_poted_toc record = new game_sync_poted_toc();
            record.PotNum.AddRange(msg.PotNum);
            PlayBackData.Instance.AddMsg(record, "game_sync_poted_toc");
        }
    }

    /// <summary>联网：告诉服务器球停了（isChange 为 1：这一杆后换人）</summary>
    protected virtual void sendBallStopReq(int isChange)
    {
        if (!GameManager.Instance.offlineMode)
        {
            game_ball_stop_req_tos req = new game_ball_stop_req_tos();
            // The request carries the table's current Step.
            req.Step = TableData.Instance.Step;
            NetService.Instance.Send(req, true);
        }
    }

    /// <summary>
    /// 停球后处理没经过袋口就离开台面的球：白球算白球进袋犯规（出杆方判），其他球按进袋移出台面
    /// </summary>
    protected void handleSomeBallinData()
    {
        for (int i = 0; i < balls.Count; i++)
        {
            GameObject ball = balls[i];
            LockZPosition script = enabledScripts[i];
            // A ball is skipped if it is hidden, already potted, or passes both table-bounds
            // checks.
            if (!ball.activeSelf || script.poted || (GameUtils.isBallInTable(ball) && GameUtils.isBallInTable2(ball)))
            {
                continue;
            }
            if (i == 0)
            {
                // Only the shooting side calls the cue-ball fault, and isWhitePot makes it fire
                // only once.
                if (cueController.isServer && !script.isWhitePot)
                {
                    GameManager.Instance.wasFault = true;
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.WhiteBallIn(false);
                    script.isWhitePot = true;
                }
            }
            else
            {
                // Any other ball found outside the table is passed to its own MovePosition.
                script.MovePosition();
            }
        }
    }

    void showLines()
    {
        // Only the shooting side draws its aim lines.
        if (cueController.isServer)
        {
            cueController.DrawTargetLines();
        }
    }

    void setTurnOfflineDelay()
    {
        cueController.setTurnOffline(true);
    }

    void setClickPveBtn()
    {
        GameManager.Instance.IsCanClickRestartPve = true;
    }

    /// <summary>重新摆一盘（幸运一杆开始）：新的三角形，白球回开球点</summary>
    public void ResetballsData()
    {
        // Clearing initPositions makes doSetAllBalls use the default rack. SetSomeArr must come
        // first so the cue ball stays at index 0.
        GameManager.Instance.initPositions = null;
        SetSomeArr();
        doSetAllBalls();
        cueController.GetNewWhiteBallPosition(true);
    }

    /// <summary>台面上号最小的球（1..15），没有为 0</summary>
    public virtual int MinBallID()
    {
        int minId = 0;
        // Starts at 1 to skip the cue ball. Returns 0 when no numbered ball is active on the
        // table.
        for (int i = 1; i < GameManager.Instance.balls.Length; i++)
        {
            GameObject ball = GameManager.Instance.balls[i];
            if (ball.activeSelf && GameUtils.isBallInTable(ball))
            {
                int id = GameUtils.BallTagNum(ball);
                if (minId == 0 || id < minId)
                {
                    minId = id;
                }
            }
        }
        return minId;
    }

    /// <summary>八球没有红球</summary>
    public virtual bool IfHasRedBalls()
    {
        return false;
    }

    /// <summary>八球不按分数判输赢</summary>
    public virtual bool IfOverScoreOffline(bool isSelf)
    {
        return false;
    }

    /// <summary>把进袋的球放回台面：从置球点起沿 -y 找一个空位</summary>
    public virtual void GetBallOnTable(int ballIndex, bool needGet = true)
    {
        if (!needGet)
        {
            return;
        }
        // Starts at the spawn point and steps 0.1 down in y until the spot is free or y reaches
        // tableLeftY. Example: two blocked spots give spawn.y - 0.2. If no free spot is found, the
        // ball is placed at the last spot tried.
        Vector3 pos = GameUtils.EightSpawnPos;
        while (!IfCanMove(ballIndex, pos) && pos.y > GameUtils.tableLeftY)
        {
            pos.y -= 0.1f;
        }
        GameObject ball = balls[ballIndex];
        LockZPosition script = ball.GetComponent<LockZPosition>();
        Rigidbody rig = ball.GetComponent<Rigidbody>();
        rig.velocity = Vector3.zero;
        rig.angularVelocity = Vector3.zero;
        rig.constraints = RigidbodyConstraints.FreezePositionZ;
        // Pending invokes and movement data are cleared and the potted flags reset, so the ball is
        // treated as back in play.
        script._CanelInvoke();
        script.resetMoveData();
        script.ballActive = true;
        script.poted = false;
        script.potedNum = -1;
        ball.GetComponent<MeshRenderer>().enabled = true;
        ball.GetComponent<FakeShadowController>().enabled = true;
        ball.transform.position = pos;
        ball.SetActive(true);
    }

    /// <summary>
    /// 按服务器的球位摆回：ballsList 每颗球 4 个（第一个是位置），tagList 为 -1 的球放回台面
    /// </summary>
    public virtual void ResetAllBalls(List<Vec3> ballsList, List<int> tagList)
    {
        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            // Only balls whose tag is -1 and that have position data are restored; every other
            // ball is left as it is.
            if (i * 4 < ballsList.Count && i < tagList.Count && tagList[i] == -1)
            {
                GameObject ball = GameManager.Instance.balls[i];
                LockZPosition script = ball.GetComponent<LockZPosition>();
                ball.SetActive(true);
                script.ballActive = true;
                script.poted = false;
                script.potedNum = -1;
                script.resetMoveData();
                script._CanelInvoke();
                ball.GetComponent<MeshRenderer>().enabled = true;
                ball.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
                // Each ball's entry is the first of its four vectors, at i * 4.
                ball.transform.position = GameUtils.getVector3(ballsList[i * 4]);
            }
        }
    }

    /// <summary>八球不把进袋的球放回</summary>
    protected virtual void judeGetOutBall()
    {
    }
}
