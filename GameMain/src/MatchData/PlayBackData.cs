/*
 * Records a match as a timed list of protobuf messages and keeps the latest finished recording
 * both in memory and in a file. AddMsg appends to the recording in progress, timing each message
 * from the first one. ResetData closes it, and only a non-empty recording replaces
 * CurTotalRecordMsg and overwrites the file. The constructor runs on first access to Instance and
 * reloads that file, so a recording from an earlier run can be replayed. Save and Load share one
 * binary layout, so a change to one must be matched in the other.
 */
using System.Collections.Generic;
using System.IO;
using Google.Protobuf;
using QualeZo;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 录像里的一条消息：消息名、消息、记下时离录像开始的秒数
    /// </summary>
    public class PlayBackMsg
    {
        public string TocName;
        public IMessage Msg;
        public float Time;
    }

    /// <summary>
    /// 一局的录像：按记下的先后排的消息
    /// </summary>
    public class PlayBackMsgList
    {
        public readonly List<PlayBackMsg> Datas = new List<PlayBackMsg>();
    }

    /// <summary>
    /// 录像数据：对局中把对手收到的消息（发给客户端的形式）依次记进 m_messageList，
    /// 第一条消息的时刻为录像的 0 秒。ResetData 结束这一局的录像，它成为 CurTotalRecordMsg，
    /// 重播放的就是它；它也存进 persistent data 的 record.bytes，以后启动时（回放桌）从那里读回。
    /// </summary>
    public class PlayBackData
    {
        public const string RecordFile = "record.bytes";

        public static PlayBackData Instance
        {
            get { return Singleton<PlayBackData>.Instance; }
        }

        public PlayBackData()
        {
            string path = RecordPath;
            if (File.Exists(path))
            {
                CurTotalRecordMsg.Datas.AddRange(Load(path));
            }
        }

        static string RecordPath
        {
            get { return Path.Combine(Application.persistentDataPath, RecordFile); }
        }

        /// <summary>正在录的这一局</summary>
        public PlayBackMsgList m_messageList = new PlayBackMsgList();

        /// <summary>最近录完的一局，没有为空录像</summary>
        public PlayBackMsgList CurTotalRecordMsg = new PlayBackMsgList();

        /// <summary>
        /// Time.time when the first message of the current recording was added; every stored time
        /// is an offset from it, so the first message is at 0.
        /// </summary>
        float mStartTime;

        /// <summary>记下一条消息，name 是消息名</summary>
        public void AddMsg(IMessage msg, string name)
        {
            if (m_messageList.Datas.Count == 0)
            {
                // Time.time is frame time, so messages added in the same frame get the same
                // offset.
                mStartTime = Time.time;
            }
            PlayBackMsg data = new PlayBackMsg();
            data.TocName = name;
            data.Msg = msg;
            data.Time = Time.time - mStartTime;
            m_messageList.Datas.Add(data);
        }

        /// <summary>结束这一局的录像：录到了消息就把它留作 CurTotalRecordMsg，再开始新的一局</summary>
        public void ResetData()
        {
            // An empty recording is discarded, leaving the previous CurTotalRecordMsg and file
            // untouched.
            if (m_messageList.Datas.Count > 0)
            {
                CurTotalRecordMsg = m_messageList;
                Save(RecordPath, CurTotalRecordMsg.Datas);
            }
            m_messageList = new PlayBackMsgList();
        }

        /// <summary>录像文件：每条消息依次为时刻、消息名、消息号、消息体长度和消息体</summary>
        public static void Save(string path, List<PlayBackMsg> datas)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                foreach (PlayBackMsg data in datas)
                {
                    byte[] body = data.Msg.ToByteArray();
                    // BinaryWriter writes the float as 4 bytes and the string with a length
                    // prefix. The command number from NetMsgTable.CmdOf is what Load uses to
                    // rebuild the message, while TocName is stored only as a label.
                    writer.Write(data.Time);
                    writer.Write(data.TocName);
                    writer.Write(NetMsgTable.CmdOf(data.Msg.Descriptor));
                    writer.Write(body.Length);
                    writer.Write(body);
                }
            }
        }

        /// <summary>读回 Save 存的录像</summary>
        public static List<PlayBackMsg> Load(string path)
        {
            List<PlayBackMsg> datas = new List<PlayBackMsg>();
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                // Records are read back to back until the stream ends; a file cut short inside a
                // record makes a read throw.
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    PlayBackMsg data = new PlayBackMsg();
                    data.Time = reader.ReadSingle();
                    data.TocName = reader.ReadString();
                    int cmd = reader.ReadInt32();
                    data.Msg = NetMsgTable.Parse(cmd, reader.ReadBytes(reader.ReadInt32()));
                    datas.Add(data);
                }
            }
            return datas;
        }
    }
}
