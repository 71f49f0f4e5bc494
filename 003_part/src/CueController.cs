/*
 * Drives one table's shot cycle from the white ball. Awake registers it in GameManager; Start
 * caches components, subscribes OnEvent to every id in sEvents and runs InitCueEnable after 0.1 s.
 * For a local shot, touches aim or drag the ball, the power bar sets steps and shouldShot, and
 * Update calls shot, which applies the impulse and sends it. For an opponent's shot, incoming
 * position batches are queued and FixedUpdate replays one per physics step. Offline,
 * setTurnOffline judges the stopped shot through checkShot, and resetOffline starts the next one;
 * nearly all rule state is shared through GameManager.Instance flags.
 */
using System;
using System.Collections;
using DG.Tweening;
using GameMain;
using QualeZo;
using UnityEngine;

/// <summary>
/// 白球上的球杆（八球对局）：瞄准（点台面、拖白球周围、微调条转杆）、自由球时拖白球、按力度条的力度和
/// 加塞（trickShotAdd）出杆；联网对局把出杆、白球位置、分球、犯规发给对手，对手出杆时按收到的球位回放；
/// 离线对局停球后判这一杆（犯规、有效进球、分球、黑八）并换人；AI 对局里电脑找一颗能进的球瞄准出杆。
/// Nine / Snk / Watch / Video 子类按各自的规则和收发重写。
/// </summary>
public class CueController : MonoBehaviour
{
    /// <summary>白球可拖时所在的层</summary>
    protected const int WhiteBallLayerIndex = 8;
    /// <summary>满力出杆的冲量</summary>
    const float MaxShotForce = 15.2f;
    /// <summary>力度条的最大档</summary>
    const float MaxSteps = 20f;
    /// <summary>瞄准线最远画到</summary>
    const float MaxLineDistance = 20f;

    /// <summary>
    /// Shown and hidden together with cueShowed through setCueEnable; SetCuePos keeps it centred on
    /// the white ball while its own z stays fixed.
    /// </summary>
    public GameObject cue;
    /// <summary>杆上白球后方的点：白球减它就是出杆方向</summary>
    public GameObject posDetector;
    public GameObject text;
    /// <summary>这一杆由本机出杆（联网时轮到自己；离线和 AI 对局总是本机）</summary>
    public bool isServer;
    /// <summary>
    /// Start reads ShotPowerScript from this object, and also ShotPowerIndicator when that was not
    /// assigned in the inspector.
    /// </summary>
    public GameObject ShotPowerInd;
    public ShotPowerIndicator ShotPowerIndicator;
    /// <summary>
    /// Parent of the aiming lines and circle; DrawTargetLines does nothing while it is inactive,
    /// and the 3D camera mode switches it off.
    /// </summary>
    public GameObject targetLine;
    /// <summary>
    /// Placed where the swept white ball first touches something; setTargetStatu switches its
    /// LineRenderer.
    /// </summary>
    public GameObject circle;
    public GameObject line_1;
    public GameObject line_2;
    public GameObject line_3;
    /// <summary>
    /// Layers hit by every SphereCast here: the aiming lines, the AI path checks and the direct-hit
    /// tests.
    /// </summary>
    public LayerMask layerMask;
    public LayerMask layerPotsMask;
    /// <summary>白球的半径（世界单位）</summary>
    public float radius;
    /// <summary>力度档，0..getMaxSteps()</summary>
    public float steps;
    /// <summary>力度条松手后置上，下一帧出杆</summary>
    public bool shouldShot;
    /// <summary>
    /// Counts replayed frames; FixedUpdate only ever increments it.
    /// </summary>
    public int fixedCounter;
    public bool startShoot;
    /// <summary>出了杆、停球后还没处理</summary>
    public bool dataSent;
    /// <summary>
    /// Blocks touches and shot() while true; a shot or the first replayed frame sets it, and
    /// setting up a turn clears it.
    /// </summary>
    public bool ballsInMovement;
    public bool canRun;
    /// <summary>对手出杆时收到的球位，每帧一组（Vector3[]，按球号）</summary>
    public ArrayList multiplayerDataArray = new ArrayList();
    public ArrayList multiplayerBallActive = new ArrayList();
    /// <summary>x 仰角 0..90（SpinController2），y 左右、z 上下的击球点 -1..1（SpinController）</summary>
    public Vector3 trickShotAdd;
    public bool spinShowed;
    public bool cueShowed;
    public GameObject cueSpinObject;
    /// <summary>
    /// Set when the header of an opponent's shot arrives.
    /// </summary>
    public bool opponentShotStart;
    public bool opponentBallsStoped;
    /// <summary>这一杆出了、球还没停</summary>
    public bool shotMyTurnDone;
    /// <summary>
    /// Source of GameControllerScript: its CurTurn value 2 marks the computer's turn in AI games,
    /// and its resetTimers starts each countdown.
    /// </summary>
    public GameObject gameControllerObject;
    public GameObject whiteBallLimits;
    /// <summary>
    /// Hand marker that follows the white ball while it is in hand; Start shares it with
    /// GameManager.
    /// </summary>
    public GameObject ballHand;
    public GameObject ballHandBg;
    public GameObject youWonMessage;
    public PotedBallsGUIController potedBallsGUI;
    public GameObject whiteBallTrigger;
    /// <summary>叫袋按钮，顺序同 pots</summary>
    public GameObject[] callPocketsButtons;
    public Sprite selfSelectPocket;
    public Sprite opponentSelectPocket;
    /// <summary>叫袋标记，下标 = 袋号 - 1（上右、上中、上左、下左、下中、下右）</summary>
    public GameObject[] calledPockets;
    /// <summary>
    /// Sprites for the opponent's called pocket: the half one for indices 1 and 4 (the middle
    /// pockets), the full one for the corners.
    /// </summary>
    public Sprite opponentSurePocketFull;
    public Sprite opponentSurePocketHalf;
    public GameObject[] infiniteScore;
    public GameObject[] infiniteDoubleGoal;
    /// <summary>
    /// True while the call buttons are shown; hidePocketButtons clears it.
    /// </summary>
    public bool shouldCallPockets;
    /// <summary>
    /// While false, ShowAllControllers returns at once; InitCueEnable and resetOffline set it back
    /// to true.
    /// </summary>
    public bool CanShowControllers = true;
    public GameObject prizeText;
    public GameObject audioController;
    public GameObject invitiationDialog;
    /// <summary>瞄准的球不能先碰时的标记</summary>
    public GameObject wrongBall;
    public bool opponentResumed;
    public GameObject trimFixBg;
    public GameObject testLine;
    public GameObject connLostIcon;
    /// <summary>
    /// Visible pockets, placed and scaled from GameUtils tables in setPotsListPos.
    /// </summary>
    public GameObject[] pots;
    /// <summary>
    /// Shown with the cue in ShowAllControllers and hidden with it in HideAllControllers.
    /// </summary>
    public GameObject checkPots;
    /// <summary>
    /// Set by changeCueImage together with curCueConfig.
    /// </summary>
    public int cueId;
    public Sprite EightBallLimite;
    public Sprite SnkBallLimite;
    /// <summary>正拿着白球拖</summary>
    public bool isPressMouse;
    /// <summary>袋口检测点（tag "Pot" + 袋号），顺序同 pots</summary>
    public GameObject[] potsList;

    protected GameControllerScript gameControllerScript;
    /// <summary>
    /// Found in the scene in Start; it tells whether all balls stopped, tests free spots for a ball
    /// with IfCanMove and sends table data.
    /// </summary>
    protected SpawnBallsScript spawnBallsScript;
    protected RaycastHit hitInfo;
    protected Ray ray;
    protected DrawLineController lineRenderer_1;
    protected DrawLineController lineRenderer_2;
    protected DrawLineController lineRenderer_3;
    /// <summary>
    /// Looked up by cue id; LevelAim 1 hides the object-ball line while aiming.
    /// </summary>
    protected Config.Cue curCueConfig;
    /// <summary>对手出杆的球位已开始回放</summary>
    protected bool waitForShotOpponentTurn;
    /// <summary>
    /// Set by the first replayed frame; cleared when a new opponent shot or turn begins.
    /// </summary>
    protected bool firstShotDone;
    /// <summary>这一轮收到的球位批数</summary>
    protected int counterFixPositionMulti;
    /// <summary>对手这一杆的杆、力、力的作用点、杆的朝向、力度档</summary>
    protected Vector3 multiFirstShotQue;
    /// <summary>
    /// These hold Status entries 1 to 4 of the opponent's shot header; multiFirstSteps.x is its
    /// power step, which the light-shot rule reads.
    /// </summary>
    protected Vector3 multiFirstShotPower;
    protected Vector3 multiFirstShotDirection;
    protected Vector3 multiFirstShotRotationErler;
    protected Vector3 multiFirstSteps;
    /// <summary>瞄准线先碰到的不是能打的球</summary>
    protected bool ballCollideFirst;
    /// <summary>AI 要打的点（白球出杆时球心到的位置），zero 为没有</summary>
    protected Vector3 m_canHitPos;
    /// <summary>AI 瞄袋口中心（否则瞄袋口两边）</summary>
    protected bool mIsAiHitBest = true;

    private ShotPowerScript mShotPowerScript;
    private TrimFixController mTrimFix;
    /// <summary>
    /// Pending AI tween, either the aiming delay or the shot delay; RemoveAiAdjusement kills it and
    /// stops the adjustment sound.
    /// </summary>
    private Sequence mAiSequence;
    /// <summary>AI 这一杆要进的袋</summary>
    private int mAiPotNum;

    /// <summary>基类收的事件：子类在 OnEvent 里处理、自己不注册的也在这里注册</summary>
    static readonly EventID[] sEvents =
    {
        EventID.GAME_CHANGE_PLAYER_NOTIFY, EventID.NewBallReadyMsg, EventID.SyncCueRotationMsg, EventID.GameWhitePosMsg,
        EventID.UpdateSpinPosMsg, EventID.CHECK_BALL_TYPES, EventID.CallPocketMsg, EventID.GameNewTurnMsg,
        EventID.BallPosSynMsg, EventID.TurnStartHideBallsMsg, EventID.WatchEndNtf, EventID.CUE_CONTROLLER_SHOW_ALL_SHOT,
        EventID.EventID_CUESTICK_DELETE, EventID.GAME_RECONNECT, EventID.game_sync_poted_toc, EventID.game_stop_ball_timeout_notify,
        EventID.game_match_end_toc, EventID.game_snk_ball_status_syn_toc, EventID.game_snk_first_power_dir_syn_toc,
        EventID.game_snk_change_player_notify, EventID.ACK_EXIT_GAME_SUCCESS, EventID.ACK_LINKINFO, EventID.ACK_PON,
        EventID.ACK_POTS, EventID.ACK_SCENE_ERROR, EventID.SYN_CALL_POT, EventID.SYN_CHANGE_CUE_POS, EventID.SYN_CHANGE_POS,
        EventID.SYN_OPPONENT_CUE_WHITE_BALL_POS, EventID.SYN_OPPONENT_POINT_POT_BALLS, EventID.SYN_OPPONENT_POS,
        EventID.SYN_OPPONENT_POS_FIRST, EventID.SYN_OPPONENT_POS_OR_CONTINUE, EventID.SYN_OPPONENT_SPIN_POW,
        EventID.NET_SEND_ERR, EventID.NET_READ_ERR, EventID.WHITE_BALL_POS_SYN, EventID.WATCH_NINE_BROATCAST_COLOR_BALL,
        EventID.UPDATE_POCKET, EventID.UPDATE_BALL_TYPE, EventID.STOP_BALL_TIMEOUT_NOTIFY, EventID.SNK_CHANGE_PLAYER_NOTIFY,
        EventID.SELF_SYC_SPIN, EventID.SELF_SHOT_BALL_BROADCAST, EventID.RESET_WHITE_CLICK_LETBTN,
        EventID.RESET_WHITE_CLICK_CANELBTN, EventID.RESET_BALL_POSITION_SWL, EventID.RESET_BALL_POSITION,
        EventID.OTHER_POWER_DIR_SYN, EventID.NEW_RANK_BROATCAST_WHITE_RETURN, EventID.NEW_RANK_BROATCAST_WHITE_POSITION,
        EventID.NEW_RANK_BROATCAST_TO_NEXT_SHOT, EventID.NEW_RANK_BROATCAST_SPIN, EventID.NEW_RANK_BROATCAST_SHOT_AIM,
        EventID.NEW_RANK_BROATCAST_PLAYER_STATUE, EventID.NEW_RANK_BROATCAST_ANGLE_TO_NEXT_SHOT, EventID.HIDE_CUE,
        EventID.GAME_SYNC_POTED, EventID.GAME_SNK_FIRST_POWER_DIR_SYN, EventID.GAME_SNK_BALL_STATUS_SYN, EventID.GAME_RESULT,
        EventID.GAME_DRAW_RESIT, EventID.GAME_DELETE_ROOM, EventID.GAME_CHECKTARGETBALLSTATUS, EventID.GAME_CHANGEPLAYERTO,
        EventID.GAME_CALL_POCKET, EventID.FORCE_SEND_LACK_INDEX, EventID.EVENT_QUIT_ROOM_REQ,
    };

