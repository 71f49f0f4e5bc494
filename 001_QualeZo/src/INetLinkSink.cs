namespace QualeZo
{
    public delegate void ConnectCallback(bool ret);

    /// <summary>
    /// 网络消息监听
    /// </summary>
    public interface INetLinkSink
    {
        /// <summary>
        /// The reason comes as a NetWorkError.
        /// </summary>
        void OnConnectError(NetWorkError e);

        /// <summary>
        /// 重连成功
        /// </summary>
        void OnReConnected();

        /// <summary>
        /// Write-only, so callers can hand a callback to the sink but never read it back.
        /// </summary>
        ConnectCallback connectCallback { set; }

        /// <summary>
        /// 接收消息
        /// </summary>
        /// <param name="msg"></param>
        void OnReceive(PackageIn msg);

        /// <summary>
        /// 连接已断开
        /// </summary>
        void OnDisConnect();

        /// <summary>
        /// 连接关闭
        /// </summary>
        void OnClose();
    }
}
