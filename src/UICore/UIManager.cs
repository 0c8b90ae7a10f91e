/*
 * Runs the game's UI windows, shared assets, audio, local save files and network traffic from one
 * Unity component. Windows are built on demand from asset bundles and placed under one of two
 * generated roots. Two dictionaries track the windows that are loaded and the windows that are
 * shown, and a stack of return records lets ClickReturn bring back windows that were hidden. Chat
 * WebSocket messages and HTTP POST replies are put into SocketMsgQueue; Update drains the queue
 * each frame, and processSocketMsg hands each message to every shown window and to the login
 * screen. Awake must run first: it sets the static instance, hooks the share callbacks, starts the
 * one-second connectivity check and calls InitUIManager, while the asset dictionaries are filled
 * later through CheckAssets, OnInitComplete and LoadFirstData.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using cn.sharesdk.unity3d;
using BridaNo.Model;
using DG.Tweening;

namespace UICore
{
    /// <summary>
    /// Implements WebSocketUnityDelegate so the chat socket reports to the OnWebSocketUnity methods
    /// at the end; those callbacks only queue messages or reset connection flags, and the real
    /// handling happens in Update.
    /// </summary>
    public class UIManager : ManagerBase, WebSocketUnityDelegate
    {
        /// <summary>
        /// Every window that has been instantiated and not yet removed, keyed by id; hidden windows
        /// stay here so JudgeShownUI can show them again without loading the prefab again.
        /// </summary>
        private Dictionary <EUiId, BaseUI> dicAllUI;
        /// <summary>
        /// The subset of windows currently visible; JudgeShownUI refuses ids already here, and
        /// processSocketMsg sends messages only to these windows.
        /// </summary>
        private Dictionary <EUiId, BaseUI> dicShownUI;
        public Dictionary <string, GameObject> dicloadUI;
        /// <summary>
        /// Each record pairs the stack-tracked window that was opened with the ids of stack-tracked
        /// windows it hid, ordered by depth; ClickReturn reads the top record.
        /// </summary>
        private Stack<UIReturnInfor> stackReturnInfor;

        private BaseUI NotiUI = new BaseUI();

        /// <summary>
        /// currentUI is the most recently shown Normal-root window and beforeUI the one shown
        /// before it; ClickReturn uses currentUI when the return stack is empty.
        /// </summary>
        private BaseUI currentUI;
        private BaseUI beforeUI;
        public Transform uiRootTrans;
        /// <summary>
        /// Both roots are created in InitUIManager as full-size children of uiRootTrans; windows
        /// under keepAboveUIRoot are skipped by UpdateStack and by HideAllUI(false).
        /// </summary>
        private Transform keepAboveUIRoot;
        private Transform normalUIRoot;
        /// <summary>
        /// Maps role model template id to its prefab; filled at the end of LoadFirstData from
        /// dic_prefab and static, so every caller shares one table.
        /// </summary>
        public static Dictionary<int, GameObject> dicRoleMode;
        /// <summary>
        /// Asset tables keyed by asset name without extension; LoadFirstData creates them if null,
        /// and the Add calls that fill them throw on a duplicate name.
        /// </summary>
        public Dictionary<string, Sprite> dicsprite;
        public Dictionary<string, AudioClip> dicAudio;
        public Dictionary<string, GameObject> dic_prefab;
        public List<SocketMsg> SendQueue = new List <SocketMsg>();
        public AudioSource backgrounmic;
        /// <summary>
        /// LoadSound and LoadSprite each add one to this when they finish loading.
        /// </summary>
        public int loadoknum = 0;
        /// <summary>
        /// While true, HeartSend and Update both return at once, so queued network messages wait
        /// until it is cleared.
        /// </summary>
        public bool ibpause = false;
        /// <summary>
        /// Set by every received chat message and consumed by the close and error handlers, which
        /// reconnect once and clear it.
        /// </summary>
        public bool ibautoconn = false;
        /// <summary>
        /// Last connectivity state seen by HeartSend; it starts false, so the first reachable tick
        /// runs the reconnect branch, and RemoveUI does nothing if no toast is shown.
        /// </summary>
        public bool ibconn;
        /// <summary>
        /// Sprites built from downloaded images, keyed by the string of url.GetHashCode(), the same
        /// text used as the cache file name; static, so it is shared by every instance.
        /// </summary>
        public static Dictionary<string, Sprite> dic_loadsp = new Dictionary<string, Sprite>();

        /// <summary>
        /// Design resolution chosen by setDesignContentScale; both stay zero until a screen larger
        /// than the design size is found.
        /// </summary>
        private int scaleWidth;
        private int scaleHeight;

        /// <summary>
        /// Set in Awake; GetInstance returns null until then.
        /// </summary>
        private static UIManager instance;
        public string backstr = string.Empty;
        private WebSocketUnity webSocket_chat;
        public bool cantouch = false;
        /// <summary>
        /// Becomes true once the chat socket delivers any message and false again on close or
        /// error.
        /// </summary>
        public bool cansend = false;
        public ShareSDK ssdk;
        /// <summary>
        /// Share kind remembered at share time so OnShareResultHandler can report it after the SDK
        /// calls back.
        /// </summary>
        private int sharetype;
        public Dictionary<string, int> forcecard = new Dictionary<string, int>();
        /// <summary>
        /// Loaded in InitUIManager; the music and sound methods read its fields, so they must not
        /// run before Awake.
        /// </summary>
        public Config_Player Player_Config = null;
        public static Font font_number,font_common;
        public static int ticks = 0;
        private static readonly object m_lockObject = new object();


        /// <summary>
        /// Returns the component whose Awake ran last.
        /// </summary>
        public static UIManager GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Fits the 1920x1080 design size to the screen aspect by widening or heightening it, and
        /// stores it only when the design width is smaller than the screen width. Example: a
        /// 3840x2160 screen has the same aspect, so neither branch changes the size, scale is
        /// 1920/3840 = 0.5, and 1920x1080 is stored and then becomes 1921x1080 before
        /// Screen.SetResolution.
        /// </summary>
        public void setDesignContentScale()
        {
            // The size is worked out only while both fields are zero; once stored it is reused on
            // later calls.
            if (scaleWidth == 0 && scaleHeight == 0) {
                int screenWidth = Screen.currentResolution.width;
                int screenHeight = Screen.currentResolution.height;

                int defaultWidth = 1920;
                int defaultHeight = 1080;
                float defaultAspectRatio = (float)defaultWidth / defaultHeight;
                float currentAspectRatio = (float)screenWidth / screenHeight;
                if( defaultAspectRatio < currentAspectRatio ) {
                    defaultWidth = Mathf.FloorToInt (defaultHeight * currentAspectRatio);
                } else if (defaultAspectRatio > currentAspectRatio) {
                    defaultHeight = Mathf.FloorToInt (defaultWidth / currentAspectRatio);
                }

                float scale = (float)defaultWidth / screenWidth;
                // A scale of 1 or more means the screen is no larger than the design size, so
                // nothing is stored and the resolution is left as it is.
                if (scale < 1) {
                    this.scaleWidth = defaultWidth;
                    this.scaleHeight = defaultHeight;
                }
            }

            if (this.scaleWidth > 0 && this.scaleHeight > 0) {               
                // The stored width changes parity on every call, so repeated calls alternate, for
                // example 1921 then 1920.
                if (this.scaleWidth % 2 == 0) {
                    this.scaleWidth++;
                } else {
                    this.scaleWidth--;
                }
                // The last argument false asks for windowed mode rather than full screen.
                Screen.SetResolution(this.scaleWidth, this.scaleHeight, false);
            }
        }

        /// <summary>
        /// Works as a toggle: with a socket present it closes it, clears the field and returns
        /// without opening a new one; with none it opens a new socket to GameDefine.ws_addr_chat
        /// with this manager as delegate. An exception here is caught and ignored, and the field
        /// keeps whatever was assigned before the throw.
        /// </summary>
        public void WsConnectChat()
        {
            try {
                if (webSocket_chat != null) {
                    webSocket_chat.Close();
                    webSocket_chat = null;
                    return;
                }
                webSocket_chat = new WebSocketUnity (GameDefine.ws_addr_chat, this);               
                webSocket_chat.Open ();
            } catch (Exception ex) {
            }

        }

        /// <summary>
        /// Changes only the direct children of the two generated roots; windows placed straight
        /// under uiRootTrans are not touched, and dicShownUI is left unchanged.
        /// </summary>
        public void SetRootVisible(bool ib_visible)
        {
            for (int i = 0; i < normalUIRoot.childCount; i++) {
                normalUIRoot.GetChild(i).gameObject.SetActive(ib_visible);
            }
            for (int i = 0; i < keepAboveUIRoot.childCount; i++) {
                keepAboveUIRoot.GetChild(i).gameObject.SetActive(ib_visible);
            }
        }

        public void RemoveUIAll()
        {
            // The keys are copied first because RemoveUI removes entries from dicShownUI, and
            // changing a dictionary while enumerating it throws.
            List<EUiId> li = new List<EUiId>();
            foreach (KeyValuePair<EUiId, BaseUI> kv in dicShownUI) {
                li.Add(kv.Key);
            }
            foreach (EUiId id in li) {
                RemoveUI(id);
            }
        }

        public bool IsExistsUI(EUiId uid)
        {
            return dicShownUI.ContainsKey(uid);
        }

        /// <summary>
        /// The order matters: the collections exist before instance is published, and ssdk must
        /// already be assigned on the component because its handlers are set here.
        /// </summary>
        void Awake()
        {
            if (dicAllUI == null) {
                dicAllUI = new Dictionary<EUiId, BaseUI>();
            }
            if (dicShownUI == null) {
                dicShownUI = new Dictionary<EUiId, BaseUI>();
            }
            if (dicloadUI == null) {
                dicloadUI = new Dictionary<string, GameObject>();
            }
            if (stackReturnInfor == null) {
                stackReturnInfor = new Stack<UIReturnInfor>();
            }

            instance = this;
           
            ssdk.showUserHandler = OnGetUserInfoResultHandler;
            ssdk.shareHandler = OnShareResultHandler;
            // HeartSend runs at once and then every second for the life of this component.
            InvokeRepeating("HeartSend",0,1);
            InitUIManager();
        }

        /// <summary>
        /// Acts only when reachability changes: on loss it shows ToastUI with its text, and on
        /// return it removes ToastUI.
        /// </summary>
        public void HeartSend()
        {
            if (ibpause) {
                return;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                if (ibconn) {
                    ibconn = false;
                    // ShowUI with parameters first removes a toast already shown, so this text
                    // replaces it.
                    ShowUI(EUiId.ToastUI, "网络已断开");
                }
            } else {
                if (!ibconn) {
                    ibconn = true;
                    // This removes whatever toast is showing, not only the one added on
                    // disconnect.
                    RemoveUI(EUiId.ToastUI);
                }
            }
        }

        /// <summary>
        /// Turns a user-info result into a wxback with code 1 on success and 0 otherwise, then
        /// passes it straight to processSocketMsg as WxCallBack instead of queuing it.
        /// </summary>
        void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            BridaNo.Model.wxback wx = new BridaNo.Model.wxback();
            try {
                if (state == ResponseState.Success)
                {
                    // The result hashtable is encoded back to JSON so ReadObj can fill the typed
                    // object from it.
                    string hashJson = MiniJSON.jsonEncode (result);
                    if (CommTool.ReadObj<BridaNo.Model.wxback> (hashJson, out wx)) {
                        wx.code = 1;
                    } else {
                        // A fresh object replaces whatever the failed parse left in wx before the
                        // failure fields are set.
                        wx = new BridaNo.Model.wxback();
                        wx.code = 0;
                        wx.errormsg = "解析出错";
                    }
                } else if (state == ResponseState.Fail) {
                    wx.code = 0;
                    wx.errormsg = "stack = " + result["stack"] + "; error msg = " + result["msg"];
                } else if (state == ResponseState.Cancel) {
                    wx.code = 0;
                    // Cancel also uses code 0 but an empty message, which is the only difference
                    // receivers see from Fail.
                    wx.errormsg = string.Empty;
                }
            } catch (Exception ex) {
                // On an exception only the message is set; code keeps the value it had when the
                // exception was thrown.
                wx.errormsg = ex.Message;
            }

            processSocketMsg (new SocketMsg (OpCode.WxCallBack, wx));
        }

        /// <summary>
        /// Only a successful share is reported; the JSON text is built by hand with the player uid
        /// and the sharetype stored when the share started.
        /// </summary>
        void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            if (state == ResponseState.Success) {
                PostMessage (GameDefine.http_logic, "{type:\"share_back\",account_instance_id:" + Player.uid + ",share_type:\"" + sharetype + "\"}");
            }
        }


        /// <summary>
        /// Without a URL it shares an image only (type 2), and with neither URL nor image it
        /// returns without sharing; with a URL it shares a link (type 4) with text, image and
        /// title. An stype of 2 goes to WeChatMoments, with the title replaced by content; every
        /// other value goes to WeChat.
        /// </summary>
        public void ShareContent(string title,string content,string img,string url,int stype = 1)
        {
            ShareContent scontent = new ShareContent();
            // sharetype is stored before the early return below, so a share that never starts
            // still changes it.
            this.sharetype = stype;
            if (string.IsNullOrEmpty(url)) {
                if (!string.IsNullOrEmpty(img)) {
                    scontent.SetShareType(2);
                    // The tick count added as a query makes each shared image URL different from
                    // the previous one.
                    scontent.SetImageUrl(img + "?t=" + System.DateTime.Now.Ticks.ToString());
                }else{
                    return;
                }
            } else {
                scontent.SetText(content);
                scontent.SetImageUrl(img);
                scontent.SetTitle(title);            
                scontent.SetUrl(url);           
                scontent.SetShareType(4);
            }

            if (stype == 2) {
                // This runs after the branch above, so in the image-only case the title is set
                // here as well.
                scontent.SetTitle (content);
                ssdk.ShareContent (PlatformType.WeChatMoments, scontent);
            } else {
                ssdk.ShareContent (PlatformType.WeChat, scontent);
            }
        }

        /// <summary>
        /// The old screenshot is deleted first so that Screenshot's existence check can succeed
        /// only once the new file is written.
        /// </summary>
        public void ShareImage(int stype = 1)
        {
            string tempPath = Application.persistentDataPath+"/Shot4Share.png";
            if (File.Exists(tempPath)) {
                File.Delete(tempPath);
            }
            StartCoroutine(Screenshot(stype));
        }

        /// <summary>
        /// Captures the screen, then waits until the file appears at the persistentDataPath path or
        /// two seconds pass; if the file never appears, nothing is shared and sharetype is not
        /// updated.
        /// </summary>
        private System.Collections.IEnumerator Screenshot(int stype)
        {
            ShareContent scontent = new ShareContent();
            scontent.SetShareType(2);

            string path = Application.persistentDataPath + "/Shot4Share.png";
            ScreenCapture.CaptureScreenshot("Shot4Share.png");
            float time = Time.time;
            bool saved = false;
            yield return new WaitUntil (() => {
                saved = File.Exists (path);
                // Time.time is scaled game time, so the two-second limit follows Time.timeScale.
                return saved || (Time.time - time > 2f);
            });

            if (saved) {
                scontent.SetImagePath (path);
                this.sharetype = stype;
                if (stype == 2) {
                    ssdk.ShareContent (PlatformType.WeChatMoments, scontent);
                } else {
                    ssdk.ShareContent (PlatformType.WeChat, scontent);
                }
            }
        }

        /// <summary>
        /// Reads playsound.manifest, keeps lines ending in ogg or mp3, and takes the file name
        /// after the last slash. Only names with exactly one dot are kept, and the part before it
        /// becomes the clip name: "sound/click.ogg" gives "click", while "a.b.ogg" is skipped. Each
        /// clip is then loaded from the playsound bundle into dicAudio, which must already exist.
        /// </summary>
        private System.Collections.IEnumerator LoadSound()
        {
            string ls_path = GameTool.GetAssPath() + "playsound.manifest";

            string[] striparr = null;
            WWW wwwManifest = new WWW(ls_path);
            yield return wwwManifest;
            string strtxt = wwwManifest.text;
            striparr = strtxt.Split(new string[] { "\n" }, StringSplitOptions.None);

            List<string> ls_resour = new List<string>();
            foreach (string strurl in striparr) {
                if (strurl.ToLower().EndsWith("ogg") || strurl.ToLower().EndsWith("mp3")) {
                    string[] strarr = strurl.Split(new char[]{'/'});
                    string strtemp = strarr[strarr.Length-1];

                    string[] arrfile = strtemp.Split(new char[]{'.'});
                    if (arrfile.Length == 2) {
                        if (arrfile[1].ToLower().EndsWith("ogg") || arrfile[1].ToLower().EndsWith("mp3")) {
                            ls_resour.Add(arrfile[0]);
                        }
                    }
                }    
            }

            // LoadFromFile is synchronous, so yielding the bundle only waits one frame.
            AssetBundle bundle = AssetBundle.LoadFromFile(GameTool.GetAssPath() + "playsound");
            yield return bundle;
            foreach (string tstr in ls_resour) {
                AudioClip cp = bundle.LoadAsset<AudioClip>(tstr);
                yield return cp;
                // A duplicate name makes Add throw, which ends the coroutine before loadoknum is
                // increased.
                dicAudio.Add(tstr, cp);
            }


            loadoknum++;
        }

        /// <summary>
        /// Same procedure as LoadSound, for png and jpg entries of sprite.manifest, loaded from the
        /// sprite bundle into dicsprite.
        /// </summary>
        private System.Collections.IEnumerator LoadSprite()
        {
            string ls_path = GameTool.GetAssPath() + "sprite.manifest";

            string[] striparr = null;
            WWW wwwManifest = new WWW(ls_path);
            yield return wwwManifest;
            string strtxt = wwwManifest.text;
            striparr = strtxt.Split(new string[] { "\n" }, StringSplitOptions.None);

            List<string> ls_resour = new List<string>();
            foreach (string strurl in striparr) {
                if (strurl.ToLower().EndsWith("png")) {
                    string[] strarr = strurl.Split(new char[]{'/'});
                    string strtemp = strarr[strarr.Length-1];

                    string[] arrfile = strtemp.Split(new char[]{'.'});
                    if (arrfile.Length == 2) {
                        if (arrfile[1].ToLower().EndsWith("png")) {
                            ls_resour.Add(arrfile[0]);
                        }
                    }
                }   

                // A line can end in only one of the two extensions, so at most one of the two
                // checks adds it.
                if (strurl.ToLower().EndsWith("jpg")) {
                    string[] strarr = strurl.Split(new char[]{'/'});
                    string strtemp = strarr[strarr.Length-1];

                    string[] arrfile = strtemp.Split(new char[]{'.'});
                    if (arrfile.Length == 2) {
                        if (arrfile[1].ToLower().EndsWith("jpg")) {
                            ls_resour.Add(arrfile[0]);
                        }
                    }
                }

            }

            AssetBundle bundle = AssetBundle.LoadFromFile(GameTool.GetAssPath() + "sprite");
            yield return bundle;
            foreach (string tstr in ls_resour) {
                Sprite sp = bundle.LoadAsset<Sprite>(tstr);
                yield return sp;
                dicsprite.Add(tstr, sp);
            }
            loadoknum++;
        }

        public void LoadIconFromBundle(string bundlename, string sourcename, Image image)
        {
            StartCoroutine(LoadLocalSprite(bundlename, sourcename, image));
        }

        /// <summary>
        /// Loads the named bundle synchronously, assigns the sprite, then unloads the bundle so the
        /// same bundle can be loaded again on the next call.
        /// </summary>
        private System.Collections.IEnumerator LoadLocalSprite(string bundlename,string sourcename, Image image)
        {
            AssetBundle bundle = AssetBundle.LoadFromFile(GameTool.GetAssPath() + bundlename);
            yield return bundle;
            // The loaded sprite goes to the caller's image, as LoadAsyncImage does.
            image.sprite = bundle.LoadAsset <Sprite>(sourcename);
            // Unload(false) frees the bundle but keeps the sprite already loaded from it, so the
            // image keeps showing it.
            bundle.Unload(false);
        }

        private System.Collections.IEnumerator StartGPS()
        {
            // First, check if user has location service enabled
            if (!Input.location.isEnabledByUser) {
                Debug.Log("isEnabledByUser value is:" + Input.location.isEnabledByUser.ToString() + " Please turn on the GPS");
                yield break;
            }

            // Both arguments are in metres: the accuracy asked for and the distance moved before
            // an update.
            Input.location.Start(10.0f, 10.0f);
        
            // Wait until service initializes
            int maxWait = 20;
            while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0) 
            {
                // Real-time waits are not slowed or stopped by Time.timeScale.
                yield return new WaitForSecondsRealtime(1f);
                maxWait--;
            }

            // Service didn't initialize in 20 seconds
            if (maxWait < 1) 
            {
                Debug.Log("mygps=>Init GPS service time out");
                yield break;
            }

            // Connection has failed
            if (Input.location.status == LocationServiceStatus.Failed) 
            {
                Debug.Log("mygps=>Unable to determine device location");
                yield break;
            } 
            else 
            {
                //Access granted and location value could be retrieved
                Player.location = Input.location.lastData.latitude.ToString() + "," + Input.location.lastData.longitude.ToString();


                // The service is stopped after a single reading, so Player.location is set only
                // once per run of StartGPS.
                Input.location.Stop();
                yield return new WaitForSecondsRealtime(100f);

            } 

        }

        /// <summary>
        /// Plays the named clip from dicAudio as background music, using "bgm1" when the name is
        /// empty; a missing clip leaves the current music as it is.
        /// </summary>
        public void PlayBackMic(string name)
        {
            string backname = "bgm1";
            if (!string.IsNullOrEmpty (name)) {
                backname = name;
            }

            // The extension is stripped from the name looked up, so "bgm2.mp3" plays "bgm2".
            if (backname.Split (new char[]{ '.' }).Length > 1) {
                backname = backname.Split(new char[]{ '.' })[0];
            }

            // A restart is skipped only while the same clip is actually playing; a stopped or
            // paused copy is started again from the beginning with the current volume.
            if (backgrounmic.clip!=null && backgrounmic.clip.name == backname && backgrounmic.isPlaying) {
                return;
            }

            if (!dicAudio.ContainsKey(backname)) {
                return;
            }

            // The volume setting is stored on a 0–100 scale. For example, 80 becomes 0.8. Music
            // switched off stays silent, as SetUI.Set_TgmusicChange leaves it.
            backgrounmic.volume = Player_Config.music ? Player_Config.music_volume*1.0f/100 : 0;
            backgrounmic.clip = dicAudio [backname];
            backgrounmic.Play();
        }

        public void StopBackMic()
        {
            backgrounmic.Stop();
        }


        /// <summary>
        /// Returns null for an unknown key; dicsprite is created in LoadFirstData, so calling this
        /// before that throws.
        /// </summary>
        public Sprite GetSprite(string keys)
        {
            Sprite sp = null;
            if (dicsprite.ContainsKey(keys))
            {
                sp = dicsprite[keys];
            }
            return sp;
        }

        /// <summary>
        /// Looks up the same dictionary as GetSprite, so icons and sprites share one namespace.
        /// </summary>
        public Sprite GetIcon(string keys)
        {
            Sprite sp = null;
            if (dicsprite.ContainsKey(keys))
            {
                sp = dicsprite[keys];
            }
            return sp;
        }

        /// <summary>
        /// Keyed by role model template id, as filled at the end of LoadFirstData.
        /// </summary>
        public GameObject GetRoleModel(int key)
        {
            GameObject obj = null;
            if (dicRoleMode.ContainsKey(key))
            {
                obj = dicRoleMode[key];
            }
            return obj;          
        }

        public GameObject GetEffect(string key)
        {
            GameObject obj = null;
            if (dic_prefab.ContainsKey(key))
            {
                obj = dic_prefab[key];
            }
            return obj;          
        }

        //UI管理器初始化
        public void InitUIManager()
        {
            // When called from Awake these are new and empty; a later call forgets the tracked
            // windows without destroying their objects.
            if (dicAllUI != null) {
                dicAllUI.Clear();
            }
            if (dicShownUI != null) {
                dicShownUI.Clear();
            }
            // Keeps the UI root alive across scene loads along with the manager's windows.
            DontDestroyOnLoad(uiRootTrans);

            //如果UI的父节点为空，则创建UI父节点并添加相应组件
            //把normalUIRoot和keepAboveUIRoot作为uiRootTrans的子节点

            if (normalUIRoot == null) {
                // Adding a RectTransform replaces the GameObject's Transform, so the field is
                // reassigned to the new component on the following lines.
                normalUIRoot = new GameObject ("normalUIRoot").transform;
                RectTransform rc1 = normalUIRoot.gameObject.AddComponent<RectTransform> ();
                // Anchors at 0 and 1 with zero offsets stretch the root over its whole parent.
                rc1.anchorMin = new Vector2 (0,0);
                rc1.anchorMax = new Vector2 (1, 1);
                rc1.offsetMin = new Vector2 (0, 0);
                rc1.offsetMax = new Vector2 (0, 0);
                normalUIRoot = rc1;
                GameTool.AddChildToParent (uiRootTrans, normalUIRoot);              
            }

            // Created after normalUIRoot, so it is the later sibling and draws over normal
            // windows.
            if (keepAboveUIRoot == null) {
                keepAboveUIRoot = new GameObject ("keepAboveUIRoot").transform;
                RectTransform rc2 = keepAboveUIRoot.gameObject.AddComponent<RectTransform> ();
                rc2.anchorMin = new Vector2 (0,0);
                rc2.anchorMax = new Vector2 (1, 1);
                rc2.offsetMin = new Vector2 (0, 0);
                rc2.offsetMax = new Vector2 (0, 0);
                keepAboveUIRoot = rc2;
                GameTool.AddChildToParent (uiRootTrans,keepAboveUIRoot);
            }                      
            
            InitPara();
            Debug.Log(System.DateTime.Now.TimeOfDay.TotalSeconds.ToString());

            // Stops the device screen from dimming while the game runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // The config is loaded before anything that plays sound can use it.
            Player_Config = LoadConfig();
            // webSocket_chat is null at this point on first start, so this opens the connection
            // rather than closing one.
            WsConnectChat();

            PostJson.InitPostJson ();

        }

        /// <summary>
        /// Starts the asset load chain: DownloadMgr prepares local files, then OnInitComplete,
        /// LoadFirstData and finally onLoadEnd run in turn.
        /// </summary>
        public void CheckAssets()
        {
            Singleton<DownloadMgr>.Instance.InitStreamingAssets (OnInitComplete);           
        }

        /// <summary>
        /// Loads each listed bundle, one per frame, so the login progress bar can redraw between
        /// them; it then loads the data tables, links role models to their prefabs and calls
        /// actend.
        /// </summary>
        private System.Collections.IEnumerator LoadFirstData(List<LoadRes> loadRes,System.Action actend)
        {
            // With an empty list the loop never runs, so there is no division by zero and actend
            // is still called.
            int allcount = loadRes.Count;
            // cur starts at 1, so the first tick shows 1 of the total.
            int cur = 1;
            if (dicsprite == null) {
                dicsprite = new Dictionary<string, Sprite>();
            }
            if (dicAudio == null) {
                dicAudio = new Dictionary<string, AudioClip>();
            }
            if (dic_prefab == null) {
                dic_prefab = new Dictionary<string, GameObject>();
            }
            if (dicRoleMode == null) {
                dicRoleMode = new Dictionary<int, GameObject>();
            }

            foreach (LoadRes loaditem in loadRes) {
                // With 3 items the bar shows 1/3, 2/3 and 3/3, with fractions 0.33, 0.67 and 1.0,
                // each shown before its bundle loads.
                LoginUI.Instance.SetProgress (string.Format("加载游戏资源 {0}/{1}",cur,allcount), (float)cur/allcount);
                yield return null;
                cur++;
                string respath = loaditem.path.Replace("\\","/");
                AssetBundleLoader loader = new AssetBundleLoader (respath, false);
                if (loader == null) {
                    continue;
                }
                //1-图集，2声音，3预制
                if (loaditem.type != 1) {
                    if (loaditem.type == 2) {
                        dicAudio.Add (loaditem.name, loader.LoadAsset<AudioClip> (loaditem.name));
                    }
                    if (loaditem.type == 3) {
                        dic_prefab.Add (loaditem.name, loader.LoadAsset<GameObject> (loaditem.name));
                    }
                }

                if (loaditem.type == 1) {
                    UnityEngine.Object obj = loader.LoadAsset (loaditem.name);
                    if (obj == null) {
                        continue;
                    }
                    Texture2D texture = obj as Texture2D;
                    // The sprite covers the whole texture with its pivot at the bottom-left
                    // corner.
                    Sprite sp = Sprite.Create (texture, new Rect (0.0f, 0.0f, texture.width, texture.height), Vector2.zero);
                    sp.name = loaditem.name;
                    dicsprite.Add (loaditem.name, sp);
                }
            }

            // The tables are loaded after the bundles because the role mapping below needs
            // dic_prefab to be full.
            Singleton<DataController>.Instance.LoadAllCfg ();
            List<template_role_model> listdata = Singleton<DataController>.Instance.list_role_model;
            foreach (template_role_model detail in listdata) {
                // A model is linked only when role_model_file_path equals a prefab key, which is
                // the bundle file name without ".assetbundle".
                if (dic_prefab.ContainsKey (detail.role_model_file_path)) {
                    dicRoleMode.Add (detail.role_model_template_id, dic_prefab [detail.role_model_file_path]);
                }
            }

            actend.Invoke ();
        }

        void onLoadEnd()
        {
            LoginUI.Instance.SetProgress ("资源加载完毕", 1.0f);
            LoginUI.Instance.ShowLogin ();
        }

        /// <summary>
        /// Picks the first-package ".assetbundle" files and sorts them by folder, accepting either
        /// slash style: png is type 1, music type 2, csv is skipped, and everything else is a type
        /// 3 prefab. The list is then handed to LoadFirstData.
        /// </summary>
        void OnInitComplete()
        {
            List<DownloadDataEntity> list = Singleton<DownloadMgr>.Instance.GetLocatData();
            List<LoadRes> loadRes = new List<LoadRes> ();
            foreach (DownloadDataEntity tempdata in list) {
                if (tempdata.IsFirstData && tempdata.FullName.EndsWith(".assetbundle")) {
                    LoadRes loaditem = new LoadRes();
                    loaditem.type = 3;
                    if (tempdata.FullName.StartsWith ("download/first/png") || tempdata.FullName.StartsWith ("download\\first\\png")) {
                        loaditem.type = 1;
                    }
                    if (tempdata.FullName.StartsWith ("download/first/music") || tempdata.FullName.StartsWith ("download\\first\\music")) {
                        loaditem.type = 2;
                    }
                    if (tempdata.FullName.StartsWith ("download/first/csv")|| tempdata.FullName.StartsWith ("download\\first\\csv")) {
                        continue;
                    }

                    loaditem.size = tempdata.Size;
                    loaditem.path = tempdata.FullName;
                    // For "download/first/png/icon.assetbundle" the last '/' is at index 18,
                    // giving "icon.assetbundle"; no '\' is found, so the next line starts at 0 and
                    // keeps it; ".assetbundle" is then removed, leaving "icon".
                    string showname = tempdata.FullName.Substring (tempdata.FullName.LastIndexOf ("/")+1);
                    // For a backslash path the first step finds no '/' and keeps the whole text,
                    // so the index from the full name still points just past the last '\'.
                    showname = showname.Substring (tempdata.FullName.LastIndexOf ("\\")+1);
                    loaditem.name = showname.Replace (".assetbundle", string.Empty);
                    loadRes.Add (loaditem);
                }
            }
            StartCoroutine(LoadFirstData(loadRes,onLoadEnd));        
        }

        /// <summary>
        /// Sets fixed client fields on the static Player before any request is sent.
        /// </summary>
        private void InitPara()
        {
            Player.platfrom = 2;
            Player.vcode = 6;
            Player.imei = "0000000000";
        }

        public static void AddEvent(string _event, object data)
        {

        }
        public void SendObject(object data)
        {

        }

        /// <summary>
        /// Returns false instead of throwing when called before Awake has created the dictionary.
        /// </summary>
        public bool IbShow(EUiId uiId)
        {
            if (dicShownUI == null) {
                return false;
            }
            return dicShownUI.ContainsKey (uiId);
        }

        //显示UI（一些UI的操作和方法调用）
        public void ShowUI(EUiId uiId, object paras = null)
        {
            // With parameters, a window already shown is destroyed so it can be loaded again and
            // receive them; without parameters, a shown window is left as it is, because
            // JudgeShownUI returns null for it.
            if (paras != null) {
                if (dicShownUI.ContainsKey (uiId)) {
                    RemoveUI (uiId);
            
                }
            }

            BaseUI curBaseUI = JudgeShownUI(uiId);
            if (curBaseUI != null)
            {
                if (paras != null) {
                    // Parameters are pushed before ShowUI so the window has them while it shows.
                    curBaseUI.PushPara (paras);
                }
                
                curBaseUI.ShowUI(); //显示当前UI
                dicShownUI[uiId] = curBaseUI; //在显示UI列表中添加当前UI

                //判断UI类型是否需要重置返回界面
                if (curBaseUI.uiType.isResetReturnUIInfor)
                {
                    // JudgeShownUI has already pushed this window's return record, so a reset
                    // window clears that record as well.
                    ClearStackReturnInfor();
                }
                // Only Normal windows move currentUI, so top-layer windows such as toasts do not
                // change the fallback used by ClickReturn.
                if (curBaseUI.uiType.rootType == EUIRootType.Normal)
                {
                    beforeUI = currentUI;
                    currentUI = curBaseUI;
                }
            }
        }

        //销毁obj下的子对象
        public void DestroyObject(GameObject obj, bool delself = true)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // the loop and every child is reached by index.
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                GameObject go = obj.transform.GetChild(i).gameObject;
                UnityEngine.Object.Destroy(go); //销毁游戏对象
            }

            // With delself false only the children go and obj itself stays.
            if (delself) {
                UnityEngine.Object.Destroy(obj);
            }
        }

        //注销UI
        public void RemoveUI(EUiId uiId)
        {
            // Only shown windows are removed; one that is loaded but hidden stays in dicAllUI.
            if(dicShownUI.ContainsKey(uiId)){
                BaseUI tempUi = dicShownUI[uiId];         
                // Unload(false) frees the window's bundle while keeping the objects already built
                // from it.
                if (tempUi.LoadBundle != null) {
                    tempUi.LoadBundle.Unload (false);
                }
                DestroyObject(tempUi.gameObject);     
                dicShownUI.Remove(uiId);                     
                if (dicAllUI.ContainsKey(uiId)) {
                    dicAllUI.Remove (uiId);
                }
            }
        }

        //清除返回界面的栈
        public void ClearStackReturnInfor()
        {
            if (stackReturnInfor != null) {
                stackReturnInfor.Clear();
            }
        }

        //判断UI是否已经显示，若显示则为空，否则获取UI的对象
        public BaseUI JudgeShownUI(EUiId uiId)
        {
            if (dicShownUI.ContainsKey(uiId)) {
                //已显示UI无需再次显示
                return null;
            }
            // A hidden window is reused from dicAllUI; otherwise the prefab is loaded under the
            // enum name, so EUiId.ToastUI loads "ToastUI".
            BaseUI baseUI = GetBaseUI(uiId);
            if (baseUI == null)
            {
                GameObject go = GameTool.GetObjFromAss (uiId.ToString(), true);
                if (go != null) {
                    go.SetActive(true);
                    // The prefab must carry a BaseUI, because GetTheUIRoot reads its uiType on the
                    // next line.
                    baseUI = go.GetComponent<BaseUI>();
                    Transform rootTrans = GetTheUIRoot(baseUI);
                    GameTool.AddChildToParent(rootTrans, go.transform);
                    go = null;                  
                    dicAllUI[uiId] = baseUI;
                } else {
                    Debug.Log ("Load UI Null");
                }
            }
            // A failed load leaves the stack as it is.
            if (baseUI != null)
            {
                // This runs before ShowUI adds the window to dicShownUI, so the window is not
                // among those it hides.
                UpdateStack(baseUI);
            }
            return baseUI;
        }

        //更新栈
        public void UpdateStack(BaseUI baseUI)
        {
            // A stack-tracked window hides every shown window except KeepAbove ones, and records
            // which of the shown windows are stack-tracked; a record is pushed only when there is
            // at least one.
            if (baseUI.IsNeedUpdateStack)
            {
                List<EUiId> lst = null;
                List<BaseUI> stackUIs = new List<BaseUI>();
                List<EUiId> returnIds = new List<EUiId>();

                UIReturnInfor pushItem = new UIReturnInfor();

                //判断已显示列表是否为空
                if (dicShownUI.Count > 0) 
                {
                    //遍历已显示列表以隐藏UI（UI的类型决定是否需要隐藏）
                    foreach (KeyValuePair<EUiId, BaseUI> uiItem in dicShownUI) 
                    {
                        if (uiItem.Value.uiType.rootType != EUIRootType.KeepAbove)  
                        {
                            uiItem.Value.HideUI(null);                 
                            if (lst == null) {
                                lst = new List<EUiId>();
                            }
                            // Ids are collected and removed after the loop, because removing
                            // entries during foreach would throw.
                            lst.Add(uiItem.Key);

                        }

                        //判断UI是否需要添加到栈中
                        if (uiItem.Value.IsNeedUpdateStack)
                        {
                            // Stack-tracked KeepAbove windows are recorded here even though they
                            // stay shown.
                            stackUIs.Add(uiItem.Value);
                        }
                    }

                    //移除该UI
                    if (lst != null) {
                        for (int i = 0; i < lst.Count; i++) {
                            dicShownUI.Remove(lst[i]);
                        }
                    }

                    //如果添加到栈的UI列表不为空则对该列表排序并加入到栈中
                    if (stackUIs.Count > 0)
                    {
                        // Sorted by ascending CurrentDepth, so listReturn[0] is the lowest one;
                        // depths 5 and 2 give the id of the depth-2 window first, and that is the
                        // window ClickReturn reopens.
                        stackUIs.Sort(delegate(BaseUI a, BaseUI b) {
                            return a.CurrentDepth.CompareTo(b.CurrentDepth);
                        });
                        
                        for (int i = 0; i < stackUIs.Count; i++) {
                            returnIds.Add(stackUIs[i].GetUiId);
                        }
                        
                        pushItem.willBeShowUI = baseUI;
                        pushItem.listReturn = returnIds;
                        stackReturnInfor.Push(pushItem);
                        
                    }
                    
                }
            }
            else if(baseUI.uiType.showMode == EShowUIMode.NoReturn) 
            {
                // A window that is not stack-tracked but has NoReturn mode hides everything,
                // including KeepAbove windows.
                HideAllUI(true);
            }

            CheckStack (baseUI);
        }

        /// <summary>
        /// After a push the top record belongs to baseUI, so nothing changes; if a tracked window
        /// opens without a push and the top record belongs to another window, the whole stack is
        /// cleared. Example: the top record is for A, and B opens with no tracked window shown, so
        /// the stack is emptied.
        /// </summary>
        public void CheckStack(BaseUI baseUI)
        {
            if (baseUI.IsNeedUpdateStack && stackReturnInfor.Count > 0) {
                UIReturnInfor peekItem = stackReturnInfor.Peek ();
                if (peekItem.willBeShowUI != baseUI) {
                    stackReturnInfor.Clear ();
                }
            }
        }

        //返回按钮
        public void ClickReturn(GameObject go)
        {
            // With no return record, the fallback is currentUI's before-id, where EUiId.BaseUI
            // means there is nothing to go back to.
            if (stackReturnInfor.Count == 0)
            {
                if (currentUI == null) {
                    return;
                }
                EUiId brforeUiId = currentUI.GetbeforeUiId;
                if (brforeUiId != EUiId.BaseUI)
                {
                    // The previous window is shown only from the callback, that is, after the hide
                    // has finished.
                    this.HideUI (currentUI.GetUiId, delegate() {
                        ShowUI (brforeUiId);
                    });            
                }
            }
            else
            {
                // The record is only peeked here and is popped inside the callback once a window
                // has really been restored.
                UIReturnInfor curInfor = stackReturnInfor.Peek();
                if (curInfor != null)
                {
                    EUiId lastUiId = curInfor.willBeShowUI.GetUiId;
                    // If the window of the top record is not shown, the click does nothing.
                    if (dicShownUI.ContainsKey(lastUiId))
                    {
                        this.HideUI(lastUiId, delegate() {
                            //移除返回界面并展开其列表的第一个UI
                            if (!dicShownUI.ContainsKey(curInfor.listReturn[0]))
                            {
                                // The window is taken straight from dicAllUI and shown without
                                // JudgeShownUI, so no new record is pushed, and only the first
                                // listed id is reopened.
                                BaseUI baseUi = GetBaseUI(curInfor.listReturn[0]);
                                baseUi.ShowUI();
                                dicShownUI[baseUi.GetUiId] = baseUi;
                                beforeUI = currentUI;
                                currentUI = baseUi;
                                // If that window is already shown, the record stays on the stack.
                                stackReturnInfor.Pop();
                            }
                        });
                    }
                }
            }
        }
            
        //获取该UI的父节点
        public Transform GetTheUIRoot(BaseUI baseUI)
        {
            // Root types other than Normal and KeepAbove go directly under uiRootTrans, where
            // SetRootVisible does not reach them.
            if (baseUI.uiType.rootType == EUIRootType.Normal)
            {
                return normalUIRoot;
            }
            else if (baseUI.uiType.rootType == EUIRootType.KeepAbove)
            {
                return keepAboveUIRoot;
            }
            else
            {
                return uiRootTrans;
            }
        }

        //获取UI
        public BaseUI GetBaseUI(EUiId uiId)
        {
            // Returns null for windows never loaded or already removed by RemoveUI.
            if (dicAllUI.ContainsKey(uiId))
            {
                return dicAllUI[uiId];
            }
            else
            {
                return null;
            }
        }

        //隐藏UI
        public void HideUI(EUiId uiId, DelAfterHideUI del)
        {
            HideTheUI(uiId, del);
        }

        //隐藏UI并从已显示列表中移除
        public void HideTheUI(EUiId uiId, DelAfterHideUI del)
        {
            // For a window not shown, del is never invoked, so callers such as ClickReturn do not
            // run their follow-up.
            if (!dicShownUI.ContainsKey(uiId))
            {
                return;
            }
            if (del != null)
            {
                // Delegates run in the order they were added, so the caller's callback runs while
                // the window is still in dicShownUI, and the removal comes last.
                del += delegate() {
                    dicShownUI.Remove(uiId);
                };                
                // The removal happens only if BaseUI.HideUI invokes del when it finishes.
                dicShownUI[uiId].HideUI(del);
            }
            else
            {
                dicShownUI[uiId].HideUI(null);
                dicShownUI.Remove(uiId);
            }
        }

        private string messageBoxText;
        public string MessageBoxText
        {
            set
            {
                messageBoxText = value;
            }
        }
        public void ShowMessageBox(GameObject go)
        {
        }

        /// <summary>
        /// Ends with a slash so file names can be appended directly.
        /// </summary>
        public string datapath
        {
            get{ return Application.persistentDataPath + "/"; }
        }

        /// <summary>
        /// Writes the new line first, then keeps every old line whose first field differs, so each
        /// playId has one line and the latest is on top. Example: with "3,a|1" and "5,b" in the
        /// file, saving ("3", "x|2") gives "3,x|2" then "5,b".
        /// </summary>
        public void SaveRoomConfig(string playId,string str)
        {
            string filepath = datapath + "room.txt";
            List<string> ls = new List<string>();
            ls.Add(playId + "," +str);
            if (File.Exists(filepath))
            {
                string[] lines = File.ReadAllLines(filepath);
                foreach (string ts in lines)
                {
                    string[] fields = ts.Split(',');
                    if (fields[0] != playId)
                    {
                        ls.Add(ts);
                    }
                }
            }
            File.WriteAllLines(filepath,ls.ToArray());
        }

        /// <summary>
        /// Returns null when there is no file. Each line maps its first field to entries, where
        /// "k|v" gives k to v and a bare number maps to itself: "3,1|2,7" gives {3: {1:2, 7:7}}.
        /// Convert.ToInt32 throws on text that is not a number, and Add throws on a repeated key.
        /// </summary>
        public Dictionary<int,Dictionary<int,int>>  LoadRoomConfig()
        {
            Dictionary<int, Dictionary<int, int>> ldic = new Dictionary<int, Dictionary<int, int>>();
            string filepath = datapath + "room.txt";
            if (File.Exists(filepath))
            {
                string[] strarr = File.ReadAllLines(filepath);
                foreach (string ts in strarr)
                {
                    string[] fields = ts.Split(',');
                    Dictionary<int, int> entries = new Dictionary<int, int>();
                    for (int i = 1; i < fields.Length; i++)
                    {
                        string[] pair = fields[i].Split('|');
                        if (pair.Length == 2)
                        {
                            entries.Add(Convert.ToInt32(pair[0]), Convert.ToInt32(pair[1]));
                        }
                        else
                        { 
                            entries.Add(Convert.ToInt32(fields[i]),Convert.ToInt32(fields[i]));
                        }
                    }
                    ldic.Add(Convert.ToInt32(fields[0]), entries);
                }
                return ldic;
            }
            return null;
        }

        public void SocketReLink()
        {
        }

        void Update()
        {
            if (ibpause) {
                return;
            }
            // The whole queue is drained on the main thread in arrival order, and messages queued
            // during handling are processed in the same frame.
            while (SocketMsgQueue.Count > 0) {
                SocketMsg msg = SocketMsgQueue.Dequeue();
                processSocketMsg(msg);
            }

        }

        /// <summary>
        /// Plays a sound effect on src's AudioSource, adding one if needed, when effects are on and
        /// the clip is loaded; the extension is cut at the first dot. The volume is effect_volume
        /// on a 0 to 100 scale, so 50 becomes 0.5.
        /// </summary>
        public void PlaySpecailSound(GameObject src,string path)
        {
            if (path.Split (new char[]{ '.' }).Length > 1) {
                path = path.Split(new char[]{ '.' })[0];
            }
            if (this.Player_Config.effect) {
                AudioClip ac = null;
                if (dicAudio.ContainsKey(path))
                {
                    ac = dicAudio[path] ;
                }
                else
                {
                    return;
                }
                AudioSource aus = (AudioSource)src.GetComponent("AudioSource");
                if (aus == null)
                {
                    aus = src.AddComponent<AudioSource>();
                }
                aus.clip = ac;
                aus.minDistance = 1.0f;
                aus.maxDistance = 50.0f;
                aus.loop = false;
                aus.volume = this.Player_Config.effect_volume*1.0f/100;
                aus.rolloffMode = AudioRolloffMode.Linear;

                // aus.transform is src's own transform, so src is placed at this manager's
                // position.
                aus.transform.position = this.transform.position;
                aus.Play();
            }
        }

        /// <summary>
        /// Same as PlaySpecailSound but on an AudioSource of the manager's own object, so a new
        /// effect replaces the clip already on that source.
        /// </summary>
        public void PlaySound(string path)
        {
            if (path.Split (new char[]{ '.' }).Length > 1) {
                path = path.Split(new char[]{ '.' })[0];
            }
            if (this.Player_Config.effect) {
                AudioClip ac = null;
                if (dicAudio.ContainsKey(path))
                {
                    ac = dicAudio[path] ;
                }
                else
                {
                    return;
                }
                AudioSource aus = (AudioSource)this.gameObject.GetComponent("AudioSource");
                if (aus == null)
                {
                    aus = this.gameObject.AddComponent<AudioSource>();
                }
                // loop is not set here, so the source keeps whatever loop setting it already had.
                aus.clip = ac;
                aus.minDistance = 1.0f;
                aus.maxDistance = 50.0f;
                aus.volume = this.Player_Config.effect_volume*1.0f/100;
                aus.rolloffMode = AudioRolloffMode.Linear;

                aus.transform.position = this.transform.position;
                aus.Play();
            }

           
        }
        //隐藏全部UI
        public void HideAllUI(bool isHideAboveUI)
        {
           
            // True hides every window; false keeps KeepAbove windows shown. Hidden windows stay in
            // dicAllUI for reuse.
            List<EUiId> lst = null;
            //关闭全部窗口
            if (isHideAboveUI) {
                foreach (KeyValuePair<EUiId, BaseUI> uiItem in dicShownUI) {
                    uiItem.Value.HideUI(null);
                }
                // Cleared after the loop, because clearing inside it would break the enumeration.
                dicShownUI.Clear();
            } else {
                foreach (KeyValuePair<EUiId, BaseUI> uiItem in dicShownUI) {
                    if (uiItem.Value.uiType.rootType == EUIRootType.KeepAbove) {
                        continue;
                    }
                    if (lst == null) {
                        lst = new List<EUiId>();
                    }
                    lst.Add(uiItem.Key);
                    uiItem.Value.HideUI(null);
                }
            }
            if (lst != null) {
                for (int i = 0; i < lst.Count; i++) {
                    dicShownUI.Remove(lst[i]);
                }
            }
        }

        /// <summary>
        /// The cache file is named by the string of url.GetHashCode() under datapath; it is
        /// downloaded if missing, or else read back from disk.
        /// </summary>
        public void LoadAsyncHead(string url,Image image)
        {
            string filename = url.GetHashCode().ToString();            
            string savepath = GetInstance().datapath + filename;
            if (!File.Exists(savepath)) {
                StartCoroutine(DownloadImageHead(url,filename,image));
            } else {
                LoadLocalImageHead (filename,image);
            }
        }


        /// <summary>
        /// An empty or non-http URL falls back to the "head" sprite and hides the image when that
        /// sprite is missing. Otherwise it tries the memory cache, then the avatar path for the
        /// checked host with URLs ending "/0", then the file cache, and only then downloads.
        /// </summary>
        public void LoadAsyncImage(string url,Image image)
        {          
            // StartsWith("http") also accepts https URLs.
            if (string.IsNullOrEmpty (url) || !url.ToLower().StartsWith ("http")) {
                image.sprite = this.GetSprite ("head");
                if (image.sprite == null) {
                    image.gameObject.SetActive (false);
                }
                return;
            }

            string sid = url.GetHashCode().ToString();
            // The memory key matches the file name, so sprites made by both the normal and the
            // avatar path are found here.
            if (dic_loadsp.ContainsKey(sid)) {
                image.sprite = dic_loadsp [sid];
                image.gameObject.SetActive (true); 
                Debug.Log ("no reload..................");
                return;
            }

            if (url.ToLower ().IndexOf ("wx.qlogo.cn") > 0 && url.ToLower ().EndsWith ("/0")) {
                LoadAsyncHead (url, image);
            } else {           
                string savepath = GetInstance().datapath + sid;
                if (!File.Exists(savepath)) {
                    StartCoroutine(DownloadImage(url,image));
                } else {
                    StartCoroutine(LoadLocalImage(url,image));
                }  
            }


        }

        /// <summary>
        /// The download is encoded again as PNG and saved under the hash name, then shown through
        /// LoadLocalImage, so the first load and later loads read the same file; an error while
        /// encoding or writing leaves the image unchanged.
        /// </summary>
        private System.Collections.IEnumerator DownloadImage(string url,Image image)
        {
            string filename = url.GetHashCode().ToString();
            WWW www = new WWW(url); 
            yield return www;

            Debug.Log ("download:" + url + " filename = "+ filename);
            Texture2D tex2d = www.texture;
            try {
                byte[] bytes=tex2d.EncodeToPNG ();
                File.WriteAllBytes (GetInstance().datapath+filename, bytes);
                StartCoroutine(LoadLocalImage(url,image));
            } catch {
            }
        }

        private System.Collections.IEnumerator LoadLocalImage(string url,Image image)
        {
            if (image != null) {
                string filename = url.GetHashCode().ToString();
                string filePath = "file://" + GetInstance().datapath + filename;
                WWW www = new UnityEngine.WWW(filePath); 
                yield return www; 
                try {
                    if (www != null) {
                        Texture2D texture = www.texture;
                        // The sprite covers the whole texture with its pivot at the bottom-left
                        // corner.
                        Sprite sp = Sprite.Create (texture, new Rect (0.0f, 0.0f, texture.width, texture.height), new Vector2 (0.0f, 0.0f));
                        image.sprite = sp;
                        image.gameObject.SetActive (true);
                        if (dic_loadsp.ContainsKey (filename)) {
                            dic_loadsp [filename] = sp;
                        } else {
                            dic_loadsp.Add (filename, sp);
                        }
                    }
                } catch {
                }
            }
        }

        private System.Collections.IEnumerator DownloadImageHead(string purl,string filename,Image image)
        {
            // The final character is replaced, which for the "/0" URLs sent here gives "/132", for
            // example ".../abc/0" becomes ".../abc/132".
            string url = purl.Substring (0,purl.Length-1) + "132";
            UnityWebRequest request = UnityWebRequest.Get(url);
            yield return request.SendWebRequest();                       

            string savepath = GetInstance ().datapath + filename;
            Debug.Log ("DownloadImageHead=>" + purl);
            // On a network error or any status other than 200 nothing is saved and the image is
            // left unchanged.
            if (!request.isNetworkError && request.responseCode == 200) {
                byte[] dataByte = request.downloadHandler.data;
                // LoadImage resizes the texture to the decoded image, so 132x132 is only its
                // starting size.
                Texture2D tex = new Texture2D (132, 132);
                if (tex.LoadImage (dataByte)) {
                    byte[] bytes =tex.EncodeToPNG ();
                    File.WriteAllBytes (savepath, bytes);
                    LoadLocalImageHead (filename, image);
                }
            }
        }


        /// <summary>
        /// Reads the cached file synchronously, so the file must exist; callers reach this only
        /// after a check or a save.
        /// </summary>
        private void LoadLocalImageHead(string filename,Image image)
        {     
            if (image != null) {
                string savepath = GetInstance ().datapath + filename;
                FileStream fs = new FileStream (savepath, FileMode.Open, FileAccess.Read);
                fs.Seek (0, SeekOrigin.Begin);
                byte[] bytes = new byte[fs.Length];
                fs.Read (bytes, 0, (int)fs.Length);
                fs.Close ();
                fs.Dispose ();
                fs = null;   
                Texture2D tex = new Texture2D (132, 132);           
                tex.LoadImage (bytes);
                Sprite sp = Sprite.Create (tex, new Rect (0.0f, 0.0f, tex.width, tex.height), new Vector2 (0.0f, 0.0f));
                image.sprite = sp;
                image.gameObject.SetActive (true);
                if (dic_loadsp.ContainsKey (filename)) {
                    dic_loadsp [filename] = sp;
                } else {
                    dic_loadsp.Add (filename, sp);
                }
            }
        }


        /// <summary>
        /// A missing, empty or unreadable file gives a default Config_Player, so the result is
        /// never null.
        /// </summary>
        public Config_Player LoadConfig()
        {
            string path = datapath + "config_player.txt";
            Config_Player obj = null;
            if (File.Exists(path))
            {               
                string str = System.IO.File.ReadAllText(path);
                if (!string.IsNullOrEmpty(str))
                {
                    CommTool.ReadObj<Config_Player>(str,out obj);
                }                
            }
            if (obj == null) {
                obj = new Config_Player ();
            }
            return obj;
        }

        public void SaveConfig()
        {
            string path = datapath + "config_player.txt";
            // Overwrites the file with the static instance's Player_Config.
            System.IO.File.WriteAllText(path, CommTool.ObjtoString(GetInstance().Player_Config));

        }


        /// <summary>
        /// A missing, empty or unreadable file gives an empty list, never null.
        /// </summary>
        public List<MapMail> LoadMailLocal()
        {
            string path = datapath + "mail_local.txt";
            List<MapMail> objls = null;
            if (File.Exists(path))
            {
                string str = System.IO.File.ReadAllText(path);
                if (!string.IsNullOrEmpty(str))
                {
                    CommTool.ReadObj<List<MapMail>>(str,out objls);
                }
            }
            if (objls == null)
            {
                objls = new List<MapMail>();
            }
            return objls;
        }

        public void SaveMailLocal(List<MapMail> data)
        {
            string path = datapath + "mail_local.txt";
            System.IO.File.WriteAllText(path, CommTool.ObjtoString(data));
        }


        //---------------------------chat--------------------

        public Queue<SocketMsg> SocketMsgQueue = new Queue<SocketMsg>();
        public void processSocketMsg(SocketMsg msg)
        {
            // Shown windows are copied first because handlers may show or remove windows, which
            // would change dicShownUI during the loop.
            List<BaseUI> lst = new List<BaseUI> ();
            foreach (KeyValuePair<EUiId, BaseUI> uiItem in dicShownUI) 
            {
                lst.Add (uiItem.Value);
            }
            for (int i=0;i <lst.Count;i++) {
                if (lst [i] != null) {
                    lst [i].Execute (msg.OpCode, msg.Value);
                }
            }
           
            // The login screen always gets the message too, so LoginUI.Instance must exist
            // whenever a message is processed.
            LoginUI.Instance.Execute (msg.OpCode, msg.Value);
        }

        public void Dispatch(UIEvent eventCode, object message)
        {
            if (!SendData(message))
            {  
            }
        }

        public void PostMessage(string url, object message)
        {
            // The text posted is message cast to string, so callers pass a ready JSON string, as
            // OnShareResultHandler does; an empty string posts nothing.
            string ls_message = CommTool.ObjtoString(message);
            ls_message = (string)message;
            if (!string.IsNullOrEmpty(ls_message))
            {
                PostRequest(url, ls_message);
            }
        }


        //发送数据
        public void PostRequest(string url, string param)
        {
            // Returns at once; the reply is handled later in PostData.
            StartCoroutine(PostData(url, param));

        }

        /// <summary>
        /// Shows a role's model under parent, after clearing its children, with the chosen
        /// animation looping on track 0, and writes the role name to txt_role. A skin of the role
        /// overrides the default model and name when the player owns it exactly once in the enabled
        /// state; if several skins match, the last one in list_skin wins.
        /// </summary>
        public void SetCurrentRoleModel(int role_template_id,GameObject parent,EAnimation emt,Text txt_role = null)
        {
            template_role detailrole =  Singleton<DataController>.Instance.list_role.Find((template_role q)=>{ return q.role_template_id == role_template_id;});
            if (detailrole != null) {
                string rolename = string.Empty;            
                int modelid = detailrole.role_init_model_id;

                rolename = detailrole.role_name;
            
                List<template_skin> list_skin = Singleton<DataController>.Instance.list_skin.FindAll((template_skin q)=>{return q.role_template_id == role_template_id;});

                foreach (template_skin itemp in list_skin) {
                    // Count == 1 means exactly one enabled instance of that skin; none or
                    // duplicates leave the choice unchanged.
                    if (Player.account_data.skin_instance_list.FindAll ((data_skin_instance p) => {  return p.skin_template_id == itemp.skin_template_id && p.skin_state == (int)ESkinStatus.enable; }).Count == 1) {                    
                        modelid = itemp.skin_init_model_id;
                        rolename = itemp.skin_init_name;
                    }
                }

                template_role_model detail =  Singleton<DataController>.Instance.list_role_model.Find((template_role_model q)=>{ return q.role_model_template_id == modelid;});
                if (detail != null) {
                    GameObject go = UIManager.GetInstance().GetRoleModel(detail.role_model_template_id);
                    GameObject instance = GameObject.Instantiate(go);
                    GameTool.RemoveAllChild (parent);
                    instance.name = "role_instance";
                    instance.transform.SetParent(parent.transform,false);
                    // The name of the EAnimation member is used as the Spine animation name.
                    instance.GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0,Enum.GetName(typeof(EAnimation),emt),true);

                }
                if (txt_role != null) {
                    txt_role.text = rolename;
                }
            }

        }

        /// <summary>
        /// Returns true only when the socket is open and Send does not throw; with no socket the
        /// access throws, is caught, and false is returned. The text sent is message.ToString(),
        /// while the log uses CommTool.ObjtoString.
        /// </summary>
        public bool SendData(object message)
        {
            try {
                Debug.Log ("send str=>" + CommTool.ObjtoString(message));
                if (webSocket_chat.IsOpened()) {
                    webSocket_chat.Send(message.ToString());
                    return true;
                }
            } catch {
            }
            return false;
        }

        /// <summary>
        /// Posts JSON with a five-second timeout. A reply with code 0 shows its msg as a toast; any
        /// other reply is queued with its raw text under the parsed type. A type name that is not
        /// an OpCode makes Enum.Parse throw, which ends the coroutine without queuing.
        /// </summary>
        private System.Collections.IEnumerator PostData(string url, string jsondata)
        {
            Debug.Log ("jsondata=" + jsondata);
            byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(jsondata);
            HTTP.Request r = new HTTP.Request("POST", url, postBytes);
            // Headers are cleared so Content-Type is the only one set here.
            r.headers.Clear();
            r.headers.Add("Content-Type", "application/json");
            r.timeout = 5f;
            yield return r.Send();

            if (r.exception != null)
            {
                Debug.Log("post request error: " + r.exception);
                if (r.exception is System.TimeoutException)
                {
                    Debug.Log("Request timed out.");
                }
                else
                {
                    Debug.Log("Exception occured in request.");
                }
            }
            else if (r.response.status != 200)
            {
                Debug.Log("post request code:" + r.response.status);
            }
            else
            {
                string totalString = r.response.Text;
                Debug.Log("recdata:" + totalString);
                JToken js = (JToken)JsonConvert.DeserializeObject(totalString);
                OpCode type = (OpCode)Enum.Parse(typeof(OpCode), js.Value<string>("type"));
                int code = js.Value<int>("code");
                if (code == 0) {
                    ShowUI (EUiId.ToastUI, js.Value<string>("msg"));
                } else {
                    // Queued rather than handled here, so windows receive it in the next Update.
                    SocketMsgQueue.Enqueue(new SocketMsg (type, totalString));
                }
            }
        }



        /// <summary>
        /// Merges reward data into the account: the account record is replaced when present, and
        /// skins and items are updated or added by instance id. Example: an item with id 7 and
        /// count 2 at index 4 is replaced at index 4 by the incoming id 7 with count 5. A
        /// coin_update message is then sent to windows at once.
        /// </summary>
        public void UpdateMapWin(map_win data)
        {
            if (data.account_instance != null) {
                Player.account_data.account_instance = data.account_instance;
            }
            foreach (data_skin_instance skin_item in data.list_skin) {
                data_skin_instance det = Player.account_data.skin_instance_list.Find ((data_skin_instance q) => {
                    return q.skin_instance_id == skin_item.skin_instance_id;
                });
                if (det == null) {
                    Player.account_data.skin_instance_list.Add (skin_item);
                } else {
                    // One already owned is replaced in the list by the new entry, so its new
                    // state (and, below, an item's new stack count) is kept.
                    Player.account_data.skin_instance_list[Player.account_data.skin_instance_list.IndexOf (det)] = skin_item;
                }
            }
            foreach (data_item_instance item in data.list_sitem) {
                data_item_instance det = Player.account_data.item_instance_list.Find ((data_item_instance q) => {
                    return q.item_instance_id == item.item_instance_id;
                });
                if (det == null) {
                    Player.account_data.item_instance_list.Add (item);
                } else {
                    Player.account_data.item_instance_list[Player.account_data.item_instance_list.IndexOf (det)] = item;
                }
            }
            GetInstance().processSocketMsg(new SocketMsg (OpCode.coin_update,1));
        }

        public void OnWebSocketUnityOpen(string sender)
        {
            // cansend stays false after opening until the first message arrives.
            SocketMsgQueue.Enqueue(new SocketMsg(OpCode.ChatConnectOpen, 1));
        }


        public void OnWebSocketUnityClose(string reason)
        {
            // The field is cleared before WsConnectChat so that it opens a new socket instead of
            // closing one.
            webSocket_chat = null;
            cansend = false;
            // A reconnect is tried only if a message arrived since the last one, and the flag is
            // cleared first, so repeated closes without messages do not reconnect again.
            if (ibautoconn) {
                ibautoconn = false;
                WsConnectChat();
                Debug.Log ("xxxxxOnWebSocketUnityClose");
            }
        }

        public void OnWebSocketUnityError(string error)
        {
            // Handled the same way as a close.
            webSocket_chat = null;
            cansend = false;
            if (ibautoconn) {
                ibautoconn = false;
                WsConnectChat();
                Debug.Log ("xxxxxOnWebSocketUnityClose");
            }
        }

        public void OnWebSocketUnityReceiveMessage(string message)
        {
            try {
                // Any message, including "OK" and empty ones, marks the socket usable and allows
                // one reconnect later.
                cansend = true;
                ibautoconn = true;
                if (message == "OK" || string.IsNullOrEmpty(message)) {       
                    return;
                } else {
                    Debug.Log("recdata:"+message);
                    JToken js = (JToken)JsonConvert.DeserializeObject(message);

                    // The type must name an OpCode; otherwise Enum.Parse throws, the catch logs
                    // it, and the message is dropped.
                    OpCode type = (OpCode)Enum.Parse(typeof(OpCode), js.Value<string>("type"));
                    int code = js.Value<int>("code");
                    SocketMsgQueue.Enqueue (new SocketMsg (type, message));
                }
            } catch (Exception ex) {
                Debug.Log(ex.Message);
            }

        }

        public void OnWebSocketUnityReceiveDataOnMobile(string base64EncodedData)
        {
            try{
                // Mobile platforms deliver binary frames as base64; decode errors are caught and
                // the frame is dropped.
                byte[] bytData = webSocket_chat.decodeBase64String(base64EncodedData);
                OnWebSocketUnityReceiveData (bytData);
            }catch{
                
            }
        }

        public void OnWebSocketUnityReceiveData(byte[] data)
        {
        }


      
    }
}
