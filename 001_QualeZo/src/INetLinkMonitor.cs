namespace QualeZo
{
    /// <summary>
    /// 网络监控者
    /// </summary>
    public interface INetLinkMonitor
    {
        /// <summary>
        /// Totals are long, so counts can pass int's limit of 2^31-1 bytes.
        /// </summary>
        bool IsOpen { get; set; }

        /// <summary>
        /// 接受消息
        /// </summary>
        /// <param name="msg"></param>
        void OnReceive(PackageIn msg);

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msg"></param>
        void OnSend(PackageOut msg);

        /// <summary>
        /// 获取当前所有收到的字节数
        /// </summary>
        /// <returns></returns>
        long GetTotalReceiveBytes();

        /// <summary>
        /// 获取总共发出的字节数
        /// </summary>
        /// <returns></returns>
        long GetTotalSendBytes();
    }
}
