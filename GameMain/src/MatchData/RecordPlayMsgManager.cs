/*
 * Replays a recorded message list in real time through a MonoBehaviour that survives scene loads.
 * StartPlayMsg resets the cursor and start time, then Play runs once right away and again from
 * every Update, sending each due message into NetService as if it had just arrived. When the
 * cursor passes the last message, the list is dropped and ShowEnd runs; StopPlayMsg drops the list
 * without it.
 */
using System.Collections.Generic;
using Google.Protobuf;
using QualeZo;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 挂在对象上的单例：第一次取 Instance 时建一个以 T 命名的对象挂上 T，切换场景时保留
    /// </summary>
    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T mInstance;

        public static T Instance
        {
            get
            {
                // Unity's == treats a destroyed component as null, so a destroyed instance is
                // replaced by a new object.
                if (mInstance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<T>();
                }
                return mInstance;
            }
        }
    }

    /// <summary>
    /// 播放录像：按每条消息记下的时刻（离录像开始的秒数，在帧时钟上）依次把它交给 NetService，
    /// 当作从服务器收到的消息，由 NetService 按它对收到的消息用的事件 id 经 EventEngine 派发，
    /// 和对局中收到时一样。同一帧到时的消息按录下的先后派发；一帧内的误差（千分之一秒）算作到时。
    /// 回放桌上放完最后一条就打开桌上的结果提示，它在回放模式下弹出"回放结束"（退出或重播）。
    /// </summary>
    public class RecordPlayMsgManager : SingletonMono<RecordPlayMsgManager>
    {
        const float TimeTolerance = 0.001f;

        List<PlayBackMsg> mDatas;
        int mNext;
        float mStartTime;

        /// <summary>从头播放 datas：时刻为 0 的消息马上派发，其余到时在 Update 里派发</summary>
        public void StartPlayMsg(List<PlayBackMsg> datas)
        {
            mDatas = datas;
            mNext = 0;
            mStartTime = Time.time;
            Play();
        }

        /// <summary>停止播放，没派发的消息不再派发</summary>
        public void StopPlayMsg()
        {
            mDatas = null;
        }

        void Update()
        {
            Play();
        }

        void Play()
        {
            // 监听者可能在派发中停止或重新开始播放，那时不再接着派发这一份
            List<PlayBackMsg> datas = mDatas;
            float elapsed = Time.time - mStartTime;
            // With the 0.001 s tolerance, a message stamped 1.200 is sent once elapsed reaches
            // 1.199.
            while (mDatas == datas && datas != null && mNext < datas.Count && datas[mNext].Time <= elapsed + TimeTolerance)
            {
                IMessage msg = datas[mNext].Msg;
                mNext++;
                // Each message is re-serialized with its command number, and NetService.Update
                // runs after every one, so each is handled before the next is fed in.
                NetService.Instance.OnReceive(new PackageIn(NetMsgTable.CmdOf(msg.Descriptor), msg.ToByteArray()));
                NetService.Instance.Update();
            }
            // An empty list ends on the first call, so StartPlayMsg with no messages goes straight
            // to ShowEnd.
            if (mDatas == datas && datas != null && mNext >= datas.Count)
            {
                mDatas = null;
                ShowEnd();
            }
        }

        /// <summary>放完了：打开结果提示 UICanvas/YouWinMessage。重播后再放完也要弹出，所以开着的先关上</summary>
        void ShowEnd()
        {
            GameObject canvas = GameObject.Find("UICanvas");
            if (!GameManager.Instance.isReplay || canvas == null)
            {
                return;
            }
            GameObject end = canvas.transform.Find("YouWinMessage").gameObject;
            // Turning it off first makes activation fire again even when the panel is already
            // showing.
            end.SetActive(false);
            end.SetActive(true);
        }
    }
}
