using System.Collections.Generic;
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
    /// 重播放的就是它。
    /// </summary>
    public class PlayBackData
    {
        public static PlayBackData Instance
        {
            get { return Singleton<PlayBackData>.Instance; }
        }

        /// <summary>正在录的这一局</summary>
        public PlayBackMsgList m_messageList = new PlayBackMsgList();

        /// <summary>最近录完的一局，没有为空录像</summary>
        public PlayBackMsgList CurTotalRecordMsg = new PlayBackMsgList();

        float mStartTime;

        /// <summary>记下一条消息，name 是消息名</summary>
        public void AddMsg(IMessage msg, string name)
        {
            if (m_messageList.Datas.Count == 0)
            {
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
            if (m_messageList.Datas.Count > 0)
            {
                CurTotalRecordMsg = m_messageList;
            }
            m_messageList = new PlayBackMsgList();
        }
    }
}
