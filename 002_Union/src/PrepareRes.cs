using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.Threading.Tasks;
internal class PrepareRes : MonoBehaviour
{    // 声明回调
    public delegate void DoneCallback();
    // 保存回调函数
    private DoneCallback mDoneCallback;

    private string resPath;
    private string unzipFlag;
    private string unzipFlagPath;

    private UnityWebRequest mLoadResReq;
    private float mUnZipProgress;
    private bool mStartUnZip;
    private bool mMakeFlagDone;
    private bool mCopyFailed;

    void Awake()
    {
        EventReportStartUp.Instance.GetEventReport("prepare_res", "准备游戏资源");
        resPath = Application.persistentDataPath + "/res";
        unzipFlagPath = Application.persistentDataPath + "/unzip/";
        unzipFlag = unzipFlagPath + GameStatic.mainVersion;
        Debug.Log("--- mainVersion:" + GameStatic.mainVersion);
        LaunchPanel.Instance.updateProgress("检查资源...", 0f);

    }

    public void bindCallback(DoneCallback callback)
    {
        mDoneCallback = callback;
    }

    void done()
    {
        EventReportStartUp.Instance.GetEventReport("prepare_res_end", "准备游戏资源完成");
        if (mDoneCallback != null)
        {
            mDoneCallback();
        }
    }

    void Update()
    {
        return;

    }

