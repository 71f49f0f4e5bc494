/*
 * Keeps snooker and nine-ball table state as plain shared fields on the instances Singleton hands
 * out, so server handlers and table code read and write the same objects. Before a snooker
 * change-of-player message is dispatched, NetService.Take writes GoalType, scoreList and
 * SurplusScore, so listeners already see the new values. Table code reads and writes the other
 * fields. SNK_GOAL_TYPE names the int values GoalType holds, and IsCanGiveUpSelf derives its
 * answer from the two scores and SurplusScore.
 */
using System.Collections.Generic;
using QualeZo;

namespace GameMain
{
    /// <summary>
    /// 斯诺克换人时下一杆的目标（game_snk_change_player_notify.GoalType 等 int 字段转成它）。
    /// 两套名字同值：SNKGoalType* 是对局里的写法，Snk* 是观战里的写法。
    /// </summary>
    public enum SNK_GOAL_TYPE
    {
        /// <summary>打红球</summary>
        SNKGoalTypeRedBall = 1,
        /// <summary>打任意彩球</summary>
        SNKGoalTypeColorBall = 2,
        /// <summary>打台面上号码最小的球（清彩阶段）</summary>
        SNKGoalTypeBall = 3,
        /// <summary>自由球</summary>
        SNKGolTypeFreeBall = 4,

        /// <summary>
        /// These aliases share values with the names above, so GoalType 4 cast to the enum equals
        /// both SNKGolTypeFreeBall and Snkfree. Because the values are equal, a switch cannot list
        /// both spellings as separate cases.
        /// </summary>
        Snkroed = SNKGoalTypeRedBall,
        Snkcolor = SNKGoalTypeColorBall,
        Snkany = SNKGoalTypeBall,
        Snkfree = SNKGolTypeFreeBall,
    }

    /// <summary>
    /// 斯诺克一局的数据：目标球、双方分数、犯规、让杆。
    /// GoalType、scoreList、SurplusScore 来自服务器的换人消息，其余由桌台代码读写。
    /// </summary>
    public class TableDataSnk
    {
        public static TableDataSnk Instance
        {
            get { return Singleton<TableDataSnk>.Instance; }
        }

        /// <summary>当前目标球号（红球、具体彩球，或"任意彩球"、"自由球"两个假球号）</summary>
        public int TargetID;
        /// <summary>上一个目标，换目标时按它决定下一个</summary>
        public int PreTargetID;

        /// <summary>
        /// These are the scores for this seat and the other seat. IsCanGiveUpSelf subtracts the
        /// first from the second and compares the gap with SurplusScore.
        /// </summary>
        public int SelfSnkScore;
        public int OpponentSnkScore;
        /// <summary>上次更新分数时两人中较大的得分变化</summary>
        public int OffsetScore;
        /// <summary>连杆得分</summary>
        public int LinkScore;

        /// <summary>下一杆的目标类型，按 SNK_GOAL_TYPE 解读</summary>
        public int GoalType;
        /// <summary>服务器的分数，按座位排：scoreList[0] 是 1 号座位</summary>
        public List<int> scoreList = new List<int>();
        /// <summary>台面上还剩的分数</summary>
        public int SurplusScore;

        /// <summary>这一杆的犯规罚分，读了就归零（ResetFaultScore）</summary>
        public int FaultScore;
        /// <summary>还没播报的犯规消息 id</summary>
        public readonly List<int> FaultMsg = new List<int>();
        public bool IsSnkFault;
        /// <summary>这一杆是否被做了斯诺克</summary>
        public bool IsSnk;
        public bool IsSnkGetOpponent;

        /// <summary>能否让对方再打一杆、各自让过的次数</summary>
        public bool IsCanLetSelf;
        public bool IsCanLetOpponent;
        public int LetNumSelf;
        public int LetNumOpponent;

        /// <summary>"领先超过剩余分"的效果已播，直到领先回到剩余分以内</summary>
        public bool ControlSurpassShow;
        /// <summary>收到再接再砺（加赛）通知，下次换人时用一次</summary>
        public bool SaveIfAddMatch;
        /// <summary>断线时延后显示结果</summary>
        public bool IsDelayShowResult;

        /// <summary>
        /// 自己能否认输：落后的分数比台面上剩下的还多，靠进球已追不上。
        /// 如 20 比 60、剩 27 分可以认输；20 比 40 不能。
        /// </summary>
        public bool IsCanGiveUpSelf
        {
            // The test is strictly greater than. At 20 to 47 with 27 left, the gap equals the
            // remainder and the result is false. When Self leads, the gap is negative, which also
            // gives false.
            get { return OpponentSnkScore - SelfSnkScore > SurplusScore; }
        }

        /// <summary>犯规罚分归零</summary>
        public void ResetFaultScore()
        {
            FaultScore = 0;
        }
    }

    /// <summary>
    /// 九球一局的数据
    /// </summary>
    public class TableDataNine
    {
        public static TableDataNine Instance
        {
            get { return Singleton<TableDataNine>.Instance; }
        }

        /// <summary>当前目标球号：台面上号码最小的球</summary>
        public int TargetID;
    }
}
