/*
 * Stores the state of the current table, filled from room and server messages and read by the
 * table code. Seat ids start at 1 and map to Seats[id - 1]. The self, opponent and table-change
 * helpers all go through getMySeatId and getSeat, and the opponent lookup assumes two seats.
 * resetTable clears per-match state when leaving the table but keeps CurRoomConfig and SelfCueId.
 */
using System.Collections.Generic;
using QualeZo;

namespace GameMain
{
    /// <summary>
    /// 一局的结果：胜者、这局两个座位的分数（斯诺克，按座位排）、赢得的金币
    /// </summary>
    public class MatchResult
    {
        /// <summary>胜者的用户 id，0 为没有胜者（中途退出）</summary>
        public long Winnerid;
        public List<int> ThisScore = new List<int>();
        public int WinCoin;
    }

    /// <summary>
    /// 当前桌台的对局数据。座位号从 1 起：Seats[0] 是 1 号座位。
    /// 房间、座位、出杆方、步数和观战/回放开局时的桌面（球位、进袋、杆的力度、剩余时间）
    /// 由房间和服务器的消息填入，桌台代码读写它们。
    /// </summary>
    public class TableData
    {
        public static TableData Instance
        {
            get { return Singleton<TableData>.Instance; }
        }

        /// <summary>房间里的座位，Seats[0] 是 1 号座位</summary>
        public readonly List<s_room_seat> Seats = new List<s_room_seat>();

        /// <summary>当前房间的配置；退出桌台后保留，直到选了别的房间</summary>
        public Config.Room CurRoomConfig;

        /// <summary>当前出杆的座位号</summary>
        public int OperateId;

        /// <summary>服务器记的杆数，停球请求带上它</summary>
        public int Step;

        /// <summary>这一局的结果，打完前为 null</summary>
        public MatchResult GameResult;

        /// <summary>进入观战/回放时杆的旋转（w, x, y, z），没有为 null</summary>
        public Vec4 CuePower;

        /// <summary>进入观战/回放时每颗球的位置，按球号排</summary>
        public readonly List<Vec3> BallStatus = new List<Vec3>();

        /// <summary>进入观战/回放时每颗球落入的袋口，-1 为在台面上</summary>
        public readonly List<int> PotedNum = new List<int>();

        /// <summary>进入观战/回放时这一杆剩下的秒数</summary>
        public int LeftTime;

        /// <summary>进入观战/回放时是否还没开球</summary>
        public bool IsFirstHit;

        /// <summary>离线对局里白球是否自由球</summary>
        public bool IsWhiteFreeOffline;

        /// <summary>开球是否进球</summary>
        public bool IsFirstShotPot;

        /// <summary>出杆方当前的连续犯规次数和上限（来自犯规同步）</summary>
        public int NowFault;
        public int MaxFault;

        /// <summary>是否第一次和 AI 对局（新手引导）</summary>
        public bool pvpAIModeFirst;

        /// <summary>自己这局用的球杆</summary>
        public int SelfCueId;

        /// <summary>
        /// Cleared by resetTable, so a rejection lasts only for the current table.
        /// </summary>
        bool mOpponentRejectAddChip;

        /// <summary>自己的座位号：坐着自己（PlayerModule.PlayerId）的座位；不在座位上（观战）看 1 号座位</summary>
        public int getMySeatId()
        {
            // Null seats are skipped; if no seat holds the player, seat 1 is returned, so
            // spectators see the table from seat 1's side.
            for (int i = 0; i < Seats.Count; i++)
            {
                if (Seats[i] != null && Seats[i].Userid == PlayerModule.Instance.PlayerId)
                {
                    return i + 1;
                }
            }
            return 1;
        }

        /// <summary>自己的座位，没有为 null</summary>
        public s_room_seat getSelfInfo()
        {
            return getSeat(getMySeatId());
        }

        /// <summary>对手的座位（两个座位里的另一个），没有为 null</summary>
        public s_room_seat getOpponentInfo()
        {
            // 3 minus the own seat swaps 1 and 2, so seat 1's opponent is seat 2 and the reverse;
            // with only one seat in the list the lookup returns null.
            return getSeat(3 - getMySeatId());
        }

        s_room_seat getSeat(int seatId)
        {
            // Ids outside 1..Seats.Count give null instead of throwing.
            return seatId >= 1 && seatId <= Seats.Count ? Seats[seatId - 1] : null;
        }

        /// <summary>自己改用的球桌</summary>
        public void setUseTable(int tableId)
        {
            s_room_seat self = getSelfInfo();
            // self is null only when the chosen seat is out of range or empty, since getMySeatId
            // falls back to seat 1.
            if (self != null)
            {
                self.UseTableId = tableId;
            }
        }

        public int getSelfCueId()
        {
            return SelfCueId;
        }

        /// <summary>对手是否拒绝过这局的加注</summary>
        public bool getOpponentRejectAddChip()
        {
            return mOpponentRejectAddChip;
        }

        public void setOpponentRejectAddChip(bool reject)
        {
            mOpponentRejectAddChip = reject;
        }

        /// <summary>离开桌台：清掉这一局的数据，房间配置留着</summary>
        public void resetTable()
        {
            // SelfCueId and CurRoomConfig are not cleared here, so they carry over to the next
            // table until set again.
            Seats.Clear();
            OperateId = 0;
            Step = 0;
            GameResult = null;
            CuePower = null;
            BallStatus.Clear();
            PotedNum.Clear();
            LeftTime = 0;
            IsFirstHit = false;
            IsWhiteFreeOffline = false;
            IsFirstShotPot = false;
            NowFault = 0;
            MaxFault = 0;
            pvpAIModeFirst = false;
            mOpponentRejectAddChip = false;
        }
    }
}
