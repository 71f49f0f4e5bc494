/*
 * Owns one blocking TCP connection. Connect opens it on the caller's thread and starts a
 * background reader that loops on Package.Read, handing each packet to the monitor and then the
 * sink. Sends run on whichever thread calls them, under a lock, so frames from different threads
 * do not interleave. mState is volatile because both threads touch it, and it decides whether a
 * drop is reported: Lost raises OnDisConnect only while the state is CONNECTED, and Disconnect
 * leaves that state before closing.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using QualeZo;

namespace GameMain
{
    /// <summary>
    /// 到服务器的 TCP 链接：包按 Package 的帧收发。收包在自己的线程里，收到的包和断开交给 sink
    /// （在收包线程上调用），收发字节数记到 monitor。
    /// </summary>
    public class NetLink : INetLink
    {
        readonly int mLinkId;
        readonly INetLinkSink mSink;
        readonly INetLinkMonitor mMonitor;
        readonly object mWriteLock = new object();

        TcpClient mClient;
        NetworkStream mStream;
        volatile SCOKET_CONNECT_STATE mState = SCOKET_CONNECT_STATE.UNCONNECTED;

        public NetLink(int linkId, INetLinkSink sink, INetLinkMonitor monitor)
        {
            mLinkId = linkId;
            mSink = sink;
            mMonitor = monitor;
        }

        public int GetLinkID()
        {
            return mLinkId;
        }

        public SCOKET_CONNECT_STATE GetState()
        {
            return mState;
        }

        public bool IsConnected()
        {
            return mState == SCOKET_CONNECT_STATE.CONNECTED;
        }

        /// <summary>连接服务器，结果（成功也是）经 sink.OnConnectError 报告；连上后开始收包</summary>
        public void Connect(String strServerIP, int port)
        {
            mClient = new TcpClient();
            // Turns off Nagle batching, so small messages go out at once.
            mClient.NoDelay = true;
            try
            {
                mClient.Connect(strServerIP, port);
            }
            catch (SocketException)
            {
                // The state stays UNCONNECTED, so IsConnected is false and NetService.Send drops
                // messages.
                mClient.Close();
                mClient = null;
                mSink.OnConnectError(NetWorkError.NetWorkError_ConnectFailed);
                return;
            }
            mStream = mClient.GetStream();
            mState = SCOKET_CONNECT_STATE.CONNECTED;
            Thread reader = new Thread(Receive);
            // A background thread, so a reader blocked in Read does not keep the process alive.
            reader.IsBackground = true;
            reader.Name = "NetLink" + mLinkId;
            // The reader receives the stream as its argument. It ends when Read throws or returns
            // null, and closing the client makes it throw.
            reader.Start(mStream);
            mSink.OnConnectError(NetWorkError.NetWorkError_ConnectSuccess);
        }

        /// <summary>发出一个包；链接已断时报告断开</summary>
        public void SendMsg(PackageOut pkg)
        {
            try
            {
                lock (mWriteLock)
                {
                    Package.Write(mStream, pkg);
                }
            }
            catch (IOException)
            {
                Lost();
                return;
            }
            mMonitor.OnSend(pkg);
        }

        /// <summary>主动断开，报告关闭</summary>
        public void Disconnect()
        {
            if (mClient == null)
            {
                return;
            }
            // Set before Close, so the read failure this close causes on the reader thread hits
            // the state check in Lost and raises no OnDisConnect.
            mState = SCOKET_CONNECT_STATE.UNCONNECTED;
            mClient.Close();
            mClient = null;
            mSink.OnClose();
        }

        /// <summary>断开且不再重连</summary>
        public void Destroy()
        {
            Disconnect();
            // Overwrites the UNCONNECTED state that Disconnect set. Any state other than CONNECTED
            // keeps Lost silent.
            mState = SCOKET_CONNECT_STATE.CONNECTE_STOP;
        }

        void Receive(object stream)
        {
            while (true)
            {
                PackageIn pkg;
                try
                {
                    pkg = Package.Read((Stream)stream);
                }
                catch (IOException)
                {
                    pkg = null;
                }
                catch (ObjectDisposedException)
                {
                    pkg = null;
                }
                if (pkg == null)
                {
                    break;
                }
                mMonitor.OnReceive(pkg);
                // Runs on the reader thread, monitor first and then sink. NetService only queues
                // the packet here and handles it later in Update.
                mSink.OnReceive(pkg);
            }
            Lost();
        }

        /// <summary>链接断了（不是 Disconnect 断的）：报告一次</summary>
        void Lost()
        {
            // Both the reader's exit and a failed send lead here. Once the state has left
            // CONNECTED, later calls return early.
            if (mState != SCOKET_CONNECT_STATE.CONNECTED)
            {
                return;
            }
            mState = SCOKET_CONNECT_STATE.UNCONNECTED;
            mSink.OnDisConnect();
        }
    }
}
