/*
 * Holds game-wide enums and constants: language segment indices, the 3-ball mode numbers, item and
 * gameplay limits, a flag set while the match panel is open, and fixed bilingual UI strings read
 * through ReturnTxt.
 */
namespace GameMain
{
    /// <summary>
    /// 语言；值是配置文字 "中文|English" 里的段号
    /// </summary>
    public enum LanguageType
    {
        CN = 0,
        English = 1,
    }

    /// <summary>
    /// 游戏常量
    /// </summary>
    public static class GameConst
    {
        // 三球玩法的模式号：别的游戏的三球玩法，与本项目的桌都不同
        public const GameModeType GAME_MODE_ONLINE_3BALLS_NORMAL = (GameModeType)3001;
        /// <summary>
        /// The 3-ball mode numbers run consecutively from 3001 to 3006 and are cast into
        /// GameModeType rather than declared in it.
        /// </summary>
        public const GameModeType GAME_MODE_ONLINE_3BALLS_SCORE = (GameModeType)3002;
        public const GameModeType GAME_MODE_ONLINE_3BALLS_COLLISION = (GameModeType)3003;
        public const GameModeType GAME_MODE_ONLINE_3BALLS_CHL = (GameModeType)3004;
        public const GameModeType GAME_MODE_ONLINE_ARENA_3BALLS_SCORE = (GameModeType)3005;
        public const GameModeType GAME_MODE_ONLINE_ARENA_3BALLS_COLLISION = (GameModeType)3006;

        /// <summary>初始球桌：每个玩家都有，用它时不提示"我的球桌"</summary>
        public const int INIT_CUE_TABLE = 1;

        /// <summary>斯诺克练习里让杆次数的上限，0 为不限</summary>
        public const int SNK_LET_NUM = 3;

        /// <summary>每开始一局闯关消耗的体力</summary>
        public const int EACH_GAME_CONSUMES_POWER = 5;

        /// <summary>新手引导事件上报描述的前缀</summary>
        public const string GuideReportDes = "新手引导";

        /// <summary>是否在比赛面板里（比赛由面板开始，桌台不自己开局）</summary>
        public static bool IsInMatchPanel;
    }

    /// <summary>
    /// 界面上的固定文字，写法同配置文字 "中文|English"，用 CommonFun.ReturnTxt 取
    /// </summary>
    public static class StaticStrings
    {
        /// <summary>
        /// ReturnTxt with LanguageType.English gives "This is my table"; with the default CN it
        /// gives the first segment.
        /// </summary>
        public const string MyTable = "这是我的球桌|This is my table";
    }
}
