/*
 * A login screen that binds its buttons by child name, checks the entered account and password,
 * and posts JSON-style requests to the login address. Server replies come back through Execute,
 * keyed by OpCode. An account login or a successful WeChat callback posts login_game_main. A
 * positive reply stores the logic server address, posts login_game_logic and sends
 * login_chat_server. The login_game_logic reply fills Player and opens the hall. Registration
 * posts create_account_main and returns to the login panel on success, while Update and
 * SetProgress drive the first asset check and the loading bar.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;
using UICore;
using BridaNo.Model;

public class LoginUI : UICore.BaseUI
{

    /** 组件 */
    private Slider my_slider;
    private Text m_current;

    private GameObject Panel_Slider;
    private GameObject Panel_Register;
    private GameObject Panel_Login;
    private GameObject Panel_WxLogin;

    private GameObject btn_login_wx;

    private Toggle tg_savepsw;

    private Text txt_reg_account;
    private InputField txt_reg_psw;
    private InputField txt_reg_pswx;
    private Text txt_reg_code;
    private Text txt_number_demo;


    private InputField txt_login_account;
    private InputField txt_login_psw;

    /// <summary>
    /// Set in InitUIOnAwake, so it refers to the most recently awakened login screen.
    /// </summary>
    public static LoginUI Instance;

    private Text txt_Load;

    public LoginUI()
    {
    }

    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
        Instance = this;
        //----------------事件侦听----------------
        BindClick(new string[] { "btn_login", "btn_reg", "btn_confirm", "btn_cancel", "btn_code", "btn_login_wx","btn_login_pt" });

        btn_login_wx = GameTool.FindTheChild(gameObject, "btn_login_wx").gameObject;

        // my_slider and Panel_Slider resolve to the same child "Panel_Slider", so hiding the panel
        // also hides the slider.
        my_slider = GameTool.FindTheChild(gameObject, "Panel_Slider").GetComponent<Slider>();
        m_current = GameTool.FindTheChild(gameObject, "loading_number").GetComponent<Text>();
        txt_number_demo = GameTool.FindTheChild(gameObject, "txt_number_demo").GetComponent<Text>();
        Panel_Slider = GameTool.FindTheChild(gameObject, "Panel_Slider").gameObject;
        Panel_Register = GameTool.FindTheChild(gameObject, "Panel_Register").gameObject;
        Panel_WxLogin = GameTool.FindTheChild(gameObject, "Panel_Sdk_Wx").gameObject;
        Panel_Login = GameTool.FindTheChild(gameObject, "Panel_Login").gameObject;

        tg_savepsw = GameTool.FindTheChild(gameObject, "tg_pwd").GetComponent<Toggle>();

        txt_reg_account = GameTool.FindTheChild(Panel_Register, "txt_reg_account").GetComponent<Text>();
        txt_reg_psw = GameTool.FindTheChild(Panel_Register, "txt_pwd").GetComponent<InputField>();
        txt_reg_pswx = GameTool.FindTheChild(Panel_Register, "txt_cfpwd").GetComponent<InputField>();
        txt_reg_code = GameTool.FindTheChild(Panel_Register, "txt_reg_code").GetComponent<Text>();

        // The fonts of two text components are copied into static UIManager fields, so these
        // children must exist before other screens use the fonts.
        UIManager.font_number = txt_number_demo.font;
        UIManager.font_common = m_current.font;


        txt_login_account = GameTool.FindTheChild(Panel_Login, "txt_account").GetComponent<InputField>();
        txt_login_psw = GameTool.FindTheChild(Panel_Login, "txt_password").GetComponent<InputField>();
        txt_Load = GameTool.FindTheChild(Panel_Slider, "txt_loadmsg").GetComponent<Text>();

        // Runs last so UiId is set after every lookup has succeeded.
        IniUIData();
    }

    /** 显示加载 */
    public void ShowLoading()
    {
        // Hides the account, register and slider panels but not the WeChat panel, then shows
        // LoadUI on top.
        Panel_Login.SetActive(false);
        Panel_Register.SetActive(false);
        Panel_Slider.SetActive(false);
        UIManager.GetInstance().ShowUI(UICore.EUiId.LoadUI, null);
    }

    /** 按钮点击 */
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);//请不要删除该代码
        // Each check is a separate if, and since the names differ at most one branch runs per
        // click.
        if (objclieck.name == "btn_login")
        {
            /** 开始登陆 */
            string str_msg = string.Empty;
            // The name check runs first, then the password check; str_msg keeps the message from
            // whichever check failed and becomes the toast.
            if (Until.CheckName(txt_login_account.text, out str_msg))
            {
                if (Until.CheckPsw(txt_login_psw.text, out str_msg))
                {
                    // Values go through JsonText so quotes inside them are escaped. Loading starts
                    // right after the post, and the reply is handled later in Execute.
                    PostMessage(GameDefine.http_login, "{type:\"login_game_main\",account_login_name:" + JsonText(txt_login_account.text) + ",account_login_password:" + JsonText(txt_login_psw.text) + ",login_type:0}");
                    ShowLoading();//开始进入加载
                }
                else
                {
                    UIManager.GetInstance().ShowUI(UICore.EUiId.ToastUI, str_msg);
                }
            }
            else
            {
                UIManager.GetInstance().ShowUI(UICore.EUiId.ToastUI, str_msg);
            }
        }

        if (objclieck.name == "btn_confirm")
        {
            /** 开始注册 */
            string str_msg = string.Empty;
            if (Until.CheckName(txt_reg_account.text, out str_msg))
            {
                if (Until.CheckPsw(txt_reg_psw.text, out str_msg))
                {
                    // Both password fields must match before posting; the confirm field's text is
                    // the one sent.
                    if (txt_reg_psw.text == txt_reg_pswx.text)
                    {

                        // No loading screen is shown here; the create_account_main reply in
                        // Execute switches panels.
                        PostMessage(GameDefine.http_login, "{type:\"create_account_main\",account_login_name:" + JsonText(txt_reg_account.text) + ",account_login_password:" + JsonText(txt_reg_pswx.text) + ",account_create_ip:\"" + "127.0.0.1" + "\"}");

                    }
                    else
                    {
                        UIManager.GetInstance().ShowUI(UICore.EUiId.ToastUI, "密码和确认密码不一样!");
                    }

                }
                else
                {
                    UIManager.GetInstance().ShowUI(UICore.EUiId.ToastUI, str_msg);
                }
            }
            else
            {
                UIManager.GetInstance().ShowUI(UICore.EUiId.ToastUI, str_msg);
            }
        }

        if (objclieck.name == "btn_reg")
        {
            Panel_Login.SetActive(false);
            Panel_Register.SetActive(true);
        }

        if (objclieck.name == "btn_cancel")
        {
            Panel_Login.SetActive(true);
            Panel_Register.SetActive(false);
        }

        if (objclieck.name == "btn_code")
        {
        }

        if (objclieck.name == "btn_login_wx")
        {
            Panel_WxLogin.SetActive(false);

            // The earlier WeChat authorization is cancelled before user info is requested.
            UIManager.GetInstance().ssdk.CancelAuthorize(cn.sharesdk.unity3d.PlatformType.WeChat);

            UIManager.GetInstance().ssdk.GetUserInfo(cn.sharesdk.unity3d.PlatformType.WeChat);
        }

        if (objclieck.name == "btn_login_pt")
        {
            Panel_WxLogin.SetActive(false);
            Panel_Login.SetActive(true);
            // Prefills the account form from the saved config; the password is empty unless it was
            // saved with the toggle on.
            txt_login_account.text = UIManager.GetInstance().Player_Config.username;
            txt_login_psw.text = UIManager.GetInstance().Player_Config.password;
        }
    }

    public override void Execute(OpCode eventCode, object message)
    {
        if (eventCode == OpCode.WxCallBack)
        {
            wxback back = (wxback)message;
            // Code 1 is the success path. Any other code returns to the WeChat panel and shows
            // errormsg. login_type is sent as the string "1" here but as the number 0 for account
            // login.
            if (back.code == 1)
            {
                PostMessage(GameDefine.http_login, "{type:\"login_game_main\",account_sdk:" + JsonText(back.unionid) + ",account_head_image:" + JsonText(back.headimgurl) + ",account_nick_name:" + JsonText(back.nickname) + ",account_sex:" + JsonText(back.sex) + ",login_type:\"1\"}");
                ShowLoading();//开始进入加载
            }
            else
            {
                ShowLogin();
                ShowToast(back.errormsg);
            }
        }

        if (eventCode == OpCode.login_game_main)
        {
            CommObj<string> data = null;
            /** 解包处理 */
            if (CommTool.ReadObj<CommObj<string>>(message.ToString(), out data))
            {
                // A positive code marks success and is also the account instance id used next. For
                // example, code 42 is sent as account_instance_id "42" to both the logic and chat
                // servers.
                if (data.code > 0)
                {
                    // Only an account login keeps its account, and its password only while the
                    // save toggle is on; a WeChat login leaves the saved ones.
                    if (!string.IsNullOrEmpty(txt_login_account.text))
                    {
                        UIManager.GetInstance().Player_Config.username = txt_login_account.text;
                        UIManager.GetInstance().Player_Config.password = tg_savepsw.isOn ? txt_login_psw.text : string.Empty;
                        UIManager.GetInstance().SaveConfig();
                    }
                    //开始游戏
                    GameDefine.http_logic = data.data;
                    PostMessage(GameDefine.http_logic, "{type:\"login_game_logic\",account_instance_id:\"" + data.code + "\"}");
                    // The chat login goes through SendData rather than an HTTP post, carrying the
                    // same instance id and the logic address.
                    UIManager.GetInstance().SendData("{type:\"login_chat_server\",account_instance_id:\"" + data.code + "\",logic_ser:" + JsonText(GameDefine.http_logic) + "}");
                }
                else
                {
                    UIManager.GetInstance().ShowUI(UICore.EUiId.ToastUI, data.msg);
                    ShowLogin();
                }
            }
        }
        if (eventCode == OpCode.create_account_main)
        {
            CommObj<string> data = null;
            /** 解包处理 */
            if (CommTool.ReadObj<CommObj<string>>(message.ToString(), out data))
            {
                // Registration success is an exact match on Rsp_Code.ok, unlike the positive-code
                // test used for login.
                if (data.code == (int)Rsp_Code.ok)
                {
                    //注册成功
                    Panel_Login.SetActive(true);
                    Panel_Register.SetActive(false);
                }
                else
                {
                    UIManager.GetInstance().ShowUI(UICore.EUiId.ToastUI, data.msg);
                }
            }
        }
        if (eventCode == OpCode.login_game_logic)
        {
            CommObj<map_account_data> data = null;
            /** 解包处理 */
            if (CommTool.ReadObj<CommObj<map_account_data>>(message.ToString(), out data))
            {
                if (data.code == (int)Rsp_Code.ok)
                {
                    // Player is filled before HallUI opens, so the hall can read account_data and
                    // uid.
                    Player.account_data = data.data;
                    Player.uid = data.data.account_instance_id;
                    UIManager.GetInstance().ShowUI(UICore.EUiId.HallUI, null);
                }
                else
                {
                    UIManager.GetInstance().ShowUI(UICore.EUiId.ToastUI, data.msg);
                }
            }
        }

    }

    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }


    public override void IniUIData()
    {
        base.IniUIData();
        UiId = EUiId.LoginUI;
    }//窗口初始化属性设置

    /** 监听UI */
    void Update()
    {
        // isFirstLoad is static and is cleared only once UIManager exists, so CheckAssets runs
        // once, on the first frame the manager is available.
        if (GameTool.isFirstLoad)
        {
            if (UIManager.GetInstance() != null)
            {
                GameTool.isFirstLoad = false;
                UIManager.GetInstance().CheckAssets();
            }
        }
    }

    /** 滑动条变化类型 */
    public void SliderChange()
    {
        int current;
        // The slider value is truncated, so 37.9 displays as "37".
        current = (int)my_slider.value;
        m_current.text = current.ToString();
    }


    /** 显示登陆界面 */
    public void ShowLogin()
    {
        // Returns to the entry state: everything is hidden except the WeChat panel.
        my_slider.gameObject.SetActive(false);
        Panel_Login.SetActive(false);
        Panel_Slider.SetActive(false);
        Panel_Register.SetActive(false);
        Panel_WxLogin.SetActive(true);
    }

    private static string JsonText(object value)
    {
        // Convert.ToString turns null into an empty string, and JsonConvert.ToString then produces
        // a quoted, escaped JSON literal, so ab"c becomes "ab\"c".
        return JsonConvert.ToString(System.Convert.ToString(value) ?? string.Empty);
    }

    public void SetProgress(string text, float value)
    {
        GameObjectUtil.SetText(txt_Load, text);
        GameObjectUtil.SetSliderValue(my_slider, value);
        // The value is treated as a fraction shown as a truncated percent, so 0.456 displays as
        // "45".
        m_current.text = ((int)(value * 100)).ToString();
    }
}
