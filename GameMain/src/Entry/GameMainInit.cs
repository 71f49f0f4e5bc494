using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using QualeZo;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameMain
{
    /// <summary>
    /// GameMain 程序集的标记类，启动器加载 GameMain.bytes 后按名字创建它
    /// </summary>
    public class CDLL
    {
    }

    /// <summary>
    /// 启动器加载 GameMain.bytes 后挂到入口对象上，报告 GameMain 已载入
    /// </summary>
    public class TestMono : MonoBehaviour
    {
        void Start()
        {
            Debug.Log("GameMain loaded: " + GetType().Assembly.FullName);
        }
    }

    /// <summary>
    /// GameMain 的入口：启动器按名字挂上它并依次调用 Init2、regBuglyUserId、regInstantiate、GetIp、
    /// InitAssetBundle、InitRootCanvas，之后每帧调用 UpdateGameMain。
    /// </summary>
    public class GameMainInit : MonoBehaviour
    {
        public static GameMainInit Instance;

        Action<string> mBuglyUserId;
        Action<string, Action<UnityEngine.Object>> mInstantiate;

        public string Ip = "";
        public GameObject RootCanvas;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>初始化各个服务，每一步报告进度</summary>
        public IEnumerator Init2(Action<string, float> setUpdateProgress)
        {
            setUpdateProgress("初始化游戏...", 0.33f);
            Singleton<TimerAxis>.Instance.Create();
            Log.Info("GameMain: TimerAxis ready");
            yield return null;
            setUpdateProgress("初始化游戏...", 0.44f);
            yield return null;
        }

        /// <summary>启动器交来设置崩溃上报用户 id 的回调</summary>
        public void regBuglyUserId(Action<string> callback)
        {
            mBuglyUserId = callback;
        }

        /// <summary>启动器交来从它的 Resources 加载的回调</summary>
        public void regInstantiate(Action<string, Action<UnityEngine.Object>> callback)
        {
            mInstantiate = callback;
        }

        /// <summary>取本机地址</summary>
        public void GetIp()
        {
            foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    Ip = address.ToString();
                    break;
                }
            }
            Log.Info("GameMain: ip " + Ip);
        }

        public void InitAssetBundle()
        {
        }

        /// <summary>创建根 UI 画布，跨场景保留</summary>
        public IEnumerator InitRootCanvas()
        {
            RootCanvas = new GameObject("UIRoot", typeof(Canvas));
            RootCanvas.AddComponent<EventSystem>();
            DontDestroyOnLoad(RootCanvas);
            yield return null;
        }

        /// <summary>每帧由启动器调用</summary>
        public void UpdateGameMain()
        {
            Singleton<TimerAxis>.Instance.CheckTimer();
        }
    }
}
