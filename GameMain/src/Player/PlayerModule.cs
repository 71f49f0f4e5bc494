/*
 * Holds the local player's data in one shared object reached through Instance, and its field
 * defaults describe a new player. The interface language is static, so it is kept apart from that
 * object.
 */
namespace GameMain
{
    /// <summary>
    /// 本地玩家的数据；默认值是一个新玩家的
    /// </summary>
    public class PlayerModule
    {
        /// <summary>界面语言：中文、繁体（各处叫法不同，是同一个值）或 MAL</summary>
        public enum ELanguage
        {
            /// <summary>
            /// Chinese is the first member, so it has the value 0 and is what an unset ELanguage
            /// holds.
            /// </summary>
            Chinese,
            Traditional,
            /// <summary>
            /// These names all equal Traditional, so comparing against any of them matches the same
            /// setting, and a switch cannot list two of them as separate cases.
            /// </summary>
            TRADITIONAL_CHINESE = Traditional,
            TC = Traditional,
            HongKong = Traditional,
            MAL,
        }

        /// <summary>战绩</summary>
        public class GameRecord
        {
            public int TotalGames;
        }

        /// <summary>闯关记录</summary>
        public class PveRecord
        {
            /// <summary>已闯过的关数</summary>
            public int CusCount;
        }

        public static PlayerModule Instance
        {
            get { return Singleton<PlayerModule>.Instance; }
        }

        public static ELanguage language = ELanguage.Chinese;

        /// <summary>没有头像时用的头像</summary>
        public static string headIconDefault = "head_1";

        public long PlayerId = 10001;
        public string Name = "玩家10001";
        /// <summary>
        /// The default is copied when the object is created, so changing headIconDefault later
        /// leaves this value as it was.
        /// </summary>
        public string HeadIcon = headIconDefault;
        /// <summary>头像框，0 为没有</summary>
        public int HeadFrame;
        public int VIP;
        public int Coin = 5000;
        /// <summary>体力</summary>
        public int Power = 30;
        /// <summary>在用的球桌</summary>
        public int TableID = GameConst.INIT_CUE_TABLE;
        /// <summary>在用的角色装扮</summary>
        public int DressID = 1;
        /// <summary>八球战绩</summary>
        public GameRecord EightBallRecord = new GameRecord();
        public PveRecord PveRecord2 = new PveRecord();
        public int InfiniteHistoryScore;
        public int InfiniteWeekScore;

        /// <summary>金币的显示文字</summary>
        public string CoinStr
        {
            // Rebuilt from Coin on each read, as plain digits with no grouping.
            get { return Coin.ToString(); }
        }
    }
}
