using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
internal class PrepareResIOS : MonoBehaviour
{    // 声明回调
    public delegate void DoneCallback();
    // 保存回调函数
    private DoneCallback mDoneCallback;

    private string resPath;
    private string unzipFlag;
    private string unzipFlagPath;

    private WWW mLoadResReq;
    private float mUnZipProgress;
    private bool mStartUnZip;
    private bool mMakeFlagDone;
    private bool mLoadFailed;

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
            string path = Application.persistentDataPath + "/res/";
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            LaunchPanel.Instance.updateProgress("加载资源...", 0f);
            StartCoroutine(LoadResFile());
        }
        else
        {
            done();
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

        mLoadResReq = new WWW(url);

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
            StreamReader reader = new StreamReader(new MemoryStream(mLoadResReq.bytes));
                                                                                        //获取文件里内容放在字典
            Dictionary<string, string> dicResPath = new Dictionary<string, string>();
            while (reader.Peek() != -1) //获取每一行内容
            {
                LaunchPanel.Instance.updateProgress("加载资源完成", mLoadResReq.progress);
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

            copyIndex = 0;
            maxCount = dicResPath.Count;
            int eachCopyCount = 0;
            int perCount = maxCount / 20;
            Dictionary<string, string> splitRes = new Dictionary<string, string>();
            foreach (var item in dicResPath)
            {
                if (eachCopyCount == 0)
                {
                    splitRes = new Dictionary<string, string>();
                }
                eachCopyCount++;
                splitRes.Add(item.Key, item.Value);
                if (eachCopyCount == perCount)
                {
                    StartCoroutine(copyFile(splitRes));
                    eachCopyCount = 0;
                }
            }

            if (eachCopyCount > 0 || maxCount == 0)
            {
                StartCoroutine(copyFile(splitRes));
            }

        }
        Debug.Log("LoadRes 6");
    }
    int copyIndex;
    int maxCount;
    IEnumerator copyFile(Dictionary<string, string> resInfo)
    {
        foreach (var item in resInfo)
        {
            copyIndex++;
            LaunchPanel.Instance.updateProgress("解压资源...", ((1 * copyIndex) / (maxCount * 1f)));
            WWW req = new WWW(item.Value);
            yield return req;


            if (req.isDone && req.bytes.Length > 0)
            {

                string filePath = Application.persistentDataPath + "/res/" + item.Key;
                if (!IsInResFolder(filePath))
                {
                    Debug.LogError("资源路径无效 " + item.Key);
                    req.Dispose();
                    continue;
                }
                string folder = filePath.Substring(0, filePath.LastIndexOf("/"));
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                FileStream file = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                file.SetLength(0);
                file.Write(req.bytes, 0, req.bytes.Length);
                file.Flush();
                file.Close();
            }
            else
            {
                Debug.Log("解压失败了" + item.Key);
                mLoadFailed = true;
            }
            req.Dispose();

        }
        if (copyIndex >= maxCount && !mMakeFlagDone)
        {
            mMakeFlagDone = true;
            if (!mLoadFailed)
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

    void UnZipResPack(string frompath, string desPath)
    {
        GameStatic.progressCallback progress = (progressValue) =>
        {
            LaunchPanel.Instance.updateProgress("解压资源...", mLoadResReq.progress);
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
