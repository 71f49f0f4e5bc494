/// <summary>
/// 对局模式。对局中它只能是九种桌之一（EMGT_*：对战 / 观战 / 回放 × 八球 / 斯诺克 / 九球），GameSceneInit 按它挂控制器。
/// 别的名字若调用处表明是在同一张桌上打，就是那张桌的别名（同值）；其余各取不同的值，它们的分支在本项目里走不到。
/// 对战、AI、好友、练习、闯关……这类"哪种对局"不在这里，由 GameManager 按大厅选的模式名另外记着。
/// </summary>
public enum GameModeType
{
    /// <summary>
    /// The nine table values run from 1 to 9 in blocks of three (online, watch, video), each block
    /// ordered eight-ball, snooker, nine-ball. isShowBroadcastByMode compares these numbers as
    /// strings, so renumbering them changes which broadcasts match.
    /// </summary>
    EMGT_ONLINE = 1,
    EMGT_ONLINE_SNK = 2,
    EMGT_ONLINE_NINE = 3,
    EMGT_WATCH = 4,
    EMGT_WATCH_SNK = 5,
    EMGT_WATCH_NINE = 6,
    EMGT_VIDEO = 7,
    EMGT_VIDEO_SNK = 8,
    EMGT_VIDEO_NINE = 9,

    // BallInit、TrimFixController 按这些名字挂同一套按桌的组件
    OnlineMode = EMGT_ONLINE,
    OnlineSnookerMode = EMGT_ONLINE_SNK,
    OnlineNineMode = EMGT_ONLINE_NINE,
    TrainWatchingMode = EMGT_WATCH,
    TrainWatchingSnookerMode = EMGT_WATCH_SNK,
    TrainWatchingNineMode = EMGT_WATCH_NINE,
    VideoMode = EMGT_VIDEO,
    VideoSnookerMode = EMGT_VIDEO_SNK,
    VideoNineMode = EMGT_VIDEO_NINE,

    // 大厅的八球（含 water）与九球玩法：GameBroadcastController 按它们给八球或九球的提示
    MODE_8BALL_PVP = EMGT_ONLINE,
    MODE_8BALL_AI = EMGT_ONLINE,
    MODE_8BALL_FRIEND = EMGT_ONLINE,
    MOEE_WATER_PVP = EMGT_ONLINE,
    MODE_WATER_AI = EMGT_ONLINE,
    MODE_WATER_FRIEND = EMGT_ONLINE,
    MODE_9BALL_PVP = EMGT_ONLINE_NINE,
    MODE_9BALL_AI = EMGT_ONLINE_NINE,

    // DrawLineController 按它们选瞄准线颜色（八球色 / 斯诺克色）
    ONLINE_8BALL = EMGT_ONLINE,
    ONLINE_SNOOKER = EMGT_ONLINE_SNK,

    // GameUtils.SetBallPos：八球桌上的闯关存球位；rulesShow：八球对战 / AI 的常规规则
    Eight = EMGT_ONLINE,
    GameMode_Regular = EMGT_ONLINE,

    // 以下各不相同：DrawLineController 的 switch 要求 TRAINING、TWITCH_*、INTER_* 与上面两个互不相同；
    // 其余名字若当别名会改掉八球桌的常规行为（加注、引导、退出流程……），所以不是别名
    TRAINING = 100,
    TWITCH_GM_8BALL = 101,
    TWITCH_GM_PVP_S8 = 102,
    TWITCH_GM_SNOOKER = 103,
    INTER_GM_8BALL = 104,
    INTER_GM_PVP_S8 = 105,
    INTER_GM_SNOOKER = 106,
    GameMode_PVP33 = 133,
    GameMode_PVP34 = 134,
    GameMode_PVP39 = 139,
    GameMode_PVP53 = 153,
    GameMode_PVP54 = 154,
    GameMode_PVP55 = 155,
    Infinite = 160,
    InfiniteGame = 161,
    LuckyGame = 162,
    PveGame = 163,
    PveBonusGame = 164,
    Teach = 165,
    TeachBonusGame = 166,
    MatchPool = 167,
    MatchSnooker = 168,
}

/// <summary>
/// 下注面板不显示的练习牌局（GameBetControllerScript）。别的游戏的房间档次，与本项目的桌都不同。
/// </summary>
public static class GameModel
{
    /// <summary>
    /// The casts 201 to 206 fall outside every named member, so equality checks against them are
    /// false for any table that SetMode sets.
    /// </summary>
    public const GameModeType PRIMARY_GENERAL = (GameModeType)201;
    public const GameModeType INTERMEDIATE_GENERAL = (GameModeType)202;
    public const GameModeType SENIOR_GENERAL = (GameModeType)203;
    public const GameModeType PRIMARY_FRIENDS_EXERCISE = (GameModeType)204;
    public const GameModeType INTERMEDIATE_FRIENDS_EXERCISE = (GameModeType)205;
    public const GameModeType SENIOR_FRIENDS_EXERCISE = (GameModeType)206;
}

/// <summary>
/// 录像回放（YouWinMessageChangeSprite：回放放完时弹"重播 / 退出"）。三个名字各是一种回放桌，合起来正好是三种回放桌。
/// </summary>
public static class EMode
{
    /// <summary>
    /// Each video table gets exactly one name here, so a check against these three covers the same
    /// tables that GameManager maps to MatchKind.Video.
    /// </summary>
    public const GameModeType Record = GameModeType.EMGT_VIDEO;
    public const GameModeType RecordFriend = GameModeType.EMGT_VIDEO_SNK;
    public const GameModeType RecordPip = GameModeType.EMGT_VIDEO_NINE;
}

/// <summary>
/// 多人模式（GameControllerScript.ModeUi 精简菜单、不发 AI 聊天；CameraAdjustSize 也按它们判断）。别的游戏的，本项目不会进。
/// </summary>
public static class GameModeEnum
{
    /// <summary>
    /// Values from 1001 upward never equal a table set by SetMode, so checks against them are
    /// always false in this project.
    /// </summary>
    public const GameModeType Multiplayer1001 = (GameModeType)1001;
    public const GameModeType Multiplayer1002 = (GameModeType)1002;
    public const GameModeType Multiplayer1003 = (GameModeType)1003;
    public const GameModeType Multiplayer2001 = (GameModeType)2001;
    public const GameModeType Multiplayer2002 = (GameModeType)2002;
    public const GameModeType Multiplayer2003 = (GameModeType)2003;
}

/// <summary>
/// 没人可聊的模式（GameChatControllerScript 不开聊天面板）：三种回放是三种回放桌（FiveFlower 与 Snk、Nine 并列，是八球那张）；
/// 闯关的三个名字若当八球桌的别名，对战也就聊不了天，所以各不相同。
/// </summary>
public static class GameMode
{
    /// <summary>
    /// These repeat EMode's three values, so either set of names identifies the same replay tables.
    /// </summary>
    public const GameModeType FiveFlowerVideo = GameModeType.EMGT_VIDEO;
    public const GameModeType SnkVideo = GameModeType.EMGT_VIDEO_SNK;
    public const GameModeType NineVideo = GameModeType.EMGT_VIDEO_NINE;
    /// <summary>
    /// 301 to 303 differ from every table value, so chat stays enabled on eight-ball matches.
    /// </summary>
    public const GameModeType FiveFlowerPve = (GameModeType)301;
    public const GameModeType SnkPve = (GameModeType)302;
    public const GameModeType NinePve = (GameModeType)303;
}
