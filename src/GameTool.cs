using System;
using UICore;
using UnityEngine;

/// <summary>
/// Helpers for the object tree, the screens' bundles and the clock.
/// </summary>
public static class GameTool
{
    /// <summary>Set until the login screen has started the first load of the assets.</summary>
    public static bool isFirstLoad = true;

    /// <summary>The child of that name anywhere below, inactive ones too: direct children first. Null when absent.</summary>
    public static Transform FindTheChild(GameObject goParent, string childName)
    {
        Transform parent = goParent.transform;
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).name == childName)
            {
                return parent.GetChild(i);
            }
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform found = FindTheChild(parent.GetChild(i).gameObject, childName);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// The screen prefab named name from download/ui in the local folder, instantiated when
    /// instantiate is set; a screen keeps its bundle in LoadBundle. Null when it cannot be loaded.
    /// </summary>
    public static GameObject GetObjFromAss(string name, bool instantiate)
    {
        string assetName = name.ToLower();
        AssetBundle bundle = AssetBundle.LoadFromFile(Singleton<LocalFileMgr>.Instance.LocalFilePath + "download/ui/" + assetName + ".assetbundle");
        if (bundle == null)
        {
            return null;
        }
        GameObject go = bundle.LoadAsset<GameObject>(assetName);
        if (go != null && instantiate)
        {
            go = UnityEngine.Object.Instantiate(go);
            BaseUI ui = go.GetComponent<BaseUI>();
            if (ui != null)
            {
                ui.LoadBundle = bundle;
            }
        }
        return go;
    }

    /// <summary>Puts child under parent at the parent's origin, at scale one.</summary>
    public static void AddChildToParent(Transform parent, Transform child)
    {
        child.SetParent(parent, false);
        child.localPosition = Vector3.zero;
        child.localScale = Vector3.one;
    }

    /// <summary>Destroys every child of parent but those named in keepNames (the row templates).</summary>
    public static void RemoveAllChild(GameObject parent, params string[] keepNames)
    {
        Transform t = parent.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject child = t.GetChild(i).gameObject;
            if (Array.IndexOf(keepNames, child.name) < 0)
            {
                UnityEngine.Object.Destroy(child);
            }
        }
    }

    public static void ClearMemory()
    {
        GC.Collect();
    }

    /// <summary>The folder of the standalone bundles, with a separator at its end.</summary>
    public static string GetAssPath()
    {
        return Singleton<LocalFileMgr>.Instance.LocalFilePath;
    }

    /// <summary>The clock in whole seconds.</summary>
    public static int GetCurentTicks()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
