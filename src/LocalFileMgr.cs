using UnityEngine;

/// <summary>
/// The phone's own folder, where the shipped bundles are copied to and read from.
/// </summary>
public class LocalFileMgr : Singleton<LocalFileMgr>
{
    public string LocalFilePath
    {
        get { return Application.persistentDataPath + "/"; }
    }
}
