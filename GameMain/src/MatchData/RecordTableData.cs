/*
 * Keeps this match's achievement flags and a list of finished matches in memory. SetMatchData
 * upserts by RoomKey, so saving the same match again updates its entry in place instead of adding
 * a second one.
 */
using System.Collections.Generic;
using QualeZo;

namespace GameMain
{
    /// <summary>
    /// 一局对战的记录（对局记录面板列出它们）
    /// </summary>
    public class MatchRoomData
    {
        /// <summary>记录的键：结束时的时间</summary>
        public long RoomKey;
        public uint RoomId;
        public bool IsWin;
        /// <summary>这局赢得的金币</summary>
        public int WinCount;
        /// <summary>录像是否已保存</summary>
        public bool IsSave;
    }

    /// <summary>
    /// 对局记录：本局的成就（一杆清台、金九、斯诺克最高分）和打完的各局
    /// </summary>
    public class RecordTableData
    {
        public static RecordTableData Instance
        {
            get { return Singleton<RecordTableData>.Instance; }
        }

        /// <summary>本局自己是否一杆清台</summary>
        public bool IsGetClear;
        /// <summary>本局自己是否打出金九</summary>
        public bool IsGetGoldNine;
        /// <summary>本局斯诺克的最高分</summary>
        public int SnkHighScore;

        /// <summary>打完的各局，先打完的在前</summary>
        public readonly List<MatchRoomData> Matches = new List<MatchRoomData>();

        /// <summary>记下一局：键相同的记录被替换，否则加在最后</summary>
        public void SetMatchData(MatchRoomData data)
        {
            // Only the first match with the key is replaced, and it keeps its place in the list; a
            // new key goes at the end.
            int index = Matches.FindIndex(m => m.RoomKey == data.RoomKey);
            if (index >= 0)
            {
                Matches[index] = data;
            }
            else
            {
                Matches.Add(data);
            }
        }
    }
}
