/*
 * Lists network result codes and two callback signatures that each receive one of these codes, a
 * state string and an extra object.
 */
namespace QualeZo
{
    public enum NetWorkError
    {
        /// <summary>
        /// This value is zero, so an unset NetWorkError reads as no result.
        /// </summary>
        NetWorkError_null = 0,
        /// <summary>
        /// 网络没有连接
        /// </summary>
        NetWorkError_UnConnect = 1,
        /// <summary>
        /// 网络连接成功
        /// </summary>
        NetWorkError_ConnectSuccess = 2,
        /// <summary>
        /// 网络中断连接
        /// </summary>
        NetWorkError_DisConnect = 3,
        /// <summary>
        /// 网络连接失败
        /// </summary>
        NetWorkError_ConnectFailed = 4,
    }

    public delegate void HttpCallback(NetWorkError e,string state, object extrans);

    public delegate void SendHttpsCallback(NetWorkError e,string state, object extrans);

}