    public void handleRes()
    {
        if (!isUnZipRes())
        {
#if UNITY_STANDALONE_WIN
            LaunchPanel.Instance.updateProgress("加载资源...", 0f);
            StartCoroutine(LoadResFile());
#elif TW_CHINESE
            LaunchPanel.Instance.updateProgress("加载资源...", 0f);
            StartCoroutine(LoadResFile());
#elif UNITY_IOS
            string path = Application.persistentDataPath + "/res/";
            if (Directory.Exists(path))
            {
                Directory.Delete(path,true);
            }
            LaunchPanel.Instance.updateProgress("加载资源...", 0f);
            StartCoroutine(LoadResFile());
#elif UNITY_ANDROID
            LaunchPanel.Instance.updateProgress("加载资源...", 0f);
            StartCoroutine(LoadResFile());
#endif
        }
        else
        {
            done();
        }
    }
    IEnumerator LoadRes()
    {
        string filename = GameStatic.FullUrlFileName("res.sf");
        Debug.Log("LoadRes 1" + filename);
        mLoadResReq = new UnityWebRequest(filename);
        yield return mLoadResReq;
        Debug.Log("LoadRes 2");
        if (mLoadResReq.error != null)
        {
            Debug.Log(mLoadResReq.error);
            done();
            Debug.Log("LoadRes 2.1");
            yield break;
        }
        Debug.Log("LoadRes 3");

        if (mLoadResReq.isDone)
        {
            Debug.Log("LoadRes 4");
            LaunchPanel.Instance.updateProgress("加载资源完成", mLoadResReq.downloadProgress);
            if (Directory.Exists(Application.persistentDataPath + "/res") == false)
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/res");
            }

            string resFilePath = Application.persistentDataPath + "/res.sf";
            FileStream file = File.Create(resFilePath);
            file.Write(mLoadResReq.downloadHandler.data, 0, mLoadResReq.downloadHandler.data.Length);
            file.Flush();
            file.Close();
            Debug.Log("LoadRes 5 length: " + mLoadResReq.downloadHandler.data.Length);
            try
            {
                LaunchPanel.Instance.updateProgress("解压资源...", 0f);
                mStartUnZip = true;
                Task task = new Task(() => { GameStatic.UnZip3(resFilePath, Application.persistentDataPath + "/res", ref mUnZipProgress); });
                task.Start();
            }
            catch (Exception e)
            {
                Debug.LogError("LoadRes UnZip fail :" + e.Message);
                done();
            }

        }
        Debug.Log("LoadRes 6");
    }


    public static void MakeToast(string info)
    {

        if (Application.isEditor) return;
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            AndroidJavaObject javaObject = Toast.CallStatic<AndroidJavaObject>("makeText", currentActivity, info, Toast.GetStatic<int>("LENGTH_SHORT"));
            javaObject.Call("show");
        }
        ));
    }
    IEnumerator DeleLocalRes()
    {
        string path = Application.persistentDataPath + "/res/";
        string path_2 = Application.persistentDataPath + "/res/clientSounds";
        string path_3 = Application.persistentDataPath + "/res/Dll";
        string path_4 = Application.persistentDataPath + "/res/gametable";
        string path_5 = Application.persistentDataPath + "/res/res";
        string path_6 = Application.persistentDataPath + "/res/table";
        string path_7 = Application.persistentDataPath + "/res/ui";
        string resFilePath = Application.persistentDataPath + "/res/assetsFile.txt";
        string resVersionPath = Application.persistentDataPath + "/res/version.json";
        DirectoryInfo root = new DirectoryInfo(path_2);
        ClearDirectory(root);
        root = new DirectoryInfo(path_3);
        ClearDirectory(root);
        root = new DirectoryInfo(path_4);
        ClearDirectory(root);
        root = new DirectoryInfo(path_5);
        ClearDirectory(root);
        root = new DirectoryInfo(path_6);
        ClearDirectory(root);
        root = new DirectoryInfo(path_7);
        ClearDirectory(root);


        if (File.Exists(resFilePath))
        {
            Debug.Log("删除原本资源   " + resFilePath);
            File.Delete(resFilePath);
            yield return null;
            while (File.Exists(resFilePath))
            {
                yield return null;
            }
        }

        if (File.Exists(resVersionPath))
        {
            Debug.Log("删除原本资源   " + resVersionPath);
            File.Delete(resVersionPath);
            yield return null;
            while (File.Exists(resVersionPath))
            {
                yield return null;
            }
        }
    }

    IEnumerator LoadResFile()
    {

#if UNITY_IOS
       string url = GameStatic.FullUrlFileName("assetsFile.txt");

#elif UNITY_ANDROID
        string url = GameStatic.FullUrlFileName("assetsFile.txt");
#else
        string url = GameStatic.FullUrlFileName("assetsFile.txt");
#endif
        Debug.Log("LoadRes 1" + url);

        mLoadResReq = UnityWebRequest.Get(url);

        yield return mLoadResReq.SendWebRequest();
        Debug.Log("LoadRes 2");
        if (mLoadResReq.error != null)
        {
            Debug.LogError("mLoadResReq.error" + mLoadResReq.error);
            MakeToast("文件获取异常 请重启应用~");
            Debug.Log("LoadRes 2.1");
            yield break;
        }
        Debug.Log("LoadRes 3");
        while (!mLoadResReq.isDone)
        {
            Debug.Log("LoadRes 3.1   " + mLoadResReq.downloadProgress);
            yield return 0;
        }
        if (mLoadResReq.isDone)
        {

            Debug.Log("LoadRes 3.1.1");
            StreamReader reader = new StreamReader(new MemoryStream(mLoadResReq.downloadHandler.data));
                                                                                                       //获取文件里内容放在字典
            Dictionary<string, string> dicResPath = new Dictionary<string, string>();
            while (reader.Peek() != -1) //获取每一行内容
            {
                LaunchPanel.Instance.updateProgress("加载资源完成", mLoadResReq.downloadProgress);
                string fileName = reader.ReadLine();
                if (fileName.Length > 0)
                {
                    string[] arr = fileName.Split(new char[] { '|' });
                    if (arr.Length > 0)
                    {
                        string onlyFileName = arr[0];
                        if (onlyFileName.Contains("version.json@"))
                        {
                            onlyFileName = onlyFileName.Substring(0, onlyFileName.IndexOf("@"));
                        }
                        string url_file = GameStatic.FullUrlFileName(onlyFileName);

                        dicResPath.Add(onlyFileName, url_file);
                    }
                }
            }


            Debug.Log("LoadRes 3.2");
            copyIndex = 0;
            maxCount = dicResPath.Count;
            int eachCopyCount = 0;
            int perCount = maxCount / 10;
            Dictionary<string, string> splitRes = new Dictionary<string, string>();
            foreach (var item in dicResPath)
            {
                eachCopyCount++;
                splitRes.Add(item.Key, item.Value);
                if (eachCopyCount == perCount)
                {
                    StartCoroutine(copyFile(splitRes));
                    eachCopyCount = 0;
                    splitRes = new Dictionary<string, string>();
                }
            }
            Debug.Log("LoadRes 3.3");
            StartCoroutine(copyFile(splitRes));

        }
        Debug.Log("LoadRes 6");
    }
    int copyIndex;
    int maxCount;

    IEnumerator copyFile(Dictionary<string, string> resInfo)
    {
        foreach (var item in resInfo)
        {
            UnityWebRequest req = UnityWebRequest.Get(item.Value);
            yield return req.SendWebRequest();
            if (req.error != null || req.isNetworkError || req.isHttpError)
            {
                Debug.Log("解压失败了" + item.Key + "req.error   " + (req.error));
                if (req.error.ToLower().Contains("not found"))
                {
                    copyIndex++;
                    req.Dispose();
                    continue;
                }
                Debug.Log("解压失败了" + item.Key);
                copyIndex++;
                mCopyFailed = true;
                req.Dispose();
                continue;
            }
            while (!req.isDone)
            {
                Debug.Log("解压进度 " + item.Key + "   " + req.downloadProgress);
                yield return 0;
            }
            if (req.isDone && req.downloadedBytes > 0)
            {
                copyIndex++;
                LaunchPanel.Instance.updateProgress("解压资源...", ((1 * copyIndex) / (maxCount * 1f)));
                string filePath = Application.persistentDataPath + "/res/" + item.Key;
                if (!IsInResFolder(filePath))
                {
                    Debug.LogError("资源路径无效 " + item.Key);
                    req.Dispose();
                    continue;
                }
                string folder = filePath.Substring(0, filePath.LastIndexOf("/"));
                createDir(folder);

                FileStream file = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                file.SetLength(0);
                file.Write(req.downloadHandler.data, 0, req.downloadHandler.data.Length);
                file.Flush();
                file.Close();
            }
            req.Dispose();

        }
        Debug.Log("copyIndex:" + copyIndex + " maxCount" + maxCount);
        if (copyIndex >= maxCount && !mMakeFlagDone)
        {
            mMakeFlagDone = true;
            if (!mCopyFailed)
            {
                setUnZipFlag();
            }
            done();
        }
    }

    private static bool IsInResFolder(string filePath)
    {
        string root = Path.GetFullPath(Application.persistentDataPath + "/res")
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(filePath);
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    private void createDir(string strDir)
    {
        string strDirTemp = strDir.Replace("\\", "/");

        if (!Directory.Exists(strDirTemp))
        {
            int pos = strDir.LastIndexOf('/');
            if (pos == -1)
            {
                Directory.CreateDirectory(strDirTemp);
            }
            else
            {
                createDir(strDirTemp.Substring(0, pos));

                Directory.CreateDirectory(strDirTemp);
            }

        }
    }
    private void ClearDirectory(FileSystemInfo info)
    {
        DirectoryInfo root = info as DirectoryInfo;
        if (root == null) return;
        if (!info.Exists) return;
        FileSystemInfo[] infos = root.GetFileSystemInfos();
        for (int i = 0, len = infos.Length; i < len; i++)
        {
            FileInfo file = infos[i] as FileInfo;
            if (file != null)
            {
                file.Delete();
            }
            else
            {
                ClearDirectory(infos[i]);
            }
        }
        root.Delete();
    }
    void UnZipResPack(string frompath, string desPath)
    {
        GameStatic.progressCallback progress = (progressValue) =>
        {
            LaunchPanel.Instance.updateProgress("解压资源...", mLoadResReq.downloadProgress);
            if (progressValue >= 1)
            {
                setUnZipFlag();
                done();
            }
        };

        StartCoroutine(GameStatic.UnZip2(frompath, desPath, progress));
    }

    bool isUnZipRes()
    {
        return File.Exists(unzipFlag);
    }

    void setUnZipFlag()
    {
        if (!File.Exists(unzipFlag))
        {
            if (Directory.Exists(unzipFlagPath))
            {
                Directory.Delete(unzipFlagPath, true);
            }
            Directory.CreateDirectory(unzipFlagPath);
            File.Create(unzipFlag).Close();
        }
    }
}
