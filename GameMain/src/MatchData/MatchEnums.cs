namespace GameMain
{
    /// <summary>
    /// 对局提示：值是 Broadcast2 表的提示 id（八球的 1–18 同 EBroadcastMessage，九球的另有 20–24）
    /// </summary>
    public enum EWarnTip
    {
        /// <summary>请选择好颜色球</summary>
        SHOT = 1,
        /// <summary>请打自己方球</summary>
        MY_TURN_SHOT = 2,
        OPPO_TUEN = 3,
        NULL_HIT = 4,
        HIT_ATONY = 5,
        WHITE_BALL_IN = 6,
        HIT_ERROR = 7,
        OVER_TIME = 8,
        SELECT_POTE_ERROR = 9,
        OPPO_FAULT = 10,
        START_HIT_ATONY = 11,
        OPPO_DISCONTENT = 12,
        CON_HIT_RED_SCORE = 17,
        /// <summary>打进错球犯规</summary>
        ORDER_IN = 18,
        /// <summary>九球：请击打台面上号码最小的球</summary>
        USE_BALL = 20,
        NINE_NULL_HIT = 21,
        NINE_WHITE_BALL_IN = 22,
        NINE_HIT_ERROR = 23,
        NINE_OVER_TIME = 24,
    }

    /// <summary>
    /// 断线提示用的计时器 id
    /// </summary>
    public enum E_TIMER
    {
        /// <summary>断线后每秒的提示</summary>
        DISCONNECT_TIP_TIME_OUT = 1,
        /// <summary>断线超时</summary>
        DISCONNECT_TIME_OUT = 2,
    }

    /// <summary>
    /// 进球的种类（闯关条件和播报用）。1–6 与 ballin 的标记对应：
    /// 1 解球、2 灌球、3 和 4 借球、5 组合球、6 空心球
    /// </summary>
    public enum BallGoalType
    {
        DEFAULT = 0,
        SOLVE_BALL = 1,
        FILL_BALL = 2,
        CLOSE_TO_POCKET = 3,
        BALL_BORROW = 4,
        COMBINATION_BALL = 5,
        HOLLOW_BALL = 6,
        ONE_SHOT_TWO_BALLS = 7,
        ONE_KNOCK_THREE_BALLS = 8,
        ONE_KNOCK_FOUR_BALL = 9,
        BIG_POWER_BALL = 10,
        SLOW_BALL = 11,
        OPENING_BALL = 12,
        SOB = 13,
    }

    /// <summary>
    /// 观战、回放进场时轮到谁：continueGame 为接着打
    /// </summary>
    public enum MyTurn
    {
        continueGame = 1,
    }

    /// <summary>
    /// 桌上的广播（SYN_BROADCAST 的内容）
    /// </summary>
    public enum BROADCAST_TYPE
    {
        /// <summary>断线</summary>
        DISCONNECT_NETWORK = 1,
        /// <summary>延迟 360–500 毫秒</summary>
        DELAY_NETWORK_360 = 2,
        /// <summary>延迟 500–10000 毫秒</summary>
        DELAY_NETWORK = 3,
        /// <summary>打出金九</summary>
        GOLD_NINE = 4,
    }

    /// <summary>
    /// 规则面板显示哪种规则
    /// </summary>
    public enum RuleID
    {
        RuleID_Regular = 1,
        RuleID_Pve = 2,
    }

    /// <summary>
    /// 两个按钮的弹窗的按钮排法
    /// </summary>
    public enum TwoButtonGropType
    {
        /// <summary>左右排</summary>
        LeftRightType = 1,
    }

    /// <summary>
    /// 闯关脚本的事件 id，与 EventID 的值不重
    /// </summary>
    public enum PVEScriptEventID
    {
        /// <summary>闯关胜利</summary>
        NET_MSG_PVE_BATTLE_WIN = 20001,
    }

    /// <summary>
    /// 常用的数
    /// </summary>
    public static class StaticNum
    {
        public const int Hundred = 100;
        public const float PointFive = 0.5f;
        public const float PointZeroOne = 0.01f;
    }

    /// <summary>
    /// 启动场景里的面板；UIManager.ShowPanel(int) 按 id 显示，面板以 id 命名
    /// </summary>
    public static class LaunchScenePanelName
    {
        /// <summary>引导的全屏遮罩</summary>
        public const int GlobalMask = 1000;
    }

    /// <summary>
    /// 协议的错误码（game_add_chip_req_toc.Result 等 int32 字段）
    /// </summary>
    public static class e_error_code
    {
        public const int SUCCESS = 0;
        /// <summary>对方拒绝加注</summary>
        public const int TableOpponentRejectAddChip = 2001;
        /// <summary>对方还没回复上一次加注</summary>
        public const int TableIsShowCards = 2002;
    }

    /// <summary>分数的种类（桌台代码只给它起了别名，没用它的成员）</summary>
    public static class ScoreType
    {
    }

    /// <summary>资源路径（桌台代码只给它起了别名，没用它的成员）</summary>
    public static class ResoucePath
    {
    }

    /// <summary>资源种类（桌台代码只给它起了别名，没用它的成员）</summary>
    public static class ResouceType
    {
    }
}

/// <summary>
/// 生成的桌面特效消息加上特效种类：EffectType 字段的值
/// </summary>
public sealed partial class game_table_effect_syn_toc
{
    public static partial class Types
    {
        public enum EffectType
        {
            /// <summary>袋口特效（PotName 为袋口的 tag）</summary>
            ET_POD = 1,
        }
    }
}
