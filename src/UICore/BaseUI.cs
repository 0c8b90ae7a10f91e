/*
 * Provides the base for UI screens. Each screen records its root type and show mode and adjusts
 * its top bar on Awake. It binds named child buttons to the overridable BtnClieck handler and
 * passes sounds, events, posted messages, toasts and removal on to the UIManager singleton.
 * Subclasses override empty hooks such as RecData, OnOpen, OnClose, PushPara and BeforeDestroy,
 * and DestroyUI calls BeforeDestroy before it asks Unity to destroy the object. Every mouse-button
 * release also plays a click effect at the cursor, reusing a single instance per screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Spine.Unity;
using BridaNo.Model;
using Spine;

namespace UICore
{
    // UI接口
    //关于UI接口的两个类
    public class UIType
    {
        /// <summary>
        /// Defaults to Normal, so a screen that sets nothing is placed in the return stack unless
        /// its showMode is NoReturn.
        /// </summary>
        public EUIRootType rootType = EUIRootType.Normal;
        public EShowUIMode showMode;
        public bool isResetReturnUIInfor;
    }

    public class BaseUI : MonoBase
    {

        public UIType uiType = new UIType();


        /// <summary>
        /// RemoveUI passes this id to UIManager, so it must hold the screen's id before RemoveUI is
        /// called.
        /// </summary>
        protected EUiId UiId;
        protected EUiId beforeUiId;

        public AssetBundle LoadBundle;

        protected Transform thisTrans;

        private List<OpCode> list = new List<OpCode>();

        /// <summary>
        /// Starts at 1. This class only stores the value through CurrentDepth and never applies it
        /// to the transform itself.
        /// </summary>
        private int currentDepth = 1;//面板的层次

        public int CurrentDepth
        {
            get
            {
                return currentDepth;
            }
            set
            {
                currentDepth = value;
            }
        }

        public EUiId GetUiId
        {
            get
            {
                return UiId;
            }
        }

        public EUiId GetbeforeUiId
        {
            get
            {
                return beforeUiId;
            }
        }

        /// <summary>
        /// Only screens under the normal root enter the return stack: screens kept above them or
        /// under the background root, and screens in NoReturn mode, stay out of it.
        /// </summary>
        public bool IsNeedUpdateStack
        {
            get
            {
                if (uiType.rootType != EUIRootType.Normal)
                {
                    return false;
                }
                if (uiType.showMode == EShowUIMode.NoReturn)
                {
                    return false;
                }
                return true;
            }
        }


        /// <summary>
        /// Plays the "button_click" sound, unlike BtnClieck, which plays "anniu".
        /// </summary>
        public virtual void btnclieckcomm() {
            UIManager.GetInstance().PlaySound("button_click");
        }
        /// <summary>
        /// thisTrans is cached before InitUIOnAwake runs, so overrides of InitUIOnAwake can already
        /// use it.
        /// </summary>
        protected virtual void Awake()
        {
            thisTrans = transform;
            InitUIOnAwake();
        }

        protected virtual void Start()
        {
            //手机上返回键退出程序
            Input.backButtonLeavesApp = true;
        }

        public virtual void InitLauguageText()
        {
        }

        public virtual void InitUIOnAwake()
        {
            // A screen with no child named "top" skips both the offset and the button hiding.
            Transform top = GameTool.FindTheChild(this.gameObject, "top");
            if (top != null)
            {
                //给机型的时候需要处理机型的偏移量
                if (SystemInfo.deviceModel == "iPhone10,3" || SystemInfo.deviceModel == "iPhone10,6")
                {
                    Vector3 position = top.transform.localPosition;
                    position.y -= 32;
                    top.transform.localPosition = position;
                }
                // Each of the two add buttons is hidden only if it is found; a missing one is
                // skipped without error.
                Transform btnAddGold = GameTool.FindTheChild(top.gameObject, "btn_add_gold");
                Transform btnAddZuan = GameTool.FindTheChild(top.gameObject, "btn_add_zuan");
                if (btnAddGold != null)
                {
                    btnAddGold.gameObject.SetActive(false);
                }
                if (btnAddZuan != null)
                {
                    btnAddZuan.gameObject.SetActive(false);
                }
            }
        }


        //返回一个路径
        public string GetPath()
        {
            // Ends in a slash so a file name can be appended directly, as in GetPath() + "a.txt".
            return Application.persistentDataPath + "/";
        }


        public virtual void IniUIData()
        {
            // uiType is recreated only when it has been set to null, so existing settings survive
            // this call.
            if (uiType == null)
            {
                uiType = new UIType();
            }
        }

        /// <summary>
        /// 重置界面
        /// </summary>
        public virtual void Reset()
        {

        }

        public virtual void ShowUI()
        {
            this.gameObject.SetActive(true);
        }
        /// <summary>
        /// The callback runs after the object is deactivated, and a null callback is skipped.
        /// </summary>
        public virtual void HideUI(DelAfterHideUI del)
        {
            this.gameObject.SetActive(false);
            if (del != null)
            {
                del();
            }
        }

        /// <summary>
        /// 从栈里面移除并隐藏自己
        /// </summary>
        public virtual void RemoveUI()
        {
            // Removal goes through UIManager by UiId rather than deactivating this object
            // directly.
            UIManager.GetInstance().RemoveUI(UiId);

        }

        public void ShowToast(string error)
        {
            // The message text is handed to UIManager.ShowUI as the data for the ToastUI screen.
            UIManager.GetInstance().ShowUI(EUiId.ToastUI, error);
        }

        public virtual void RecData(Notification note)
        {
        }

        public virtual void OnOpen(Notification note)
        {
        }

        public virtual void OnClose(Notification note)
        {
        }

        public virtual void BackClieck(Notification note)
        {
        }

        public virtual void PushPara(object data)
        {
        }

        /// <summary>
        /// 销毁分为两步，第一步为清除，包括一些资源的卸载之类的
        /// </summary>
        public virtual void DestroyUI()
        {
            // Subclass cleanup in BeforeDestroy runs before the destroy request is made.
            BeforeDestroy();
            UnityEngine.GameObject.Destroy(this.gameObject);
        }

        /// <summary>
        /// 清理一些特有属性
        /// </summary>
        protected virtual void BeforeDestroy()
        {

        }

        GameObject click_obj;

        /// <summary>
        /// Runs for every screen that derives from this class, and each screen keeps its own
        /// click_obj.
        /// </summary>
        private void OnGUI() {

            if (UnityEngine.Input.GetMouseButtonUp(0)) {
                // The effect prefab is fetched on every release but instantiated only once, as a
                // child of this screen.
                var obj=UIManager.GetInstance().GetEffect("spine_click");
                if (click_obj == null) {
                    click_obj= UnityEngine.GameObject.Instantiate(obj, this.gameObject.transform);
                }
                if (click_obj != null) {
                    click_obj.transform.position = Input.mousePosition;
                    click_obj.SetActive(true);
                    // Tracks are cleared first, so a new click restarts the effect instead of
                    // queuing behind one that is still playing. AddAnimation then starts it after
                    // a 0.1 second delay without looping.
                    click_obj.GetComponent<SkeletonGraphic>().AnimationState.ClearTracks();
                    click_obj.GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "animation", false, 0.1f);
                    // One completion handler, however many clicks.
                    click_obj.GetComponent<SkeletonGraphic>().AnimationState.Complete -= Click_Handler;
                    click_obj.GetComponent<SkeletonGraphic>().AnimationState.Complete += Click_Handler;
                }
            }
        }

        public void Click_Handler(TrackEntry entry) {
            // Hides the effect when its non-looping animation completes, leaving it ready to reuse
            // on the next click.
            click_obj.SetActive(false);
        }

        protected virtual void PlayAudio(string key)
        {
            UIManager.GetInstance().PlaySound(key);
        }

        /// <summary>
        /// Looks up each name under this screen and sends its click to BtnClieck. A name that isn't
        /// found is skipped, and assigning onClick replaces any earlier handler on that listener.
        /// </summary>
        protected void BindClick(params string[] btnname)
        {
            foreach (var v in btnname)
            {
                Transform child = GameTool.FindTheChild(this.gameObject, v);
                GameObject gobj = child != null ? child.gameObject : null;
                if (gobj != null)
                {
                    UguiEventListener.Get(gobj).onClick = BtnClieck;
                }
            }
        }

        /// <summary>
        /// Works like the form above but searches under parent, so buttons inside a sub-panel can
        /// be bound.
        /// </summary>
        protected void BindClick(GameObject parent, params string[] btnname)
        {
            foreach (var v in btnname)
            {
                Transform child = GameTool.FindTheChild(parent, v);
                GameObject gobj = child != null ? child.gameObject : null;
                if (gobj != null)
                {
                    UguiEventListener.Get(gobj).onClick = BtnClieck;
                }
            }
        }

        protected void BindBtnClick(GameObject parent, params string[] btnname)
        {
            foreach (var v in btnname)
            {
                // Every name must exist under parent and carry a Button, because the lookup result
                // is used without a null check.
                GameObject gobj = GameTool.FindTheChild(parent, v).gameObject;
                // The listener is added rather than assigned, so binding the same button twice
                // makes BtnClieck run twice per click.
                gobj.GetComponent<Button>().onClick.AddListener(() => BtnClieck(gobj));
            }
        }

        protected void BindFont(bool is_number,params Text[] txts)
        {
            foreach (var v in txts)
            {
                // is_number picks one of UIManager's two shared fonts and applies it to all the
                // given texts.
                if (is_number)
                {
                    v.font = UIManager.font_number;
                }
                else
                {
                    v.font = UIManager.font_common;
                }
            }
        }

        public virtual void BtnClieck(GameObject objclieck)
        {
            // The base version only plays the "anniu" sound; overrides decide what each clicked
            // object does.
            UIManager.GetInstance().PlaySound("anniu");
        }


        private static readonly object m_lockObject = new object();

        public void Dispatch(UIEvent eventCode, object message)
        {
            UIManager.GetInstance().Dispatch(eventCode, message);
        }

        public void PostMessage(string url, object message)
        {
            UIManager.GetInstance().PostMessage(url, message);
        }

        public void ShowMsg(string msgcontent)
        {
            if (!String.IsNullOrEmpty(msgcontent))
            {
            }
        }

        public void ChangeLink(string ipaddr, int port, bool iblink = true)
        {
            // When iblink is true, which is the default, this asks UIManager to reconnect the
            // socket.
            if (iblink)
            {
                UIManager.GetInstance().SocketReLink();
            }
        }
    }
}
