/*
 * Player profile window: on awake it finds its text and image fields and fills them once from
 * Player.account_data, then loads the avatar asynchronously; the close button removes the window
 * and the charge button opens the charge window.
 */
using System;
using UICore;
using UnityEngine;
using UnityEngine.UI;

public class UserInfoUI:BaseUI
{
    private Image img_head;
    private Text txt_clain;
    private Text txt_nick;
    private Text txt_id;
    private Text txt_level;
    private Text txt_coin;
    private Text txt_diamond;
    public UserInfoUI():base()
    {
      }

    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
        BindClick("btn_close", "btn_charge");
        IniUIData();
        // InitUI reads the stored account data immediately, so Player.account_data must already be
        // loaded when this window opens.
        InitUI();
    }
    public void InitUI()
    {
        txt_clain = GameTool.FindTheChild(this.gameObject, "txt_clain").GetComponent<Text>();
        txt_nick = GameTool.FindTheChild(this.gameObject, "txt_nick").GetComponent<Text>();
        txt_id = GameTool.FindTheChild(this.gameObject, "txt_id").GetComponent<Text>();
        txt_level = GameTool.FindTheChild(this.gameObject, "txt_level").GetComponent<Text>();
        txt_coin = GameTool.FindTheChild(this.gameObject, "txt_coin").GetComponent<Text>();
        txt_diamond = GameTool.FindTheChild(this.gameObject, "txt_diamond").GetComponent<Text>();
        img_head = GameTool.FindTheChild(this.gameObject, "img_head").GetComponent<Image>();
        // Bound with the first font setting; the nickname alone gets the other one, as in the task
        // window's item texts.
        BindFont(true, txt_clain, txt_id, txt_level, txt_coin, txt_diamond);
        BindFont(false, txt_nick);
        // Values are copied once at awake; nothing in this class rewrites them afterwards.
        txt_nick.text = Player.account_data.account_instance.account_nick_name;
        txt_id.text ="ID:" +Player.account_data.account_instance.account_instance_id;
        txt_level.text = "LV."+Player.account_data.account_instance.account_level;
        txt_coin.text = Player.account_data.account_instance.account_current_coin.ToString();
        // Same combined figure as the task window: diamonds plus gold shown as one number.
        txt_diamond.text = (Player.account_data.account_instance.account_current_diamond+Player.account_data.account_instance.account_current_gold).ToString();

        // The avatar is fetched asynchronously from the account's head image value and assigned to
        // img_head by the UI manager.
        UIManager.GetInstance().LoadAsyncImage(Player.account_data.account_instance.account_head_image, img_head);
    }
    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }
    public override void IniUIData()
    {
        base.IniUIData();
        this.UiId = UICore.EUiId.UserInfoUI;
        this.uiType.rootType = EUIRootType.KeepAbove;
        this.uiType.showMode = EShowUIMode.DoNothing;
    }
    public override void PushPara(System.Object data)
    {
        
    }
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);
        if (objclieck.name == "btn_close")
        {
            UIManager.GetInstance().RemoveUI(EUiId.UserInfoUI);
        }
        if(objclieck.name == "btn_charge")
        {
            // Opens the charge window without closing this one.
            UIManager.GetInstance().ShowUI(EUiId.ChargeUI,null);
        }
    }
}
