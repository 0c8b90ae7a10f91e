/*
 * Loads a named CSV text asset from a local asset bundle and splits its text into lines.
 */
using UnityEngine;
using System;
using BridaNo.Model;
using Newtonsoft.Json;

class CsvData {

    public static string[] LoadExcelFormCSV(string cfgName)
    {
        string[] str = new string[] { };
        string strText = string.Empty;

        // The name is lowercased for both the bundle path and the asset name, so "Stage" reads
        // download/first/csv/stage.assetbundle.
        string remotePath = string.Format("download/first/csv/{0}.assetbundle", cfgName.ToLower());
		string path = Singleton<LocalFileMgr>.Instance.LocalFilePath + remotePath;
        AssetBundleLoader bundleLoader = new AssetBundleLoader(path, true);
        if (bundleLoader != null)
        {
            TextAsset textAsset = bundleLoader.LoadAsset<TextAsset>(cfgName.ToLower());
            if (textAsset != null)
            {
                strText = textAsset.text;
            }
        }
        // If the asset is missing, the empty text splits into one empty string rather than an
        // empty array.
        return strText.Split(new char[] { '\n' });
    }
}
