namespace QualeZo
{
    /// <summary>
    /// 发送的网络包：消息号和消息体
    /// </summary>
    public class PackageOut
    {
        public int Cmd;
        public byte[] Body;

        public PackageOut(int cmd, byte[] body)
        {
            Cmd = cmd;
            Body = body;
        }
    }

    /// <summary>
    /// 收到的网络包：消息号和消息体
    /// </summary>
    public class PackageIn
    {
        public int Cmd;
        public byte[] Body;

        public PackageIn(int cmd, byte[] body)
        {
            Cmd = cmd;
            Body = body;
        }
    }
}
