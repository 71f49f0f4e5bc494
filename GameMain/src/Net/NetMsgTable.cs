/*
 * Maps message ids to protobuf descriptors. The static constructor scans this assembly once for
 * every concrete IMessage type, reads its static Descriptor property and files it under CmdOf.
 * NetService stamps outgoing packets with CmdOf and turns incoming bodies back into typed messages
 * with Parse, so an id matches on receipt whenever the full name matches.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace GameMain
{
    /// <summary>
    /// 消息号表：链接上每种消息的消息号是它全名的 FNV-1a 32 位散列（与 proto 文件里的顺序无关），
    /// 收到的消息体按消息号用生成的 Parser 解析。表由 GameMain 程序集里所有生成的消息类建成。
    /// </summary>
    public static class NetMsgTable
    {
        static readonly Dictionary<int, MessageDescriptor> sByCmd = new Dictionary<int, MessageDescriptor>();

        static NetMsgTable()
        {
            foreach (Type type in typeof(NetMsgTable).Assembly.GetTypes())
            {
                if (type.IsAbstract || !typeof(IMessage).IsAssignableFrom(type))
                {
                    continue;
                }
                PropertyInfo property = type.GetProperty("Descriptor", BindingFlags.Public | BindingFlags.Static);
                MessageDescriptor descriptor = (MessageDescriptor)property.GetValue(null);
                // Uses indexer assignment rather than Add, so a repeated id overwrites the earlier
                // entry instead of throwing.
                sByCmd[CmdOf(descriptor)] = descriptor;
            }
        }

        /// <summary>消息的消息号</summary>
        public static int CmdOf(MessageDescriptor descriptor)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(descriptor.FullName))
            {
                // uint arithmetic wraps modulo 2^32 in the default unchecked context. The final
                // cast keeps the bit pattern, so an id can be negative.
                hash = (hash ^ b) * 16777619;
            }
            return (int)hash;
        }

        /// <summary>按消息号解析消息体；不认识的消息号返回 null</summary>
        public static IMessage Parse(int cmd, byte[] body)
        {
            MessageDescriptor descriptor;
            if (!sByCmd.TryGetValue(cmd, out descriptor))
            {
                return null;
            }
            return descriptor.Parser.ParseFrom(body);
        }

        /// <summary>表里的所有消息</summary>
        public static IEnumerable<MessageDescriptor> All
        {
            get { return sByCmd.Values; }
        }
    }
}
