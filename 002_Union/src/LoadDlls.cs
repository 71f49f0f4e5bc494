/*
 * Loads the game's code assemblies from raw bytes at startup and hands control to them through
 * reflection. doLoad runs the stages in order (QualeZo, GameMain, GameTable, then the root
 * canvas), yields a frame between steps so the launch progress bar visibly advances, and calls the
 * bound callback at the end. The GameMain stage adds GameMainInit as a component on this object,
 * runs its Init2 coroutine and registers host-side callbacks for progress, user id, resource
 * loading and ads. Later calls such as InitAssetBundle, InitRootCanvas and UpdateDll reach that
 * same component by method name. A missing DLL file only logs and skips its stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using QualeZo;

class LoadDlls : MonoBehaviour
{
    public delegate void DoneCallback();
    DoneCallback mDoneCallback;

    Assembly mQualeZoAssembly;

    Assembly mGameMainAssembly;

    Assembly mGameTableAssembly;


    Type mQualeZoInitType;
    Component mQualeZoInit;

    Type mGameMainInitType;
    Component mGameMainInit;


    /// <summary>
    /// Cached on the first gameMainUpdate call so that the lookup by name happens only once.
    /// </summary>
    MethodInfo gameMainUpdateMethodInfo;

    void Awake()
    {
        EventReportStartUp.Instance.GetEventReport("load_dlls", "加载dlls");
        LaunchPanel.Instance.updateProgress("加载资源...", 1.0f);
    }

    public void bindCallback(DoneCallback callback)
    {
        mDoneCallback = callback;
    }

    /// <summary>
    /// The callback is not cleared, so each call of done invokes it again.
    /// </summary>
    void done()
    {
        EventReportStartUp.Instance.GetEventReport("load_dlls", "加载dlls完成");
        if (mDoneCallback != null)
        {
            mDoneCallback();
        }
    }

    public void UpdateDll()
    {
        gameMainUpdate();
    }

    /// <summary>
    /// Subscribes the method of this class named currEventName to the event eventName on obj,
    /// searching public, non-public, static and instance members. The handler must match the
    /// event's delegate type, or CreateDelegate throws. If the event does not exist, nothing
    /// happens.
    /// </summary>
    void addEventMethod(Type dllType, string eventName, string currEventName, object obj)
    {
        EventInfo mInfo = dllType.GetEvent(eventName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        QualeZo.Log.Info("addEventMethod eventName  {0} eventInfo {1}   ", eventName, mInfo);
        if (mInfo != null)
        {
            Type currType = mInfo.EventHandlerType;

            MethodInfo methodHandler = this.GetType().GetMethod(currEventName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

            QualeZo.Log.Info("addEventMethod currEventName  {0}   methodHandler  {1} ", currEventName, methodHandler);
            Delegate currDelegate = Delegate.CreateDelegate(currType, methodHandler);


            MethodInfo addInfo = mInfo.GetAddMethod();
            addInfo.Invoke(obj, new object[] { currDelegate });

            QualeZo.Log.Info("addEventMethod end ");


            // For mDecodeFileByteLength, the event is also read as a field of the same name, which
            // holds the subscribed delegate. That delegate is invoked once right away with the
            // path of res/table/luckyShotConfig.json under persistentDataPath, each backslash
            // replaced by two forward slashes.
            if (eventName == "mDecodeFileByteLength")
            {
                FieldInfo setBytes = dllType.GetField(eventName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                QualeZo.Log.Info("addEventMethod eventName   " + eventName);
                QualeZo.Log.Info("addEventMethod field   " + setBytes);
                if (setBytes != null)
                {
                    object fieldValue = setBytes.GetValue(obj);
                    QualeZo.Log.Info("addEventMethod fieldValue   " + fieldValue);
                    if (fieldValue != null && fieldValue is Delegate)
                    {
                        QualeZo.Log.Info("addEventMethod fieldValue1111   ");
                        object retValue = (fieldValue as Delegate).DynamicInvoke(((Application.persistentDataPath) + "/res/table/luckyShotConfig.json").Replace("\\", "//"));
                        QualeZo.Log.Info("addEventMethod fieldValue222   " + retValue);

                    }
                }
            }
        }
    }

    public void Load()
    {
        StartCoroutine(doLoad());
    }

    /// <summary>
    /// Each yield return null lets one frame render so the progress value set just before it is
    /// drawn. The order matters: InitRootCanvas invokes a method on the GameMainInit component that
    /// LoadGameMin creates.
    /// </summary>
    IEnumerator doLoad()
    {
        Debug.Log("** doLoad 1");
        yield return null;
        LaunchPanel.Instance.updateProgress("启动游戏...", 0f);
        yield return null;
        Debug.Log("** doLoad 2");
        yield return StartCoroutine(LoadQualeZo());
        LaunchPanel.Instance.updateProgress("启动游戏...", 0.25f);
        yield return null;
        Debug.Log("** doLoad 3");
        yield return StartCoroutine(LoadGameMin());
        LaunchPanel.Instance.updateProgress("启动游戏...", 0.50f);
        yield return null;
        Debug.Log("** doLoad 4");
        yield return StartCoroutine(LoadGameTable());
        LaunchPanel.Instance.updateProgress("启动游戏...", 0.75f);
        yield return null;
        Debug.Log("** doLoad 5");
        yield return StartCoroutine(InitRootCanvas());
        LaunchPanel.Instance.updateProgress("进入游戏...", 1.0f);
        yield return null;
        Debug.Log("** doLoad 6");
        done();
        Debug.Log("** doLoad 7");
    }

    IEnumerator LoadQualeZo()
    {
        Debug.Log("LoadQualeZo 1");
        if (File.Exists(GameStatic.QualeZoDllPath))
        {
            byte[] QualeZoDllBuf = File.ReadAllBytes(GameStatic.QualeZoDllPath);
            // The whole file is read into memory, and Assembly.Load loads the code from that byte
            // array.
            mQualeZoAssembly = Assembly.Load(QualeZoDllBuf);
            LaunchPanel.Instance.updateProgress("启动游戏...", 0.10f);
            yield return null;

            Debug.Log("LoadQualeZo 2");

            mQualeZoAssembly.GetType("QualeZo.CDLL");
            LaunchPanel.Instance.updateProgress("启动游戏...", 0.15f);
            yield return null;

            Type testType = mQualeZoAssembly.GetType("QualeZo.QualezoTestMono");
            gameObject.AddComponent(testType);
            LaunchPanel.Instance.updateProgress("启动游戏...", 0.20f);
            yield return null;


            Debug.Log("LoadQualeZo 3");
        }
        else
        {
            Debug.Log("LoadQualeZo 4");
        }
    }


    IEnumerator LoadGameMin()
    {
        Debug.Log("LoadGameMin 1");
        if (File.Exists(GameStatic.GameMainDllPath))
        {
            byte[] buf = File.ReadAllBytes(GameStatic.GameMainDllPath);
            mGameMainAssembly = Assembly.Load(buf);
            LaunchPanel.Instance.updateProgress("启动游戏...", 0.30f);
            yield return null;

            Debug.Log("LoadGameMin 2");

            yield return StartCoroutine(
                InitGameMain()
               );


            LaunchPanel.Instance.updateProgress("启动游戏...", 0.45f);
            yield return null;


            Debug.Log("LoadGameMin 3");
        }
        else
        {
            Debug.Log("LoadGameMin 4");
        }
    }

    /// <summary>
    /// Each GameMainInit method is looked up by name, so a missing name gives a null MethodInfo and
    /// the following Invoke fails, while an overloaded name makes GetMethod throw. The Init2
    /// coroutine finishes before any callbacks are registered, and asset bundles are initialised
    /// last.
    /// </summary>
    IEnumerator InitGameMain()
    {
        mGameMainAssembly.GetType("GameMain.CDLL");
        mGameMainAssembly.CreateInstance("GameMain.CDLL");

        LaunchPanel.Instance.updateProgress("启动游戏...", 0.31f);
        yield return null;
        LaunchPanel.Instance.updateProgress("启动游戏...", 0.32f);
        yield return null;

        Debug.Log("InitGameMain 1");

        Type testType = mGameMainAssembly.GetType("GameMain.TestMono");
        gameObject.AddComponent(testType);

        Debug.Log("InitGameMain 2");
        mGameMainInitType = mGameMainAssembly.GetType("GameMain.GameMainInit");
        mGameMainInit = gameObject.AddComponent(mGameMainInitType); //init 属性设置完成

        Debug.Log("InitGameMain 3");
        System.Action<string, float> setUpdateProgress = (des, progress) =>
        {
            Debug.Log("dll setUpdateProgress " + des + " " + progress);

            LaunchPanel.Instance.updateProgress(des, progress);
        };
        // Init2 receives a progress setter that writes straight to the launch panel, so GameMain
        // drives the bar while its IEnumerator runs as a nested coroutine.
        var initIE = (IEnumerator)mGameMainInitType.GetMethod("Init2").Invoke(mGameMainInit, new object[] { setUpdateProgress });

        yield return StartCoroutine(initIE);

        System.Action<string> regBuglyUserIdCallback = (userId) =>
        {
            BuglyAgent.SetUserId(userId);
        };
        mGameMainInitType.GetMethod("regBuglyUserId").Invoke(mGameMainInit, new object[] { regBuglyUserIdCallback });

        // Resources.Load is synchronous, so the callback runs before the invoker returns, and it
        // receives null when nothing exists at that path.
        System.Action<string, Action<UnityEngine.Object>> regInstantiate = (file, callback) =>
         {
             callback(Resources.Load(file));
         };
        mGameMainInitType.GetMethod("regInstantiate").Invoke(mGameMainInit, new object[] { regInstantiate });

        regRewardVideo();



        Debug.Log("InitGameMain 4");

        //---获取真实IP地址

        mGameMainInitType.GetMethod("GetIp").Invoke(mGameMainInit, null);


        Debug.Log("InitGameMain 5");

        InitAssetBundle();


        Debug.Log("InitGameMain 6");
        yield return null;
    }
    public void InitAssetBundle()
    {
        mGameMainInitType.GetMethod("InitAssetBundle").Invoke(mGameMainInit, null);
    }

    public IEnumerator InitRootCanvas()
    {
        var initIE = (IEnumerator)mGameMainInitType.GetMethod("InitRootCanvas").Invoke(mGameMainInit, null);
        yield return StartCoroutine(initIE);
        yield return null;
    }
    /// <summary>
    /// Needs mGameMainInitType, which InitGameMain sets. The invoke is skipped while either the
    /// method lookup or the component is null.
    /// </summary>
    private void gameMainUpdate()
    {
        if (gameMainUpdateMethodInfo == null)
        {
            gameMainUpdateMethodInfo = mGameMainInitType.GetMethod("UpdateGameMain");
        }
        if (gameMainUpdateMethodInfo != null && mGameMainInit != null)
        {

            gameMainUpdateMethodInfo.Invoke(mGameMainInit, null);
        }
    }

    IEnumerator LoadGameTable()
    {
        Debug.Log("LoadGameTable 1");
        if (File.Exists(GameStatic.GameTablePath))
        {
            LaunchPanel.Instance.updateProgress("启动游戏...", 0.55f);
            yield return null;


            byte[] buf = File.ReadAllBytes(GameStatic.GameTablePath);
            mGameTableAssembly = Assembly.Load(buf);
            LaunchPanel.Instance.updateProgress("启动游戏...", 0.60f);
            yield return null;
            Debug.Log("LoadGameTable 2");

            InitGameTable();
            LaunchPanel.Instance.updateProgress("启动游戏...", 0.70f);
            yield return null;
            Debug.Log("LoadGameTable 3");
        }
        else
        {
            Debug.Log("LoadGameTable 4");
        }
    }

    void InitGameTable()
    {
        Debug.Log("InitGameTable 1");
        // TableInit is looked up without a namespace; adding it as a component is the whole table
        // initialisation step.
        Type tableType = mGameTableAssembly.GetType("TableInit");
        gameObject.AddComponent(tableType);
        Debug.Log("InitGameTable 2");
    }
    /// <summary>
    /// Adds the ad handler component and passes seven delegates to GameMain's regRewardVideo, so
    /// their order in the array must match that method's parameter list. Both load delegates report
    /// the handler's load result only when a callback is given. loadVideo ignores its userId, while
    /// load passes it on as a string.
    /// </summary>
    void regRewardVideo()
    {
        ChuanShanJiaHandle csjHandle = gameObject.AddComponent<ChuanShanJiaHandle>();
        Debug.Log("regRewardVideo 1");
        MethodInfo function = mGameMainInitType.GetMethod("regRewardVideo");
        Debug.Log("regRewardVideo 2");
        System.Action<System.Action<bool>> show = (callback) =>
        {
            Debug.Log("regRewardVideo 3");
            csjHandle.ShowExpressRewardAd(callback);
        };
        Debug.Log("regRewardVideo 4");
        System.Action<long, System.Action<bool>> load = (userId, callback) =>
        {
            var result = csjHandle.LoadExpressRewardAd((userId).ToString());
            if (callback != null)
                callback(result);
        };
        Debug.Log("regRewardVideo 5");

        System.Action<System.Action<int>> showVideo = (callback) =>
        {
            Debug.Log("regRewardVideo 6");
            csjHandle.ShowFullScreenVideoAd(callback);
        };
        Debug.Log("regRewardVideo 7");
        System.Action<long, System.Action<bool>> loadVideo = (userId, callback) =>
        {
            var result = csjHandle.LoadFullScreenVideoAd();
            if (callback != null)
                callback(result);
        };

        System.Action showExpressInterstitialAd = () =>
        {
            csjHandle.ShowExpressInterstitialAd();
        };
        System.Action loadExpressInterstitialAd = () =>
        {
            csjHandle.LoadExpressInterstitialAd();
        };

        System.Action<bool> loadExpressBannerAd = (visible) =>
        {
            csjHandle.LoadExpressBannerAd(visible);
        };
        function.Invoke(mGameMainInit, new object[] { show, load, showVideo, loadVideo,showExpressInterstitialAd, loadExpressInterstitialAd, loadExpressBannerAd });

        Debug.Log("regRewardVideo 5");
    }
}
