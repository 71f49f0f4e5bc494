/*
 * Decides at startup whether a newer table configuration exists. If it does, it downloads the
 * archive, extracts it into persistentDataPath/res/table/ and then fires the bound callback.
 * checkUpdate starts a coroutine that reads the local version (from res/table/Version.txt or the
 * built-in main version), fetches the remote version text and compares the two as long integers.
 * Only a strictly larger remote number triggers DownloadConfig, which fetches the zip, hands it to
 * GameStatic.UnZip3 and writes the new version file once extraction reports full progress. Update
 * animates the launch progress bar while the version request is in flight.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using QualeZo;

//是否有新资源替换 如果有把资源放到 persistentDataPath+"/res/"  下面 然后 执行回调
class CheckUpdateIOS : MonoBehaviour
{
    public delegate void DoneCallback();
    /// <summary>
    /// Set through bindCallback before checkUpdate starts; if nothing is bound, done() only reports
    /// the event.
    /// </summary>
    DoneCallback mDoneCallback;
    public void bindCallback(DoneCallback callback)
    {
        mDoneCallback = callback;
    }

    void done()
    {
        EventReportStartUp.Instance.GetEventReport("check_update", "检查游戏更新完成");
        if (mDoneCallback != null)
        {
            mDoneCallback();
            // Cleared after the call so that a later done() cannot invoke the same callback a
            // second time.
            mDoneCallback = null;
        }
    }

    /// <summary>
    /// Non-null only while the version request is in flight. Update uses this to decide whether to
    /// animate mConfigReqProgress, so every exit path of CheckConfigUpdate sets it back to null.
    /// </summary>
    UnityWebRequest mConfigReq;
    float mConfigReqProgress;

    /// <summary>
    /// The archive request; cleared on download failure or once extraction reports completion.
    /// </summary>
    UnityWebRequest mConfigDownloadReq;
    float mConfigDownloadReqProgress;

    UnityWebRequest mAssetLoadReq;

    string mConfigCheckUrl = "";


    string mConfigZipUrl = "";

    string mLocalConfigVersion = "";

    string mConfigPath = "";//persistentDataPath+"/res/table/";

    string mConfigRelativePath = "";//"table/Version.txt";


    string mConfigVersionFile = "";//mConfigPath+"Version.txt";

    void Awake()
    {
        EventReportStartUp.Instance.GetEventReport("check_update", "检查配置更新");

        mConfigCheckUrl = GameStatic.ConfigCheckUrl;
        mConfigZipUrl =GameStatic.ConfiZipUrl;

        // mConfigPath is the extraction target. mConfigRelativePath, resolved by saveFile under
        // persistentDataPath/res/, names the same file as mConfigVersionFile, so the version
        // written after a download is the one read on the next check.
        mConfigPath = Application.persistentDataPath + "/res/table/";
        mConfigRelativePath = "table/Version.txt";

        mConfigVersionFile = mConfigPath + "Version.txt";

        // Fallback version used when no usable version file exists on disk.
        mLocalConfigVersion = GameStatic.mainVersion;
    }
    void UpdateDone()
    {
        EventReportStartUp.Instance.GetEventReport("check_update", "检查配置更新");

        StartCoroutine(CheckConfigUpdate());
    }
	/// <summary>
	/// Fakes progress while the version request runs: the value climbs 0.005 per frame up to 0.85,
	/// then crawls at 0.0002 per frame. At 60 frames per second, a request cut off by the 2-second
	/// timeout leaves the bar near 0.6 (120 frames times 0.005).
	/// </summary>
	void Update () 
    {
		if(mConfigReq != null)
        {
            LaunchPanel.Instance.updateProgress("检查更新...",mConfigReqProgress);
            if (mConfigReqProgress < 0.85f)
            {
                mConfigReqProgress += 0.005f;
            }
            else 
            { 
                mConfigReqProgress += 0.0002f; 
            }
            
        }
	}
    public void checkUpdate()
    {
        StartCoroutine(CheckConfigUpdate());
    }
    IEnumerator CheckConfigUpdate()
    {

        string localVersion = getLocalConfigVersion();
        // Test configuration is detected only by the URL containing /test/. The notice is only
        // logged, as MakeToast shows.
        if (mConfigCheckUrl.Contains("/test/"))
        {
            MakeToast("当前为测试配置");
        }
        string reqUrl = mConfigCheckUrl ;
        // Appending the current file time as a query parameter makes each request URL distinct.
        // Together with the no-cache headers, this keeps intermediate caches from answering with
        // an old version.
        reqUrl = reqUrl + "?time=" + DateTime.Now.ToFileTimeUtc();
        Debug.Log("CheckConfigUpdate  reqUrl:" + reqUrl);
        using (mConfigReq = UnityWebRequest.Get(reqUrl))
        {
            UnityWebRequest req = mConfigReq;
            mConfigReq.timeout = 2;
            mConfigReqProgress = 0;
            mConfigReq.SetRequestHeader("Cache-Control", "max-age=0, no-cache, no-store");
            mConfigReq.SetRequestHeader("Pragma", "no-cache");
            yield return req.SendWebRequest();
            // Any HTTP or network failure, including hitting the 2-second timeout, is treated as
            // no update, and the game continues with the configuration already on disk.
            if (req.isHttpError || req.isNetworkError)
            {
                QualeZo.Log.Info(req.error + " 未找到配置更新文件");
                mConfigReq.Dispose();
                mConfigReq = null;
                mConfigReqProgress = 1;
                LaunchPanel.Instance.updateProgress("已是最新配置版本...", 1.0f);
                yield return new WaitForSeconds(1);
                done();
            }
            else
            {
                Debug.Log(mConfigReq.downloadHandler.text);

                try
                {
                    string curLocalVersion = localVersion.Trim();
                    string updateVersion = mConfigReq.downloadHandler.text.Trim();
                    QualeZo.Log.Info("localVersion =" + curLocalVersion);
                    QualeZo.Log.Info("updateVersion =" + updateVersion);
                    // Both strings are parsed as long, and a download happens only when the remote
                    // value is strictly greater. Example: local 105 with remote 106 downloads,
                    // while remote 105 or 104 does not. An empty response skips parsing, and
                    // non-numeric text makes long.Parse throw, so the catch below simply finishes.
                    if (updateVersion.Length > 0 && long.Parse(updateVersion) > long.Parse(localVersion))
                    {
                        QualeZo.Log.Info("找到更新文件  去下载");
                        mConfigReq.Dispose();
                        mConfigReq = null;
                        mConfigReqProgress = 1;
                        // done() is not called here; DownloadConfig takes over and calls it when
                        // extraction finishes or the download fails.
                        StartCoroutine(DownloadConfig(updateVersion));
                    }
                    else
                    {
                        QualeZo.Log.Info("配置一样或者太低  不用下载"); 
                        mConfigReq.Dispose();
                        mConfigReq = null;
                        mConfigReqProgress = 1;
                        done();
                    }
                }
                catch(Exception e)
                {
                    mConfigReq.Dispose();
                    mConfigReq = null;
                    mConfigReqProgress = 1;
                    done();
                }

            }
        }
    }
    /// <summary>
    /// versionTxt is the remote version text, saved to disk only after extraction completes.
    /// </summary>
    IEnumerator DownloadConfig(string versionTxt)
    {
        string reqUrl = mConfigZipUrl;

        reqUrl = reqUrl + "?time=" + DateTime.Now.ToFileTimeUtc();
        Debug.Log("DownloadConfig  reqUrl:" + reqUrl);

        using (mConfigDownloadReq = UnityWebRequest.Get(reqUrl))
        {
            UnityWebRequest req = mConfigDownloadReq;
            // The archive request gets a longer 10-second timeout than the 2-second version check.
            mConfigDownloadReq.timeout = 10;
            mConfigDownloadReqProgress = 0;
            

            mConfigDownloadReq.SetRequestHeader("Cache-Control", "max-age=0, no-cache, no-store");
            mConfigDownloadReq.SetRequestHeader("Pragma", "no-cache");

            yield return req.SendWebRequest();
            // A failed archive download leaves the local version file untouched, so the next check
            // finds the same newer version and tries again.
            if (req.isHttpError || req.isNetworkError)
            {
                QualeZo.Log.Info(req.error+ " 未找到配置zip文件");
                mConfigDownloadReq.Dispose();
                mConfigDownloadReq = null;

                LaunchPanel.Instance.updateProgress("已是最新配置版本...", 1.0f);
                yield return new WaitForSeconds(1);
                done();
                QualeZo.Log.Info("未找到更新文件 2");
            }
            else
            {
                Debug.Log("配置下载完成 length=" + mConfigDownloadReq.downloadHandler.data.Length);
                try
                {
                    // UnZip3 runs as its own coroutine and reports progress through pb. The
                    // version file is written and done() called only when that progress reaches 1,
                    // so if extraction stops short, the old version stays on disk and the next
                    // launch downloads again.
                    MemoryStream ms = new MemoryStream(mConfigDownloadReq.downloadHandler.data);
                    GameStatic.progressCallback pb= (progress) => {
                        LaunchPanel.Instance.updateProgress("更新配置资源...", progress);
                        if (progress >= 1.0f)
                        {
                            saveFile(Encoding.Default.GetBytes(versionTxt), mConfigRelativePath);
                            mConfigDownloadReq.Dispose();
                            mConfigDownloadReq = null;
                            done();
                        }
                    };
                    StartCoroutine(GameStatic.UnZip3(ms, mConfigPath, pb));

                }
                catch (Exception e)
                {
                    QualeZo.Log.Error("解压配置失败:" + e.Message+" 堆栈\n"+e.StackTrace);
                }
            }
        }
    }

    /// <summary>
    /// Formats a byte count with two decimals in the largest unit it reaches, using integer
    /// division to pick the unit. Example: 1572864 / 1048576 = 1 selects the MB branch, which
    /// yields 1.50MB; 512 falls through to the KB branch as 0.50KB. Because count is an int, only
    /// sizes up to about 2 GB can be passed.
    /// </summary>
    static string getStrSize(int count)
    {
        double sizeInt = 0;
        string size = "0KB";
        if (count/(1024 * 1024 * 1024) >= 1)
        {
            sizeInt = count * 1.0f / (1024 * 1024 * 1024);
            size = string.Format("{0:N2}GB", sizeInt);
        }
        else if (count/ (1024 * 1024) >= 1)
        {
            sizeInt = count* 1.0f / (1024 * 1024);
            size = string.Format("{0:N2}MB", sizeInt);
        }
        else
        {
            sizeInt = count * 1.0f / (1024);
            size = string.Format("{0:N2}KB", sizeInt);
        }
        return size;
    }
    /// <summary>
    /// Writes buf to persistentDataPath/res/ plus the relative path, creating any missing
    /// directories first. The folder is everything before the last forward slash, so file must use
    /// forward slashes. FileMode.Create replaces existing content.
    /// </summary>
    void saveFile(byte[] buf, string file)
    {
        string resFile = Application.persistentDataPath + "/res/" + file;
        Debug.Log("------- saveFile : " + resFile);
        string resFolder = resFile.Substring(0, resFile.LastIndexOf("/"));
        if (!Directory.Exists(resFolder))
        {
            Directory.CreateDirectory(resFolder);
        }


        FileStream fs = File.Open(resFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
        fs.SetLength(0);
        fs.Write(buf, 0, buf.Length);
        fs.Flush();
        fs.Close();
    }

    /// <summary>
    /// Returns the raw text of the local version file, whitespace included, which CheckConfigUpdate
    /// trims. Falls back to GameStatic.mainVersion when the file is absent, when its text contains
    /// SFSK, or when reading throws.
    /// </summary>
    string getLocalConfigVersion()
    {
        try
        {
            QualeZo.Log.Info("getLocalConfigVersion "+ mConfigVersionFile);
            if (File.Exists(mConfigVersionFile))
            {
                StreamReader sr = File.OpenText(mConfigVersionFile);
                string fileName = sr.ReadToEnd();
                sr.Close();
                if (fileName.Contains("SFSK"))
                {
                    return mLocalConfigVersion;
                }
                else
                {
                    return fileName;
                }
            }
            else
            {
                return mLocalConfigVersion;
            }
        }
        catch (Exception e)
        {

        }
        return mLocalConfigVersion;
    }

    /// <summary>
    /// Only logs the message, and only outside the Editor; nothing is displayed on screen.
    /// </summary>
    public static void MakeToast(string info)
    {
        if (!Application.isEditor)
        {
            Debug.LogError(info);
        }

    }
}
