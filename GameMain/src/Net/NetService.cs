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
    /// 类型经 EventEngine 派发，事件 id 是 Table 代码监听这条消息用的 id，内容是消息本身。
    /// </summary>
    public class NetService : INetLinkSink
    {
        public const string SettingFile = "server.txt";

        /// <summary>
        /// 消息类型 -> Table 代码收它的事件 id（按 003_part 里把 content 转成这个类型的处理分支）。
        /// 同一消息在观战/回放控制器里另有 id（如观战斯诺克的 SELF_POWER_DIR_SYN、观战九球的
        /// WATCH_NINE_BROATCAST_CUE_ANGLE）；这里取对局中的 id，只在观战里收的消息取八球观战
        /// （CueControllerWatch）的 id。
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

        readonly Queue<PackageIn> mReceived = new Queue<PackageIn>();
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
            Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
        }

        /// <summary>连接服务器，先丢掉原来的链接和未派发的消息</summary>
        public void Connect(string host, int port)
        {
            if (mLink != null)
            {
                mLink.Destroy();
            }
            lock (mReceived)
            {
                mReceived.Clear();
            }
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
            mLink.SendMsg(new PackageOut(NetMsgTable.CmdOf(msg.Descriptor), msg.ToByteArray()));
        }

        /// <summary>每帧在主线程派发收到的消息</summary>
        public void Update()
        {
            while (true)
            {
                PackageIn pkg;
                lock (mReceived)
                {
                    if (mReceived.Count == 0)
                    {
                        return;
                    }
                    pkg = mReceived.Dequeue();
                }
                IMessage msg = NetMsgTable.Parse(pkg.Cmd, pkg.Body);
                if (msg == null)
                {
                    Log.Warning("NetService: unknown cmd " + pkg.Cmd);
                    continue;
                }
                EventID[] ids;
                if (!sEvents.TryGetValue(msg.GetType(), out ids))
                {
                    Log.Warning("NetService: nothing listens for " + msg.Descriptor.Name);
                    continue;
                }
                foreach (EventID id in ids)
                {
                    Singleton<EventEngine>.Instance.DispatchEvent(id, msg);
                }
            }
        }

        public void OnConnectError(NetWorkError e)
        {
            Log.Info("NetService: " + e);
            if (mConnectCallback != null)
            {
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
            lock (mReceived)
            {
                mReceived.Enqueue(msg);
            }
        }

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
