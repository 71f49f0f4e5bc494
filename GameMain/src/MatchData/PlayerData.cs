/*
 * Holds small per-player client state, most classes reached through their Singleton instance.
 * Settings and the extra-data strings live in PlayerPrefs, the extra data under keys that include
 * the player id, so accounts on one device keep separate values. The rest is plain in-memory
 * state. getQuicklyConfig picks the quick-match room from the room table and the player's coins,
 * and ForUI3DManager attaches cue prefabs to role models.
 */
using System.Collections.Generic;
using QualeZo;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 登录信息
    /// </summary>
    public class LoginData
    {
        public static LoginData Instance
        {
            get { return Singleton<LoginData>.Instance; }
        }

        /// <summary>这次登录是新建的账号</summary>
        public bool IsNewPlayer;
    }

    /// <summary>
    /// 设置面板的开关，存在 PlayerPrefs 里（1 开 0 关），没设过为开
    /// </summary>
    public class SettingData
    {
        public static SettingData Instance
        {
            get { return Singleton<SettingData>.Instance; }
        }

        /// <summary>倒计时快到时震动</summary>
        public bool IsShakable
        {
            // GetInt falls back to 1 when the key was never set, so an unset switch reads as on.
            get { return PlayerPrefs.GetInt("IsShakable", 1) == 1; }
        }

        /// <summary>击球后用 3D 视角跟球</summary>
        public bool Is3dAngle
        {
            get { return PlayerPrefs.GetInt("Is3dAngle", 1) == 1; }
        }
    }

    /// <summary>
    /// 玩家的附加数据：按键存的字符串（新手引导走到哪一步等）。
    /// 由服务器为每个玩家保存；协议里没有它的消息，这里按玩家 id 存在 PlayerPrefs 里。
    /// </summary>
    public class GameExtraDataMon
    {
        public static GameExtraDataMon Instance
        {
            get { return Singleton<GameExtraDataMon>.Instance; }
        }

        /// <summary>第一次和 AI 对局的引导："0" 没开始，"1" 打过，"2" 已结束</summary>
        public readonly string IsFirstPvpAi = "IsFirstPvpAi";
        /// <summary>第一次进教学："0" 为还没进过</summary>
        public readonly string IsFirstEnterTeach = "IsFirstEnterTeach";

        string Key(string key)
        {
            // For player id 42 and key IsFirstPvpAi the stored key is "ExtraData_42_IsFirstPvpAi".
            // The id is read on every call, so values follow whichever player is logged in at that
            // moment.
            return "ExtraData_" + PlayerModule.Instance.PlayerId + "_" + key;
        }

        /// <summary>取 key 的值，没存过为 defaultValue</summary>
        public string GetGameExtraData(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(Key(key), defaultValue);
        }

        public void SaveExtraDataToService(string key, string value)
        {
            PlayerPrefs.SetString(Key(key), value);
            // Save writes PlayerPrefs to disk now instead of waiting for the application to quit.
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 成就：是否在对局中（在对局中达成的成就等回到大厅再提示）
    /// </summary>
    public class SucAchData
    {
        public static SucAchData Instance
        {
            get { return Singleton<SucAchData>.Instance; }
        }

        public bool IsOnGame;
    }

    /// <summary>
    /// 选场：快速匹配选的房间，回到选场时是否检查补充金币
    /// </summary>
    public class ModeSelectData
    {
        public static ModeSelectData Instance
        {
            get { return Singleton<ModeSelectData>.Instance; }
        }

        /// <summary>回到选场时检查金币是否够，不够提示补充</summary>
        public bool NeedCheckShowAddCoin;

        /// <summary>
        /// 快速匹配的房间：rooms（null 为房间表里的全部，房间号从 1 连续编）中，
        /// 自己的金币够一次加注的金币场里加注最高的；没有为 null。
        /// 如有 100、500、2000 三个金币场，1000 金币选 500 的那个。
        /// </summary>
        public void getQuicklyConfig(List<Config.Room> rooms, out Config.Room room)
        {
            // With no list given, room ids are scanned from 1 until the first id with no table
            // item, so a gap in the ids ends the scan.
            if (rooms == null)
            {
                rooms = new List<Config.Room>();
                for (uint id = 1; Config.TableManager.Instance.GetTableItem<Config.Room>(id) != null; id++)
                {
                    rooms.Add(Config.TableManager.Instance.GetTableItem<Config.Room>(id));
                }
            }
            room = null;
            foreach (Config.Room r in rooms)
            {
                // Rooms with PriceTye 0 are skipped, and the stake of the others must not exceed
                // the player's coins. Only a strictly higher stake replaces the pick, so among
                // equal stakes the first in the list wins. With coins below every stake, room
                // stays null.
                if (r.PriceTye != 0 && r.GamblePrice <= PlayerModule.Instance.Coin && (room == null || r.GamblePrice > room.GamblePrice))
                {
                    room = r;
                }
            }
        }
    }

    /// <summary>
    /// 红包的种类
    /// </summary>
    public enum RedPackets
    {
        Normal = 0,
    }

    /// <summary>
    /// 抵用券：累计的券（单位为万分之一元）和提现任务的进度（百分数）
    /// </summary>
    public class CashHandleData
    {
        public static CashHandleData Instance
        {
            get { return Singleton<CashHandleData>.Instance; }
        }

        public int CurCashTicketCount;
        public int CurTaskCashProgress;

        /// <summary>提现进度，0 到 100</summary>
        public float GetCurCashProgress()
        {
            // Clamps the int progress and returns it as a float, so a stored 130 gives 100 and -5
            // gives 0.
            return Mathf.Clamp(CurTaskCashProgress, 0, 100);
        }
    }

    /// <summary>
    /// 存钱罐：这次新存入、还没提示的金币数
    /// </summary>
    public class VerticalCoinBankData
    {
        public int AddNum;
    }

    /// <summary>
    /// 任务进度：任务 1 为打对战局数，任务 3 为打出四连杆以上的次数
    /// </summary>
    public class VerticalTaskData
    {
        public static VerticalTaskData Instance
        {
            get { return Singleton<VerticalTaskData>.Instance; }
        }

        /// <summary>
        /// These counters only go up, through AddTask1 and AddTask3, and are kept in memory only.
        /// </summary>
        public int Task1Num { get; private set; }
        public int Task3Num { get; private set; }

        public void AddTask1()
        {
            Task1Num++;
        }

        public void AddTask3()
        {
            Task3Num++;
        }
    }

    /// <summary>
    /// 界面里的 3D 模型（角色、球杆）
    /// </summary>
    public class ForUI3DManager
    {
        public static ForUI3DManager Instance
        {
            get { return Singleton<ForUI3DManager>.Instance; }
        }

        /// <summary>给角色的手（子对象 hand）装上球杆 cueId 的模型</summary>
        public void BindCue(GameObject role, int cueId)
        {
            GameObject cue = ResourceManager.Instance.createPrefab("common/prefab/cue/cue_" + cueId + ".prefab");
            // worldPositionStays false keeps the prefab's own local position, rotation and scale
            // relative to the hand.
            cue.transform.SetParent(role.transform.Find("hand"), false);
        }

        /// <summary>
        /// 放掉大厅界面里 3D 预览渲染用的贴图。那些预览在大厅里，大厅不在这个工程里，
        /// 这里没有建过这种贴图，也就没有要放的。
        /// </summary>
        public void removeAllRenderTexture()
        {
        }
    }

    /// <summary>
    /// 游戏内的打点上报：事件 id 和描述，记在日志里
    /// </summary>
    public class EventReportManager
    {
        public static EventReportManager Instance
        {
            get { return Singleton<EventReportManager>.Instance; }
        }

        public void GetEventReport(string eventId, string eventDes)
        {
            // Reporting only writes the id and description to the log.
            Log.Info("EventReport: " + eventId + " " + eventDes);
        }
    }
}
