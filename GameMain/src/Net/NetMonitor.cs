/*
 * Counts bytes sent and received while IsOpen is true, adding the frame header size to each body
 * length. Interlocked keeps the totals consistent, because the reader thread and the sending
 * thread update them at the same time.
 */
using System.Threading;
using QualeZo;

namespace GameMain
{
    /// <summary>
    /// 网络监控：打开时累计收发的字节数（帧头加消息体），收包线程和主线程都会记
    /// </summary>
    public class NetMonitor : INetLinkMonitor
    {
        long mReceiveBytes;
        long mSendBytes;

        public bool IsOpen { get; set; }

        public void OnReceive(PackageIn msg)
        {
            if (IsOpen)
            {
                // A 100-byte body adds Package.HeadSize + 100.
                Interlocked.Add(ref mReceiveBytes, Package.HeadSize + msg.Body.Length);
            }
        }

        public void OnSend(PackageOut msg)
        {
            if (IsOpen)
            {
                Interlocked.Add(ref mSendBytes, Package.HeadSize + msg.Body.Length);
            }
        }

        public long GetTotalReceiveBytes()
        {
            return Interlocked.Read(ref mReceiveBytes);
        }

        public long GetTotalSendBytes()
        {
            return Interlocked.Read(ref mSendBytes);
        }
    }
}
