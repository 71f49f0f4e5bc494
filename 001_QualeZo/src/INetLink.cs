/*
 * Declares the socket connection states, the internal command kinds for connection events, and the
 * contract for one network link. A link connects to a server by IP and port, reports its state and
 * sends outgoing packages.
 */
using System;

namespace QualeZo
{
    /// <summary>
    /// 链接状态
    /// </summary>
    public enum SCOKET_CONNECT_STATE
    {
        /// 未链接
        UNCONNECTED = -1,

        /// 已链接
        CONNECTED = 1,

        /// 中断链接(不允许重连)
        CONNECTE_STOP = 2,

    }

    /// <summary>
    /// 网络命令
    /// </summary>
    enum NetCmdType
    {
        NetCmd_Null,

        /// 连接成功
        NetCmd_ConnectSuccess,

        /// 连接错误
        NetCmd_ConnectError,

        /// 接受消息
        NetCmd_Recv,

        /// 连接关闭
        NetCmd_Close,

        /// 错误消息
        NetCmd_Error
    }

    public interface INetLink
    {
        int GetLinkID();

        SCOKET_CONNECT_STATE GetState();

        void Connect(String strServerIP, int port);

        void Disconnect();

        bool IsConnected();

        void SendMsg(PackageOut pkg);

        void Destroy();
    }
}
