/*
 * Checks for and downloads updates at app startup in two stages, first asset files and then a
 * zipped config table, and reports progress to the launch panel. A caller binds a DoneCallback and
 * calls checkUpdate. LoadUpdateConfig compares the local asset manifest with the remote one and
 * downloads the changed files through doUpdate and DownLoadAssetsFile. Update polls the download
 * counters and re-runs the manifest check once every queued file is saved. UpdateDone then starts
 * CheckConfigUpdate, which may hand off to DownloadConfig, and each path ends in done, which fires
 * the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System.Linq;
using System;
using System.Security.Cryptography;
using System.IO.Compression;
using QualeZo;

internal class CheckUpdate : MonoBehaviour
{
    /// <summary>
    /// 检查app资源更新完成
    /// </summary>
    public delegate void DoneCallback();

    /// <summary>
    /// One manifest line of the form "path|md5|size": the path relative to the res folder, its
    /// hash, and its size in bytes, which is summed for the download progress.
    /// </summary>
    private class AssetsFileItem
    {
        public string file;
        public string md5;
        public int size;
    }

    /// <summary>
    /// Cleared after it is invoked, so each bound callback fires at most once.
    /// </summary>
    DoneCallback mDoneCallback;

    /// <summary>
    /// Local manifest whose first-stage version decides which remote folder LoadUpdateConfig
    /// queries.
    /// </summary>
    string versionFilePath;
    string locAssetsFilePath;

    /// <summary>
    /// While this is non-null, Update advances the simulated progress value below.
    /// </summary>
    UnityWebRequest mAssetConfigReq;
    float mAssetConfigReqProgress;

    string mUrl = "";

    string mConfigCheckUrl = "";

    string mConfigZipUrl = "";

    UnityWebRequest mConfigReq;
    float mConfigReqProgress;

    string mLocalConfigVersion = "";

    string mConfigPath = "";
    string mConfigRelativePath = "";


    /// <summary>
    /// Holds the installed config version as plain text; DownloadConfig rewrites it after a
    /// successful unzip.
    /// </summary>
    string mConfigVersionFile = "";

    UnityWebRequest mConfigDownloadReq;
    float mConfigDownloadReqProgress;


    UnityWebRequest mAssetLoadReq;

    /// <summary>
    /// Number of files queued for download; Update compares it with mCurDown, which counts only
    /// successful saves, to detect the end of the download.
    /// </summary>
    int mMaxDownCount;
    int mCurDown;
    int mCurDownSize;
    /// <summary>
    /// Base URL (update root plus remote version) that DownLoadAssetsFile prefixes to each file
    /// path; it is set together with mCanUpdateDirs before startDown runs.
    /// </summary>
    string mUrlFont;
    int mDownloadSize;

    /// <summary>
    /// Files still to fetch, handed from LoadUpdateConfig to startDown through fields because
    /// Invoke cannot pass arguments.
    /// </summary>
    Dictionary<string, AssetsFileItem> mCanUpdateDirs = new Dictionary<string, AssetsFileItem>();

    /// <summary>
    /// Resolves URLs and on-disk paths under persistentDataPath/res before any check runs, so
    /// checkUpdate must come after Awake.
    /// </summary>
    void Awake()
    {
        EventReportStartUp.Instance.GetEventReport("check_update", "检查配置更新");
        mUrl = GameStatic.UpdateUrl;
        mConfigCheckUrl = GameStatic.ConfigCheckUrl;
        mConfigZipUrl = GameStatic.ConfiZipUrl;
        versionFilePath = Application.persistentDataPath + "/res/version.json";
        locAssetsFilePath = Application.persistentDataPath + "/res/assetsFile.txt";

        mConfigPath = Application.persistentDataPath + "/res/table/";
        mConfigRelativePath = "table/Version.txt";
        mConfigVersionFile = mConfigPath + "Version.txt";


        // Fallback config version, used whenever the local Version.txt is missing, unreadable or
        // carries the marker tested in getLocalConfigVersion.
        mLocalConfigVersion = GameStatic.mainVersion;


        mAssetConfigReqProgress = 0;

        LaunchPanel.Instance.updateProgress("检查更新...", mAssetConfigReqProgress);
    }

    public void bindCallback(DoneCallback callback)
    {
        this.mDoneCallback = callback;
    }

    /// <summary>
    /// Final step of both stages; it reports completion and hands control back to the caller.
    /// </summary>
    void done()
    {
        EventReportStartUp.Instance.GetEventReport("check_update", "检查游戏更新完成");

        if (mDoneCallback != null)
        {
            mDoneCallback();
            mDoneCallback = null;
        }
    }

    /// <summary>
    /// Entry into the second stage, reached from every exit of the asset stage except an active
    /// download.
    /// </summary>
    void UpdateDone()
    {
        EventReportStartUp.Instance.GetEventReport("check_update", "检查配置更新");
        StartCoroutine(CheckConfigUpdate());
    }

    /// <summary>
    /// The manifest request gives no usable progress, so a value is simulated: it grows by 0.005
    /// per frame up to 0.85, which takes 170 frames (about 2.8 s at 60 fps), and then by only
    /// 0.0002 per frame.
    /// </summary>
    void Update()
    {
        if (mAssetConfigReq != null)
        {
            LaunchPanel.Instance.updateProgress("检查更新...", mAssetConfigReqProgress);
            if (mAssetConfigReqProgress >= 0.85f)
            {
                mAssetConfigReqProgress += 0.0002f;
            }
            else
            {
                mAssetConfigReqProgress += 0.005f;
            }
        }

        // Example: with 3 MB of 4 MB saved, the bar shows 0.75 and the label shows both sizes
        // formatted by getStrSize.
        if (mMaxDownCount > 0 && mCurDown != mMaxDownCount)
        {
            string a = getStrSize(mCurDownSize);
            string b = getStrSize(mDownloadSize);
            LaunchPanel.Instance.updateProgress("下载更新包...(" + a + "/" + b + ")", (1f * mCurDownSize) / mDownloadSize);
        }
        // All queued files are saved, so the counters are reset and the manifest check runs again;
        // when nothing differs any more, it moves on to UpdateDone.
        if (mMaxDownCount > 0 && mCurDown == mMaxDownCount)
        {
            mMaxDownCount = mCurDown = 0;
            checkUpdate();
        }
    }


    public void checkUpdate()
    {
        StartCoroutine(LoadUpdateConfig());
    }


    /// <summary>
    /// Delays the start by 0.1 s through Invoke, which calls startDown by name.
    /// </summary>
    void OnClickUpdate()
    {
        Invoke("startDown", 0.1f);
    }

    private void startDown()
    {
        doUpdate(mCanUpdateDirs, mUrlFont);
    }

    void OnClickCancelUpdate()
    {
        done();
    }

    /// <summary>
    /// Compares the trimmed server version string with the local one as integers, for example
    /// "1005" against "1004", and downloads the config zip only when the server's value is strictly
    /// larger.
    /// </summary>
    IEnumerator CheckConfigUpdate()
    {
        string localVersion = getLocalConfigVersion();

        // A "/test/" path in the check URL is shown to the user as a toast.
        if (mConfigCheckUrl.Contains("/test/"))
        {
            MakeToast("当前为测试配置");
        }

        // The timestamp query parameter, together with the no-cache headers, keeps intermediate
        // caches from returning an old version string.
        string reqUrl = mConfigCheckUrl + "?time="+System.DateTime.Now.ToFileTimeUtc();
        Debug.Log("CheckConfigUpdate  reqUrl:" + reqUrl);
        using (mConfigReq = UnityWebRequest.Get(reqUrl))
        {
            mConfigReq.timeout = 2;
            mConfigReqProgress = 0;
            mConfigReq.SetRequestHeader("Cache-Control", "max-age=0, no-cache, no-store");
            mConfigReq.SetRequestHeader("Pragma", "no-cache");
            yield return mConfigReq.SendWebRequest();


            // An unreachable or missing check file counts as "already current" and ends the whole
            // update flow.
            if (mConfigReq.isHttpError || mConfigReq.isNetworkError)
            {
                QualeZo.Log.Info(mConfigReq.error + " 未找到配置更新文件", null);
                if (mConfigReq != null)
                {
                    mConfigReq.Dispose();
                }
                mConfigReq = null;
                LaunchPanel.Instance.updateProgress("已是最新配置版本...", 1);
                yield return new WaitForSeconds(1);
                done();
            }
            else
            {
                try
                {
                    Debug.Log(mConfigReq.downloadHandler.text);
                    string lversion = localVersion.Trim();
                    string version = mConfigReq.downloadHandler.text.Trim();
                    QualeZo.Log.Info("localVersion =" + lversion, null);
                    QualeZo.Log.Info("updateVersion =" + version, null);
                    // A non-numeric version on either side makes long.Parse throw, and the catch
                    // below then ends the flow without downloading.
                    if (version.Length > 0 && long.Parse(version) > long.Parse(localVersion))
                    {
                        QualeZo.Log.Info("找到更新文件  去下载", null);
                        StartCoroutine(DownloadConfig(version));
                    }
                    else
                    {
                        QualeZo.Log.Info("配置一样或者太低  不用下载", null);
                        mConfigReq.Dispose();
                        mConfigReq = null;
                        done();
                    }
                }
                catch (Exception ignore)
                {
                    mConfigReq.Dispose();
                    mConfigReq = null;
                    done();
                }

            }
        }
    }

    /// <summary>
    /// Downloads the whole config zip into memory, unpacks it into the table folder through
    /// GameStatic.UnZip3, and records versionTxt as the new local config version only after
    /// unpacking reports completion.
    /// </summary>
    IEnumerator DownloadConfig(string versionTxt)
    {
        string reqUrl = mConfigZipUrl + "?time="+System.DateTime.Now.ToFileTimeUtc();
        Debug.Log("DownloadConfig  reqUrl:" + reqUrl);
        using (mConfigDownloadReq = UnityWebRequest.Get(reqUrl))
        {
            mConfigDownloadReq.timeout = 10;
            mConfigDownloadReqProgress = 0;
            mConfigDownloadReq.SetRequestHeader("Cache-Control", "max-age=0, no-cache, no-store");
            mConfigDownloadReq.SetRequestHeader("Pragma", "no-cache");
            yield return mConfigDownloadReq.SendWebRequest();


            if (mConfigDownloadReq.isHttpError || mConfigDownloadReq.isNetworkError)
            {
                QualeZo.Log.Info(mConfigDownloadReq.error + " 未找到配置zip文件", null);
                mConfigDownloadReq.Dispose();
                mConfigDownloadReq = null;
                LaunchPanel.Instance.updateProgress("已是最新配置版本...", 1);
                yield return new WaitForSeconds(1);
                done();
                QualeZo.Log.Info("未找到更新文件 2", null);
            }
            else
            {
                Debug.Log("配置下载完成 length=" + mConfigDownloadReq.downloadHandler.data.Length);
                try
                {

                    MemoryStream ms = new MemoryStream(mConfigDownloadReq.downloadHandler.data);
                    // Invoked by the unzip coroutine with its progress; the request null check
                    // makes the completion work (writing Version.txt, releasing the request,
                    // calling done) run only once even if progress 1 is reported again.
                    GameStatic.progressCallback callback = (float progress) =>
                    {
                        LaunchPanel.Instance.updateProgress("更新配置资源...", progress);
                        if (mConfigDownloadReq == null)
                        {
                            return;
                        }
                        if (progress >= 1)
                        {
                            // Version.txt is written only after the unzip finishes, so an
                            // interrupted unzip leaves the old version in place and the next
                            // launch downloads again.
                            saveFile(System.Text.Encoding.Default.GetBytes(versionTxt), mConfigRelativePath);
                            mConfigDownloadReq.Dispose();
                            mConfigDownloadReq = null;
                            done();
                        }
                    };
                    StartCoroutine(GameStatic.UnZip3(ms, mConfigPath, callback));
                }
                catch (Exception ignore)
                {
                    Log.Error("解压配置失败:" + ignore.Message + " 堆栈\n" + ignore.StackTrace, null);
                }
            }
        }
    }

    /// <summary>
    /// First stage: it reads the local manifest version, fetches that version's remote
    /// "uptoassetsFile.txt", and computes the files to download.
    /// </summary>
    IEnumerator LoadUpdateConfig()
    {
        // Waits one frame before reading files and starting the request.
        yield return 0;
        string localVersion = getLocalResVersion();

        QualeZo.Log.Info("---------------- version:" + localVersion, null);

        // No local manifest or no version entry means there is no base to diff against, so the
        // asset stage is skipped entirely.
        if (localVersion.Length == 0)
        {
            UpdateDone();
            yield break;
        }
        string reqUrl = mUrl + localVersion + "/uptoassetsFile.txt" + "?time="+System.DateTime.Now.ToFileTimeUtc();
        // When the update URL lacks the expected fixed substring, a toast warns that a test path
        // is in use.
        if (!mUrl.Contains("galnetix"))
        {
            MakeToast("热更路径为测试路径！");
        }
        Debug.Log("LoadUpdateConfig  reqUrl:" + reqUrl);
        using (mAssetConfigReq = UnityWebRequest.Get(reqUrl))
        {
            mAssetConfigReq.timeout = 5;
            mAssetConfigReqProgress = 0;
            mAssetConfigReq.SetRequestHeader("Cache-Control", "max-age=0, no-cache, no-store");
            mAssetConfigReq.SetRequestHeader("Pragma", "no-cache");
            yield return mAssetConfigReq.SendWebRequest();

            if (mAssetConfigReq.isHttpError || mAssetConfigReq.isNetworkError)
            {
                QualeZo.Log.Info(mAssetConfigReq.error + " 未找到更新文件", null);
                mAssetConfigReq.Dispose();
                mAssetConfigReq = null;
                LaunchPanel.Instance.updateProgress("已是最新版本...", 1);
                yield return new WaitForSeconds(1);
                UpdateDone();
                QualeZo.Log.Info("未找到更新文件 2", null);
            }
            else
            {
                string locatVsersion;
                string version;
                bool needUpdate = false;
                bool needForceUpdate = false;

                Dictionary<string, AssetsFileItem> locatReduce = localAssetsFile(out locatVsersion);
                // The remote manifest also carries the version folder to download from and the
                // Update_Type gate flags.
                Dictionary<string, AssetsFileItem> updateReduce = updateAssetsFile(mAssetConfigReq.downloadHandler.data, out version, out needUpdate, out needForceUpdate);
                Dictionary<string, AssetsFileItem> canUpdateDirs = getNewAssetsFile(locatReduce, updateReduce);
                Debug.Log("needUpdate  " + needUpdate);
                Debug.Log("updateVersion  " + version);
                Debug.Log("canUpdateDirs  " + canUpdateDirs.Count);

                // When the Update_Type gate does not match this device, no files are downloaded
                // even if the manifests differ.
                if (!needUpdate)
                {
                    canUpdateDirs.Clear();
                }
                if (canUpdateDirs.Count > 0)
                {
                    // The sizes come from the manifest and not from the responses, and they form
                    // the denominator of the progress bar.
                    int max = 0;
                    foreach (var item in canUpdateDirs)
                    {
                        max += item.Value.size;
                    }
                    mCurDownSize = 0;
                    mDownloadSize = max;
                    string str = getStrSize(max);
                    if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                    {
                        string url = mUrl + version;
                        mCanUpdateDirs = canUpdateDirs;
                        mUrlFont = url;

                        Invoke("startDown", 0.1f);
                    }
                    else
                    {
                        string url = mUrl + version;
                        mCanUpdateDirs = canUpdateDirs;
                        mUrlFont = url;

                        Invoke("startDown", 0.1f);
                    }
                    // The request is released here; completion is then driven by Update, which
                    // re-runs checkUpdate when the counters match.
                    mAssetConfigReq.Dispose();
                    mAssetConfigReq = null;
                    yield break;

                }
                else
                {
                    mAssetConfigReq.Dispose();
                    mAssetConfigReq = null;
                    UpdateDone();
                    yield break;
                }

            }
        }
        yield break;
    }

    /// <summary>
    /// Formats a byte count for display. Integer division picks the unit: 3,145,728 bytes gives
    /// 3,145,728 / 1,048,576 = 3, which is more than 1, so the result is "3.00MB".
    /// </summary>
    static string getStrSize(int count)
    {
        double totalCount = 0;
        string strTotal = "0KB";
        if (count / (1024 * 1024 * 1024) > 1)
        {
            totalCount = (1f * count / (1024 * 1024 * 1024));
            strTotal = string.Format("{0:N2}GB", totalCount);
        }
        else if (count / (1024 * 1024) > 1)
        {
            totalCount = (1f * count / (1024 * 1024));
            strTotal = string.Format("{0:N2}MB", totalCount);
        }
        else
        {
            totalCount = (1f * count / (1024));
            strTotal = string.Format("{0:N2}KB", totalCount);
        }
        return strTotal;
    }

    /// <summary>
    /// Queues every entry of updateFile for download. mMaxDownCount is set to the total count first
    /// so that Update can measure completion.
    /// </summary>
    private void doUpdate(Dictionary<string, AssetsFileItem> updateFile, string urlFont)
    {
        Dictionary<string, AssetsFileItem> updateFileone = new Dictionary<string, AssetsFileItem>();

        int assetsCount = updateFileone.Count / 10;

        int i = 0;
        mMaxDownCount = updateFile.Count;
        mCurDown = 0;
        foreach (var item in updateFile)
        {
            if (i == 0)
            {
                updateFileone = new Dictionary<string, AssetsFileItem>();
            }
            i++;

            updateFileone.Add(item.Key, item.Value);
            if (i == assetsCount)
            {
                StartCoroutine(DownLoadAssetsFile(updateFileone, urlFont));
                i = 0;
            }
        }
        StartCoroutine(DownLoadAssetsFile(updateFileone, urlFont));
    }


    /// <summary>
    /// Fetches each file in turn and writes it under res. Files that fail are collected and retried
    /// in a new coroutine after a one-frame pause, so the stage ends only after every file has been
    /// saved.
    /// </summary>
    IEnumerator DownLoadAssetsFile(Dictionary<string, AssetsFileItem> updateFile, string urlFont)
    {
        Dictionary<string, AssetsFileItem> _updateFileFail = new Dictionary<string, AssetsFileItem>();

        for (int i = 0; i < updateFile.Count; i++)
        {
            // ElementAt walks the dictionary from its start on each pass, which is acceptable
            // because the dictionary is not modified inside the loop.
            KeyValuePair<string, AssetsFileItem> one = updateFile.ElementAt(i);
            string reqUrl = urlFont + "/" + one.Key + "?Time=" + System.DateTime.Now.Ticks;
            Debug.Log("------- DownLoadAssetsFile : " + reqUrl);
            UnityWebRequest _mAssetLoadReq = new UnityWebRequest(reqUrl);
            DownloadHandlerBuffer dH = new DownloadHandlerBuffer();
            _mAssetLoadReq.downloadHandler = dH;
            yield return _mAssetLoadReq.SendWebRequest();


            // The size counter and the success counter advance only after a successful write, so a
            // failed file does not count toward the total that Update checks.
            if (_mAssetLoadReq != null && _mAssetLoadReq.isDone && !_mAssetLoadReq.isNetworkError && !_mAssetLoadReq.isHttpError)
            {
                mCurDownSize += one.Value.size;
                saveFile(_mAssetLoadReq.downloadHandler.data, one.Key);
                mCurDown++;
            }
            else
            {
                Debug.Log("------- _mAssetLoadReq error : " + _mAssetLoadReq.error);

                _updateFileFail.Add(one.Key, one.Value);
            }
            _mAssetLoadReq.Dispose();
        }
        yield return 0;
        if (_updateFileFail.Count > 0)
        {
            Debug.Log("------- _mAssetLoadReq _updateFileFail : " + _updateFileFail.Count);
            StartCoroutine(DownLoadAssetsFile(_updateFileFail, urlFont));
        }
    }

    /// <summary>
    /// Writes a downloaded buffer to a path relative to persistentDataPath/res. Any file whose
    /// resolved path would leave that folder (for example through "../") is logged and dropped.
    /// </summary>
    private void saveFile(byte[] buf, string file)
    {
        string fileName = Application.persistentDataPath + "/res/" + file;

        Debug.Log("------- saveFile : " + fileName);

        string resRoot = Path.GetFullPath(Application.persistentDataPath + "/res/");
        string fullPath = Path.GetFullPath(fileName);
        if (!fullPath.StartsWith(resRoot, StringComparison.Ordinal))
        {
            Debug.LogError("------- saveFile outside res folder : " + file);
            return;
        }

        // Creates any missing parent folders, because a nested path such as "ui/icons/a.png" may
        // not exist on a fresh install.
        string dir = fileName.Substring(0, fileName.LastIndexOf("/"));
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        FileStream fs = File.Open(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
        // OpenOrCreate does not truncate an existing file, so the length is reset first; otherwise
        // a shorter new file would keep the old file's trailing bytes.
        fs.SetLength(0);
        fs.Write(buf, 0, buf.Length);
        fs.Flush();
        fs.Close();
    }

    /// <summary>
    /// Only the version is needed here; the parsed entries are discarded.
    /// </summary>
    private string getLocalResVersion()
    {
        string localVersion = "";
        Dictionary<string, AssetsFileItem> locatReduce = localAssetsFile(out localVersion);

        return localVersion;
    }

    /// <summary>
    /// Returns the contents of Version.txt as written by DownloadConfig, and falls back to
    /// mLocalConfigVersion when the file is missing, unreadable or contains the fixed marker
    /// string.
    /// </summary>
    private string getLocalConfigVersion()
    {
        try
        {
            QualeZo.Log.Info("getLocalConfigVersion " + mConfigVersionFile, null);
            if (File.Exists(mConfigVersionFile))
            {
                StreamReader sr = File.OpenText(mConfigVersionFile);
                string input = sr.ReadToEnd();
                sr.Close();
                if (input.Contains("SFSK"))
                {
                    return mLocalConfigVersion;
                }
                else
                {
                    return input;
                }
            }
            else
            {
                return mLocalConfigVersion;
            }
        }
        catch (System.Exception ignore)
        {
        }
        return mLocalConfigVersion;
    }

    /// <summary>
    /// Builds the download list from the remote manifest. Remote-only entries are included unless
    /// the dynamic download list claims them. Entries whose md5 changed are included when the file
    /// already exists on disk, and otherwise only if they are not dynamic. Entries with unchanged
    /// hashes are skipped.
    /// </summary>
    private Dictionary<string, AssetsFileItem> getNewAssetsFile(Dictionary<string, AssetsFileItem> oldFile, Dictionary<string, AssetsFileItem> newFile)
    {
        Dictionary<string, AssetsFileItem> updateFile = new Dictionary<string, AssetsFileItem>();
        //oldFile 覆盖了动态资源 所以不要purge东西，如果删了那些动态资源，游戏里那些小图什么的就显示不出来
        foreach (var item in newFile)
        {
            AssetsFileItem oldItem;

            if (oldFile.TryGetValue(item.Key, out oldItem))
            {
                if (!oldItem.md5.Equals(item.Value.md5))
                {
                    if (!File.Exists(Application.persistentDataPath + "/res/" + item.Key))
                    {
                        if (!DynamicDownloadList.getInstance().checkDynamicDownload(item.Key))
                        {
                            updateFile.Add(item.Key, item.Value);
                        }
                    }
                    else
                    {
                        updateFile.Add(item.Key, item.Value);
                    }
                }
            }
            else
            {
                if (!DynamicDownloadList.getInstance().checkDynamicDownload(item.Key))
                {
                    updateFile.Add(item.Key, item.Value);
                }
            }
        }
        return updateFile;
    }

    /// <summary>
    /// Parses a downloaded manifest from memory, including the gate flags that only matter for the
    /// remote copy.
    /// </summary>
    private Dictionary<string, AssetsFileItem> updateAssetsFile(byte[] buf, out string version, out bool needUpdate, out bool needForceUpdate)
    {
        MemoryStream mm = new MemoryStream(buf);
        StreamReader sr = new StreamReader(mm);
        Dictionary<string, AssetsFileItem> at = handleAssetsFile(sr, out version, out needUpdate, out needForceUpdate);
        mm.Close();
        sr.Close();
        return at;
    }

    /// <summary>
    /// A missing or malformed local manifest is logged and yields an empty dictionary; an empty
    /// version then makes LoadUpdateConfig skip the asset stage.
    /// </summary>
    private Dictionary<string, AssetsFileItem> localAssetsFile(out string version)
    {
        version = "";
        Dictionary<string, AssetsFileItem> at = new Dictionary<string, AssetsFileItem>();
        try
        {
            StreamReader sr = File.OpenText(locAssetsFilePath);

            bool needUpdate = false;
            bool needForceUpdate = false;
            at = handleAssetsFile(sr, out version, out needUpdate, out needForceUpdate);
            sr.Close();
        }
        catch (System.Exception ignore)
        {
            QualeZo.Log.Error("localAssetsFile error " + ignore.Message, null);
        }
        return at;
    }


    /// <summary>
    /// Parses "name|md5|size" lines and skips empty lines and lines with fewer than three fields. A
    /// name such as "version.json@105" also sets version to "105" and is stored as "version.json".
    /// A malformed size or a duplicate name throws, and the caller catches it.
    /// </summary>
    private Dictionary<string, AssetsFileItem> handleAssetsFile(StreamReader sr, out string version, out bool needUpdate, out bool needForceUpdate)
    {
        version = "";
        needUpdate = false;
        needForceUpdate = false;

        Dictionary<string, AssetsFileItem> at = new Dictionary<string, AssetsFileItem>();

        while (sr.Peek() != -1)
        {
            string item = sr.ReadLine();


            if (item.Length > 0)
            {

                string[] vFile = item.Split('|');
                if (vFile.Length >= 3)
                {
                    string name = vFile[0];
                    if (name.Contains("version.json@"))
                    {
                        version = name.Substring(name.IndexOf("@") + 1);
                        name = name.Substring(0, name.IndexOf("@"));
                    }
                    else if (name.Contains("Update_Type"))
                    {

                        QualeZo.Log.Info("Update_Type:" + item, null);
                        QualeZo.Log.Info("deviceUniqueIdentifier:" + SystemInfo.deviceUniqueIdentifier, null);
                        if (vFile[1].Contains("target"))
                        {
                            if (vFile[2].Contains(SystemInfo.deviceUniqueIdentifier))
                            {
                                needUpdate = true;
                            }
                        }
                        else if (vFile[1].Contains("ab"))
                        {
                            if (SystemInfo.deviceUniqueIdentifier.Length >0 && vFile[2].Contains(SystemInfo.deviceUniqueIdentifier[0]))
                            {
                                needUpdate = true;
                            }
                            
                        }
                        else if (vFile[1].Contains("all"))
                        {
                            needUpdate = true;
                        }

                        // "force" is tested separately, so it can be combined with any of the
                        // modes above in the same field.
                        if (vFile[1].Contains("force"))
                        {
                            needForceUpdate = true;
                        }
                        continue;
                    }

                    AssetsFileItem change = new AssetsFileItem();
                    change.file = name;
                    change.md5 = vFile[1];
                    change.size = int.Parse(vFile[2]);
                    at.Add(name, change);
                }

            }
        }
        return at;
    }

    /// <summary>
    /// Shows a short Android toast outside the editor. The call is posted to the activity's UI
    /// thread through runOnUiThread because Android toasts are created and shown there.
    /// </summary>
    public static void MakeToast(string info)
    {
        if (!Application.isEditor)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                Toast.CallStatic<AndroidJavaObject>("makeText", activity, info, Toast.GetStatic<int>("LENGTH_SHORT")).Call("show");
            }));
        }
    }
}
