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
            // Logging the assembly's full name shows which GameMain build the host actually
            // loaded.
            Debug.Log("GameMain loaded: " + GetType().Assembly.FullName);
        }
    }

    /// <summary>
    /// GameMain 的入口：启动器按名字挂上它并依次调用 Init2、regBuglyUserId、regInstantiate、GetIp、
    /// InitAssetBundle、InitRootCanvas，之后每帧调用 UpdateGameMain。
    /// </summary>
    public class GameMainInit : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it is null until the first GameMainInit wakes;
        /// GameManager.setUICamera checks for that null.
        /// </summary>
        public static GameMainInit Instance;

        Action<string> mBuglyUserId;
        Action<string, Action<UnityEngine.Object>> mInstantiate;
        Action<Action<bool>> mShowRewardVideo;
        Action<long, Action<bool>> mLoadRewardVideo;
        Action<Action<int>> mShowFullScreenVideo;
        Action<long, Action<bool>> mLoadFullScreenVideo;
        Action mShowInterstitial;
        Action mLoadInterstitial;
        Action<bool> mLoadBanner;

        public string Ip = "";
        public GameObject RootCanvas;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>初始化各个服务，每一步报告进度</summary>
        public IEnumerator Init2(Action<string, float> setUpdateProgress)
        {
            // Each step reports a label and a fraction between 0.33 and 0.44 before doing its
            // work, and the yield after it gives the host a frame to show that progress.
            setUpdateProgress("初始化游戏...", 0.33f);
            Singleton<TimerAxis>.Instance.Create();
            Log.Info("GameMain: TimerAxis ready");
            yield return null;
            setUpdateProgress("加载配置...", 0.35f);
            Config.TableManager.Instance.Load();
            Log.Info("GameMain: tables loaded");
            yield return null;
            setUpdateProgress("连接服务器...", 0.38f);
            NetService.Instance.Init();
            yield return null;
            setUpdateProgress("初始化游戏...", 0.44f);
            yield return null;
        }

        /// <summary>启动器交来设置崩溃上报用户 id 的回调</summary>
        public void regBuglyUserId(Action<string> callback)
        {
            mBuglyUserId = callback;
            // The callback is invoked at once with the current player id, so PlayerModule must
            // already hold the id when the host registers; later id changes are not pushed through
            // it.
            mBuglyUserId(PlayerModule.Instance.PlayerId.ToString());
        }

        /// <summary>启动器交来从它的 Resources 加载的回调</summary>
        public void regInstantiate(Action<string, Action<UnityEngine.Object>> callback)
        {
            mInstantiate = callback;
        }

        /// <summary>启动器交来广告 SDK 的加载和播放回调</summary>
        public void regRewardVideo(Action<Action<bool>> show, Action<long, Action<bool>> load, Action<Action<int>> showVideo,
            Action<long, Action<bool>> loadVideo, Action showInterstitial, Action loadInterstitial, Action<bool> loadBanner)
        {
            mShowRewardVideo = show;
            mLoadRewardVideo = load;
            mShowFullScreenVideo = showVideo;
            mLoadFullScreenVideo = loadVideo;
            mShowInterstitial = showInterstitial;
            mLoadInterstitial = loadInterstitial;
            mLoadBanner = loadBanner;
        }

        /// <summary>取本机地址</summary>
        public void GetIp()
        {
            // Keeps the first IPv4 (InterNetwork) address among the host name's addresses; if
            // there is none, Ip keeps its previous value, which is empty at start.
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
            ResourceManager.Instance.InitAssetBundle();
        }

        /// <summary>创建根 UI 画布，跨场景保留</summary>
        public IEnumerator InitRootCanvas()
        {
            // Passing typeof(Canvas) adds the Canvas on creation. The EventSystem on the same
            // object lets UI receive input, and DontDestroyOnLoad keeps the root alive across
            // scene loads for UIManager.
            RootCanvas = new GameObject("UIRoot", typeof(Canvas));
            RootCanvas.AddComponent<EventSystem>();
            DontDestroyOnLoad(RootCanvas);
            UIManager.Instance.SetRoot(RootCanvas.transform);
            yield return null;
        }

        /// <summary>每帧由启动器调用</summary>
        public void UpdateGameMain()
        {
            Singleton<TimerAxis>.Instance.CheckTimer();
            NetService.Instance.Update();
            Singleton<HallStandIn>.Instance.Tick();
        }
    }
}
