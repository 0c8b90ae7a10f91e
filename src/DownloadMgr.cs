using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Puts the data that ships with the game into the local folder: each file that
/// StreamingAssets/version.txt lists is copied when the local copy is missing or its MD5 differs.
/// </summary>
public class DownloadMgr : Singleton<DownloadMgr>
{
    private const string VersionFile = "version.txt";

    /// <summary>Copies on the UI manager's coroutines, shows the progress on the login screen, then calls back.</summary>
    public void InitStreamingAssets(Action onInitComplete)
    {
        UICore.UIManager.GetInstance().StartCoroutine(CopyStreamingAssets(onInitComplete));
    }

    private IEnumerator CopyStreamingAssets(Action onInitComplete)
    {
        string source = Application.streamingAssetsPath + "/";
        string local = Singleton<LocalFileMgr>.Instance.LocalFilePath;
        string[] files = File.ReadAllLines(source + VersionFile);
        for (int i = 0; i < files.Length; i++)
        {
            string from = source + files[i];
            string to = local + files[i];
            if (EncryptUtil.GetFileMD5(to) != EncryptUtil.GetFileMD5(from))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(from, to, true);
            }
            LoginUI.Instance.SetProgress(string.Format("检查游戏资源 {0}/{1}", i + 1, files.Length), (float)(i + 1) / files.Length);
            // One frame every ten files, so the progress bar can redraw.
            if (i % 10 == 9)
            {
                yield return null;
            }
        }
        File.Copy(source + VersionFile, local + VersionFile, true);
        onInitComplete();
    }

    /// <summary>The files of the local data with their size; those under download/first/ are the first batch.</summary>
    public List<DownloadDataEntity> GetLocatData()
    {
        string local = Singleton<LocalFileMgr>.Instance.LocalFilePath;
        List<DownloadDataEntity> list = new List<DownloadDataEntity>();
        if (!File.Exists(local + VersionFile))
        {
            return list;
        }
        foreach (string name in File.ReadAllLines(local + VersionFile))
        {
            if (File.Exists(local + name))
            {
                list.Add(new DownloadDataEntity { FullName = name, Size = (int)new FileInfo(local + name).Length, IsFirstData = name.StartsWith("download/first/") });
            }
        }
        return list;
    }
}
