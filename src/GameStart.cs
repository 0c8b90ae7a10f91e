using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UpdateHelper;

public class GameStart : MonoBehaviour
{
    GameObject uiCanvas;

    /// <summary>
    /// Builds the start scene: the Canvas with the login screen in it, the UI manager with its
    /// inspector references set before it wakes, and the object that takes native callbacks.
    /// </summary>
    private void Awake()
    {
        uiCanvas = new GameObject("Canvas");
        uiCanvas.AddComponent<RectTransform>();
        AssetBundle bundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/download/ui/loginui.assetbundle");
        Instantiate(bundle.LoadAsset<GameObject>("loginui"), uiCanvas.transform);
        bundle.Unload(false);

        GameObject manager = new GameObject("UIManager");
        manager.SetActive(false);
        UICore.UIManager uiManager = manager.AddComponent<UICore.UIManager>();
        uiManager.ssdk = manager.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
        // PlaySound plays the sound effects on the manager's first AudioSource, so the music gets
        // a second one: with one source, every effect replaced the music.
        manager.AddComponent<AudioSource>();
        uiManager.backgrounmic = manager.AddComponent<AudioSource>();
        uiManager.backgrounmic.loop = true;
        uiManager.uiRootTrans = uiCanvas.transform;
        manager.SetActive(true);
        uiManager.setDesignContentScale();

        new GameObject("MobleBack").AddComponent<MobleBack>();
    }

}