    /// <summary>
    /// Runs before the scene's Start calls, so GameManager.cueController is set before other
    /// scripts look it up.
    /// </summary>
    void Awake()
    {
        GameManager.Instance.cueController = this;
    }

    void Start()
    {
        gameControllerScript = gameControllerObject.GetComponent<GameControllerScript>();
        spawnBallsScript = FindObjectOfType<SpawnBallsScript>();
        // An inspector reference wins; otherwise the first instance found in the scene is used.
        if (potedBallsGUI == null)
        {
            potedBallsGUI = FindObjectOfType<PotedBallsGUIController>();
        }
        mShotPowerScript = ShotPowerInd.GetComponent<ShotPowerScript>();
        if (ShotPowerIndicator == null)
        {
            ShotPowerIndicator = ShotPowerInd.GetComponent<ShotPowerIndicator>();
        }
        mTrimFix = FindObjectOfType<TrimFixController>();
        lineRenderer_1 = line_1.GetComponent<DrawLineController>();
        lineRenderer_2 = line_2.GetComponent<DrawLineController>();
        lineRenderer_3 = line_3.GetComponent<DrawLineController>();
        GameManager.Instance.ballHand = ballHand;
        // Scaling must come first, because radius below is the collider radius times the new
        // scale: a collider radius of 0.5 at scale 0.4 gives 0.2.
        SetWhiteBallScale();
        setPotsListPos();
        radius = GetComponent<SphereCollider>().radius * transform.localScale.x;
        addEventListener();
        // 等摆球脚本摆好球（它的 Start 在这之后）再开始这一杆
        Invoke("InitCueEnable", 0.1f);
        // Loads the player's own cue and its config.
        changeCueImage(TableData.Instance.getSelfCueId());
    }

    void OnDestroy()
    {
        // Unsubscribing stops the shared EventEngine from calling this destroyed component; the
        // pending AI tween is killed along with it.
        removeEventListener();
        RemoveAiAdjusement();
    }

    protected virtual void addEventListener()
    {
        foreach (EventID id in sEvents)
        {
            // Each call passes a new delegate for OnEvent; EventEngine ignores equal delegates, so
            // an id listed twice registers once.
            Singleton<EventEngine>.Instance.AddEventListener(id, OnEvent);
        }
    }

    protected virtual void removeEventListener()
    {
        foreach (EventID id in sEvents)
        {
            // The fresh delegate equals the registered one, so Remove finds it.
            Singleton<EventEngine>.Instance.RemoveEventListener(id, OnEvent);
        }
    }

    /// <summary>
    /// 服务器和对手的消息：换人、对手出杆（第一组是杆和力，之后是每帧的球位）、对手摆白球、加塞、分球、叫袋，
    /// 进袋对账和停球超时。对手的消息只在不是本机出杆时用（本机出杆时收到的是自己发出的回显）。
    /// </summary>
    protected virtual void OnEvent(object nEventID, object content)
    {
        // Ids in sEvents without a case here are ignored by this class; content must be the
        // message type that each case casts it to.
        switch ((EventID)nEventID)
        {
            case EventID.GAME_CHANGE_PLAYER_NOTIFY:
                onChangePlayer((game_change_player_notify)content);
                break;
            case EventID.NewBallReadyMsg:
                if (!isServer)
                {
                    hideLoseIcon();
                    game_first_power_dir_syn_toc msg = (game_first_power_dir_syn_toc)content;
                    // Entries follow sendFirstPower's order: torque, force, force point, cue euler
                    // angles, power step. With fewer than five entries the previous shot's values
                    // stay.
                    if (msg.Status.Count >= 5)
                    {
                        multiFirstShotQue = GameUtils.getVector3(msg.Status[0]);
                        multiFirstShotPower = GameUtils.getVector3(msg.Status[1]);
                        multiFirstShotDirection = GameUtils.getVector3(msg.Status[2]);
                        multiFirstShotRotationErler = GameUtils.getVector3(msg.Status[3]);
                        multiFirstSteps = GameUtils.getVector3(msg.Status[4]);
                    }
                    // Resets the replay state so the next batches count from one and the cue can
                    // hide again.
                    counterFixPositionMulti = 0;
                    waitForShotOpponentTurn = false;
                    firstShotDone = false;
                    multiplayerDataArray.Clear();
                    multiplayerBallActive.Clear();
                    // Marks the table busy so touches are ignored during the replay.
                    ballsInMovement = true;
                    opponentShotStart = true;
                }
                break;
            case EventID.SyncCueRotationMsg:
                if (!isServer)
                {
                    hideLoseIcon();
                    game_opponent_power_dir_syn_toc msg = (game_opponent_power_dir_syn_toc)content;
                    // One vector per ball, indexed like GameManager.balls.
                    Vector3[] frame = new Vector3[msg.Status.Count];
                    for (int i = 0; i < msg.Status.Count; i++)
                    {
                        frame[i] = GameUtils.getVector3(msg.Status[i]);
                    }
                    // 一般第 4 批球位才藏杆；很轻的一杆（力度档 1..9）第一批就藏，免得球先停了
                    counterFixPositionMulti++;
                    // Example: an opponent step of 5 hides the cue on batch 1; a step of 15, or no
                    // header values, hides it on batch 4.
                    int fix = 4;
                    if (multiFirstSteps.x > 0 && multiFirstSteps.x < 10 && counterFixPositionMulti == 1)
                    {
                        fix = 0;
                    }
                    // waitForShotOpponentTurn makes the hide happen only once per shot.
                    if (!waitForShotOpponentTurn && counterFixPositionMulti >= fix)
                    {
                        waitForShotOpponentTurn = true;
                        setCueEnable(false);
                        targetLine.SetActive(false);
                    }
                    // Queued for FixedUpdate, which uses up one batch per physics step.
                    multiplayerDataArray.Add(frame);
                }
                break;
            case EventID.GameWhitePosMsg:
                if (!isServer)
                {
                    game_white_pos_syn_toc msg = (game_white_pos_syn_toc)content;
                    Vector3 pos = GameUtils.getVector3(msg.Status);
                    // A position away from the table's ball height is rejected, and the white ball
                    // stays where it is.
                    if (!GameUtils.Approximately(pos.z, GameUtils.ballPosZ))
                    {
                        return;
                    }
                    transform.position = pos;
                    // Drops queued frames so a stale replay cannot move the white ball back.
                    multiplayerDataArray.Clear();
                    SetCuePos(pos);
                }
                break;
            case EventID.UpdateSpinPosMsg:
                if (!isServer)
                {
                    Vector3 spin = GameUtils.getVector3(((game_spin_pos_syn_toc)content).Status);
                    // When y and z are both -999 the vector carries an elevation for
                    // SpinController2; otherwise it is a hit point for SpinController.
                    if (spin.y == -999f && spin.z == -999f)
                    {
                        cueSpinObject.GetComponent<SpinController2>().changePositionOpponent(spin);
                    }
                    else
                    {
                        cueSpinObject.GetComponent<SpinController>().changePositionOpponent(spin);
                    }
                }
                break;
            case EventID.CHECK_BALL_TYPES:
                if (!isServer)
                {
                    // Status is the sender's own group; checkBallsTypes gives this side the other
                    // one.
                    checkBallsTypes(false, false, ((game_check_ball_types_syn_toc)content).Status);
                }
                break;
            case EventID.CallPocketMsg:
                if (!isServer)
                {
                    // The index is 0-based, while calledPocketID stores it 1-based like the
                    // buttons' potNumber. Example: index 4 shows the half sprite on the
                    // bottom-middle pocket and stores 5.
                    int index = ((game_call_pot_syn_toc)content).Status;
                    calledPockets[index].SetActive(true);
                    calledPockets[index].GetComponent<SpriteRenderer>().sprite = index == 1 || index == 4 ? opponentSurePocketHalf : opponentSurePocketFull;
                    GameManager.Instance.calledPocketID = index + 1;
                    hidePocketButtons();
                }
                break;
            case EventID.GAME_RECONNECT:
                resetReplay();
                break;
            case EventID.CUE_CONTROLLER_SHOW_ALL_SHOT:
                // 相机回到俯视（1）时瞄准线回来，转到 3D 跟球（2）时收起
                if ((int)content == 2)
                {
                    // content is the camera mode as a boxed int.
                    targetLine.SetActive(false);
                }
                else if (isServer && !ballsInMovement && cue.activeSelf)
                {
                    // The lines come back only for this machine's shot, while balls are still and
                    // the cue is shown.
                    targetLine.SetActive(true);
                    DrawTargetLines();
                }
                break;
            case EventID.EventID_CUESTICK_DELETE:
                // 新的一杆开始两秒了球还在滚：先收起杆
                setCueEnable(false);
                targetLine.SetActive(false);
                break;
            case EventID.game_sync_poted_toc:
                onSyncPoted((game_sync_poted_toc)content);
                break;
            case EventID.game_stop_ball_timeout_notify:
                // Pos is the seat that timed out. For this seat, the stop is forced only if every
                // ball has really stopped; for the other seat outside AI games, the
                // lost-connection icon and panel appear.
                if (((game_stop_ball_timeout_notify)content).Pos == TableData.Instance.getMySeatId())
                {
                    if (spawnBallsScript.allBallStop())
                    {
                        forceSendStop();
                    }
                }
                else if (!GameManager.Instance.AIMode)
                {
                    connLostIcon.SetActive(true);
                    Singleton<UIManager>.Instance.ShowPanel(PanelID.InGameDisConnectPanel);
                    GameBroadcastController.Instance.HideDisConnect();
                }
                break;
            case EventID.EVENT_QUIT_ROOM_REQ:
                // AI 对局：房间确认了自己退出（离开就算认输），这一局输了
                if (GameManager.Instance.AIMode)
                {
                    GameManager.Instance.iLost = true;
                    showResult(false);
                }
                break;
        }
    }

