/*
 * Carries command packets over a byte stream as length-prefixed frames. Write builds the whole
 * frame in one buffer and writes it in one call. Read first fills the 8-byte header, works out the
 * body size from the length field, then fills the body, looping until each buffer is complete.
 * Example: cmd 7 with a 3-byte body goes out as 11 bytes whose length field is 7.
 */
using System;
using System.IO;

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

    /// <summary>
    /// 网络包在链接上的帧：长度(4) 消息号(4) 消息体，整数为大端（同 Util.IntToByte）；
    /// 长度是其后消息号和消息体的字节数
    /// </summary>
    public static class Package
    {
        /// <summary>帧头字节数：长度和消息号</summary>
        public const int HeadSize = 8;

        /// <summary>把一个包写成一帧</summary>
        public static void Write(Stream stream, PackageOut pkg)
        {
            byte[] frame = new byte[HeadSize + pkg.Body.Length];
            // The length field does not count its own four bytes.
            Util.IntToByte(4 + pkg.Body.Length).CopyTo(frame, 0);
            Util.IntToByte(pkg.Cmd).CopyTo(frame, 4);
            pkg.Body.CopyTo(frame, HeadSize);
            stream.Write(frame, 0, frame.Length);
        }

        /// <summary>读一帧；流在帧前或帧中结束时返回 null</summary>
        public static PackageIn Read(Stream stream)
        {
            byte[] head = new byte[HeadSize];
            if (!ReadFull(stream, head))
            {
                return null;
            }
            byte[] cmd = new byte[4];
            Array.Copy(head, 4, cmd, 0, 4);
            // Body size is the length minus the command's four bytes; a length of 4 gives an empty
            // body.
            byte[] body = new byte[Util.Byte2Int(head) - 4];
            if (!ReadFull(stream, body))
            {
                return null;
            }
            return new PackageIn(Util.Byte2Int(cmd), body);
        }

        static bool ReadFull(Stream stream, byte[] buffer)
        {
            int done = 0;
            while (done < buffer.Length)
            {
                // Read may return fewer bytes than asked for, so the loop goes on until the buffer
                // is full; a result of 0 means the stream ended.
                int n = stream.Read(buffer, done, buffer.Length - done);
                if (n <= 0)
                {
                    // Bytes already taken for this frame are lost along with the failure.
                    return false;
                }
                done += n;
            }
            return true;
        }
    }
}
