/*
 * Starts a match without a hall UI. On its first tick it reads a mode name from hall.txt in the
 * persistent data path and applies it through GameManager.SetMode. It then fills the room and
 * seats the way entering a room would, and dispatches GameModeChanged. A missing file stops
 * silently and an unknown name stops after an error log; later ticks do nothing in either case. On
 * replay tables it subscribes once to GameInitComplete so the latest recorded game plays after the
 * table is set up.
 */
using System.Collections.Generic;
using System.IO;
using QualeZo;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 大厅选模式的替身：本项目没有大厅界面。启动流程走完后（第一次 UpdateGameMain）读一次
    /// persistentDataPath/hall.txt 里的模式名（Player 按设置写入），交给 GameManager.SetMode，
    /// 再像大厅那样派发 EventID.GameModeChanged，TableInit 收到后进对局。没有这个文件就不开局。
    /// </summary>
    public class HallStandIn
    {
        bool mDone;

        /// <summary>每帧调用，只在第一次做事</summary>
        public void Tick()
        {
            if (mDone)
            {
                return;
            }
            // The flag is set before any check, so a missing or bad file is not retried by this
            // instance on later frames.
            mDone = true;
            string path = Application.persistentDataPath + "/hall.txt";
            if (!File.Exists(path))
            {
                return;
            }
            // Trim drops surrounding whitespace and line breaks, so a trailing newline in the file
            // still matches a mode name.
            string modeName = File.ReadAllText(path).Trim();
            if (!GameManager.Instance.SetMode(modeName))
            {
                Log.Error("HallStandIn: unknown mode " + modeName);
                return;
            }
            // EnterRoom runs after SetMode, so isReplay, GameMode and AIMode already reflect the
            // new mode; GameModeChanged goes out last, once the seats are ready.
            EnterRoom();
            Log.Info("HallStandIn: mode " + modeName + " on table " + (int)GameManager.Instance.GameMode);
            Singleton<EventEngine>.Instance.DispatchEvent(EventID.GameModeChanged, GameManager.Instance.GameMode);
        }

        /// <summary>
        /// 像大厅进房间那样备好桌台数据：第一个房间的配置，两个座位。自己坐 1 号座位先开球，
        /// 对手坐 2 号；观战和回放时两个座位都是别人，自己不入座。回放桌摆好后放最近录完的一局。
        /// </summary>
        public static void EnterRoom()
        {
            TableData table = Singleton<TableData>.Instance;
            PlayerModule self = Singleton<PlayerModule>.Instance;
            table.resetTable();
            table.CurRoomConfig = Config.TableManager.Instance.GetTableItem<Config.Room>(1);
            // Example: "EMGT_WATCH_SNK", or any name mapped to the Video kind, gives seated false.
            // Seat 1 then holds a placeholder with id 20002 (OpponentId + 1), and roomOwner
            // becomes false.
            bool seated = !GameManager.Instance.isReplay && GameManager.Instance.GameMode != GameModeType.EMGT_WATCH
                && GameManager.Instance.GameMode != GameModeType.EMGT_WATCH_NINE && GameManager.Instance.GameMode != GameModeType.EMGT_WATCH_SNK;
            table.Seats.Add(seated
                ? new s_room_seat { Userid = self.PlayerId, Nick = self.Name, HeadIcon = self.HeadIcon ?? "", MyTableId = self.TableID, Dressid = self.DressID }
                : new s_room_seat { Userid = OpponentId + 1, Nick = "Player" });
            // Seat 2 always holds id 20001, named "AI" only for the Ai kind; a PveAi level shows
            // "Opponent".
            table.Seats.Add(new s_room_seat { Userid = OpponentId, Nick = GameManager.Instance.AIMode ? "AI" : "Opponent" });
            table.OperateId = 1;
            // 先开球的是房主：摆球并把球位发给对手
            GameManager.Instance.roomOwner = seated;
            if (GameManager.Instance.isReplay)
            {
                Singleton<EventEngine>.Instance.AddEventListener(EventID.GameInitComplete, PlayRecord);
            }
        }

        /// <summary>回放桌摆好后从头放最近录完的一局（PlayBackData.CurTotalRecordMsg）；没有录像时桌上什么也不放</summary>
        static void PlayRecord(object nEventID, object content)
        {
            // Removes itself first, so each subscription plays the record at most once even if
            // GameInitComplete fires again.
            Singleton<EventEngine>.Instance.RemoveEventListener(EventID.GameInitComplete, PlayRecord);
            List<PlayBackMsg> record = PlayBackData.Instance.CurTotalRecordMsg.Datas;
            if (record.Count == 0)
            {
                Log.Warning("HallStandIn: no record to play");
                return;
            }
            Log.Info("HallStandIn: playing the record, " + record.Count + " messages");
            // A copy of the message list is passed, so playback does not work on the list instance
            // held by PlayBackData.
            RecordPlayMsgManager.Instance.StartPlayMsg(new List<PlayBackMsg>(record));
        }

        /// <summary>对手的用户 id</summary>
        public const long OpponentId = 20001;
    }
}