    /// <summary>服务器换人：轮到自己就摆好白球（自由球时拿在手上）开始这一杆，否则等对手出杆</summary>
    /// <summary>轮到自己：没有默认提示时报开球，有时报对方犯规</summary>
    void announceOwnTurn()
    {
        // Without the default-message flag, the start effect plays only when myLink is 0. With the
        // flag, the opponent's fault is shown, and doHandleFault with isSelf false gives this side
        // the ball in hand.
        if (!GameManager.Instance.IsInPlayDefultMsg)
        {
            if (GameManager.Instance.myLink == 0)
            {
                GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SELFSTART, false);
            }
        }
        else
        {
            doHandleFault(GameBroadcastController.Instance.OppoFault(), true, false);
        }
    }

    void onChangePlayer(game_change_player_notify proto)
    {
        if (GameManager.Instance.NotCallPotClickShotNum > 0)
        {
            hidePocketButtons();
        }
        // Clears last turn's call markers and recounts pocketed balls before the new turn starts.
        hideCalledPockets();
        checkPoted();
        // True when the seat that plays next is this machine's seat.
        bool self = TableData.Instance.OperateId == TableData.Instance.getMySeatId();
        // AI games run both seats here. The seat's group goes into ownSolids and offlinePlayerTurn
        // follows it. resetOffline then starts the shot, which AiHandle plays when CurTurn is 2.
        if (GameManager.Instance.AIMode)
        {
            if (self)
            {
                announceOwnTurn();
                GameManager.Instance.ownSolids = GameManager.Instance.offlinePlayer1OwnSolid;
                GameManager.Instance.offlinePlayerTurn = 1;
                if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                {
                    gameControllerScript.resetTimers(1, true);
                }
                // A white ball that is inactive or outside either table bound is respotted before
                // anything else.
                if (!gameObject.activeSelf || !GameUtils.isBallInTable2(gameObject) || !GameUtils.isBallInTable(gameObject))
                {
                    GetNewWhiteBallPosition(true);
                }
                // WhiteFree gives ball in hand after the other side's fault.
                if (proto.WhiteFree)
                {
                    showHand();
                }
            }
            else
            {
                GameManager.Instance.ownSolids = !GameManager.Instance.offlinePlayer1OwnSolid;
                GameManager.Instance.offlinePlayerTurn = 2;
                if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                {
                    gameControllerScript.resetTimers(2, true);
                }
            }
            resetOffline();
        }
        else
        {
            hideLoseIcon();
            if (!gameObject.activeSelf || !GameUtils.isBallInTable2(gameObject) || !GameUtils.isBallInTable(gameObject))
            {
                GetNewWhiteBallPosition(true);
            }
            if (self)
            {
                announceOwnTurn();
                if (proto.WhiteFree)
                {
                    showHand();
                }
                // isServer still holds the previous turn here, so the turn sound plays only when
                // play passes over from the opponent.
                if (!isServer)
                {
                    AudioManager.PlayEffect(SoundID.TURNOTHER);
                }
                // _setSelfTurn is called by its name string, which must match the method; in
                // replays it waits 0.1 s.
                Invoke("_setSelfTurn", GameManager.Instance.isReplay ? 0.1f : 0f);
            }
            else
            {
                // Here isServer true means the turn passes from this machine to the opponent.
                if (isServer)
                {
                    AudioManager.PlayEffect(SoundID.TURNOTHER);
                }
                if (GameManager.Instance.isReplay)
                {
                    Invoke("_setOtherTurn", 0.1f);
                }
                else
                {
                    StartCoroutine(setOpponentTurn(false));
                }
            }
        }
        GameBroadcastController.Instance.ShowWarnTipOnChange();
    }

    /// <summary>服务器的进袋对账：台上的球对不上就把本机的桌面发回去重新同步</summary>
    void onSyncPoted(game_sync_poted_toc msg)
    {
        // Compared only once every ball has stopped and the server lists one entry per ball.
        if (!spawnBallsScript.allBallStop() || msg.PotNum.Count != GameManager.Instance.balls.Length)
        {
            return;
        }
        bool same = true;
        // Starts at 1, so the white ball is not compared.
        for (int i = 1; i < GameManager.Instance.balls.Length; i++)
        {
            GameObject ball = GameManager.Instance.balls[i];
            LockZPosition script = ball.GetComponent<LockZPosition>();
            // A different pocket number is a mismatch.
            if (msg.PotNum[i] != script.potedNum)
            {
                same = false;
            }
            else if (msg.PotNum[i] != -1 && ball.activeSelf && script.ballActive)
            {
                // Both sides agree the ball is pocketed but it is still active, so it gets
                // MovePosition, the same call the replay uses for a ball leaving the table.
                script.MovePosition();
            }
            else if (msg.PotNum[i] == -1 && !ball.activeSelf)
            {
                // A -1 entry while the local ball is inactive is also a mismatch.
                same = false;
            }
        }
        if (!same)
        {
            // Any mismatch resends this machine's positions and pocket numbers.
            sendReplay();
        }
    }

    void _setSelfTurn()
    {
        resetOffline();
        if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
        {
            gameControllerScript.resetTimers(1, true);
        }
    }

    void _setOtherTurn()
    {
        StartCoroutine(setOpponentTurn(false));
    }

    /// <summary>轮到对手：收起杆和线，等对手出杆的球位</summary>
    protected IEnumerator setOpponentTurn(bool showTurnMessage = true)
    {
        waitForOpponent();
        if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
        {
            gameControllerScript.resetTimers(2, showTurnMessage);
        }
        // Nothing here waits, so the whole body runs during the StartCoroutine call.
        yield break;
    }

    /// <summary>收起杆、线和手，等对手出杆的球位</summary>
    void waitForOpponent()
    {
        // With isServer false, OnEvent accepts the opponent's data and the touch handlers ignore
        // input.
        isServer = false;
        HideHand();
        HideAllControllers();
        hidePocketButtons();
        waitForShotOpponentTurn = false;
        firstShotDone = false;
        opponentBallsStoped = false;
        ballsInMovement = false;
        // Clears leftover frames so the next replay starts clean.
        multiplayerDataArray.Clear();
    }

    /// <summary>
    /// 开局（或进桌）时的这一杆：联网时轮到自己才由本机出杆，离线和 AI 对局总是本机。
    /// 开球前白球拿在手上（只能摆在开球线后）。
    /// </summary>
    public virtual void InitCueEnable()
    {
        // Cleared here; showHand sets it again for the break.
        GameManager.Instance.hasCueInHand = false;
        // Offline games always shoot on this machine; online games only when OperateId equals this
        // machine's seat.
        isServer = GameManager.Instance.offlineMode || TableData.Instance.OperateId == TableData.Instance.getMySeatId();
        if (!GameManager.Instance.offlineMode)
        {
            // Online, turn 1 always means this machine and turn 2 the opponent, whatever the seat
            // numbers are.
            GameManager.Instance.offlinePlayerTurn = isServer ? 1 : 2;
        }
        if (!gameObject.activeSelf || !GameUtils.isBallInTable(gameObject))
        {
            GetNewWhiteBallPosition(true);
        }
        steps = 0;
        ballsInMovement = false;
        dataSent = false;
        shouldShot = false;
        shotMyTurnDone = false;
        CanShowControllers = true;
        GameManager.Instance.stopTimer = false;
        SetCuePos(transform.position);
        if (isServer)
        {
            opponentBallsStoped = true;
            if (GameManager.Instance.offlineMode)
            {
                // 离线对局没有服务器发开局的换人：本机开始开球一方的计时
                gameControllerScript.resetTimers(GameManager.Instance.offlinePlayerTurn);
            }
            resetOffline();
            // Before the break, outside infinite mode, the white starts in hand behind the line.
            if (!GameManager.Instance.ballsStriked && !GameManager.Instance.InfiniteMode)
            {
                showHand();
            }
        }
        else
        {
            // 开局的计时由 GameControllerScript 按房主定
            waitForOpponent();
        }
    }

    /// <summary>
    /// 出杆方：力度条松手后出杆。对手出杆时按收到的球位回放。
    /// </summary>
    protected virtual void Update()
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        if (shouldShot)
        {
            // Cleared before shot() runs, so a shot that shot() rejects is dropped rather than
            // retried on the next frame.
            shouldShot = false;
            shot();
        }
    }

    /// <summary>
    /// 收到的球位每个物理帧用掉一组：对局中是对手出杆（自己出杆时不收球位），观战、回放里两个座位出杆都是。
    /// 放着球位时球在动，放完停稳后 SpawnBallsScript 报停球。
    /// </summary>
    void FixedUpdate()
    {
        if (multiplayerDataArray.Count == 0)
        {
            return;
        }
        fixedCounter++;
        firstShotDone = true;
        ballsInMovement = true;
        // Oldest batch first, so the replay speed follows the fixed timestep at one batch per
        // step.
        Vector3[] frame = (Vector3[])multiplayerDataArray[0];
        multiplayerDataArray.RemoveAt(0);
        for (int i = 0; i < frame.Length && i < GameManager.Instance.balls.Length; i++)
        {
            GameObject ball = GameManager.Instance.balls[i];
            LockZPosition script = ball.GetComponent<LockZPosition>();
            // Every ball's rigidbody is put to sleep each replayed frame; positions come from the
            // recorded batch.
            ball.GetComponent<Rigidbody>().Sleep();
            // An on-table position revives a pocketed ball before placing it; an off-table
            // position calls MovePosition only once, because ballActive guards it.
            if (GameUtils.isBallInTable(frame[i]))
            {
                if (!script.ballActive)
                {
                    // Cancels invokes still pending on that ball's script.
                    script._CanelInvoke();
                    script.ballActive = true;
                    script.poted = false;
                    ball.GetComponent<MeshRenderer>().enabled = true;
                    ball.SetActive(true);
                }
                ball.transform.position = frame[i];
            }
            else if (script.ballActive)
            {
                script.MovePosition();
            }
        }
        SetCuePos(transform.position);
    }

    // ------------------------------------------------------------------ 手势

    /// <summary>按住白球：拿在手上（自由球或 forceDrag）时开始拖白球，杆和线先收起</summary>
    public virtual void OnDown(bool forceDrag = false)
    {
        // Only on this machine's turn, with the balls still and no drag already running.
        if (!isServer || ballsInMovement || isPressMouse)
        {
            return;
        }
        // Dragging the ball needs it in hand or forceDrag; otherwise touches only aim.
        if (GameManager.Instance.hasCueInHand || forceDrag)
        {
            isPressMouse = true;
            setCueEnable(false);
            targetLine.SetActive(false);
            ballHandBg.GetComponent<BallHandBgController>().show(gameObject);
        }
    }

    /// <summary>
    /// 拖：白球在手上时白球跟着手指走（开球前只能在开球线后，不能压到别的球）；否则杆转向手指
    /// </summary>
    public virtual void OnDrag(bool forceDrag = false)
    {
        if (!isServer || ballsInMovement)
        {
            return;
        }
        // Pointer in world space, with z set to the ball's so that distances are measured in the
        // table plane.
        Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        point.z = transform.position.z;
        if (GameManager.Instance.hasCueInHand || forceDrag)
        {
            float newX;
            float newY;
            setMoveScope(point, out newX, out newY);
            Vector3 pos = new Vector3(newX, newY, transform.position.z);
            // IfCanMove for ball 0 rejects spots that overlap other balls; the white then stays at
            // its last valid place.
            if (spawnBallsScript.IfCanMove(0, pos))
            {
                transform.position = pos;
                ballHand.transform.position = new Vector3(pos.x, pos.y, ballHand.transform.position.z);
                SetCuePos(pos);
            }
        }
        else if (Vector2.Distance(point, transform.position) > radius)
        {
            // Aim changes only when the pointer is outside the white ball's radius, where the
            // direction is well defined.
            rotateToPoint(point);
            DrawTargetLines();
        }
    }

    /// <summary>放下拖着的白球：拖球的底收起（白球还在手上，可以再拖），联网时告诉对手白球的位置，杆和线回来</summary>
    public virtual void OnUp()
    {
        if (!isPressMouse)
        {
            return;
        }
        isPressMouse = false;
        ballHandBg.GetComponent<BallHandBgController>().hide();
        // The placed position goes to the opponent before the cue comes back.
        sendWhiteAndCuePos();
        ShowAllControllers();
        DrawTargetLines();
    }

    /// <summary>点着的位置在显示着的叫袋按钮上</summary>
    public bool isPosContainCallPocketsBtns(Vector2 pos)
    {
        for (int i = 0; i < callPocketsButtons.Length; i++)
        {
            GameObject button = callPocketsButtons[i];
            // Counts as on a button within four ball radii of its centre: 0.8 units when radius is
            // 0.2.
            if (button != null && button.activeInHierarchy && Vector2.Distance(button.transform.position, pos) < radius * 4)
            {
                return true;
            }
        }
        return false;
    }

    // ------------------------------------------------------------------ 杆、线、手

    /// <summary>显示杆和瞄准线；出杆方：AI 的自由球先摆白球，否则交给 AiHandle（AI 出杆或引导瞄准）</summary>
    public virtual void ShowAllControllers(bool isGuide = false, bool isRotate = true)
    {
        if (!GameManager.Instance.isInGameScene || !CanShowControllers)
        {
            return;
        }
        targetLine.SetActive(true);
        SetCuePos(transform.position);
        setCueEnable(true);
        checkPots.SetActive(true);
        // Notifies listeners with 1; HideAllControllers sends 0.
        Singleton<EventEngine>.Instance.DispatchEvent(EventID.GAME_SHOT_GIDLE, 1);
        if (isServer)
        {
            // The AI's free-ball flag is used up here, so the ball moves once, and AIIsInMoveBall
            // marks the move.
            if (GameManager.Instance.IsAiFreeBall)
            {
                GameManager.Instance.AIIsInMoveBall = true;
                GameManager.Instance.IsAiFreeBall = false;
                gameObject.layer = WhiteBallLayerIndex;
                autoMoveWhiteBall();
            }
            AiHandle(isGuide, isRotate);
        }
        DrawTargetLines();
    }

    public void HideAllControllers()
    {
        targetLine.SetActive(false);
        setCueEnable(false);
        checkPots.SetActive(false);
        wrongBall.SetActive(false);
        Singleton<EventEngine>.Instance.DispatchEvent(EventID.GAME_SHOT_GIDLE, 0);
    }

    public void setCueEnable(bool enable)
    {
        cue.SetActive(enable);
        cueShowed = enable;
    }

    /// <summary>杆放到白球上（杆的 z 不变）</summary>
    public void SetCuePos(Vector3 pos)
    {
        cue.transform.position = new Vector3(pos.x, pos.y, cue.transform.position.z);
    }

    /// <summary>自由球：白球拿在手上，可以拖（开球前只能在开球线后）</summary>
    protected virtual void showHand()
    {
        GameManager.Instance.hasCueInHand = true;
        GameManager.Instance.isEnableDragWhiteBall = true;
        // The behind-the-line limit applies only before the break.
        GameManager.Instance.limiteBallFree = !GameManager.Instance.ballsStriked;
        gameObject.layer = WhiteBallLayerIndex;
        ballHand.SetActive(true);
        ballHand.transform.position = new Vector3(transform.position.x, transform.position.y, ballHand.transform.position.z);
        whiteBallLimits.SetActive(GameManager.Instance.limiteBallFree);
        ballHandBg.GetComponent<BallHandBgController>().show(gameObject);
    }

    public void HideHand()
    {
        GameManager.Instance.hasCueInHand = false;
        GameManager.Instance.isEnableDragWhiteBall = false;
        isPressMouse = false;
        ballHand.SetActive(false);
        whiteBallLimits.SetActive(false);
        ballHandBg.GetComponent<BallHandBgController>().hide();
    }

    /// <summary>
    /// 手上的白球能摆的范围：开球前（limiteBallFree）在开球线（tableDividinglineY）后，否则整个台面
    /// </summary>
    protected virtual void setMoveScope(Vector3 pos_move, out float newX, out float newY)
    {
        // Clamps to the table rectangle: x between bottom and top, y between left and right.
        newX = Mathf.Clamp(pos_move.x, GameUtils.tableBottomX, GameUtils.tableTopX);
        newY = Mathf.Clamp(pos_move.y, GameUtils.tableLeftY, GameUtils.tableRightY);
        bool free = GameManager.Instance.ballsStriked || GameManager.Instance.isEnableDragBall || GameManager.Instance.isEnableDragWhiteBall;
        // Trace: before the break limiteBallFree is true, so a pointer past tableDividinglineY is
        // held on that line. After the break, while the ball is in hand, isEnableDragWhiteBall
        // makes it free and only the clamp applies.
        if ((!free || GameManager.Instance.limiteBallFree) && newY > GameUtils.tableDividinglineY)
        {
            newY = GameUtils.tableDividinglineY;
        }
    }

    /// <summary>
    /// 白球摆回台面（开球点起往 -x 找空位），停下，重新压在台面上能碰撞。
    /// center 不用：八球只有一个开球点。
    /// </summary>
    public virtual void GetNewWhiteBallPosition(bool center = false)
    {
        GameManager.Instance.limiteBallFree = !GameManager.Instance.ballsStriked;
        gameObject.SetActive(true);
        gameObject.layer = WhiteBallLayerIndex;
        ballCollideFirst = false;
        Rigidbody rig = GetComponent<Rigidbody>();
        rig.velocity = Vector3.zero;
        rig.angularVelocity = Vector3.zero;
        // Z is frozen so the ball stays in the table plane.
        rig.constraints = RigidbodyConstraints.FreezePositionZ;
        rig.maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
        Vector3 pos = GameUtils.WhiteBallInitPosEight;
        // Tries up to 100 x positions: 50 steps of -0.1 from the spot, then +0.1 up to +5.0 from
        // the spot. Once the loop stops, the ball goes to the last x computed.
        for (int i = 0; i < 100 && !spawnBallsScript.IfCanMove(0, pos); i++)
        {
            pos.x = i < 50 ? pos.x - 0.1f : GameUtils.WhiteBallInitPosEight.x + (i - 49) * 0.1f;
        }
        transform.position = pos;
        ballHand.transform.position = new Vector3(pos.x, pos.y, ballHand.transform.position.z);
        LockZPosition script = GetComponent<LockZPosition>();
        // Clears pending invokes and motion data, and marks the ball as on the table and not
        // pocketed.
        script._CanelInvoke();
        script.resetMoveData();
        script.ballActive = true;
        script.poted = false;
        SphereCollider sphere = GetComponent<SphereCollider>();
        sphere.enabled = true;
        sphere.center = Vector3.zero;
        GetComponent<MeshRenderer>().enabled = true;
        GetComponent<FakeShadowController>().enabled = true;
        // Queued replay frames are dropped so they cannot move the respotted ball.
        multiplayerDataArray.Clear();
        SetCuePos(pos);
    }

    /// <summary>白球停在台面外（没经过袋口）就摆回来；只是离开了台面高度的压回台面</summary>
    protected virtual void checkWhitBallPos()
    {
        // A white-in fault is left to the fault handling, which respots the ball itself.
        if (GameManager.Instance.faultMessageID != 0 && GameManager.Instance.faultMessageID == GameBroadcastController.Instance.WhiteBallIn(false))
        {
            return;
        }
        // Outside the wider bound the ball is respotted. Inside it but off the inner bound, an
        // active ball is only pressed back to ball height and stopped.
        if (!GameUtils.isBallInTable2(gameObject))
        {
            GetNewWhiteBallPosition(GameManager.Instance.ballsStriked);
        }
        else if (!GameUtils.isBallInTable(gameObject) && GetComponent<LockZPosition>().ballActive)
        {
            Vector3 pos = transform.position;
            pos.z = GameUtils.ballPosZ;
            transform.position = pos;
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        }
    }

    protected virtual void SetWhiteBallScale()
    {
        transform.localScale = Vector3.one * GameUtils.EightModeScale;
        transform.position = GameUtils.WhiteBallInitPosEight;
    }

    protected virtual void setPotsListPos()
    {
        // The GameUtils tables are indexed like potsList and pots, so they must be at least as
        // long.
        for (int i = 0; i < potsList.Length; i++)
        {
            potsList[i].transform.localPosition = GameUtils.CheckPotsArrPos[i];
        }
        for (int i = 0; i < pots.Length; i++)
        {
            pots[i].transform.localPosition = GameUtils.PotsArrPos[i];
            pots[i].transform.localScale = Vector3.one * GameUtils.PotsArrScale[i];
        }
    }

    /// <summary>对手又有消息了：收起掉线标记</summary>
    public void hideLoseIcon()
    {
        connLostIcon.SetActive(false);
    }

    public void hidePocketButtons()
    {
        shouldCallPockets = false;
        for (int i = 0; i < callPocketsButtons.Length; i++)
        {
            callPocketsButtons[i].SetActive(false);
        }
    }

    protected void hideCalledPockets()
    {
        for (int i = 0; i < calledPockets.Length; i++)
        {
            calledPockets[i].SetActive(false);
        }
    }

    public void HideInfiniteScore()
    {
        foreach (GameObject go in infiniteScore)
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }
    }

    public void HideInfiniteDoubleGoal()
    {
        foreach (GameObject go in infiniteDoubleGoal)
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 要叫袋：自己出杆时显示叫袋按钮等玩家点；AI 出杆时电脑叫它要进黑八的袋
    /// </summary>
    protected void callPocket(bool isSelf)
    {
        // Stays false until the player clicks a button; the AI path below sets it at once.
        GameManager.Instance.calledPocket = false;
        if (isSelf)
        {
            shouldCallPockets = true;
            for (int i = 0; i < callPocketsButtons.Length; i++)
            {
                callPocketsButtons[i].SetActive(true);
            }
            return;
        }
        // Pocket 1 is used when the AI found no pocket.
        int potNum = mAiPotNum > 0 ? mAiPotNum : 1;
        GameManager.Instance.calledPocket = true;
        GameManager.Instance.calledPocketID = potNum;
        // calledPockets is 0-based, hence potNum - 1.
        calledPockets[potNum - 1].SetActive(true);
        calledPockets[potNum - 1].GetComponent<SpriteRenderer>().sprite = opponentSelectPocket;
    }

    /// <summary>
    /// 瞄准线：从白球沿出杆方向扫一个白球大小的球，碰到球时在那里画圈，能打的球画出两条分开的线，
    /// 不能先碰的球打叉
    /// </summary>
    public void DrawTargetLines()
    {
        if (!targetLine.activeSelf)
        {
            return;
        }
        // The shot direction runs from the detector behind the ball through the ball centre,
        // flattened to the table plane.
        Vector3 dir = transform.position - posDetector.transform.position;
        dir.z = 0;
        dir = dir.normalized;
        wrongBall.SetActive(false);
        ballCollideFirst = false;
        ray.origin = transform.position;
        ray.direction = dir;
        if (!Physics.SphereCast(ray, radius, out hitInfo, MaxLineDistance, layerMask.value))
        {
            lineRenderer_2.gameObject.SetActive(false);
            lineRenderer_3.gameObject.SetActive(false);
            return;
        }
        // Centre of the white at contact. Example: white at (0,0) aiming along +x with hit
        // distance 3 puts the circle at (3,0).
        Vector3 linePos = transform.position + dir * hitInfo.distance;
        circle.transform.position = new Vector3(linePos.x, linePos.y, circle.transform.position.z);
        lineRenderer_1.updateLine(transform.position, linePos);
        // Only a tagged ball other than the white gets the ball rules; anything else shows the
        // circle alone.
        if (hitInfo.transform.tag.Contains("Ball") && !hitInfo.transform.tag.Equals("WhiteBall"))
        {
            setTargetStatu(GameUtils.BallTagNum(hitInfo.transform), linePos, MaxLineDistance, dir);
        }
        else
        {
            circle.GetComponent<LineRenderer>().enabled = true;
            lineRenderer_2.gameObject.SetActive(false);
            lineRenderer_3.gameObject.SetActive(false);
        }
    }

    /// <summary>能打的球画两条线（画到 powerDistance 够得着的地方），不能先碰的球打叉</summary>
    protected virtual void setTargetStatu(int ballNumber, Vector3 linePos, float powerDistance, Vector3 dir)
    {
        if (canHitBall(ballNumber))
        {
            drawLine(linePos, hitInfo.transform.gameObject, powerDistance - hitInfo.distance, dir);
            // The base caller passes the cast range as powerDistance, so these lines show whenever
            // there is a hit.
            lineRenderer_2.gameObject.SetActive(powerDistance >= hitInfo.distance);
            lineRenderer_3.gameObject.SetActive(powerDistance >= hitInfo.distance);
            if (curCueConfig != null && curCueConfig.LevelAim == 1)
            {
                lineRenderer_2.gameObject.SetActive(false);
            }
            circle.GetComponent<LineRenderer>().enabled = powerDistance >= hitInfo.distance;
        }
        else
        {
            wrongBall.SetActive(powerDistance >= hitInfo.distance);
            // The cross sits on the blocking ball, offset by one radius along -z.
            wrongBall.transform.position = hitInfo.transform.position + new Vector3(0, 0, -radius);
            circle.GetComponent<LineRenderer>().enabled = powerDistance >= hitInfo.distance;
            // Remembers that the first ball in line is not legal to hit.
            ballCollideFirst = true;
            lineRenderer_2.gameObject.SetActive(false);
            lineRenderer_3.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 撞上后的两条线：目标球沿两球心连线走，白球沿切线走；长度按剩下的距离（最多一个台面宽）和撞的角度分
    /// </summary>
    protected void drawLine(Vector3 linePos, GameObject ball, float distance, Vector3 dir)
    {
        // Direction from the contact centre to the target ball's centre, which is the path the
        // target takes.
        Vector3 ballDir = ball.transform.position - linePos;
        ballDir.z = 0;
        ballDir = ballDir.normalized;
        // Removing the component along ballDir leaves the tangent, which is the white's path after
        // contact.
        Vector3 whiteDir = dir - Vector3.Project(dir, ballDir);
        // Lengths are split by the cosine of the cut: head-on (cos 1) gives the full target line
        // and no white line; a 60-degree cut (cos 0.5) gives half of each.
        float length = Mathf.Min(distance, GameUtils.tableTopX - GameUtils.tableBottomX) * 0.3f;
        float cos = Vector3.Dot(dir, ballDir);
        lineRenderer_2.updateLine(ball.transform.position, ball.transform.position + ballDir * length * cos, GameUtils.BallTagNum(ball));
        lineRenderer_3.updateLine(linePos, linePos + whiteDir.normalized * length * (1 - cos));
    }

    /// <summary>引导线：从 pos 到球，再沿出杆方向画出球要走的线；ballNumber 给线的颜色（0 白色）</summary>
    protected void drawLineEx(Vector3 pos, GameObject ball, int ballNumber, Vector3 dir)
    {
        targetLine.SetActive(true);
        Vector3 start = new Vector3(pos.x, pos.y, transform.position.z);
        // Contact position: two radii back from the ball centre along the shot.
        Vector3 contact = ball.transform.position - dir.normalized * radius * 2;
        lineRenderer_1.updateLine(start, contact, ballNumber);
        lineRenderer_2.gameObject.SetActive(true);
        // The target's line runs one table length along dir.
        lineRenderer_2.updateLine(ball.transform.position, ball.transform.position + dir.normalized * (GameUtils.tableTopX - GameUtils.tableBottomX), ballNumber);
    }

    /// <summary>
    /// 这颗球能不能先碰：分球前除黑八都能（无尽模式黑八也能），分球后只能碰自己的一组，自己的清完只能碰黑八
    /// </summary>
    protected virtual bool canHitBall(int ballNum)
    {
        // 0 or less means the white or a ball without a number.
        if (ballNum <= 0)
        {
            return false;
        }
        if (!GameManager.Instance.playersHaveTypes)
        {
            return ballNum != 8 || GameManager.Instance.InfiniteMode;
        }
        bool solids = GameManager.Instance.ownSolids;
        // With seven balls of one's own group pocketed, only the eight is legal.
        if ((solids && GameManager.Instance.solidPoted >= 7) || (!solids && GameManager.Instance.stripedPoted >= 7))
        {
            return ballNum == 8;
        }
        // Solids are the numbers below 8, stripes the numbers above.
        return solids ? ballNum < 8 : ballNum > 8;
    }

    /// <summary>杆绕白球转 angle 度（绕 +z）；trim 时微调条跟着滚</summary>
    public void rotateCueEx(float angle, bool trim)
    {
        // Pre-multiplying rotates the cue about world +z by angle.
        cue.transform.rotation = Quaternion.Euler(0, 0, angle) * cue.transform.rotation;
        SetCuePos(transform.position);
        if (trim && mTrimFix != null)
        {
            // The trim bar takes quarter turns, so 9 degrees becomes 0.1.
            mTrimFix.updateAngle(angle / 90f);
        }
        DrawTargetLines();
    }

    public void rotateCueEx(Quaternion rotation)
    {
        cue.transform.rotation = rotation;
        SetCuePos(transform.position);
        DrawTargetLines();
    }

    /// <summary>杆转到从白球指向 toPos</summary>
    void rotateToPoint(Vector3 toPos)
    {
        // AngleAroundAxis gives the angle around +z from the current shot direction to the
        // pointer; rotateCueEx adds it to the cue's rotation.
        Vector3 from = transform.position - posDetector.transform.position;
        from.z = 0;
        Vector3 to = toPos - transform.position;
        to.z = 0;
        rotateCueEx(GameUtils.AngleAroundAxis(from.normalized, to.normalized, Vector3.forward), false);
    }

    /// <summary>出杆的冲量：力度档占最大档的比例 × 满力</summary>
    public Vector3 checkShotPower()
    {
        // Example: step 10 of 20 gives 10/20 × 15.2 = 7.6; computeShot only uses its magnitude.
        return new Vector3(steps / getMaxSteps() * MaxShotForce, 0, 0);
    }

    /// <summary>击球点（世界坐标）：白球中心按 trickShotAdd 的左右（y）、上下（z）偏移，单位是白球半径</summary>
    public Vector3 checkTrickShot()
    {
        Vector3 dir = transform.position - posDetector.transform.position;
        dir.z = 0;
        dir = dir.normalized;
        Vector3 side = Vector3.Cross(dir, Vector3.forward);
        // Example: y 1 with z 0 moves the point one radius sideways; z 1 moves it one radius along
        // -z.
        return transform.position + (side * trickShotAdd.y + Vector3.back * trickShotAdd.z) * radius;
    }

    public float getMaxSteps()
    {
        return MaxSteps;
    }

    /// <summary>球的静摩擦：碰撞、进袋后开（球滚起来），出杆时关</summary>
    public void setBallStaticFriction(bool enable)
    {
        foreach (GameObject ball in GameManager.Instance.balls)
        {
            // Set on each ball's collider material: 0.2 when enabled, 0 when not.
            ball.GetComponent<SphereCollider>().material.staticFriction = enable ? 0.2f : 0f;
        }
    }

    // ------------------------------------------------------------------ 出杆

    /// <summary>
    /// 出杆：按出杆方向、力度和加塞算出白球的冲量和旋转（和 PhysicsSceneController2 的预演一样），
    /// 收起杆和手，开始等停球；联网时把这一杆发给对手
    /// </summary>
    void shot()
    {
        // Needs this machine's turn, still balls and a positive step.
        if (!isServer || ballsInMovement || steps <= 0)
        {
            return;
        }
        Vector3 queTotal;
        Vector3 force;
        Vector3 forcePos;
        computeShot(out queTotal, out force, out forcePos);
        // The UI and any pending AI tween are cleared first, so nothing acts on the ball after the
        // impulse.
        HideHand();
        HideAllControllers();
        hidePocketButtons();
        RemoveAiAdjusement();
        // The power is copied into GameManager for other scripts that read this shot.
        GameManager.Instance.steps = steps;
        GameManager.Instance.maxSteps = getMaxSteps();
        GameManager.Instance.IsFirstShot = false;
        GameManager.Instance.stopTimer = true;
        setBallStaticFriction(false);
        Rigidbody rig = GetComponent<Rigidbody>();
        rig.constraints = RigidbodyConstraints.FreezePositionZ;
        // Woken because replayed frames put every ball to sleep.
        rig.WakeUp();
        // Spin goes on first, then the impulse at the force point; both are impulses, so the
        // velocity changes at once.
        rig.AddTorque(queTotal, ForceMode.Impulse);
        rig.AddForceAtPosition(force, forcePos, ForceMode.Impulse);
        GameUtils.playCueEffect(force.magnitude);
        // These flags mark a shot in progress; lastAllStoped false lets the stop detector report a
        // new stop.
        ballsInMovement = true;
        dataSent = true;
        shotMyTurnDone = true;
        opponentBallsStoped = false;
        spawnBallsScript.lastAllStoped = false;
        // Sent after the local impulse, with the same values.
        sendFirstPower(queTotal, force, forcePos);
    }

    void computeShot(out Vector3 queTotal, out Vector3 force, out Vector3 forcePos)
    {
        Vector3 shotDirection = transform.position - posDetector.transform.position;
        shotDirection.z = 0;
        shotDirection = shotDirection.normalized;
        Vector3 trickShot = checkTrickShot();
        Vector3 shotPower = checkShotPower();
        // Elevation weakens the push: 0 degrees gives 1, 45 gives 0.5 and 90 gives 0.
        float forcePower = 1 - trickShotAdd.x / 90;
        queTotal = Vector3.zero;
        forcePos = transform.position;
        // Any non-zero spin setting, elevation included, builds torque.
        if (trickShotAdd != Vector3.zero)
        {
            // Sign of the side spin; y 0 counts as -1.
            int dir = trickShotAdd.y > 0 ? 1 : -1;
            // The axis is perpendicular to both the hit offset and the shot direction: an offset
            // along z gives a horizontal axis, a sideways offset an axis along z.
            Vector3 axis = Vector3.Cross((trickShot - transform.position).normalized, shotDirection).normalized;
            float distance = Vector3.Distance(trickShot, transform.position);
            // With no offset, normalizing gives zero. If elevation is set, the axis then lies in
            // the table plane and distance scales with the elevation, so 45 degrees gives half a
            // radius.
            if (axis == Vector3.zero && trickShotAdd.x > 0)
            {
                axis = Vector3.Cross(Vector3.forward, shotDirection).normalized;
                distance = radius * Mathf.Abs(trickShotAdd.x) / 90;
            }
            // Example: full power (step 20 of 20) with z 1 gives an offset of one radius and a
            // spin of magnitude 1.
            Vector3 angular = axis * (steps / getMaxSteps()) * distance / radius;
            float len = Vector2.Distance(transform.position, trickShot);
            // Offsets under 0.05 units count as none.
            float xLen = len < 0.05f ? 0 : len;
            // An extra term that exists only with elevation. Example: x 45 and y 1, with an offset
            // of one radius, add 0.5 along the shot direction.
            Vector3 leftRight = dir * shotDirection * (trickShotAdd.x / 90) * (xLen / radius);
            queTotal = angular + leftRight;
        }
        // The force keeps the power's magnitude, scaled by elevation, along the shot direction.
        force = shotPower.magnitude * shotDirection * forcePower;
    }

    /// <summary>联网和 AI 对局：把这一杆（杆的旋转、冲量、作用点、杆的朝向、力度档）发给对手并录进录像</summary>
    protected virtual void sendFirstPower(Vector3 queTotal, Vector3 force, Vector3 forcePos)
    {
        // Only PVP, friend and AI games send shots.
        if (!GameManager.Instance.PVPMode && !GameManager.Instance.FriendMode && !GameManager.Instance.AIMode)
        {
            return;
        }
        game_first_power_dir_syn_tos msg = new game_first_power_dir_syn_tos();
        game_first_power_dir_syn_toc record = new game_first_power_dir_syn_toc();
        // The order must match NewBallReadyMsg's reading of indices 0 to 4; the step rides in x.
        Vector3[] status = { queTotal, force, forcePos, cue.transform.rotation.eulerAngles, new Vector3(steps, 0, 0) };
        foreach (Vector3 v in status)
        {
            msg.Status.Add(GameUtils.getVec3(v));
            record.Status.Add(GameUtils.getVec3(v));
        }
        NetService.Instance.Send(msg, true);
        // Friend games send the shot but do not record it.
        if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
        {
            PlayBackData.Instance.AddMsg(record, "game_first_power_dir_syn_toc");
        }
    }

    /// <summary>联网：摆好的白球位置告诉对手并录进录像</summary>
    protected virtual void sendWhiteAndCuePos()
    {
        // Offline non-AI games share nothing; AI games only record; online games send, and PVP
        // games also record.
        if (GameManager.Instance.offlineMode && !GameManager.Instance.AIMode)
        {
            return;
        }
        Vec3 pos = GameUtils.getVec3(transform.position);
        if (!GameManager.Instance.offlineMode)
        {
            NetService.Instance.Send(new game_white_pos_syn_tos { Status = pos }, true);
        }
        if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
        {
            PlayBackData.Instance.AddMsg(new game_white_pos_syn_toc { Status = pos.Clone() }, "game_white_pos_syn_toc");
        }
    }

    /// <summary>这一杆的犯规发给服务器</summary>
    public virtual void SendFaultMsg()
    {
        NetService.Instance.Send(new game_fault_syn_tos { Faultid = GameManager.Instance.faultMessageID }, true);
    }

    /// <summary>超时了球也停了：直接告诉服务器停球</summary>
    protected virtual void forceSendStop()
    {
        game_ball_stop_req_tos msg = new game_ball_stop_req_tos();
        // Carries the table's current Step.
        msg.Step = TableData.Instance.Step;
        NetService.Instance.Send(msg, true);
    }

    /// <summary>本机桌面和服务器对不上：把本机的球位和进袋发回去</summary>
    protected void sendReplay()
    {
        Log.Warning("进袋和服务器对不上，重新同步");
        spawnBallsScript.sendData();
        spawnBallsScript.sendPotedNum(false);
    }

    /// <summary>出杆方这一杆的击球效果已播，清掉；犯规断连杆</summary>
    protected virtual void sendBallHitType()
    {
        // A fault ends the run counter.
        if (GameManager.Instance.wasFault)
        {
            GameManager.Instance.myLink = 0;
        }
        GameManager.Instance.ballHitType.Clear();
    }

    // ------------------------------------------------------------------ 停球后的判定

    /// <summary>停球后判这一杆：赢了（犯规赢在离线算输）、输了，或者都没有时判犯规、换人</summary>
    public virtual void checkShot()
    {
        // The outcome is settled first, then pockets are recounted and hit types reset. When
        // ifNoWonAndNoLost returns true it has already reset the hit types, so both are skipped.
        Log.Info("checkShot ");
        if (GameManager.Instance.iWon)
        {
            // A winning shot extends the run.
            GameManager.Instance.myLink++;
            GameManager.Instance.myNotPotCount = 0;
            if (!GameManager.Instance.wasFault)
            {
                HideAllControllers();
                opponentBallsStoped = true;
            }
            else if (GameManager.Instance.offlineMode)
            {
                // Offline, a win with a fault turns into a loss.
                GameManager.Instance.iLost = true;
                GameManager.Instance.iWon = false;
                HideAllControllers();
            }
            else
            {
                opponentBallsStoped = true;
            }
        }
        else if (GameManager.Instance.iLost)
        {
            if (!GameManager.Instance.offlineMode)
            {
                opponentBallsStoped = true;
            }
        }
        else if (ifNoWonAndNoLost())
        {
            return;
        }
        setPoted();
        sendBallHitType();
    }

    /// <summary>
    /// 没分出输赢的一杆：开球犯规（没进球且不到两颗球碰库）、分球、没碰到球、碰球后没有碰库；
    /// 没有有效进球就换人（并算失误）。离线闯关、教学、幸运模式犯规即输，返回 true。
    /// </summary>
    protected virtual bool ifNoWonAndNoLost()
    {
        // Break foul: nothing legally pocketed and fewer than two entries in
        // ballTouchBeforeStrike, except in bonus mode.
        if (!GameManager.Instance.ballsStriked && !GameManager.Instance.validPot && GameManager.Instance.ballTouchBeforeStrike.Count < 2 && !GameManager.Instance.pveBonusMode)
        {
            GameManager.Instance.wasFault = true;
            // The first fault message recorded for a shot is kept; later checks do not overwrite
            // it.
            if (GameManager.Instance.faultMessageID == 0)
            {
                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.StartHitAtnoy();
            }
            GameManager.Instance.changeOperater = true;
            GameManager.Instance.ballsStriked = true;
            GameManager.Instance.ballTouchBeforeStrike.Clear();
            // Challenge, teach and lucky modes do not respot the white here.
            if (!GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.LuckyMode)
            {
                GetNewWhiteBallPosition(false);
            }
        }
        else if (!GameManager.Instance.ballsStriked && GameManager.Instance.validPot && !GameManager.Instance.wasFault)
        {
            // 开球进球：接着打，球色还不分
            GameManager.Instance.ballsStriked = true;
            GameManager.Instance.ballTouchBeforeStrike.Clear();
        }
        else
        {
            GameManager.Instance.ballsStriked = true;
            // Groups are assigned before the fault checks below, so a fault found there does not
            // undo the assignment.
            checkBallsTypes(GameManager.Instance.wasFault, true, false);
            // No ball touched at all is the null-hit fault.
            if (!GameManager.Instance.firstBallTouched && !GameManager.Instance.wasFault)
            {
                GameManager.Instance.wasFault = true;
                if (GameManager.Instance.faultMessageID == 0)
                {
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.NullHit();
                }
            }
            // A touch with no cushion contact afterwards is a fault.
            if (GameManager.Instance.firstBallTouched && GameManager.Instance.ballTouchedBand == 0)
            {
                GameManager.Instance.wasFault = true;
                if (GameManager.Instance.faultMessageID == 0)
                {
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitAtony();
                }
            }
            if (!GameManager.Instance.validPot || GameManager.Instance.wasFault)
            {
                // Outside pveAIMode, a missed pot is also marked as a fault; pve and bonus modes
                // keep the same shooter.
                if (!GameManager.Instance.pveAIMode)
                {
                    GameManager.Instance.wasFault = true;
                }
                if (!GameManager.Instance.pveMode && !GameManager.Instance.pveBonusMode)
                {
                    GameManager.Instance.changeOperater = true;
                }
            }
        }
        opponentBallsStoped = true;
        if (GameManager.Instance.offlineMode)
        {
            // Challenge, bonus and lucky modes lose on any fault; returning true tells checkShot
            // to stop.
            if ((GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode || GameManager.Instance.LuckyMode) && GameManager.Instance.wasFault)
            {
                Log.LogGroup("BelbeVik", "闯关模式击球错误  重新开始");
                GameManager.Instance.iLost = true;
                sendBallHitType();
                return true;
            }
            if (GameManager.Instance.wasFault || GameManager.Instance.changeOperater)
            {
                // Offline, a turn change adds a miss and, outside the AI modes, ends the run;
                // otherwise the run grows.
                GameManager.Instance.myNotPotCount++;
                if (!GameManager.Instance.pveAIMode && !GameManager.Instance.AIMode)
                {
                    GameManager.Instance.myLink = 0;
                }
            }
            else
            {
                GameManager.Instance.myLink++;
                GameManager.Instance.myNotPotCount = 0;
            }
        }
        else if (GameManager.Instance.wasFault)
        {
            // Online, a fault ends the run and counts a miss.
            GameManager.Instance.myLink = 0;
            GameManager.Instance.myNotPotCount++;
        }
        else if (isServer && GameManager.Instance.validPot)
        {
            // Online, a legal pot on this machine's shot extends the run and shows a run effect
            // when returnLinkID returns a non-zero id.
            GameManager.Instance.myLink++;
            GameManager.Instance.myNotPotCount = 0;
            int id = GameBroadcastController.Instance.returnLinkID();
            if (id != 0)
            {
                GameBroadcastController.Instance.DispatchEventEffectSelf(id, true);
            }
        }
        return false;
    }

    /// <summary>
    /// 分球：isSelf 时出杆方在合法进球的一杆后分（这一杆只进了一组就是那一组，两组都进了按先进的那颗），
    /// 联网告诉对手；不是 isSelf 时是对手分好了，solids 为对手是全色。
    /// </summary>
    protected void checkBallsTypes(bool isFault, bool isSelf, bool solids)
    {
        // Groups are assigned only once, and never in infinite or preview mode.
        if (GameManager.Instance.playersHaveTypes || GameManager.Instance.InfiniteMode || GameManager.Instance.PreviewMode)
        {
            return;
        }
        if (isSelf)
        {
            if (isFault || !GameManager.Instance.validPot)
            {
                return;
            }
            bool solid = GameManager.Instance.noTypesPotedSolid;
            bool striped = GameManager.Instance.noTypesPotedStriped;
            if (!solid && !striped)
            {
                return;
            }
            // When both groups went down, the first entry of BallsInPerSteps that is neither 0 nor
            // 8 decides. Example: [12, 3] gives stripes; with no such entry Find returns 0 and
            // solids are chosen.
            if (solid && striped)
            {
                int first = GameManager.Instance.BallsInPerSteps.Find(n => n != 0 && n != 8);
                solid = first == 0 || first < 8;
            }
            GameManager.Instance.ownSolids = solid;
            if (GameManager.Instance.offlineMode)
            {
                // Stored from player 1's side, so player 2 taking solids sets it false.
                GameManager.Instance.offlinePlayer1OwnSolid = GameManager.Instance.offlinePlayerTurn == 1 ? solid : !solid;
            }
            else
            {
                // The opponent receives this as CHECK_BALL_TYPES and takes the other group.
                NetService.Instance.Send(new game_check_ball_types_syn_tos { Status = solid }, true);
            }
            if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
            {
                PlayBackData.Instance.AddMsg(new game_check_ball_types_syn_toc { Status = solid }, "game_check_ball_types_syn_toc");
            }
        }
        else
        {
            GameManager.Instance.ownSolids = !solids;
        }
        GameManager.Instance.playersHaveTypes = true;
        Log.Info("更新分球");
        if (potedBallsGUI != null)
        {
            potedBallsGUI.potedBallsVisible = true;
            potedBallsGUI.showPotedBallsBeforeHaveTypes(false);
        }
        checkPoted();
    }

    /// <summary>这一杆后数一遍进了的球</summary>
    public virtual void setPoted()
    {
        checkPoted();
    }

    /// <summary>
    /// 数台面外的球：全色、花色各进了几颗（solidPoted / stripedPoted），刷新进袋球面板
    /// </summary>
    public void checkPoted()
    {
        // Counts balls from 1 upward that are pocketed, inactive or off the table; the eight
        // counts in neither group.
        int solid = 0;
        int striped = 0;
        if (potedBallsGUI != null)
        {
            potedBallsGUI.removedBallsSolid.Clear();
            potedBallsGUI.removedBallsStriped.Clear();
            potedBallsGUI.removedBalls.Clear();
        }
        for (int i = 1; i < GameManager.Instance.balls.Length; i++)
        {
            GameObject ball = GameManager.Instance.balls[i];
            LockZPosition script = ball.GetComponent<LockZPosition>();
            if (!script.poted && ball.activeSelf && GameUtils.isBallInTable(ball))
            {
                continue;
            }
            int num = GameUtils.BallTagNum(ball);
            if (num < 8)
            {
                solid++;
            }
            else if (num > 8)
            {
                striped++;
            }
            // The panel lists get num - 1: solids, stripes, or the eight in removedBalls.
            if (potedBallsGUI != null)
            {
                (num < 8 ? potedBallsGUI.removedBallsSolid : num > 8 ? potedBallsGUI.removedBallsStriped : potedBallsGUI.removedBalls).Add(num - 1);
            }
        }
        GameManager.Instance.solidPoted = solid;
        GameManager.Instance.stripedPoted = striped;
        if (potedBallsGUI == null)
        {
            return;
        }
        // With groups set, the panel shows the current shooter's group; before that, only AI, PVP
        // and pveAI games show it.
        if (GameManager.Instance.playersHaveTypes)
        {
            potedBallsGUI.showPotedBalls(GameManager.Instance.ownSolids, true, true);
        }
        else if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.pveAIMode)
        {
            potedBallsGUI.showPotedBallsBeforeHaveTypes(GameManager.Instance.BallsInBeforeHaveTypes.Count > 0);
        }
    }

    /// <summary>
    /// 离线对局停球后：判这一杆，犯规了对手自由球（白球进袋的摆回台面），换人或接着打，开始下一杆。
    /// AI 对局由本机换人（changePlayerAi）。
    /// </summary>
    public virtual void setTurnOffline(bool showTurnMessage, bool isTimeOut = false)
    {
        // AI games send the table data and cancel the AI tween before the shot is judged.
        GameManager.Instance.IsAiFreeBall = false;
        if (GameManager.Instance.AIMode)
        {
            spawnBallsScript.sendData();
            RemoveAiAdjusement();
        }
        // Judging comes first, so every flag below is final.
        checkShot();
        hidePocketButtons();
        // Lucky, challenge, teach and bonus modes skip turn changes here.
        if (!GameManager.Instance.LuckyMode && !GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.pveBonusMode)
        {
            if (GameManager.Instance.changeOperater || GameManager.Instance.wasFault)
            {
                AudioManager.PlayEffect(SoundID.TURNOTHER);
                // AI games do not show the fault text here; they send the fault unless the turn
                // timed out.
                if (GameManager.Instance.faultMessageID != 0 && !GameManager.Instance.AIMode)
                {
                    GameBroadcastController.Instance.ShowMessage(GameManager.Instance.faultMessageID, null, 3f, false, 0.2f);
                }
                if (GameManager.Instance.AIMode && GameManager.Instance.faultMessageID != 0 && !isTimeOut)
                {
                    SendFaultMsg();
                }
                // A free ball is given only for a fault with a message, while the game goes on.
                if (!GameManager.Instance.iWon && !GameManager.Instance.iLost && GameManager.Instance.faultMessageID != 0)
                {
                    handleFreeBall();
                }
                // Two-player offline games swap seats 1 and 2; AI games leave the swap to
                // changePlayerAi.
                if (!GameManager.Instance.AIMode && !GameManager.Instance.InfiniteMode)
                {
                    GameManager.Instance.offlinePlayerTurn = GameManager.Instance.offlinePlayerTurn == 1 ? 2 : 1;
                    if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                    {
                        gameControllerScript.resetTimers(GameManager.Instance.offlinePlayerTurn, showTurnMessage);
                        GameManager.Instance.myLink = 0;
                    }
                    offlineChangeTurnTargetBall(true, GameManager.Instance.offlinePlayerTurn == 1);
                }
            }
            else if (!GameManager.Instance.AIMode)
            {
                // The same shooter continues, and the group display is refreshed for them.
                offlineChangeTurnTargetBall(false, GameManager.Instance.offlinePlayerTurn == 1);
                if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                {
                    gameControllerScript.resetTimers(GameManager.Instance.offlinePlayerTurn, false);
                }
            }
        }
        if (isServer && GameManager.Instance.wasFault && GameManager.Instance.faultMessageID != 0)
        {
            // After this machine's fault, the per-shot pot list is cleared.
            GameManager.Instance.BallsInPerSteps.Clear();
        }
        // Offline games start the next shot directly. AI games go through changePlayerAi, whose
        // notify comes back through onChangePlayer to resetOffline.
        if (!GameManager.Instance.AIMode)
        {
            resetOffline();
            GameBroadcastController.Instance.ShowWarnTipOnChange();
        }
        else
        {
            changePlayerAi();
        }
    }

    /// <summary>
    /// AI 对局没有服务器上的对手（不发停球请求），本机当房间换人：犯规或没有有效进球换到另一个座位
    /// （犯规时对手自由球），否则出杆的一方接着打；像服务器那样发换人通知，由各桌的换人处理开始下一杆。
    /// 输了就结束这一局（赢了由制胜的球进袋后显示）。
    /// </summary>
    void changePlayerAi()
    {
        if (GameManager.Instance.iLost)
        {
            showResult(false);
            return;
        }
        if (GameManager.Instance.iWon)
        {
            return;
        }
        bool change = GameManager.Instance.changeOperater || GameManager.Instance.wasFault;
        int mySeat = TableData.Instance.getMySeatId();
        // selfNext is true when CurTurn is 1 and the turn stays, or when CurTurn is not 1 and the
        // turn changes.
        bool selfNext = (gameControllerScript.CurTurn == 1) != change;
        // With seats 1 and 2, 3 - mySeat is the other seat, so seat 1 gives 2.
        TableData.Instance.OperateId = selfNext ? mySeat : 3 - mySeat;
        game_change_player_notify notify = new game_change_player_notify();
        notify.WhiteFree = change && GameManager.Instance.faultMessageID != 0;
        // EventEngine calls listeners directly, so onChangePlayer has run before this returns.
        Singleton<EventEngine>.Instance.DispatchEvent(EventID.GAME_CHANGE_PLAYER_NOTIFY, notify);
    }

    /// <summary>一局结束：收起杆、线和手，停下计时和 AI 的这一杆，显示结果（输了把结果标成输）</summary>
    void showResult(bool won)
    {
        RemoveAiAdjusement();
        HideHand();
        HideAllControllers();
        GameManager.Instance.stopTimer = true;
        youWonMessage.SetActive(true);
        if (!won)
        {
            youWonMessage.GetComponent<YouWinMessageChangeSprite>().changeSprite();
        }
    }

    /// <summary>
    /// 犯规后对手自由球：白球不在台面上的先摆回来；AI 对局里玩家犯规就留给 AI 摆（IsAiFreeBall），AI 犯规玩家拿在手上
    /// </summary>
    void handleFreeBall()
    {
        // A pocketed or off-table white is respotted first.
        if (GetComponent<LockZPosition>().isWhitePot || !GameUtils.isBallInTable(gameObject) || !GameUtils.isBallInTable2(gameObject))
        {
            GetNewWhiteBallPosition(true);
        }
        // In AI games with CurTurn 1, the AI places the ball through IsAiFreeBall in
        // ShowAllControllers; otherwise this side holds it.
        if ((GameManager.Instance.AIMode || GameManager.Instance.pveAIMode) && gameControllerScript.CurTurn == 1)
        {
            GameManager.Instance.IsAiFreeBall = true;
        }
        else
        {
            // Power resets to zero before the ball goes in hand.
            steps = 0;
            showHand();
        }
    }

    /// <summary>单机两人对局：同一个人接着打或换人，分好球色后 ownSolids 换成出杆人的一组</summary>
    protected virtual void offlineChangeTurnTargetBall(bool isFirst, bool isSelf)
    {
        if (GameManager.Instance.playersHaveTypes && !GameManager.Instance.AIMode)
        {
            // Player 1 keeps the stored group and player 2 takes the other one.
            GameManager.Instance.ownSolids = isSelf ? GameManager.Instance.offlinePlayer1OwnSolid : !GameManager.Instance.offlinePlayer1OwnSolid;
            if (potedBallsGUI != null)
            {
                potedBallsGUI.showPotedBalls(GameManager.Instance.ownSolids, true, true);
            }
        }
    }

    /// <summary>八球没有让球（斯诺克才有）</summary>
    public virtual void setTurnOfflineLet()
    {
    }

    /// <summary>
    /// 处理犯规（服务器同步来的或本机判的）：提示犯规；白球进袋的摆回台面；对手犯规就是自己的自由球
    /// </summary>
    public virtual void doHandleFault(int faultMessageID, bool isShowTips = true, bool isSelf = false)
    {
        // Power resets whatever the fault is.
        steps = 0;
        if (isShowTips && faultMessageID != 0)
        {
            GameBroadcastController.Instance.ShowMessage(faultMessageID, null, 3f, false, 0.2f);
        }
        // Once the game is over, nothing is respotted or handed over.
        if (GameManager.Instance.iWon || GameManager.Instance.iLost)
        {
            return;
        }
        // Respots for a white-in fault or a white off the table.
        if (faultMessageID == GameBroadcastController.Instance.WhiteBallIn(false) || !GameUtils.isBallInTable(gameObject))
        {
            GetNewWhiteBallPosition(true);
        }
        if (!isSelf)
        {
            showHand();
            resetAllControllers();
        }
    }

    /// <summary>服务器同步来的对手犯规</summary>
    public virtual void doHandleFault(object data)
    {
        doHandleFault(((game_fault_syn_toc)data).Faultid, true, false);
        // The stored fault id is cleared and queued replay frames are dropped after handling.
        GameManager.Instance.faultMessageID = 0;
        multiplayerDataArray.Clear();
    }

    /// <summary>等球停了再处理这一杆自己的犯规</summary>
    protected IEnumerator handleFault()
    {
        // Polls every 0.2 s until all balls stop.
        while (!spawnBallsScript.allBallStop())
        {
            yield return new WaitForSeconds(0.2f);
        }
        doHandleFault(GameManager.Instance.faultMessageID, false, true);
    }

    /// <summary>犯规处理完：杆、线、力度条回来，联网把白球位置告诉对手</summary>
    protected virtual void resetAllControllers()
    {
        ShowAllControllers(false, true);
        mShotPowerScript.playMakeVisible(true);
        // Only PVP games send the new white position.
        if (GameManager.Instance.PVPMode)
        {
            sendWhiteAndCuePos();
        }
    }

    /// <summary>
    /// 开始本机的下一杆：清掉上一杆的判定，白球回到台面上，要叫袋的先叫袋，0.25 秒后显示杆和线
    /// （AI 的一杆交给 AiHandle）。
    /// </summary>
    public virtual void resetOffline()
    {
        // Cancels the AI first so no stale shot fires during setup.
        RemoveAiAdjusement();
        checkWhitBallPos();
        cueSpinObject.GetComponent<SpinController>().resetPositions();
        cueSpinObject.GetComponent<SpinController2>().resetPositions();
        GetComponent<LockZPosition>().potedNum = -1;
        GameManager.Instance.noTypesPotedSolid = false;
        GameManager.Instance.noTypesPotedStriped = false;
        GameManager.Instance.hitErrorBallID = 0;
        GameManager.Instance.firstBallTouched = false;
        GameManager.Instance.firstBallID = 0;
        GameManager.Instance.targetBall = null;
        GameManager.Instance.firstHitAdge = null;
        GameManager.Instance.ballTouchedBand = 0;
        // Per-shot rule flags are reset so that checkShot judges only the coming shot.
        GameManager.Instance.wasFault = false;
        GameManager.Instance.changeOperater = false;
        GameManager.Instance.faultMessageID = 0;
        GameManager.Instance.validPot = false;
        GameManager.Instance.potedCount = 0;
        GameManager.Instance.isStopPlayAudio = false;
        GameManager.Instance.isEnableDragBall = false;
        GameManager.Instance.BallsInPerSteps.Clear();
        TableData.Instance.IsFirstShotPot = false;
        ballsInMovement = false;
        shotMyTurnDone = false;
        // Makes this machine the shooter, which is also how AI games play the computer's seat.
        isServer = true;
        hideCalledPockets();
        HideInfiniteScore();
        HideInfiniteDoubleGoal();
        // Cancels every pending Invoke on this component, including any pending _setSelfTurn or
        // InitCueEnable.
        CancelInvoke();
        steps = 0;
        gameControllerScript.updateBtnResetOne();

        // 叫黑八：自己的一组清完了要先叫袋（AI 在出杆时叫）
        GameManager.Instance.calledPocket = true;
        // By default a shot needs no call and no pocket is set; callPocket(true) clears
        // calledPocket until a button is clicked.
        GameManager.Instance.calledPocketID = 0;
        // On the computer's turn, the AI makes its call while shooting instead.
        bool aiTurn = (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode) && gameControllerScript.CurTurn == 2;
        if (GameManager.Instance.playersHaveTypes && !aiTurn)
        {
            // Example: holding solids with solidPoted at 7 means the group is cleared.
            bool cleared = GameManager.Instance.ownSolids ? GameManager.Instance.solidPoted >= 7 : GameManager.Instance.stripedPoted >= 7;
            // callPocketAll asks for a call on every shot once groups are set; callPocketBlack
            // asks only when shooting the eight.
            if (GameManager.Instance.callPocketAll || (GameManager.Instance.callPocketBlack && cleared))
            {
                callPocket(true);
            }
        }
        CanShowControllers = true;
        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            LockZPosition ball = GameManager.Instance.balls[i].GetComponent<LockZPosition>();
            // A pocketed white keeps its motion data.
            if (i != 0 || !ball.poted)
            {
                ball.resetMoveData();
            }
        }
        // When the game is over, no controllers come back.
        if (GameManager.Instance.iWon || GameManager.Instance.iLost)
        {
            return;
        }
        // Controllers return after 0.25 s; the power bar is shown only for a human shot.
        GameManager.Instance.AddSequence(DOTween.Sequence().AppendInterval(0.25f).AppendCallback(() =>
        {
            ShowAllControllers(GuideManager.Instance.IsBestAngle, GuideManager.Instance.IsAutoAngle);
            if (!aiTurn)
            {
                mShotPowerScript.playMakeVisible(true);
            }
        }));
        if (GuideManager.Instance.IsGuide && GameManager.Instance.isInGameScene && GuideManager.Instance.IfNextTarget)
        {
            // Guide target 14 is held back while IsShowBallUINext is positive: that counter is
            // decremented instead of showing the guide.
            if (GuideManager.Instance.CurrGuideConfig.TargetId != 14 || GuideManager.Instance.IsShowBallUINext <= 0)
            {
                GameManager.Instance.AddSequence(DOTween.Sequence().AppendInterval(0.75f).AppendCallback(() =>
                {
                    GuideManager.Instance.ShowNextTargetGuide(0);
                }));
            }
            else
            {
                GuideManager.Instance.IsShowBallUINext--;
            }
        }
    }

    /// <summary>断线重连、进桌：按服务器的出杆方接着打</summary>
    protected virtual void resetReplay()
    {
        HideHand();
        // On this machine's turn, or offline, a shot starts; otherwise the table waits for the
        // opponent.
        if (TableData.Instance.OperateId == TableData.Instance.getMySeatId() || GameManager.Instance.offlineMode)
        {
            resetOffline();
        }
        else
        {
            StartCoroutine(setOpponentTurn(false));
        }
    }

    /// <summary>换球杆：记下球杆和它的配置（高级瞄准等）</summary>
    public void changeCueImage(int id)
    {
        cueId = id;
        // The config is looked up with the id as a uint.
        curCueConfig = Config.TableManager.Instance.GetTableItem<Config.Cue>((uint)id);
    }

    /// <summary>闯关试用球杆</summary>
    public void SetPveTryUseCue()
    {
        // Only a positive practice cue id switches the cue.
        if (GameManager.Instance.PracticeCueId > 0)
        {
            changeCueImage(GameManager.Instance.PracticeCueId);
        }
    }

    public void ReleasePveTryUseCue()
    {
        changeCueImage(TableData.Instance.getSelfCueId());
    }

    // ------------------------------------------------------------------ AI

    /// <summary>
    /// AI 对局轮到电脑：1 秒后找一颗能进的球瞄准出杆；引导时替玩家瞄好能进的球
    /// </summary>
    protected virtual void AiHandle(bool isGuide = false, bool isRotate = true)
    {
        // The computer's seat in AI games is CurTurn 2.
        if ((GameManager.Instance.AIMode || GameManager.Instance.pveAIMode) && gameControllerScript.CurTurn == 2)
        {
            RemoveAiAdjusement();
            AudioManager.PlayEffect(SoundID.AICueAdjustment);
            // After 1 s, checkCanPot aims and schedules the shot.
            mAiSequence = DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
            {
                checkCanPot(false, isRotate, true);
            });
            GameManager.Instance.AddSequence(mAiSequence);
        }
        else if (isGuide)
        {
            // For a human turn, the guide only aims and draws the line.
            checkCanPot(true, isRotate, false);
        }
    }

    /// <summary>停下 AI 还没出的一杆</summary>
    public void RemoveAiAdjusement()
    {
        if (mAiSequence != null)
        {
            mAiSequence.Kill();
            mAiSequence = null;
        }
        // The adjustment sound is stopped even when no tween was pending.
        AudioManager.StopUIEffect(SoundID.AICueAdjustment);
    }

    /// <summary>
    /// 找能进的一杆并瞄准：能打的球里，球到袋口、白球到击球点都不被挡的，取白球方向和球进袋方向夹角最小的；
    /// 没有就瞄开球点或随便一个点。turnToAi 时按距离定力度，1 秒后出杆（要叫袋的先叫）。
    /// </summary>
    protected virtual void checkCanPot(bool isGuide = false, bool isRotate = true, bool turnToAi = false)
    {
        STHitInfo best;
        bool found = findBestPot(transform.position, out best);
        // Zero marks that no pot was found; aiRotate then falls back.
        m_canHitPos = found ? best.desPos : Vector3.zero;
        mAiPotNum = found ? best.hitPotNum : 0;
        if (isRotate)
        {
            aiRotate();
        }
        if (isGuide)
        {
            doCheckCanPot();
        }
        if (!turnToAi)
        {
            return;
        }
        // With groups set and no pocket called yet, the AI calls before it shoots.
        if (GameManager.Instance.playersHaveTypes && !GameManager.Instance.calledPocket)
        {
            callPocket(false);
        }
        // Path length is white to hit point plus hit point to pocket; with no pot found, it is the
        // table's y span.
        float distance = found ? Vector3.Distance(transform.position, best.desPos) + Vector3.Distance(best.desPos, potPosition(best.hitPotNum)) : GameUtils.tableRightY - GameUtils.tableLeftY;
        // Step = distance / span × 20 × 1.2 + 2, clamped to 1..20. Example: half the span gives
        // 0.5 × 24 + 2 = 14; the full span gives 26, clamped to 20.
        steps = Mathf.Clamp(distance / (GameUtils.tableRightY - GameUtils.tableLeftY) * getMaxSteps() * 1.2f + 2f, 1f, getMaxSteps());
        mAiSequence = DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
        {
            AudioManager.StopUIEffect(SoundID.AICueAdjustment);
            // Update sees shouldShot and calls shot().
            shouldShot = true;
        });
        GameManager.Instance.AddSequence(mAiSequence);
    }

    /// <summary>能打的球、每个袋口（袋口中心或两边）试一遍，返回夹角最小的一杆</summary>
    bool findBestPot(Vector3 whitePos, out STHitInfo best)
    {
        best = new STHitInfo();
        // 180 means nothing has been found yet.
        float minAngle = 180f;
        for (int i = 1; i < GameManager.Instance.balls.Length; i++)
        {
            GameObject go = GameManager.Instance.balls[i];
            // Only active, on-table, legal balls are tried.
            if (!go.activeSelf || !GameUtils.isBallInTable(go) || !canHitBall(GameUtils.BallTagNum(go)))
            {
                continue;
            }
            for (int j = 0; j < potsList.Length; j++)
            {
                // The pocket number comes from the tag suffix, so "Pot3" gives 3; a tag with no
                // number after "Pot" makes int.Parse throw.
                int potNum = int.Parse(potsList[j].tag.Replace("Pot", ""));
                // One aim point (the pocket centre) or two (the pocket's sides).
                int count = mIsAiHitBest ? 1 : 2;
                for (int k = 0; k < count; k++)
                {
                    Vector3 potPos = mIsAiHitBest ? potsList[j].transform.position : GameUtils.getPotAge(potNum, k);
                    // Flattened to the ball's z.
                    potPos.z = go.transform.position.z;
                    Vector3 ballToPot = (potPos - go.transform.position).normalized;
                    // 击球点：白球撞上时的球心，在目标球背着袋口的一侧两个半径处
                    Vector3 endV3 = go.transform.position - ballToPot * (2 - Physics.defaultContactOffset) * radius;
                    RaycastHit hit;
                    // endV3 is the white's centre at contact: just under two radii behind the
                    // ball, on the side away from the pocket.
                    float dis = Vector3.Distance(potPos, endV3);
                    // Ball-to-pocket path: a sweep from endV3 that hits anything other than this
                    // ball blocks this pocket.
                    if (Physics.SphereCast(new Ray(endV3, ballToPot), radius, out hit, dis + Physics.defaultContactOffset, layerMask.value) && hit.transform != go.transform)
                    {
                        continue;
                    }
                    Vector3 point2Cue = (endV3 - whitePos).normalized;
                    float dis2Cue = Vector3.Distance(endV3, whitePos);
                    // White-to-contact path: any hit before endV3 blocks it.
                    if (Physics.SphereCast(new Ray(whitePos, point2Cue), radius, out hit, dis2Cue - Physics.defaultContactOffset, layerMask.value))
                    {
                        continue;
                    }
                    // Angle between the ball's path and the white's path. 90 degrees or more is
                    // not playable, and the smallest angle wins, so 20 beats 45.
                    float ang = Vector3.Angle(ballToPot, point2Cue);
                    if (ang < 90f && ang < minAngle)
                    {
                        minAngle = ang;
                        best.hitPotNum = potNum;
                        best.ang = ang;
                        best.desPos = endV3;
                    }
                }
            }
        }
        return minAngle < 180f;
    }

    Vector3 potPosition(int potNum)
    {
        for (int j = 0; j < potsList.Length; j++)
        {
            if (potsList[j].tag.Equals("Pot" + potNum))
            {
                return potsList[j].transform.position;
            }
        }
        // With no tag match, the white ball's own position is returned.
        return transform.position;
    }

    /// <summary>开球瞄三角形最前面的球</summary>
    protected virtual Vector3 aiFirstRotate()
    {
        return GameUtils.EightSpawnPos;
    }

    /// <summary>杆转向找到的击球点；没有时开球瞄三角形，否则瞄一颗能打的球</summary>
    protected virtual void aiRotate()
    {
        // A found hit point wins. Before the break the rack is aimed at; otherwise the first legal
        // ball in index order.
        if (m_canHitPos != Vector3.zero)
        {
            rotateToPoint(m_canHitPos);
            return;
        }
        if (!GameManager.Instance.ballsStriked)
        {
            rotateToPoint(aiFirstRotate());
            return;
        }
        for (int i = 1; i < GameManager.Instance.balls.Length; i++)
        {
            GameObject go = GameManager.Instance.balls[i];
            if (go.activeSelf && GameUtils.isBallInTable(go) && canHitBall(GameUtils.BallTagNum(go)))
            {
                rotateToPoint(go.transform.position);
                return;
            }
        }
        // With no legal ball left, a fixed aim point from GameUtils is used.
        rotateToPoint(GameUtils.getAiAimPos());
    }

    /// <summary>引导：瞄准线碰到能打的球就画出它的走向</summary>
    protected virtual void doCheckCanPot()
    {
        Vector3 dir = transform.position - posDetector.transform.position;
        dir.z = 0;
        dir = dir.normalized;
        ray.origin = transform.position;
        ray.direction = dir;
        if (Physics.SphereCast(ray, radius, out hitInfo, MaxLineDistance, layerMask.value) && hitInfo.transform.tag.Contains("Ball") && !hitInfo.transform.tag.Equals("WhiteBall"))
        {
            int num = GameUtils.BallTagNum(hitInfo.transform);
            if (canHitBall(num))
            {
                drawLineEx(transform.position, hitInfo.transform.gameObject, num, dir);
            }
        }
    }

    /// <summary>
    /// AI 的自由球：开球点后面和台面上几个点里找一个不压球、能打进一颗球的位置，2 秒后把白球移过去
    /// </summary>
    protected virtual void autoMoveWhiteBall()
    {
        // Spots are tried in order, and the first free one from which findBestPot finds a pot is
        // used.
        Vector3[] candidates =
        {
            GameUtils.WhiteBallInitPosEight,
            new Vector3(GameUtils.tabledMidX, 0, GameUtils.ballPosZ),
            new Vector3(GameUtils.tabledMidX - 1.5f, GameUtils.tableDividinglineY, GameUtils.ballPosZ),
            new Vector3(GameUtils.tabledMidX + 1.5f, GameUtils.tableDividinglineY, GameUtils.ballPosZ),
            new Vector3(GameUtils.tabledMidX, 2.5f, GameUtils.ballPosZ),
        };
        Vector3 target = transform.position;
        STHitInfo hit;
        foreach (Vector3 pos in candidates)
        {
            if (spawnBallsScript.IfCanMove(0, pos) && findBestPot(pos, out hit))
            {
                target = pos;
                break;
            }
        }
        // When no spot qualifies, or the ball already stands on the chosen one, nothing moves.
        if (target == transform.position)
        {
            return;
        }
        Sequence s = DOTween.Sequence();
        s.AppendInterval(2f);
        // After 2 s the white slides there in 0.2 s; then the cue follows and the position is
        // sent.
        s.Append(DOTween.To(() => transform.position, p => transform.position = p, target, 0.2f));
        s.AppendCallback(() =>
        {
            SetCuePos(transform.position);
            sendWhiteAndCuePos();
        });
        GameManager.Instance.AddSequence(s);
    }

    /// <summary>白球能直接打到 target（中途没有别的球挡着）</summary>
    protected bool ifCanHit(Vector3 from, Vector3 to, out RaycastHit hit, Transform target)
    {
        Vector3 dir = to - from;
        dir.z = 0;
        // True only if the first thing the sweep hits is the target.
        return Physics.SphereCast(new Ray(from, dir.normalized), radius, out hit, MaxLineDistance, layerMask.value) && hit.transform == target;
    }

    /// <summary>瞄 target 边上的四个点（上下左右各偏一个半径）试能不能直接打到</summary>
    protected bool fourAngleCanHit(Vector3 from, Vector3 to, float r, out RaycastHit hit, Transform target)
    {
        Vector3[] offsets = { new Vector3(r, 0, 0), new Vector3(-r, 0, 0), new Vector3(0, r, 0), new Vector3(0, -r, 0) };
        foreach (Vector3 offset in offsets)
        {
            if (ifCanHit(from, to + offset, out hit, target))
            {
                return true;
            }
        }
        // When no offset works, hit is returned empty.
        hit = new RaycastHit();
        return false;
    }

    /// <summary>瞄和 target 相切的两个方向（擦边）试能不能打到；ifAll 时只试正中</summary>
    protected bool tangencyCanHit(Vector3 from, Vector3 to, float r, out RaycastHit hit, Transform target, bool ifAll)
    {
        if (ifAll)
        {
            return ifCanHit(from, to, out hit, target);
        }
        float distance = Vector3.Distance(from, to);
        // The angle at which the white just grazes the target is asin(2r × 0.99 / d). Example: d =
        // 4r gives about 29.7 degrees; d ≤ 2r gives 0.
        float angle = distance > 2 * r ? (float)Math.Asin(2 * r * 0.99f / distance) * Mathf.Rad2Deg : 0;
        // Tries both tangent sides; the centre line is tried only when ifAll is set.
        if (ifCanHit(from, rotateRound(to, from, angle), out hit, target))
        {
            return true;
        }
        return ifCanHit(from, rotateRound(to, from, -angle), out hit, target);
    }

    /// <summary>position 绕 center 转 angle 度（绕 +z）</summary>
    protected Vector3 rotateRound(Vector3 position, Vector3 center, float angle)
    {
        return Quaternion.Euler(0, 0, angle) * (position - center) + center;
    }

    /// <summary>有一颗能打的球白球能直接打到</summary>
    public virtual bool CheckCanHit(bool ifAll = false)
    {
        // True as soon as one legal ball can be reached.
        for (int i = 1; i < GameManager.Instance.balls.Length; i++)
        {
            GameObject ball = GameManager.Instance.balls[i];
            RaycastHit hit;
            if (ball.activeSelf && GameUtils.isBallInTable(ball) && canHitBall(GameUtils.BallTagNum(ball)) && tangencyCanHit(transform.position, ball.transform.position, radius, out hit, ball.transform, ifAll))
            {
                return true;
            }
        }
        return false;
    }

    // ------------------------------------------------------------------ 观战、回放用

    /// <summary>杆放到服务器给的白球位置上（没有就放在白球上）</summary>
    protected void resetCuePosition(object content)
    {
        // Any other content type keeps the current position.
        game_white_pos_syn_toc pos = content as game_white_pos_syn_toc;
        if (pos != null && pos.Status != null)
        {
            transform.position = GameUtils.getVector3(pos.Status);
        }
        SetCuePos(transform.position);
    }

    /// <summary>新的一杆：等一帧白球摆好，杆转到服务器给的朝向（w, x, y, z），放到白球上</summary>
    protected IEnumerator resetCueRotation(object content)
    {
        // Waits one frame so the white ball is placed first.
        yield return null;
        Vec4 rotation = content as Vec4;
        if (rotation != null)
        {
            // The Vec4 fields map to the Quaternion's X, Y, Z and W.
            cue.transform.rotation = new Quaternion(rotation.X, rotation.Y, rotation.Z, rotation.W);
        }
        SetCuePos(transform.position);
        DrawTargetLines();
    }
}
