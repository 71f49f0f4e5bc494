/*
 * Shared static setup for the launcher: download URLs, dll and table paths under persistent data,
 * and per-platform resource roots and streaming-asset URLs. Archive extraction comes in three
 * forms: blocking, coroutine-driven with a progress callback (from a file or a stream), and
 * blocking with a ref progress value. Every extractor writes only those non-directory entries that
 * IsEntryInside places under the save path. A private Zip packs a directory tree by recursing
 * through ZipRecursion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SharpCompress.Archives;
using SharpCompress.Common;
using SharpCompress.Writers;
using System.IO;
using SharpCompress.Archives.Zip;
using System.Linq;

public class GameStatic
{
    /// <summary>
    /// Receives extraction progress as a fraction from 0 to 1.
    /// </summary>
    public delegate void progressCallback(float value);

    public static string UpdateUrl = "http://cdn-res.example/Update/Topon/AndroidVertical/";
    public static string ConfigCheckUrl = "http://cdn-res.example/clientConfigFile/Vertical/topon/Android/Version.txt";
    public static string ConfiZipUrl = "http://cdn-res.example/clientConfigFile/Vertical/topon/Android/config.zip";
    public static bool IsQuDao = false;

    public static string GameMainDllPath = Application.persistentDataPath + "/res/Dll/GameMain.bytes";
    public static string QualeZoDllPath = Application.persistentDataPath + "/res/Dll/QualeZo.bytes";
    public static string GameTablePath = Application.persistentDataPath + "/res/Dll/Table.bytes";


    public static string mainVersion = "20210814113927";
    /// <summary>
    /// Editor builds read from a resource folder beside the project, picked by editor platform
    /// (android for editors other than Windows and OSX). Devices read from persistent data. Editor
    /// paths end with a slash, but the device path does not.
    /// </summary>
    public static string getResPath()
    {
        Debug.Log(Application.platform);
        string path = "";
        if (Application.isEditor)
        {
            path = Application.dataPath + "/../../TBallResourcesVertical/android/";
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                path = Application.dataPath + "/../../TBallResourcesVertical/win/";
            }
            else if (Application.platform == RuntimePlatform.OSXEditor)
            {
                path = Application.dataPath + "/../../TBallResourcesVertical/mac/";
            }
        }
        else
        {
            path = Application.persistentDataPath + "/res";
        }
        return path;
    }

    public static string FullUrlFileName(string strFileName)
    {
        string url = "";
        switch (Application.platform)
        {
            case RuntimePlatform.Android:

                url = Application.streamingAssetsPath + "/" + strFileName;

                break;
            case RuntimePlatform.IPhonePlayer:

                url = "file://" + Application.streamingAssetsPath + "/" + strFileName;

                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:

                url = "file://" + strFileName;

                break;
        }

        return url;
    }

    public static void UnZip(string fileToUnZip, string savePath)
    {
        using (var archive = ArchiveFactory.Open(fileToUnZip))
        {
            foreach (var entry in archive.Entries)
            {
                // Entries whose resolved path falls outside savePath, or that have empty keys, are
                // skipped silently.
                if (entry.IsDirectory == false && IsEntryInside(savePath, entry.Key))
                {
                    var option = new ExtractionOptions();
                    option.ExtractFullPath = true;
                    option.Overwrite = true;
                    entry.WriteToDirectory(savePath, option);
                }
            }
        }
    }

    //协成解压
    public static IEnumerator UnZip2(string fileToUnZip, string savePath, progressCallback callback)
    {
        using (var archive = ArchiveFactory.Open(fileToUnZip))
        {
            // The count includes directory and skipped entries, so the loop alone may stop below
            // 1. For example, 10 entries of which 2 are directories report 0.1 to 0.8, and then
            // the final callback sends 1.0.
            int count = archive.Entries.Count();

            float cur = 0;

            foreach (var entry in archive.Entries)
            {
                if (entry.IsDirectory == false && IsEntryInside(savePath, entry.Key))
                {
                    var option = new ExtractionOptions();
                    option.ExtractFullPath = true;
                    option.Overwrite = true;
                    entry.WriteToDirectory(savePath, option);

                    float value = (++cur) / count;
                    Debug.Log("UnZip2 progress:" + value);
                    callback(value);
                    // Suspends for a frame after each written file, spreading extraction over
                    // frames.
                    yield return 0;
                }
            }

            callback(1.0f);
        }
    }


    //协成解压
    public static IEnumerator UnZip3(Stream stream, string savePath, progressCallback callback)
    {
        using (var archive = ArchiveFactory.Open(stream))
        {
            int count = archive.Entries.Count();

            float cur = 0;

            foreach (var entry in archive.Entries)
            {
                if (entry.IsDirectory == false && IsEntryInside(savePath, entry.Key))
                {
                    var option = new ExtractionOptions();
                    option.ExtractFullPath = true;
                    option.Overwrite = true;
                    entry.WriteToDirectory(savePath, option);

                    float value = (++cur) / count;
                    Debug.Log("UnZip3 progress:" + value);
                    callback(value);
                    yield return 0;
                }
            }

            callback(1.0f);
        }
    }

    //参数解压
    public static void UnZip3(string fileToUnZip, string savePath, ref float progress)
    {
        using (var archive = ArchiveFactory.Open(fileToUnZip))
        {
            int count = archive.Entries.Count();

            float cur = 0;

            foreach (var entry in archive.Entries)
            {
                if (entry.IsDirectory == false && IsEntryInside(savePath, entry.Key))
                {
                    var option = new ExtractionOptions();
                    option.ExtractFullPath = true;
                    option.Overwrite = true;
                    entry.WriteToDirectory(savePath, option);

                    progress = (++cur) / count;
                }
            }
        }

        progress = 1.0f;
    }

    /// <summary>
    /// Resolves both paths to absolute form and accepts only keys that land under the root. With
    /// savePath "/data/res", key "a/b.txt" resolves to "/data/res/a/b.txt" and passes, while "../x"
    /// resolves to "/data/x" and fails. The appended separator stops "/data/res2/..." from matching
    /// the prefix "/data/res". The comparison is ordinal, so it is case-sensitive.
    /// </summary>
    private static bool IsEntryInside(string savePath, string entryKey)
    {
        if (string.IsNullOrEmpty(entryKey))
        {
            return false;
        }
        string root = Path.GetFullPath(string.IsNullOrEmpty(savePath) ? "." : savePath);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        string target = Path.GetFullPath(Path.Combine(root, entryKey));
        return target.StartsWith(root, System.StringComparison.Ordinal);
    }

    private static void Zip(string targetFile, string zipFile)
    {
        targetFile = Path.GetFullPath(targetFile);
        using (var archive = ZipArchive.Create())
        {
            // Entry keys are full file names with the root path removed. For root "/a/dir", the
            // file "/a/dir/sub/f.txt" becomes "/sub/f.txt".
            ZipRecursion(targetFile, archive, targetFile);

            var fs = new FileStream(zipFile, FileMode.OpenOrCreate, FileAccess.Write);
            // File streams are read while the archive is saved, so they must still be open here.
            archive.SaveTo(fs, new WriterOptions(SharpCompress.Common.CompressionType.Deflate));
            fs.Close();
        }
    }

    private static void ZipRecursion(string fullName, ZipArchive archive, string exPath)
    {
        DirectoryInfo dir = new DirectoryInfo(fullName);
        DirectoryInfo[] subDir = dir.GetDirectories();
        // Subdirectories are visited depth-first before this level's own files are added.
        foreach (DirectoryInfo sub in subDir)
        {
            if (Directory.Exists(sub.FullName) == true)
            {
                ZipRecursion(sub.FullName, archive, exPath);
            }
        }
        FileInfo[] fileInfo = dir.GetFiles();
        foreach (var file in fileInfo)
        {
            // closeStream is true, so the archive owns each opened file stream and closes it when
            // disposed.
            archive.AddEntry(file.FullName.Replace(exPath, ""), file.OpenRead(), true);
        }
    }
}
