/*
 * Holds the global state of one match. SetMode maps a hall mode name to a table type and a match
 * kind, and the kind alone answers mode properties such as PVPMode and offlineMode. The remaining
 * public fields hold the balls on the table and the per-shot and per-game judging data, which
 * table controllers read and write directly. resetAllData clears shot and game data but keeps the
 * mode, the owner and replay flags, the balls and the UI state, so a replay or a level restart
 * continues in the same mode. Delayed tweens are collected in SequencesList so that KillSequence
 * can stop them together.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GameMain;
using UnityEngine;

/// <summary>
/// 对局的全局状态：当前模式（大厅选的模式名定下桌 GameMode 和对局种类，种类给出 AIMode、PVPMode……），
/// 台上的球和这一杆、这一局的判定数据。Table 的控制器到处读写它；resetAllData 在开新局、重播和离开对局时清掉一局的数据。
/// </summary>
public class GameManager
{
    /// <summary>
    /// Every access goes through Singleton&lt;GameManager&gt;.Instance instead of keeping its own
    /// object.
    /// </summary>
    public static GameManager Instance
    {
        get { return Singleton<GameManager>.Instance; }
    }

    /// <summary>首先碰到什么。各控制器的名字不同：没碰到都是 0（LockZPositionWatch 直接比 0），先碰台边都是同一个值。</summary>
    public enum E_TOUCH_TYPE
    {
        /// <summary>
        /// Several names share each value so that controllers using different spellings compare
        /// equal: every "nothing touched" spelling is 0 and every "cushion first" spelling is 1.
        /// Because values repeat, converting 1 to a string yields one of the aliases, not a
        /// particular one.
        /// </summary>
        E_TOUCH_TYPE_NULL = 0,
        DEFAULT = 0,
        NONE = 0,
        None = 0,
        none = 0,
        ADGE = 1,
        BANK_SHOT = 1,
        Band = 1,
        Bumper = 1,
        FirstTouchEdgeNode = 1,
    }

    /// <summary>大厅选的对局种类（GameMode 只说是哪张桌，几种对局共用一张桌）</summary>
    public enum MatchKind
    {
        /// <summary>
        /// None is the kind before any successful SetMode, and every mode property below answers
        /// false for it, including offlineMode.
        /// </summary>
        None,
        Pvp,
        Ai,
        Friend,
        Practice,
        Preview,
        Pve,
        PveAi,
        PveBonus,
        Teach,
        Infinite,
        Lucky,
        Watch,
        Video,
    }

    /// <summary>试杆时可选的一根球杆（商店交来，本项目没有商店，列表为空）</summary>
    public class PracticeCue
    {
        public int Id;
        public int Quality;
    }

    /// <summary>闯关 / 教学 / 无尽模式这一局进袋的球（EVENT_GAME_BALL_IN 记下）</summary>
    public class BallInRecord
    {
        public List<ballin> Balls = new List<ballin>();
    }

    /// <summary>闯关 / 教学模式里被别的球碰到的目标球号</summary>
    public class BallMoveRecord
    {
        public List<int> Balls = new List<int>();
    }

    /// <summary>大厅的模式名 → 桌和对局种类。没有 GameModeType 名字的两种：试杆 Preview、对 AI 的闯关 PveAI。</summary>
    static readonly Dictionary<string, (GameModeType, MatchKind)> mModes = new Dictionary<string, (GameModeType, MatchKind)>
    {
        { "EMGT_ONLINE", (GameModeType.EMGT_ONLINE, MatchKind.Pvp) },
        { "EMGT_ONLINE_SNK", (GameModeType.EMGT_ONLINE_SNK, MatchKind.Pvp) },
        { "EMGT_ONLINE_NINE", (GameModeType.EMGT_ONLINE_NINE, MatchKind.Pvp) },
        { "EMGT_WATCH", (GameModeType.EMGT_WATCH, MatchKind.Watch) },
        { "EMGT_WATCH_SNK", (GameModeType.EMGT_WATCH_SNK, MatchKind.Watch) },
        { "EMGT_WATCH_NINE", (GameModeType.EMGT_WATCH_NINE, MatchKind.Watch) },
        { "EMGT_VIDEO", (GameModeType.EMGT_VIDEO, MatchKind.Video) },
        { "EMGT_VIDEO_SNK", (GameModeType.EMGT_VIDEO_SNK, MatchKind.Video) },
        { "EMGT_VIDEO_NINE", (GameModeType.EMGT_VIDEO_NINE, MatchKind.Video) },
        { "OnlineMode", (GameModeType.EMGT_ONLINE, MatchKind.Pvp) },
        { "OnlineSnookerMode", (GameModeType.EMGT_ONLINE_SNK, MatchKind.Pvp) },
        { "OnlineNineMode", (GameModeType.EMGT_ONLINE_NINE, MatchKind.Pvp) },
        { "TrainWatchingMode", (GameModeType.EMGT_WATCH, MatchKind.Watch) },
        { "TrainWatchingSnookerMode", (GameModeType.EMGT_WATCH_SNK, MatchKind.Watch) },
        { "TrainWatchingNineMode", (GameModeType.EMGT_WATCH_NINE, MatchKind.Watch) },
        { "VideoMode", (GameModeType.EMGT_VIDEO, MatchKind.Video) },
        { "VideoSnookerMode", (GameModeType.EMGT_VIDEO_SNK, MatchKind.Video) },
        { "VideoNineMode", (GameModeType.EMGT_VIDEO_NINE, MatchKind.Video) },
        { "ONLINE_8BALL", (GameModeType.EMGT_ONLINE, MatchKind.Pvp) },
        { "ONLINE_SNOOKER", (GameModeType.EMGT_ONLINE_SNK, MatchKind.Pvp) },
        { "MODE_8BALL_PVP", (GameModeType.EMGT_ONLINE, MatchKind.Pvp) },
        { "MODE_8BALL_AI", (GameModeType.EMGT_ONLINE, MatchKind.Ai) },
        { "MODE_8BALL_FRIEND", (GameModeType.EMGT_ONLINE, MatchKind.Friend) },
        { "MOEE_WATER_PVP", (GameModeType.EMGT_ONLINE, MatchKind.Pvp) },
        { "MODE_WATER_AI", (GameModeType.EMGT_ONLINE, MatchKind.Ai) },
        { "MODE_WATER_FRIEND", (GameModeType.EMGT_ONLINE, MatchKind.Friend) },
        { "MODE_9BALL_PVP", (GameModeType.EMGT_ONLINE_NINE, MatchKind.Pvp) },
        { "MODE_9BALL_AI", (GameModeType.EMGT_ONLINE_NINE, MatchKind.Ai) },
        { "TRAINING", (GameModeType.EMGT_ONLINE, MatchKind.Practice) },
        // 斯诺克的练习场（大厅的名字不在本项目里，取 TRAINING 加桌名）
        { "TRAINING_SNK", (GameModeType.EMGT_ONLINE_SNK, MatchKind.Practice) },
        { "Preview", (GameModeType.EMGT_ONLINE, MatchKind.Preview) },
        { "PveGame", (GameModeType.EMGT_ONLINE, MatchKind.Pve) },
        { "PveAI", (GameModeType.EMGT_ONLINE, MatchKind.PveAi) },
        { "PveBonusGame", (GameModeType.EMGT_ONLINE, MatchKind.PveBonus) },
        { "Teach", (GameModeType.EMGT_ONLINE, MatchKind.Teach) },
        { "TeachBonusGame", (GameModeType.EMGT_ONLINE, MatchKind.Teach) },
        { "InfiniteGame", (GameModeType.EMGT_ONLINE, MatchKind.Infinite) },
        { "Infinite", (GameModeType.EMGT_ONLINE, MatchKind.Infinite) },
        { "LuckyGame", (GameModeType.EMGT_ONLINE, MatchKind.Lucky) },
    };

    /// <summary>
    /// Written only by SetMode, and every match-kind property reads it, so they stay consistent
    /// with each other; for example, Friend makes PVPMode and FriendMode true together.
    /// </summary>
    MatchKind mKind;
    /// <summary>
    /// Backing field of changeOperater. Writes through the property also latch HasChangeOppenerate,
    /// while resetAllData clears this field directly.
    /// </summary>
    bool mChangeOperater;

    // ---------------------------------------------------------------- 模式

    /// <summary>对局的桌，由 SetMode 定</summary>
    public GameModeType GameMode { get; private set; }

    /// <summary>
    /// 按大厅的模式名定下桌和对局种类，并按种类设好闯关、教学、回放、房主这些 Table 也会改的标志。
    /// 名字不认识时什么都不改，返回 false。
    /// </summary>
    public bool SetMode(string modeName)
    {
        (GameModeType, MatchKind) mode;
        // An unknown name returns before any field changes, so a failed call leaves the previous
        // mode entirely in place. The dictionary uses the default string comparer, so names must
        // match case exactly: "teach" is not "Teach".
        if (!mModes.TryGetValue(modeName, out mode))
        {
            return false;
        }
        // Example: "MODE_9BALL_AI" gives the nine-ball table EMGT_ONLINE_NINE with kind Ai, so
        // AIMode and offlineMode become true and pveMode, TeachMode and isReplay become false.
        GameMode = mode.Item1;
        mKind = mode.Item2;
        // These flags are copied into plain fields rather than derived each time, so after outside
        // writes they can differ from mKind until SetMode runs again.
        pveMode = mKind == MatchKind.Pve;
        pveBonusMode = mKind == MatchKind.PveBonus;
        TeachMode = mKind == MatchKind.Teach;
        isReplay = mKind == MatchKind.Video;
        // 单机对局的房间是自己的（由自己摆球开球）；联网对局的房主由服务器定
        roomOwner = offlineMode;
        return true;
    }

    /// <summary>真人对战，好友房也算（rulesShow 等处 PVPMode 里再分 FriendMode）</summary>
    public bool PVPMode
    {
        get { return mKind == MatchKind.Pvp || mKind == MatchKind.Friend; }
    }

    public bool FriendMode
    {
        get { return mKind == MatchKind.Friend; }
    }

    public bool AIMode
    {
        // Only the Ai kind answers true here; the PvE level against AI (PveAi) answers false here
        // and true in pveAIMode.
        get { return mKind == MatchKind.Ai; }
    }

    /// <summary>对 AI 的闯关关卡</summary>
    public bool pveAIMode
    {
        get { return mKind == MatchKind.PveAi; }
    }

    /// <summary>练习场，试杆也算（isShowBroadcastByType 里"练习"要排除试杆）</summary>
    public bool PracticeMode
    {
        get { return mKind == MatchKind.Practice || mKind == MatchKind.Preview; }
    }

    /// <summary>商店的试杆</summary>
    public bool PreviewMode
    {
        get { return mKind == MatchKind.Preview; }
    }

    public bool InfiniteMode
    {
        get { return mKind == MatchKind.Infinite; }
    }

    public bool LuckyMode
    {
        get { return mKind == MatchKind.Lucky; }
    }

    /// <summary>没有服务器上的对手：AI、练习、试杆、闯关、教学、无尽、幸运。计时、犯规、换人都在本机判</summary>
    public bool offlineMode
    {
        get
        {
            // Pvp, Friend, Watch, Video and None fall to default and count as online. For example,
            // "TeachBonusGame" maps to Teach, which is offline.
            switch (mKind)
            {
                case MatchKind.Ai:
                case MatchKind.PveAi:
                case MatchKind.Practice:
                case MatchKind.Preview:
                case MatchKind.Pve:
                case MatchKind.PveBonus:
                case MatchKind.Teach:
                case MatchKind.Infinite:
                case MatchKind.Lucky:
                    return true;
                default:
                    return false;
            }
        }
    }

    // 闯关关卡重开时 Table 按关卡配置改写这几个
    public bool pveMode;
    public bool pveBonusMode;
    public bool TeachMode;

    /// <summary>在放录像</summary>
    public bool isReplay;
    /// <summary>自己是房主：摆球、开球、先计时</summary>
    public bool roomOwner;

    /// <summary>
    /// 播报配置的 ModeType（逗号分隔的 GameModeType 编号，"0" 为全部）是否含当前的桌
    /// </summary>
    public bool isShowBroadcastByMode(string modeType)
    {
        // Example: "2,3" on the nine-ball table (3) returns true and on the eight-ball table (1)
        // returns false, while a "0" entry matches every table. Entries are compared as exact
        // strings, so in "2, 3" the entry " 3" does not match 3.
        string[] modes = modeType.Split(',');
        return Array.IndexOf(modes, "0") >= 0 || Array.IndexOf(modes, ((int)GameMode).ToString()) >= 0;
    }

    // ---------------------------------------------------------------- 台上的球

    /// <summary>台上的球，0 号是白球（SpawnBallsScript 摆好后交来）</summary>
    public GameObject[] balls = new GameObject[0];

    /// <summary>白球：balls 的第 0 个</summary>
    public GameObject whiteBall
    {
        // Guards against a null or empty array, so before balls are spawned whiteBall is null
        // instead of throwing.
        get { return balls != null && balls.Length > 0 ? balls[0] : null; }
    }

    /// <summary>白球上的 CueController（它在 Table 里，这里只存组件；CueController 自己设）</summary>
    public MonoBehaviour cueController;
    /// <summary>手持白球的标记（CueController 设）</summary>
    public GameObject ballHand;

    /// <summary>摆球位置；null 为新摆一盘，摆完清回 null</summary>
    public Vector3[] initPositions;
    /// <summary>斯诺克的红球数（147 = 15 × 8 + 27）</summary>
    public int RedBallNum
    {
        get { return 15; }
    }

    /// <summary>球的最大角速度：高于引擎默认的 7，否则旋转被截断</summary>
    public float ballMaxAngularVelocity
    {
        get { return 100f; }
    }

    /// <summary>回退道具的存档（GameUtils.SetBallPos），null 为没有存档</summary>
    public List<ballState> ballsState;
    /// <summary>闯关同步给服务器的球位</summary>
    public List<ball_status> BallStatuses = new List<ball_status>();
    /// <summary>镜头跟随的球，curLookIndex 是镜头的档位</summary>
    public List<GameObject> cameraLookList = new List<GameObject>();
    public int curLookIndex;
    public bool needShakingCamera;

    // ---------------------------------------------------------------- 这一杆

    public bool wasFault;
    public int faultMessageID;
    public bool validPot;
    public int validPotsCount;
    public int potedCount;
    public bool firstBallTouched;
    public int firstBallID;
    public GameObject targetBall;
    public GameObject firstHitAdge;
    public int hitErrorBallID;
    public int ballTouchedBand;
    public bool ballsStriked;
    public bool isStopPlayAudio;
    public bool noTypesPotedSolid;
    public bool noTypesPotedStriped;
    public bool isBall8In;
    public bool isWhiteOrBlackInPot;
    public bool pveIsOtherPot;
    /// <summary>最后进球的袋（"Pot1".."Pot6"）</summary>
    public string pot;
    /// <summary>袋号 → 进袋的球；0 为白球</summary>
    public Dictionary<int, int> potedBallList = new Dictionary<int, int>();
    /// <summary>这一杆的击球效果 id</summary>
    public List<int> ballHitType = new List<int>();
    /// <summary>出杆前碰过台边的球名</summary>
    public List<string> ballTouchBeforeStrike = new List<string>();
    public List<int> BallsInPerSteps = new List<int>();
    public List<int> BallsInPerTurn = new List<int>();
    /// <summary>分球前进袋的球</summary>
    public List<int> BallsInBeforeHaveTypes = new List<int>();

    /// <summary>这一杆的力度档和最大档（出杆时 CueController 设）</summary>
    public float steps;
    public float maxSteps;

    /// <summary>满力出杆</summary>
    public bool isFullSteps
    {
        // Example: steps 8 with maxSteps 8 counts as full. While maxSteps is 0 it is never full,
        // even though steps is at least 0.
        get { return maxSteps > 0 && steps >= maxSteps; }
    }

    /// <summary>这一杆后换人。一局里换过人就记下 HasChangeOppenerate（一杆清要求没换过）</summary>
    public bool changeOperater
    {
        get { return mChangeOperater; }
        set
        {
            // Setting false does not clear HasChangeOppenerate; only resetAllData does, so the
            // latch records any change of player during the game.
            mChangeOperater = value;
            if (value)
            {
                HasChangeOppenerate = true;
            }
        }
    }

    /// <summary>这一局换过人，resetAllData 清</summary>
    public bool HasChangeOppenerate { get; private set; }

    // ---------------------------------------------------------------- 这一局

    public bool iWon;
    public bool iLost;
    public bool playersHaveTypes;
    public bool ownSolids;
    public int solidPoted;
    public int stripedPoted;
    public int myLink;
    public int myNotPotCount;
    /// <summary>单机对局轮到谁：1 自己，2 对手</summary>
    public int offlinePlayerTurn = 1;
    /// <summary>单机对局里 1 号玩家是全色球（分球时 CueController 设）</summary>
    public bool offlinePlayer1OwnSolid;
    public bool IsFirstShot = true;
    public bool IsAiFreeBall;
    public bool AIIsInMoveBall;
    public bool hasCueInHand;
    public bool limiteBallFree;
    public bool isEnableDragBall;
    public bool isEnableDragWhiteBall;
    public bool IsClearObstacles;
    public bool IsSuperTarget;
    public bool IsUseWithdraw;

    // 叫袋：八球只叫黑八（台上的叫袋按钮按此接线），不叫全部；本项目没有改这条规则的地方
    public bool callPocketAll;
    public bool callPocketBlack = true;
    /// <summary>叫了袋，袋号（叫袋按钮设）</summary>
    public bool calledPocket;
    public int calledPocketID;
    public int NotCallPotClickShotNum;

    // ---------------------------------------------------------------- 计时

    /// <summary>每杆的时间（秒）；倒计时显示最多 30</summary>
    public float playerTime = 30f;
    /// <summary>单机对局里双方球杆加的时间</summary>
    public float cueTime;
    public float opponentCueTime;
    public bool stopTimer;
    public int currentTimer;
    public bool Player1Clocking;
    public bool Player2Clocking;

    // ---------------------------------------------------------------- 闯关、教学、无尽

    public List<int> PveGoalBallsID = new List<int>();
    public List<int> PveNotGoalBallsID = new List<int>();
    public List<int> RecordGoalID = new List<int>();
    public List<int> pveGoalType1 = new List<int>();
    public int pveGoalType;
    public List<GameObject> PveImgGoList = new List<GameObject>();
    public bool judgeStarType2;
    public bool judgeStarType3;
    public bool starTypeOk2;
    public bool starTypeOk3;
    public int pveStarType2;
    public int pveStarType3;
    public string pveCalledBallID2;
    public string pveCalledBallID3;
    public string pveCalledPacketID2;
    public string pveCalledPacketID3;
    public int pveGoalBallNum2;
    public int pveGoalBallNum3;
    public int pveBonusLinkIn;
    public int pveBonusCue;
    public int pveBonusScore;
    /// <summary>彩金关里每次球碰球追加的冲量（关卡开始时由大厅设，本项目没有，为 0 时不追加）</summary>
    public float pveBonusInitForce;
    /// <summary>
    /// These record objects are created once, and resetAllData only empties their lists, so
    /// references to them held elsewhere stay valid across games.
    /// </summary>
    public BallInRecord pveBallIn = new BallInRecord();
    public BallInRecord teachBallIn = new BallInRecord();
    public BallInRecord infiniteBallIn = new BallInRecord();
    public BallMoveRecord pveBallMove = new BallMoveRecord();
    public BallMoveRecord teachBallMove = new BallMoveRecord();
    /// <summary>无尽模式的得分（服务器下发）</summary>
    public int InfiniteScore;
    public bool ShowInfiniteHeartEffect;
    public bool IsCanClickRestartPve;
    public bool IsClickRestartInScene;
    public bool IsInPveTips;

    // ---------------------------------------------------------------- 试杆

    public List<PracticeCue> PracticeCueList = new List<PracticeCue>();
    public int PracticeCueId;

    // ---------------------------------------------------------------- 场景、界面、房间
    // 只读的几项（聊天开关、筹码、金币……）由大厅、聊天面板和服务器消息设，本项目里保持初值

    public bool isInGameScene;
    public bool isInTrimFix;
    public bool IsClickBetPanel;
    public bool IsClickChatInScene;
    public bool IsDiableOtherChat;
    public bool IsCanShowMsg;
    public bool IsInPlayDefultMsg;
    public bool IsInPlayDefultTips;
    public bool IsPlayAIMsg2;
    public bool showTargetLines;
    public bool recheckPlayerInRoom;
    public int YourselfSteps;
    public int Chip;
    public int coinsCount;
    public int payoutCoins;
    public int tableNumber;
    public bool inviteFriendActivated;
    public GameObject dialog;

    // ---------------------------------------------------------------- 动画

    /// <summary>对局里的延时动画，离开对局时 KillSequence 一起停掉</summary>
    public List<Sequence> SequencesList = new List<Sequence>();

    public void AddSequence(Sequence sequence)
    {
        // Sequences stay in the list until KillSequence; nothing in this class removes a sequence
        // when it finishes.
        SequencesList.Add(sequence);
    }

    public void KillSequence()
    {
        // Iterates over a copy, so a kill callback that touches SequencesList cannot break the
        // enumeration; the list is emptied afterwards in one step.
        foreach (Sequence sequence in SequencesList.ToArray())
        {
            sequence.Kill();
        }
        SequencesList.Clear();
    }

    /// <summary>开关 UI 根下的 UI 相机（对局开场一秒后打开，离开对局时关上）</summary>
    public void setUICamera(bool on)
    {
        // Returns quietly when the entry component or the UI root does not exist yet, for example
        // before InitRootCanvas has run.
        if (GameMainInit.Instance == null || GameMainInit.Instance.RootCanvas == null)
        {
            return;
        }
        // Passing true also finds a camera on an inactive child. Only the first camera found is
        // toggled, and only its enabled flag changes, not its GameObject's active state.
        Camera camera = GameMainInit.Instance.RootCanvas.GetComponentInChildren<Camera>(true);
        if (camera != null)
        {
            camera.enabled = on;
        }
    }

    /// <summary>
    /// 清掉一局的数据：这一杆、这一局的判定，闯关的目标和星级，回退存档。
    /// 模式（桌、对局种类和它的标志）、房主、回放标志、台上的球和界面状态不动：重播和闯关重开还在同一模式里继续。
    /// </summary>
    public void resetAllData()
    {
        // Shot-level judging is cleared first. maxSteps, playerTime, cueTime, opponentCueTime,
        // currentTimer, pveBonusCue, pveBonusScore, pveBonusInitForce, InfiniteScore and the
        // practice cue list are not touched here.
        wasFault = false;
        faultMessageID = 0;
        validPot = false;
        validPotsCount = 0;
        potedCount = 0;
        firstBallTouched = false;
        firstBallID = 0;
        targetBall = null;
        firstHitAdge = null;
        hitErrorBallID = 0;
        ballTouchedBand = 0;
        ballsStriked = false;
        isStopPlayAudio = false;
        noTypesPotedSolid = false;
        noTypesPotedStriped = false;
        isBall8In = false;
        isWhiteOrBlackInPot = false;
        pveIsOtherPot = false;
        pot = null;
        potedBallList.Clear();
        ballHitType.Clear();
        ballTouchBeforeStrike.Clear();
        BallsInPerSteps.Clear();
        BallsInPerTurn.Clear();
        BallsInBeforeHaveTypes.Clear();
        steps = 0;
        // Clears the backing field directly, because assigning through changeOperater can only set
        // the latch, never clear it; the latch itself is cleared on the next line.
        mChangeOperater = false;
        HasChangeOppenerate = false;

        iWon = false;
        iLost = false;
        playersHaveTypes = false;
        ownSolids = false;
        solidPoted = 0;
        stripedPoted = 0;
        myLink = 0;
        myNotPotCount = 0;
        // The turn goes back to player 1 and IsFirstShot back to true, so the next game opens as a
        // fresh break.
        offlinePlayerTurn = 1;
        offlinePlayer1OwnSolid = false;
        IsFirstShot = true;
        IsAiFreeBall = false;
        AIIsInMoveBall = false;
        hasCueInHand = false;
        limiteBallFree = false;
        isEnableDragBall = false;
        isEnableDragWhiteBall = false;
        IsClearObstacles = false;
        IsSuperTarget = false;
        IsUseWithdraw = false;
        calledPocket = false;
        calledPocketID = 0;
        NotCallPotClickShotNum = 0;
        stopTimer = false;
        Player1Clocking = false;
        Player2Clocking = false;

        // Clearing both means a restarted game cannot reuse the previous layout or the undo
        // snapshot.
        initPositions = null;
        ballsState = null;
        BallStatuses.Clear();
        cameraLookList.Clear();
        curLookIndex = 0;
        needShakingCamera = false;

        PveGoalBallsID.Clear();
        PveNotGoalBallsID.Clear();
        RecordGoalID.Clear();
        pveGoalType1.Clear();
        pveGoalType = 0;
        judgeStarType2 = false;
        judgeStarType3 = false;
        starTypeOk2 = false;
        starTypeOk3 = false;
        pveStarType2 = 0;
        pveStarType3 = 0;
        pveCalledBallID2 = null;
        pveCalledBallID3 = null;
        pveCalledPacketID2 = null;
        pveCalledPacketID3 = null;
        pveGoalBallNum2 = 0;
        pveGoalBallNum3 = 0;
        pveBonusLinkIn = 0;
        // The records are emptied in place rather than replaced with new objects.
        pveBallIn.Balls.Clear();
        teachBallIn.Balls.Clear();
        infiniteBallIn.Balls.Clear();
        pveBallMove.Balls.Clear();
        teachBallMove.Balls.Clear();
    }
}
