/*
 * Keeps a pool ball rolling flat on the table, reads its contacts and pocket entries, and turns
 * them into the shot's fault, valid-pot, win and loss flags. FixedUpdate pins z, clamps z
 * velocity, tracks the peak speed and puts slow balls to sleep. OnCollisionEnter keeps per-ball
 * contact counters and, for the white ball, the first ball touched. OnTriggerEnter and
 * OnTriggerStay both go to handleTrigger, which judges a ball once after its centre crosses a
 * pocket radius. Most results are written into the GameManager.Instance singleton. resetMoveData
 * clears the per-shot fields before the next shot, while poted and potedNum persist.
 */
using System;
using GameMain;
using QualeZo;
using UnityEngine;

/// <summary>
/// 每颗球上的组件（八球对局）：把球压在台面上（z = GameUtils.ballPosZ），处理球的碰撞和进袋：
/// 白球先碰到的球、碰库、进球、犯规、黑八和输赢。判定写进 GameManager 这一杆的字段，停球后由
/// CueController.checkShot 汇总。Nine / Snk / Watch / Video 子类按各自的规则重写
/// OnCollisionEnter、handleTrigger 和 DisableBall。
/// </summary>
public class LockZPosition : MonoBehaviour
{
    /// <summary>
    /// Filled in Start and fetched again on every collision and pocket entry, first from
    /// GameManager and then by scene search. Its isServer flag decides whether this client counts
    /// contacts and judges pots.
    /// </summary>
    public CueController cueController;
    /// <summary>摆球脚本，进袋时按需要查找</summary>
    public SpawnBallsScript ballsScript;
    /// <summary>袋口（算碰库是否靠近袋口）</summary>
    protected PotsController potsScript;
    /// <summary>
    /// Cached in Awake. FixedUpdate checks it for null, but the collision, pocket and drop code use
    /// it directly.
    /// </summary>
    protected Rigidbody rigid;

    /// <summary>球号：白球 0，其他按摆球的顺序</summary>
    public int ballId;
    /// <summary>碰撞里算出的球号（对方或自己的）</summary>
    public int ballNumber;
    /// <summary>已进袋，这一局里只判一次</summary>
    public bool poted;
    /// <summary>进的袋（0 起），-1 为在台面上</summary>
    public int potedNum = -1;
    /// <summary>在台面上滚动；进袋后为 false，不再压 z、不再播碰撞声</summary>
    public bool ballActive = true;
    /// <summary>这颗球是这一杆的有效进球</summary>
    public bool validPot;
    /// <summary>
    /// Set on the first white-ball pot so the fault is raised once. resetMoveData clears it, unlike
    /// poted.
    /// </summary>
    public bool isWhitePot;
    /// <summary>进了对方的球</summary>
    public bool isOtherPot;
    /// <summary>叫袋时进了别的袋</summary>
    public bool callPocketFail;
    /// <summary>这颗球进袋时已按未分球处理过</summary>
    public bool firstBallPot;
    /// <summary>这一杆先碰到的是什么（白球：台边还是球）</summary>
    public GameManager.E_TOUCH_TYPE firstTouchType;
    /// <summary>
    /// Object-ball counters, raised only on the shooting side: each "bumper" contact, the contacts
    /// not near a pocket, and contacts with "bumper1" colliders.
    /// </summary>
    public int hitAdgeCount;
    public int hitOtherBallCount;
    public int hitPotsAdgeCount;
    public int hitAdgeLeavePotCount;
    public bool isHitAdgeColosePot;
    /// <summary>低于它不播碰撞声、并且停下</summary>
    public float minVelocity = 0.05f;
    /// <summary>
    /// FixedUpdate sleeps the ball only when both thresholds are undercut. isBallInMovement stays
    /// true while either one is still reached.
    /// </summary>
    public float minAngularVelocity = 0.25f;
    /// <summary>进袋后的物理材质、平时的物理材质</summary>
    public PhysicMaterial material;
    /// <summary>
    /// Restored by resetMoveData after the pocket material was swapped in.
    /// </summary>
    public PhysicMaterial origenMaterial;
    public GameObject youWonMessage;
    public GameObject test;
    /// <summary>彩金关：每次球碰球追加冲量的除数，每碰一次加 0.6</summary>
    public float BonusForceOffset = 1f;
    public bool BonusHitSound;
    public bool FirstHitForce;
    public float FirstHitForceOffset = 3f;
    public bool isSetShow;
    /// <summary>进袋后的球只播一次碰撞声</summary>
    public bool ballInactivePlayedAudio;

