/*
 * Boots the game from a launch scene. Awake configures logging. Start then shows a launch canvas
 * and runs a callback chain that prepares resources, checks for updates and loads the game's dlls.
 * Each stage is a component added to this same GameObject, and it calls the next stage when it
 * finishes. When the last stage reports back, the canvas is removed and Update starts driving the
 * loaded dll component every frame.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;

public class GameEntryAndroid: MonoBehaviour
{
    /// <summary>
    /// Logging switches used outside the Windows editor: Awake opens the log only when IsLog is
    /// true, at LogLevelConfig, with LogWrite as the second argument.
    /// </summary>
    public static bool IsLog = true;
    public static QualeZo.LogLevel LogLevelConfig = QualeZo.LogLevel.Fatel;
    public static bool LogWrite = false;

    /// <summary>
    /// Set only by HandleDone; until then Update leaves the dll component alone.
    /// </summary>
    bool mStartPipelineDone = false;
    GameObject mCanvasLanuch;
    LoadDlls mLoadDlls;

    static GameEntryIOS mGameEntry;

    private void Awake()
    {
        if (mGameEntry != null)
        {
            Destroy(this);
            return;
        }

        EventReportStartUp.Instance.GetEventReport("start_game", "启动游戏");

        BuglyAgent.EnableExceptionHandler();
        
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Editor-only log filter: the file holds a level number and comma-separated group
            // names, divided by a colon. For example, "2:DevAlpha,UI" opens the log at level 2 and
            // enables the groups DevAlpha and UI.
            if (File.Exists("Log/DebugFilter"))
            {
                byte[] buffer = File.ReadAllBytes("Log/DebugFilter");
                if (buffer != null)
                {
                    string[] parms = Encoding.Default.GetString(buffer).Split(':');
                    string[] levels = parms[0].Split(',');
                    string[] groups = parms[1].Split(',');
                    QualeZo.Log.Open((QualeZo.LogLevel)int.Parse(levels[0]), true);
                    for (int i = 0; i < groups.Length; i++)
                    {
                        QualeZo.Log.OpenGroup(groups[i]);
                    }
                }
                else
                {
                    QualeZo.Log.Open(QualeZo.LogLevel.Fatel, true);
                    QualeZo.Log.OpenGroup("DevAlpha");
                    QualeZo.Log.OpenGroup("DevBeta");
                }
            }
            else
            {
                QualeZo.Log.Open(QualeZo.LogLevel.Fatel, true);
                QualeZo.Log.OpenGroup("DevAlpha");
                QualeZo.Log.OpenGroup("DevBeta");
            }
        }
        else
        {
            if (IsLog)
            {
                QualeZo.Log.Open(LogLevelConfig,LogWrite);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Kept across scene loads so the stage components added below, and the per-frame dll
        // updates, outlive scene changes.
        DontDestroyOnLoad(gameObject);
        LoadLanuchPanel();
        mStartPipelineDone = false;
        // Stages run in the order PrepareRes, CheckUpdate, LoadDlls, HandleDone; on iOS, its own
        // prepare and update-check components are used instead.
        startPipeline();
    }

    // Update is called once per frame
    void Update()
    {
        // Both checks are needed: if LoadDlls calls back during Load, the flag is set before
        // mLoadDlls is assigned.
        if (mStartPipelineDone && mLoadDlls)
        {
            mLoadDlls.UpdateDll();
        }
    }

    void startPipeline()
    {
        HandlePrepareRes();
    }

    void HandlePrepareRes()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PrepareResIOS iosComp = this.gameObject.AddComponent<PrepareResIOS>();
            iosComp.bindCallback(HandleCheckUpdate);
            iosComp.handleRes();
            return;
        }
        PrepareRes comp = this.gameObject.AddComponent<PrepareRes>();
        comp.bindCallback(HandleCheckUpdate);
        comp.handleRes();
    }

    void HandleCheckUpdate()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            CheckUpdateIOS iosComp = this.gameObject.AddComponent<CheckUpdateIOS>();
            iosComp.bindCallback(HandleLoadDlls);
            iosComp.checkUpdate();
            return;
        }
        CheckUpdate comp = this.gameObject.AddComponent<CheckUpdate>();
        comp.bindCallback(HandleLoadDlls);
        comp.checkUpdate();
    }

    void HandleLoadDlls()
    {
        LoadDlls comp = this.gameObject.AddComponent<LoadDlls>();
        comp.bindCallback(HandleDone);
        comp.Load();
        mLoadDlls = comp;
    }

    void HandleDone()
    {
        RemoveCanvasLanuch();
        mStartPipelineDone = true;
    }

    void RemoveCanvasLanuch()
    {
        if (mCanvasLanuch != null)
        {
            GameObject.Destroy(mCanvasLanuch);
            mCanvasLanuch = null;
        }
    }

    void LoadLanuchPanel()
    {
        var prefab = Resources.Load("CanvasLanuch") as GameObject;
        if (prefab == null)
        {
            QualeZo.Log.Error("Load LaunchPanel Failed!!!");
            return;
        }
        mCanvasLanuch = Instantiate(prefab);
        RectTransform rectTransform = mCanvasLanuch.GetComponent<RectTransform>();
        // A zero sizeDelta sizes the rect purely by its anchors, and the scale is reset to one.
        rectTransform.sizeDelta = Vector2.zero;
        rectTransform.localScale = Vector3.one;
    }
}
