/*
 * Stands between the game and one NetLink, acting as that link's sink. Outgoing protobuf messages
 * are framed with NetMsgTable ids and written on the caller's thread. The reader thread only
 * queues incoming packets. Update drains that queue on the main thread, and for each parsed
 * message Take first updates table data and playback recording. The message is then dispatched to
 * the EventEngine ids picked by the current game mode, falling back to sEvents, and a message type
 * with no mapping is logged and dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Google.Protobuf;
using QualeZo;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 网络服务：和游戏服务器之间收发 protobuf 消息。服务器地址在 persistent data 的 server.txt
    /// （"host:port"，由启动方写入）；没有这个文件就不连（离线），发出的消息记日志后丢掉。
    /// 收到的消息在收包线程排队，Update（每帧由 GameMainInit.UpdateGameMain 调用）在主线程按消息
    /// 类型经 EventEngine 派发，事件 id 是当前的桌（GameManager.GameMode）上 Table 代码监听这条消息用的 id，
    /// 内容是消息本身。
    /// </summary>
    public class NetService : INetLinkSink
    {
        public const string SettingFile = "server.txt";

        /// <summary>
        /// 消息类型 -> Table 代码收它的事件 id（按 003_part 里把 content 转成这个类型的处理分支）。
        /// 同一消息在观战/回放控制器里另有 id 的按桌另列（sModeEvents）；这里取对局中的 id，只在观战里
        /// 收的消息取八球观战（CueControllerWatch）的 id。
        /// </summary>
        static readonly Dictionary<Type, EventID[]> sEvents = new Dictionary<Type, EventID[]>
        {
            // 加注：GameBetControllerScript
            { typeof(game_add_chip_req_toc), new[] { EventID.EVENT_TABLE_REQ_ADD_CHIP } },
            { typeof(game_add_chip_decide_toc), new[] { EventID.EVENT_TABLE_REP_ADD_CHIP } },
            // 犯规、退出：GameControllerScript / GameControllerScriptSnk
            { typeof(game_fault_syn_toc), new[] { EventID.EVENT_GAME_FAULTSYN } },
            { typeof(game_snk_fault_syn_toc), new[] { EventID.EVENT_SNK_FAULT } },
            { typeof(game_quit_room_req_toc), new[] { EventID.EVENT_QUIT_ROOM_REQ } },
            // 九球换人：CueControllerNine
            { typeof(game_change_player_notify), new[] { EventID.GAME_CHANGE_PLAYER_NOTIFY } },
            // 桌面特效：GameBroadcastController 和 PotsController 都收
            { typeof(game_table_effect_syn_toc), new[] { EventID.SYN_EFFECT, EventID.EE_TABLE_EFFECT } },
            // 闯关、无尽、计时、房间行为、关注：GameControllerScript
            { typeof(game_pve_sync_info_toc), new[] { EventID.EVEVT_GAME_PVE_SYNC_INFO } },
            { typeof(game_pve_condition_sync_toc), new[] { EventID.EVENT_GAME_PVE_SYNC_CONDITION } },
            { typeof(game_pve_end_toc), new[] { EventID.EVENT_GESTURE_TIME_OVER } },
            { typeof(game_extreme_challenge_end_toc), new[] { EventID.EVENT_INFINITE_HISTORY_REFRESH_SCORE } },
            { typeof(game_pvp_remain_time_toc), new[] { EventID.TIME_COUNT } },
            { typeof(room_behavior_toc), new[] { EventID.ROOM_BEHAVIOR } },
            { typeof(comm_check_following_toc), new[] { EventID.COMM_CHECK_FOLLOWING } },
            { typeof(comm_check_follower_toc), new[] { EventID.COMM_CHECK_FOLLOWER } },
            { typeof(comm_new_follower_notify_toc), new[] { EventID.COMM_NEW_FOLLOWER_NOTIFY } },
            // 斯诺克：CueControllerSnk，事件 id 以消息命名
            { typeof(game_snk_ball_status_syn_toc), new[] { EventID.game_snk_ball_status_syn_toc } },
            { typeof(game_snk_first_power_dir_syn_toc), new[] { EventID.game_snk_first_power_dir_syn_toc } },
            { typeof(game_snk_change_player_notify), new[] { EventID.game_snk_change_player_notify } },
            { typeof(game_snk_yield_ball_toc), new[] { EventID.game_snk_yield_ball_toc } },
            { typeof(game_sync_poted_toc), new[] { EventID.game_sync_poted_toc } },
            { typeof(game_snk_check_snk_notify), new[] { EventID.game_snk_check_snk_notify } },
            { typeof(game_stop_ball_timeout_notify), new[] { EventID.game_stop_ball_timeout_notify } },
            // 对手的瞄准、白球、加塞、球型、叫袋：CueControllerWatch
            { typeof(game_self_power_dir_syn_toc), new[] { EventID.SyncCuePowerMsg } },
            { typeof(game_first_power_dir_syn_toc), new[] { EventID.NewBallReadyMsg } },
            { typeof(game_white_pos_syn_toc), new[] { EventID.GameWhitePosMsg } },
            { typeof(game_opponent_power_dir_syn_toc), new[] { EventID.SyncCueRotationMsg } },
            { typeof(game_spin_pos_syn_toc), new[] { EventID.UpdateSpinPosMsg } },
            { typeof(game_check_ball_types_syn_toc), new[] { EventID.CHECK_BALL_TYPES } },
            { typeof(game_call_pot_syn_toc), new[] { EventID.CallPocketMsg } },
            { typeof(game_watch_color_state_notify_toc), new[] { EventID.WATCH_BALL_TYPES } },
        };

        /// <summary>
        /// 观战、回放的桌收同一消息用的事件 id，只列和上表不同的（各桌的 CueController / GameControllerScript
        /// 子类注册的 id）。八球观战（CueControllerWatch）用上表；九球、斯诺克的回放控制器派生自观战的，
        /// 收观战的 id，只有斯诺克回放的犯规、退出另有 id（GameControllerScriptVideoSnk）。
        /// </summary>
        static readonly Dictionary<GameModeType, Dictionary<Type, EventID[]>> sModeEvents = new Dictionary<GameModeType, Dictionary<Type, EventID[]>>
        {
            { GameModeType.EMGT_VIDEO, new Dictionary<Type, EventID[]>
                {
                    // CueControllerVideo
                    { typeof(game_self_power_dir_syn_toc), new[] { EventID.SYN_OPPONENT_AIM_POS } },
                    { typeof(game_first_power_dir_syn_toc), new[] { EventID.SYN_OPPONENT_POS_FIRST } },
                    { typeof(game_white_pos_syn_toc), new[] { EventID.SYN_OPPONENT_CUE_WHITE_BALL_POS } },
                    { typeof(game_opponent_power_dir_syn_toc), new[] { EventID.SYN_OPPONENT_POS } },
                    { typeof(game_spin_pos_syn_toc), new[] { EventID.SYN_OPPONENT_SPIN_POW } },
                    { typeof(game_check_ball_types_syn_toc), new[] { EventID.SYN_OPPONENT_POINT_POT_BALLS } },
                    { typeof(game_call_pot_syn_toc), new[] { EventID.SYN_CALL_POT } },
                    { typeof(game_watch_color_state_notify_toc), new[] { EventID.SYN_WATCH_COLOR_STATE_NOTIFY } },
                    { typeof(game_change_player_notify), new[] { EventID.ACK_POTS } },
                }
            },
            { GameModeType.EMGT_WATCH_NINE, NineWatchEvents() },
            { GameModeType.EMGT_VIDEO_NINE, NineWatchEvents() },
            { GameModeType.EMGT_WATCH_SNK, SnkWatchEvents(EventID.EventGameFaultSyn, EventID.EventOfflineQuitRoom) },
            { GameModeType.EMGT_VIDEO_SNK, SnkWatchEvents(EventID.PLAYER_FAULT, EventID.PLAYER_QUIT_ROOM) },
        };

        /// <summary>九球观战（CueControllerWatchNine）</summary>
        static Dictionary<Type, EventID[]> NineWatchEvents()
        {
            // Builds a fresh dictionary on each call, so EMGT_WATCH_NINE and EMGT_VIDEO_NINE hold
            // separate tables with equal contents.
            return new Dictionary<Type, EventID[]>
            {
                { typeof(game_self_power_dir_syn_toc), new[] { EventID.WATCH_NINE_BROATCAST_CUE_ANGLE } },
                { typeof(game_first_power_dir_syn_toc), new[] { EventID.NEW_RANK_BROATCAST_SHOT_AIM } },
                { typeof(game_white_pos_syn_toc), new[] { EventID.NEW_RANK_BROATCAST_WHITE_POSITION } },
                { typeof(game_opponent_power_dir_syn_toc), new[] { EventID.NEW_RANK_BROATCAST_TO_NEXT_SHOT } },
                { typeof(game_spin_pos_syn_toc), new[] { EventID.NEW_RANK_BROATCAST_SPIN } },
                { typeof(game_check_ball_types_syn_toc), new[] { EventID.GAME_CHECKTARGETBALLSTATUS } },
                { typeof(game_call_pot_syn_toc), new[] { EventID.GAME_CALL_POCKET } },
                { typeof(game_watch_color_state_notify_toc), new[] { EventID.WATCH_NINE_BROATCAST_COLOR_BALL } },
                { typeof(game_change_player_notify), new[] { EventID.GAME_CHANGEPLAYERTO } },
            };
        }

        /// <summary>斯诺克观战（CueControllerWatchSnk）；犯规、退出的 id 观战和回放不同</summary>
        static Dictionary<Type, EventID[]> SnkWatchEvents(EventID fault, EventID quit)
        {
            // Only the fault and quit entries differ between watch and replay. EMGT_VIDEO_SNK maps
            // game_snk_fault_syn_toc to PLAYER_FAULT, while EMGT_WATCH_SNK maps it to
            // EventGameFaultSyn.
            return new Dictionary<Type, EventID[]>
            {
                { typeof(game_snk_ball_status_syn_toc), new[] { EventID.GAME_SNK_BALL_STATUS_SYN } },
                { typeof(game_snk_first_power_dir_syn_toc), new[] { EventID.GAME_SNK_FIRST_POWER_DIR_SYN } },
                { typeof(game_snk_change_player_notify), new[] { EventID.SNK_CHANGE_PLAYER_NOTIFY } },
                { typeof(game_snk_yield_ball_toc), new[] { EventID.GAME_YIELD_BALLS } },
                { typeof(game_sync_poted_toc), new[] { EventID.GAME_SYNC_POTED } },
                { typeof(game_snk_check_snk_notify), new[] { EventID.SNM_SCORE_NUM_BACK_CHECK_SNK } },
                { typeof(game_stop_ball_timeout_notify), new[] { EventID.STOP_BALL_TIMEOUT_NOTIFY } },
                { typeof(game_self_power_dir_syn_toc), new[] { EventID.SELF_POWER_DIR_SYN } },
                { typeof(game_white_pos_syn_toc), new[] { EventID.WHITE_BALL_POS_SYN } },
                { typeof(game_opponent_power_dir_syn_toc), new[] { EventID.OTHER_POWER_DIR_SYN } },
                { typeof(game_spin_pos_syn_toc), new[] { EventID.SELF_SYC_SPIN } },
                { typeof(game_check_ball_types_syn_toc), new[] { EventID.UPDATE_BALL_TYPE } },
                { typeof(game_call_pot_syn_toc), new[] { EventID.UPDATE_POCKET } },
                { typeof(game_snk_fault_syn_toc), new[] { fault } },
                { typeof(game_quit_room_req_toc), new[] { quit } },
            };
        }

        /// <summary>对战中对手出杆的消息：对手的回合收到时录进录像（自己出杆的由 Table 发送时录）</summary>
        static readonly HashSet<Type> sOpponentShot = new HashSet<Type>
        {
            typeof(game_first_power_dir_syn_toc),
            typeof(game_opponent_power_dir_syn_toc),
            typeof(game_snk_first_power_dir_syn_toc),
            typeof(game_snk_ball_status_syn_toc),
        };

        /// <summary>
        /// OnReceive fills this queue on the reader thread and Update drains it on the main thread.
        /// Every access locks on the queue itself.
        /// </summary>
        readonly Queue<PackageIn> mReceived = new Queue<PackageIn>();
        /// <summary>
        /// Opened in the constructor and passed to each new NetLink, so the byte totals keep adding
        /// up across reconnects.
        /// </summary>
        readonly NetMonitor mMonitor = new NetMonitor();
        INetLink mLink;
        ConnectCallback mConnectCallback;

        public static NetService Instance
        {
            get { return Singleton<NetService>.Instance; }
        }

        public NetService()
        {
            mMonitor.IsOpen = true;
        }

        /// <summary>连接结果的回调（成功 true）</summary>
        public ConnectCallback connectCallback
        {
            set { mConnectCallback = value; }
        }

        /// <summary>读 persistent data 的 server.txt 并连接；没有这个文件就留在离线</summary>
        public void Init()
        {
            string path = Application.persistentDataPath + "/" + SettingFile;
            if (!File.Exists(path))
            {
                Log.Info("NetService: no " + SettingFile + ", offline");
                return;
            }
            string address = File.ReadAllText(path).Trim();
            int colon = address.LastIndexOf(':');
            // Splits at the last colon, so "host:7000" gives host "host" and port 7000, and a host
            // that contains colons keeps them.
            Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
        }

        /// <summary>连接服务器，先丢掉原来的链接和未派发的消息</summary>
        public void Connect(string host, int port)
        {
            if (mLink != null)
            {
                // Destroy reports OnClose for the old link and moves it to CONNECTE_STOP, so when
                // its reader exits later there is no OnDisConnect.
                mLink.Destroy();
            }
            lock (mReceived)
            {
                // Drops packets from the earlier link that Update has not handled yet, so they are
                // not dispatched into the new session.
                mReceived.Clear();
            }
            // The link id is always 1. Connect blocks until the TCP connect finishes and calls
            // OnConnectError, and through it the callback, before it returns.
            mLink = new NetLink(1, this, mMonitor);
            mLink.Connect(host, port);
        }

        /// <summary>
        /// 发送消息。reliable 是调用方的"可靠发送"标记：TCP 链接上每条消息都按序送达，
        /// 两种发送一样。离线时记日志后丢掉。
        /// </summary>
        public void Send(IMessage msg, bool reliable = false)
        {
            if (mLink == null || !mLink.IsConnected())
            {
                Log.Warning("NetService: offline, dropped " + msg.Descriptor.Name);
                return;
            }
            // The id is the hash of the message's full name, the same key NetMsgTable.Parse looks
            // up on receipt.
            mLink.SendMsg(new PackageOut(NetMsgTable.CmdOf(msg.Descriptor), msg.ToByteArray()));
        }

        /// <summary>每帧在主线程派发收到的消息</summary>
        public void Update()
        {
            while (true)
            {
                PackageIn pkg;
                // Only the dequeue is under the lock, and parsing and dispatch run outside it. The
                // reader can keep queuing while handlers run, and packets queued during this loop
                // are handled in the same Update call.
                lock (mReceived)
                {
                    if (mReceived.Count == 0)
                    {
                        return;
                    }
                    pkg = mReceived.Dequeue();
                }
                // An unknown id is logged and skipped, and the loop goes on with the next packet.
                IMessage msg = NetMsgTable.Parse(pkg.Cmd, pkg.Body);
                if (msg == null)
                {
                    Log.Warning("NetService: unknown cmd " + pkg.Cmd);
                    continue;
                }
                Log.Info("NetService: <- " + msg.Descriptor.Name);
                // Runs before dispatch, so TableData and TableDataSnk already hold the new seat,
                // step and scores when listeners run.
                Take(msg);
                EventID[] ids;
                Dictionary<Type, EventID[]> modeEvents;
                // The mode table wins and the general table is the fallback. In EMGT_VIDEO,
                // game_call_pot_syn_toc gives SYN_CALL_POT, while game_snk_fault_syn_toc is absent
                // there and falls back to EVENT_SNK_FAULT. Modes with no entry use sEvents alone.
                if ((!sModeEvents.TryGetValue(GameManager.Instance.GameMode, out modeEvents) || !modeEvents.TryGetValue(msg.GetType(), out ids))
                    && !sEvents.TryGetValue(msg.GetType(), out ids))
                {
                    Log.Warning("NetService: nothing listens for " + msg.Descriptor.Name);
                    continue;
                }
                // Every id gets the same message object, in array order, so
                // game_table_effect_syn_toc goes to SYN_EFFECT and then to EE_TABLE_EFFECT.
                foreach (EventID id in ids)
                {
                    Singleton<EventEngine>.Instance.DispatchEvent(id, msg);
                }
            }
        }

        /// <summary>
        /// 派发前先记下消息里桌台数据的部分：换人消息带下一杆的座位（OperateId）和杆数，斯诺克还有目标类型、
        /// 双方分数和台面剩下的分。
        /// 对战和 AI 对局里把换人录进录像；对战里对手回合收到的出杆消息也录（录像要能放出对手的杆）。
        /// </summary>
        static void Take(IMessage msg)
        {
            TableData table = Singleton<TableData>.Instance;
            game_change_player_notify change = msg as game_change_player_notify;
            game_snk_change_player_notify snkChange = msg as game_snk_change_player_notify;
            if (change != null)
            {
                // HitPos becomes OperateId, and the recording check below compares OperateId with
                // this player's seat.
                table.OperateId = change.HitPos;
                table.Step = change.Step;
            }
            else if (snkChange != null)
            {
                table.OperateId = snkChange.HitPos;
                table.Step = snkChange.Step;
                TableDataSnk snk = Singleton<TableDataSnk>.Instance;
                snk.GoalType = snkChange.GoalType;
                // Each change message gets a fresh list, so code still holding the previous
                // scoreList keeps the old values.
                snk.scoreList = new List<int>(snkChange.Score);
                snk.SurplusScore = snkChange.SurplusScore;
            }
            GameManager game = GameManager.Instance;
            // Change messages are recorded in PVP and AI modes. Shot messages are recorded only in
            // PVP, and only when OperateId, the seat set by the latest change message, is not this
            // player's seat. For example, with seat 2 to act and this player in seat 1,
            // game_first_power_dir_syn_toc is recorded.
            if (((change != null || snkChange != null) && (game.PVPMode || game.AIMode))
                || (game.PVPMode && sOpponentShot.Contains(msg.GetType()) && table.OperateId != table.getMySeatId()))
            {
                PlayBackData.Instance.AddMsg(msg, msg.Descriptor.Name);
            }
        }

        public void OnConnectError(NetWorkError e)
        {
            Log.Info("NetService: " + e);
            if (mConnectCallback != null)
            {
                // Only ConnectSuccess maps to true; any other NetWorkError gives false. The
                // callback runs on the thread that called Connect.
                mConnectCallback(e == NetWorkError.NetWorkError_ConnectSuccess);
            }
        }

        public void OnReConnected()
        {
            Log.Info("NetService: reconnected");
        }

        /// <summary>收包线程上调用：排队，等 Update 派发</summary>
        public void OnReceive(PackageIn msg)
        {
            // Runs on the reader thread. This lock pairs with the ones in Update and Connect.
            lock (mReceived)
            {
                mReceived.Enqueue(msg);
            }
        }

        /// <summary>
        /// Only logs; no reconnect starts here. Later Sends are dropped because IsConnected is
        /// false.
        /// </summary>
        public void OnDisConnect()
        {
            Log.Warning("NetService: disconnected");
        }

        public void OnClose()
        {
            Log.Info("NetService: closed");
        }
    }
}
