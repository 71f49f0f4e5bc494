/*
 * Runs the launch screen: a progress bar with text, a background image resized after a short
 * delay, and a repair button. Awake stores the component in the static Instance, which the
 * resource preparers use to call updateProgress. Start schedules the image fit and, on first
 * launch only, calls an Android activity method once. Repair deletes the downloaded resource
 * folders and quits, and m_isQuit makes OnDestroy kill the process during that quit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using QualeZo;
using System.Diagnostics;

public class LaunchPanel : MonoBehaviour
{
    public RectTransform rectTransImgBg;
    public Slider m_sliderProcess;
    public Text textProgress;
    public Button btnRepair;
    public static LaunchPanel Instance = null;
    private float m_time = 0;
    private Action m_onConfirm = null;
    private GameObject m_effect = null;
    public Transform handle;
    private Texture2D text = null;
    /// <summary>
    /// Set only by doRestart and read in OnDestroy, so a plain destroy leaves the process running.
    /// </summary>
    bool m_isQuit;
    // Use this for initialization
    void Awake()
    {
        UnityEngine.Debug.Log("--- LaunchPanel:  Awake");

        Instance = this;
        btnRepair.gameObject.SetActive(true);
    }
    private void Start()
    {
        
        StartCoroutine(setImg(rectTransImgBg));
        // GetInt returns 0 for a missing key, so only the first launch enters; storing 1 keeps the
        // event from being sent again. The Android Java calls need an Android player.
        if (PlayerPrefs.GetInt("FirstEnterLoading") != 1)
        {
            AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("MobClickAgentEvent", currentActivity, "FirstEnterLoading", "");
            PlayerPrefs.SetInt("FirstEnterLoading", 1);
        }
    }
    private void OnDestroy()
    {
        Destroy(m_effect);
        Resources.UnloadAsset(text);
        if(m_isQuit)
        {
            // After doRestart, the process is killed outright as objects are torn down during the
            // quit.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
       
    }

    public void DestorySelf()
    {
        // DestroyImmediate removes the whole GameObject now, so OnDestroy runs before this
        // returns.
        DestroyImmediate(this.gameObject);
    }

    public void SetConfirm(Action onConfirm = null)
    {
        m_onConfirm = onConfirm;
    }

    void Update()
    {

    }

    public void updateProgress(string des, float progress)
    {
        if (Instance != null)
        {
            // Rounds to two decimals and caps at 1, e.g. 0.456 becomes 0.46 and shows "des 46%",
            // while 1.2 shows 100%. Values below 0 are not clamped.
            float value = (float)Math.Round(progress,2);
            if(value >1)
            {
                value = 1f;
            }
            textProgress.text = des + " " + value * 100 + "%";
            m_sliderProcess.value = value;
        }
    }



    IEnumerator setImg(RectTransform rectTransImg) {
        // Waits half a second of scaled time before fitting the background.
        yield return new WaitForSeconds(0.5f);
        ImgAdaption(rectTransImg);
    }

    private void ImgAdaption(RectTransform rectTransImg) {
        //获取当前屏幕的宽高
        float curW = Screen.width;
        float curH = Screen.height;
        UnityEngine.Debug.Log("当前设备分辨率:"+curW+curH);
        //获取图片原始的宽高
        float imgW = rectTransImg.sizeDelta.x;
        float imgH = rectTransImg.sizeDelta.y;
        float resultW = 0f;
        float resultH = 0f;
        // Height is measured against a 720-wide reference. On a 1080x2340 screen the scale is
        // 0.667, so the target height is 1560. A 720x1280 image is shorter, so it becomes 1560
        // high and 877.5 wide, which keeps its aspect ratio. A taller image keeps its size.
        float m_standardScale = 720f / curW;
        if (imgH < curH * m_standardScale)
        {
            resultH = curH * m_standardScale;
            resultW = resultH * imgW / imgH;
        }
        else{
            resultW = imgW;
            resultH = imgH;
        }
        UnityEngine.Debug.Log("适配后图片尺寸:" + resultW + resultH);
        rectTransImg.sizeDelta = new Vector2(resultW, resultH);
    }

    public void onClickRepair()
    {
        // PrepareRes treats a file in /unzip/ named after the main version as its finished marker.
        // Removing that folder and /res/ makes the next launch fetch resources again.
        string path = Application.persistentDataPath + "/unzip/";
        if (System.IO.Directory.Exists(path))
        {
            System.IO.Directory.Delete(path, true);
        }

        string path_2 = Application.persistentDataPath + "/res/";
        if (System.IO.Directory.Exists(path_2))
        {
            System.IO.Directory.Delete(path_2, true);
        }
        doRestart();
    }

    public void doRestart()
    {
        // Must be set before Quit so OnDestroy sees it.
        m_isQuit = true;
        UnityEngine.Application.Quit();
    }

    public void setShader(GameObject go)
    {
        
    }
}
