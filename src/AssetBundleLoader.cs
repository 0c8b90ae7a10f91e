using System;
using UnityEngine;

/// <summary>
/// Loads one asset from a bundle file and releases the bundle again; null when the file or the
/// asset is missing. A path that is not full is relative to the local data folder.
/// </summary>
public class AssetBundleLoader
{
    private readonly string path;

    public AssetBundleLoader(string path, bool isFullPath)
    {
        this.path = isFullPath ? path : Singleton<LocalFileMgr>.Instance.LocalFilePath + path;
    }

    public T LoadAsset<T>(string name) where T : UnityEngine.Object
    {
        return Load(bundle => bundle.LoadAsset<T>(name));
    }

    public UnityEngine.Object LoadAsset(string name)
    {
        return Load(bundle => bundle.LoadAsset(name));
    }

    private T Load<T>(Func<AssetBundle, T> load) where T : UnityEngine.Object
    {
        AssetBundle bundle = AssetBundle.LoadFromFile(path);
        if (bundle == null)
        {
            return null;
        }
        T asset = load(bundle);
        bundle.Unload(false);
        return asset;
    }
}