    /// <summary>
    /// Highest in-plane speed since the last resetMoveData, read through getMaxVelocity.
    /// </summary>
    float mMaxVelocity;

    protected Rigidbody MRigid
    {
        get { return rigid; }
    }

    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
    }

    void Start()
    {
        if (cueController == null)
        {
            cueController = GameManager.Instance.cueController as CueController;
            if (cueController == null)
            {
                cueController = FindObjectOfType<CueController>();
            }
        }
        // Always found by scene search. If none exists, isNearPot returns false and every cushion
        // contact counts as away from a pocket.
        potsScript = FindObjectOfType<PotsController>();
        if (ballsScript == null)
        {
            ballsScript = FindObjectOfType<SpawnBallsScript>();
        }
    }

    /// <summary>
    /// 台面上的球：z 压回台面、z 向速度清零，记下这一杆的最大速度；慢到 minVelocity / minAngularVelocity 以下就停下
    /// </summary>
    void FixedUpdate()
    {
        if (!ballActive || rigid == null)
        {
            return;
        }
        Vector3 pos = transform.position;
        // Exact comparison, so the transform is written only when the ball has drifted off the
        // table plane.
        if (pos.z != GameUtils.ballPosZ)
        {
            pos.z = GameUtils.ballPosZ;
            transform.position = pos;
        }
        Vector3 v = rigid.velocity;
        // The z component is removed before the speed is measured, so mMaxVelocity and the sleep
        // test use table-plane speed only.
        if (v.z != 0)
        {
            v.z = 0;
            rigid.velocity = v;
        }
        float speed = v.magnitude;
        if (speed > mMaxVelocity)
        {
            mMaxVelocity = speed;
        }
        // speed > 0 skips balls that are already still. Example: speed 0.03 and spin 0.1 puts the
        // ball to sleep; spin 0.3 keeps it rolling.
        if (speed > 0 && speed < minVelocity && rigid.angularVelocity.magnitude < minAngularVelocity)
        {
            rigid.Sleep();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        handleTrigger(other);
    }

    /// <summary>
    /// A ball can touch the pocket trigger before its centre is inside the radius, so the check
    /// repeats every step while it overlaps. poted stops a second judgement.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        handleTrigger(other);
    }

    /// <summary>
    /// 碰撞：碰库计数、球碰球的声音和计数；白球先碰到的球决定这一杆是否打错球。
    /// 出杆方（isServer）按自己的球型判，另一方按对手的球型判。
    /// </summary>
    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        // Untagged colliders give no sound, no counters and no fault checks.
        if (collision.collider && collision.collider.tag.Equals("Untagged"))
        {
            return;
        }
        cueController = GameManager.Instance.cueController as CueController;
        if (cueController == null)
        {
            cueController = FindObjectOfType<CueController>();
        }
        cueController.setBallStaticFriction(true);

        string otherTag = collision.collider.tag;
        // Contains("Ball") also matches "WhiteBall", so isBall is true for the cue ball too.
        // otherIsBumper needs exactly "bumper", so "bumper1" contacts are not cushion hits here.
        bool isBall = transform.tag.Contains("Ball");
        bool isWhite = transform.tag.Equals("WhiteBall");
        bool otherIsBall = otherTag.Contains("Ball");
        bool otherIsBumper = otherTag.Equals("bumper");

        if (isBall && otherIsBumper)
        {
            GameUtils.playBumperEffect(rigid.velocity.magnitude, 20);
            // Records the first ball to reach a cushion before any target ball is known, on the
            // shooting side only.
            if (cueController.isServer && GameManager.Instance.firstHitAdge == null && GameManager.Instance.targetBall == null)
            {
                GameManager.Instance.firstHitAdge = gameObject;
            }
            // 白球碰到球之后的碰库才算"碰库"
            if (GameManager.Instance.firstBallTouched)
            {
                GameManager.Instance.ballTouchedBand++;
            }
        }

        if (isBall && otherIsBall)
        {
            // Balls still on the table sound on every fast enough contact. Potted balls sound at
            // most once until resetMoveData.
            if (ballActive)
            {
                if (rigid.velocity.magnitude >= minVelocity)
                {
                    GameUtils.playCollisionEffect(rigid.velocity.magnitude, 20);
                }
            }
            else if (!ballInactivePlayedAudio)
            {
                ballInactivePlayedAudio = true;
                if (rigid.velocity.magnitude >= minVelocity)
                {
                    GameUtils.playCollisionEffect(rigid.velocity.magnitude, 20);
                }
            }
        }

        // Object-ball-to-object-ball contacts, counted only by the shooting side.
        if (isBall && !isWhite && otherIsBall && !otherTag.Equals("WhiteBall") && cueController.isServer)
        {
            hitOtherBallCount++;
        }

        if (isWhite)
        {
            // Moves the camera to view index 2 when the white ball strikes the object held in
            // cameraLookList[1].
            if (GameManager.Instance.curLookIndex != 2 && GameManager.Instance.cameraLookList.Count > 1 && GameManager.Instance.cameraLookList[1] == collision.collider.gameObject)
            {
                //切换相机位置 看解球点
                GameManager.Instance.curLookIndex = 2;
            }
            if (otherIsBall && !otherTag.Equals("WhiteBall"))
            {
                // firstBallTouched is per-shot GameManager state, so only the white ball's first
                // object-ball contact sets targetBall and runs the wrong-ball check.
                if (!GameManager.Instance.firstBallTouched)
                {
                    GameManager.Instance.firstBallTouched = true;
                    GameManager.Instance.targetBall = collision.gameObject;
                    sendFirstHitBall();
                    ballNumber = GameUtils.BallTagNum(collision.collider.transform);
                    // Example: the player owns solids, none cleared, and the white ball first hits
                    // ball 9. isWrongFirstBall returns true (9 >= 8), so a fault is raised with
                    // ball 9 as the error ball.
                    if (ballNumber > 0 && isWrongFirstBall(ballNumber, cueController.isServer))
                    {
                        GameManager.Instance.wasFault = true;
                        GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                        GameManager.Instance.hitErrorBallID = ballNumber;
                    }
                }
                // Unlike the counter above, this runs on both sides.
                hitOtherBallCount++;
            }
            // On the shooting side, records a cushion as the white ball's first contact only while
            // nothing has been recorded yet.
            if (cueController.isServer && firstTouchType == GameManager.E_TOUCH_TYPE.None && otherIsBumper)
            {
                firstTouchType = GameManager.E_TOUCH_TYPE.Bumper;
            }
        }
        else if (isBall && otherIsBumper && !GameManager.Instance.ballTouchBeforeStrike.Contains(transform.name))
        {
            // 碰过台边的球（开球是否合法看它）
            GameManager.Instance.ballTouchBeforeStrike.Add(transform.name);
        }

        // Per-ball cushion statistics for object balls, shooting side only. The first touch
        // becomes Bumper if nothing was recorded before.
        if (isBall && !isWhite && otherIsBumper && cueController.isServer)
        {
            if (firstTouchType == GameManager.E_TOUCH_TYPE.None)
            {
                firstTouchType = GameManager.E_TOUCH_TYPE.Bumper;
            }
            hitAdgeCount++;
            if (isNearPot())
            {
                isHitAdgeColosePot = true;
            }
            else
            {
                hitAdgeLeavePotCount++;
            }
        }
        if (isBall && !isWhite && otherTag.Equals("bumper1") && cueController.isServer)
        {
            hitPotsAdgeCount++;
        }
    }

    /// <summary>
    /// 白球先碰到的球是否打错：分球前先碰黑八算错（无尽模式除外）；分球后先碰对方的球或黑八算错，
    /// 自己的球清完后只能先碰黑八。self 为 false 时按对手的球型判（对手出杆）。
    /// </summary>
    bool isWrongFirstBall(int num, bool self)
    {
        if (!GameManager.Instance.playersHaveTypes)
        {
            return num == 8 && !GameManager.Instance.InfiniteMode;
        }
        // self picks the shooter's own group. With false the group is flipped, so the opponent's
        // shot is judged by the opponent's group.
        bool solids = self ? GameManager.Instance.ownSolids : !GameManager.Instance.ownSolids;
        int poted = solids ? GameManager.Instance.solidPoted : GameManager.Instance.stripedPoted;
        // Once seven balls of the group are down, only the 8 is a legal first contact.
        if (poted >= 7)
        {
            return num != 8;
        }
        // Solids: hitting 8 or any stripe is wrong. Stripes: hitting 8 or any solid is wrong.
        return solids ? num >= 8 : num <= 8;
    }

    /// <summary>离最近的袋口不到两个球半径（非中袋的距离先减一个半径）</summary>
    bool isNearPot()
    {
        if (potsScript == null || potsScript.pots == null)
        {
            return false;
        }
        // Collider radius scaled into world units, assuming uniform scale on x.
        float radius = GetComponent<SphereCollider>().radius * transform.localScale.x;
        // Starting at 10 means a ball farther than 10 units from every pocket is never near.
        float min = 10f;
        for (int i = 0; i < potsScript.pots.Length; i++)
        {
            float d = Vector3.Distance(potsScript.pots[i].transform.position, transform.position);
            if (!potsScript.pots[i].tag.Contains("Center"))
            {
                // Example: radius 0.5 and distance 1.3 to a corner pocket gives 0.8 < 1.0, so
                // near. The same distance to a "Center" pocket stays 1.3, so not near.
                d -= radius;
            }
            min = Math.Min(min, d);
        }
        return min < radius * 2;
    }

    /// <summary>
    /// 袋口触发：球心进了袋口球体的半径（只看台面上的 x、y）才算进袋。每颗球只判一次（poted）：
    /// 白球进袋犯规；分球前进黑八输；分球后进自己的球有效，进对方的球无效，自己的球清完后黑八进叫的袋赢、
    /// 进别的袋输，没清完进黑八输。判定只在出杆方做，另一方只记进袋、放效果。
    /// </summary>
    protected virtual void handleTrigger(Collider other)
    {
        // Only colliders tagged with "Pot" on the pockets layer are handled.
        if (!other.tag.Contains("Pot") || other.gameObject.layer != GameUtils.PotsLayerIndex)
        {
            return;
        }
        // Pocket radius in world units. The distance uses only x and y because balls are pinned to
        // one z.
        float potR = other.transform.localScale.x * other.transform.GetComponent<SphereCollider>().radius;
        Vector3 potPos = other.transform.position;
        if (Vector2.Distance(new Vector2(potPos.x, potPos.y), new Vector2(transform.position.x, transform.position.y)) >= potR)
        {
            return;
        }
        // Constraints are released before the poted check, so every qualifying entry drops physics
        // locks, even repeat ones.
        if (transform.tag.Equals("WhiteBall"))
        {
            DisableWhiteBallPos();
        }
        else
        {
            DisableBallPos();
        }

        // Judging runs once per ball, and only for triggers whose parent is tagged "Pot".
        if (poted || other.transform.parent == null || !other.transform.parent.tag.Equals("Pot"))
        {
            return;
        }
        cueController = GameManager.Instance.cueController as CueController;
        if (cueController == null)
        {
            cueController = FindObjectOfType<CueController>();
        }
        cueController.setBallStaticFriction(true);

        validPot = false;
        callPocketFail = false;
        // 进袋也算碰库
        GameManager.Instance.ballTouchedBand++;
        // Example: tag "Pot3" gives potId 3 and potedNum 2. int.Parse throws if the rest of the
        // tag is not a number.
        int potId = int.Parse(other.tag.Replace("Pot", ""));
        int ballNum = GameUtils.BallTagNum(transform);

        if (transform.tag.Equals("WhiteBall"))
        {
            if (!isWhitePot)
            {
                GameManager.Instance.wasFault = true;
                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.WhiteBallIn(false);
                GameManager.Instance.isStopPlayAudio = true;
                potedNum = potId - 1;
                // Removing the white ball's entry first leaves one entry keyed 0, holding the
                // latest pocket.
                GameManager.Instance.potedBallList.Remove(0);
                GameManager.Instance.potedBallList.Add(0, potedNum);
                isWhitePot = true;
                poted = true;
                GameManager.Instance.pot = other.tag;
                DisableWhiteBall();
            }
        }
        else
        {
            // 未分球时记下进了全色还是花色（分球看它）
            if (!firstBallPot && !GameManager.Instance.pveBonusMode)
            {
                if (GameManager.Instance.InfiniteMode || GameManager.Instance.PreviewMode)
                {
                    firstBallPot = true;
                }
                else if (ballNum < 8)
                {
                    firstBallPot = true;
                    GameManager.Instance.noTypesPotedSolid = true;
                }
                else if (ballNum > 8)
                {
                    firstBallPot = true;
                    GameManager.Instance.noTypesPotedStriped = true;
                }
            }
            // The 8 is left out of BallsInPerTurn. In infinite mode nothing is recorded there.
            if (!GameManager.Instance.InfiniteMode && ballNum != 8)
            {
                GameManager.Instance.BallsInPerTurn.Add(ballNum);
            }
            if (GameManager.Instance.curLookIndex != 3 && GameManager.Instance.cameraLookList.Count > 1 && GameManager.Instance.cameraLookList[1] == gameObject)
            {
                //切换相机位置 看第一个进球
                GameManager.Instance.curLookIndex = 3;
            }
            if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.pveAIMode)
            {
                // In these modes, pre-assignment pots are collected without duplicates. Any pot
                // after groups exist empties the list.
                if (GameManager.Instance.playersHaveTypes)
                {
                    GameManager.Instance.BallsInBeforeHaveTypes.Clear();
                }
                else if (!GameManager.Instance.BallsInBeforeHaveTypes.Contains(ballNum))
                {
                    GameManager.Instance.BallsInBeforeHaveTypes.Add(ballNum);
                }
            }
            // Only the shooting side judges. The other side still marks the ball potted and hides
            // it.
            if (cueController.isServer)
            {
                if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode || GameManager.Instance.offlineMode)
                {
                    GameManager.Instance.BallsInPerSteps.Add(ballNum);
                }
                judgePot(ballNum, other.tag);
            }
            poted = true;
            potedNum = potId - 1;
            if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode || GameManager.Instance.FriendMode)
            {
                if (ballsScript == null)
                {
                    ballsScript = FindObjectOfType<SpawnBallsScript>();
                }
                // In these modes the spawner is told after each object-ball pot.
                ballsScript.sendPotedNum(true);
            }
            DisableBall(transform.name, potId);
        }

        // Uses the shot-wide GameManager.validPot. Once any ball this shot was valid, each later
        // non-white pot also dispatches GamePoteBall.
        if (poted && !isWhitePot && GameManager.Instance.validPot)
        {
            Singleton<EventEngine>.Instance.DispatchEvent(EventID.GamePoteBall, null);
        }
        if (poted)
        {
            if (!isWhitePot)
            {
                // The white ball is left out of potedCount. The pot effect plays for both.
                GameManager.Instance.potedCount++;
            }
            playPotedEffect(other.transform);
        }
    }

    /// <summary>出杆方判这颗球进袋：有效进球、进对方的球、黑八的输赢（叫袋时黑八要进叫的袋）</summary>
    void judgePot(int ballNum, string potTag)
    {
        if (!GameManager.Instance.playersHaveTypes)
        {
            // Before groups exist, any non-8 ball is a valid pot, and so is the 8 in infinite,
            // preview and bonus modes.
            if (GameManager.Instance.InfiniteMode || GameManager.Instance.PreviewMode || GameManager.Instance.pveBonusMode || ballNum != 8)
            {
                setValidPot();
            }
            else
            {
                // 分球前进黑八
                GameManager.Instance.isBall8In = true;
                GameManager.Instance.iLost = true;
                GameManager.Instance.isStopPlayAudio = true;
            }
            return;
        }
        bool ownSolids = GameManager.Instance.ownSolids;
        // Uses the counts as they stood before this pot, so the group must already be cleared.
        bool cleared = ownSolids ? GameManager.Instance.solidPoted >= 7 : GameManager.Instance.stripedPoted >= 7;
        // Example: calledPocketID 4 matches only the trigger tagged "Pot4".
        bool calledRight = potTag.Equals("Pot" + GameManager.Instance.calledPocketID);
        if (ballNum == 8)
        {
            GameManager.Instance.isBall8In = true;
            // The 8 before clearing the group is a loss and also a fault.
            if (!cleared)
            {
                Debug.Log("Poted 8 ball - game over");
                GameManager.Instance.iLost = true;
                GameManager.Instance.wasFault = true;
                GameManager.Instance.isStopPlayAudio = true;
            }
            else if ((GameManager.Instance.callPocketBlack || GameManager.Instance.callPocketAll) && !calledRight)
            {
                GameManager.Instance.iLost = true;
                GameManager.Instance.isStopPlayAudio = true;
            }
            else
            {
                GameManager.Instance.iWon = true;
                setValidPot();
            }
            return;
        }
        // Once the group is cleared, other balls entering change no flags.
        if (cleared)
        {
            // 清完自己的球后只有黑八算数
            return;
        }
        if ((ownSolids && ballNum < 8) || (!ownSolids && ballNum > 8))
        {
            // Under call-all-pockets, an own ball in the wrong pocket is not valid. The call-fail
            // message is set only if no valid pot already exists this shot.
            if (GameManager.Instance.callPocketAll && !calledRight)
            {
                GameManager.Instance.isStopPlayAudio = true;
                if (!GameManager.Instance.validPot)
                {
                    callPocketFail = true;
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.SelectPoteError();
                }
                return;
            }
            setValidPot();
        }
        else
        {
            // Opponent's ball: marked locally and shot-wide. In pve mode the ball's own validPot
            // is set, without adding to validPotsCount.
            GameManager.Instance.isStopPlayAudio = true;
            Log.Info("进了敌方的球");
            isOtherPot = true;
            GameManager.Instance.pveIsOtherPot = true;
            if (GameManager.Instance.pveMode)
            {
                validPot = true;
            }
        }
    }

    void setValidPot()
    {
        // Updates both the shot total and the flags used by the dispatch check above.
        GameManager.Instance.validPotsCount++;
        GameManager.Instance.validPot = true;
        validPot = true;
    }

    /// <summary>记下这一杆白球先碰到的球号（GameManager.firstBallID，0 为还没碰到）</summary>
    protected void sendFirstHitBall()
    {
        // Set once per shot. The 0 check keeps later contacts from overwriting the first ball.
        if (GameManager.Instance.firstBallID == 0 && GameManager.Instance.targetBall != null)
        {
            GameManager.Instance.firstBallID = GameUtils.BallTagNum(GameManager.Instance.targetBall);
        }
    }

    /// <summary>球到了袋口：不再压 z，换上进袋的物理材质</summary>
    protected void DisableBallPos()
    {
        // Lifts the z lock so the pocket can take the ball off the table plane.
        rigid.constraints = RigidbodyConstraints.None;
        if (material != null)
        {
            GetComponent<SphereCollider>().material = material;
        }
    }

    protected void DisableWhiteBallPos()
    {
        DisableBallPos();
    }

    /// <summary>
    /// 进袋：离开台面（z 往里移一个球半径）、减速，1 秒后隐藏，3.5 秒后出提示。
    /// 闯关、教学、无尽模式由 GameControllerScript 记下进袋（EVENT_GAME_BALL_IN，[球号, 袋号]）。
    /// </summary>
    protected virtual void DisableBall(string ii, int potId)
    {
        // potId is the 1-based number from the pocket tag, unlike potedNum.
        int id = GameUtils.BallTagNum(transform);
        ballActive = false;
        dropIntoPot();
        Singleton<EventEngine>.Instance.DispatchEvent(EventID.EVENT_GAME_BALL_IN, new int[] { id, potId });
        Singleton<EventEngine>.Instance.DispatchEvent(EventID.EVENT_GAME_HIT_STAR_UPDATE, new int[] { id });
        // Both delayed calls are by method name and can be cancelled with _CanelInvoke.
        Invoke("disableMeshRenderer", 1.0f);
        Invoke("showMessage", 3.5f);
    }

    /// <summary>白球进袋：离开台面、1 秒后隐藏；碰撞体移开，犯规处理时 GetNewWhiteBallPosition 摆回来</summary>
    protected void DisableWhiteBall()
    {
        ballActive = false;
        dropIntoPot();
        // Shifting the collider centre 100 units on z keeps the hidden white ball from touching
        // the balls on the table.
        GetComponent<SphereCollider>().center = new Vector3(0, 0, 100);
        Invoke("disableMeshRenderer", 1.0f);
    }

    void dropIntoPot()
    {
        rigid.constraints = RigidbodyConstraints.None;
        Vector3 v = rigid.velocity;
        v.z = 0;
        // Example: velocity (4, 2, 1) becomes (1, 0.5, 0).
        rigid.velocity = v * 0.25f;
        // Uses the cue controller's radius when it is positive, else the scaled collider radius,
        // then pushes the ball that far along z.
        float r = cueController != null && cueController.radius > 0 ? cueController.radius : GetComponent<SphereCollider>().radius * transform.localScale.x;
        Vector3 pos = new Vector3(transform.position.x, transform.position.y, transform.position.z + r);
        rigid.MovePosition(pos);
    }

    void disableMeshRenderer()
    {
        // The fake shadow is hidden too, if the ball has one.
        GetComponent<MeshRenderer>().enabled = false;
        FakeShadowController shadow = GetComponent<FakeShadowController>();
        if (shadow != null)
        {
            shadow.enabled = false;
        }
    }

    /// <summary>定局的那颗球进袋后出胜利提示（有提示框的球才有）</summary>
    void showMessage()
    {
        // Checked 3.5 s after the pot, so iWon must be set by then.
        if (youWonMessage != null && GameManager.Instance.iWon)
        {
            youWonMessage.SetActive(true);
        }
    }

    /// <summary>服务器说这颗球已进袋（同步进袋）：移出台面、停下、隐藏</summary>
    public void MovePosition()
    {
        // Marks the ball potted without judging, dispatching events or delays, and hides it at
        // once.
        ballActive = false;
        poted = true;
        rigid.velocity = Vector3.zero;
        rigid.angularVelocity = Vector3.zero;
        dropIntoPot();
        disableMeshRenderer();
    }

    protected void playPotedEffect(Transform pot)
    {
        // isStopPlayAudio is set by white-ball, opponent-ball, wrong-pocket and 8-ball outcomes,
        // and it mutes the pot sound.
        if (!GameManager.Instance.isStopPlayAudio)
        {
            GameUtils.playPotedEffect(rigid.velocity.magnitude, 20);
        }
    }

    /// <summary>这一杆里这颗球的最大速度</summary>
    protected float getMaxVelocity()
    {
        return mMaxVelocity;
    }

    /// <summary>还在台面上滚动</summary>
    public bool isBallInMovement()
    {
        // Example: a sleeping ball returns false whatever its last velocity. An awake ball moving
        // at 0.03 with spin 0.3 returns true.
        return ballActive && gameObject.activeSelf && !rigid.IsSleeping()
            && (rigid.velocity.magnitude >= minVelocity || rigid.angularVelocity.magnitude >= minAngularVelocity);
    }

    /// <summary>新一杆前清掉这颗球这一杆的记录</summary>
    public void resetMoveData()
    {
        // poted, potedNum and firstBallPot are not reset here, so a potted ball stays potted
        // across shots.
        hitAdgeCount = 0;
        hitOtherBallCount = 0;
        hitPotsAdgeCount = 0;
        hitAdgeLeavePotCount = 0;
        isHitAdgeColosePot = false;
        firstTouchType = GameManager.E_TOUCH_TYPE.None;
        validPot = false;
        isOtherPot = false;
        callPocketFail = false;
        isWhitePot = false;
        BonusForceOffset = 1f;
        ballInactivePlayedAudio = false;
        mMaxVelocity = 0;
        if (origenMaterial != null)
        {
            GetComponent<SphereCollider>().material = origenMaterial;
        }
    }

    /// <summary>取消进袋后延时的隐藏和提示</summary>
    public void _CanelInvoke()
    {
        // Cancels every pending Invoke on this component, including the hide and win-message
        // calls.
        CancelInvoke();
    }
}
