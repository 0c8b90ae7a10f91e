/*
 * Shows the account's balances and a list of recharge offers, and drives top-ups through the logic
 * server and the Android activity. InitUIOnAwake finds the widgets, wires the two toggles and the
 * buttons, fills in the balances, then clones one row per offer from a template row. Requests go
 * out through PostMessage as hand-built JSON-like strings. Their replies come back into Execute
 * keyed by OpCode, which swaps panels, updates the diamond count or calls into the activity. A
 * row's recharge id travels only in its GameObject name, which ChargeClieck parses when the row's
 * button is pressed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using BridaNo.Model;
using UICore;
using UnityEngine.Events;


public class ChargeUI: BaseUI
{
    Text txt_gold;
    Text txt_zuan;
    GameObject charge_scroll;
    GameObject pl_peacock;
    /// <summary>
    /// Template row under charge_scroll; BindingCharge clones it once per offer, and txt_charge and
    /// txt_charge_num below point at this template, not at any clone.
    /// </summary>
    GameObject itemdata;
    GameObject tg_wx;
    GameObject tg_kq;

    Text txt_charge;
    Text txt_charge_num;

    public ChargeUI() : base()
    {
    }

    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
        charge_scroll = GameTool.FindTheChild(gameObject, "charge_scroll").gameObject;
        itemdata = GameTool.FindTheChild(charge_scroll, "item_charge").gameObject;
        pl_peacock = GameTool.FindTheChild(this.gameObject, "pl_peacock").gameObject;

        tg_kq = GameTool.FindTheChild(this.gameObject, "tg_kq").gameObject;
        tg_wx = GameTool.FindTheChild(this.gameObject, "tg_wx").gameObject;

        //添加listener事件
        tg_kq.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool value) {
             // The listener fires on every value change, on and off alike; Toggle_Clieck itself
             // ignores the off case.
             Toggle_Clieck(tg_kq);
        });
        tg_wx.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool value) {
            Toggle_Clieck(tg_wx);
        });

        txt_gold = GameTool.FindTheChild(this.gameObject, "txt_gold").gameObject.GetComponent<Text>();
        txt_zuan = GameTool.FindTheChild(this.gameObject, "txt_zuan").gameObject.GetComponent<Text>();

        txt_charge = GameTool.FindTheChild(itemdata, "txt_charge").gameObject.GetComponent<Text>();
        txt_charge_num = GameTool.FindTheChild(itemdata, "txt_charge_num").gameObject.GetComponent<Text>();

        BindFont(true, txt_gold, txt_zuan);
        BindFont(false,txt_charge,txt_charge_num);

        BindClick(this.gameObject, new string[] { "btn_add_gold",
                                                  "btn_add_zuan",
                                                  "btn_close",
                                                  "btn_copy",
                                                  "btn_charge_already",
                                                  "btn_copy"});

        // BindingCharge comes last because it needs charge_scroll and itemdata, found above.
        IniUIData();

        UpdateCoin();
        BindingCharge();
    }


    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }

    public override void IniUIData()
    {
        base.IniUIData();
        this.UiId = EUiId.ChargeUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;
    }

    public override void PushPara(object data)
    {
    }

    public void UpdateCoin()
    {
        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
        // The second figure is the sum of diamonds and gold, e.g. 30 diamonds and 5 gold show
        // "35"; the coin count is shown on its own.
        txt_zuan.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();
    }

    // 处理广播事件
    public override void Execute(OpCode eventCode, System.Object message)
    {
        if (eventCode == OpCode.coin_update)
        {
            UpdateCoin();
        }

        if (eventCode == OpCode.get_pay_wallet)
        {
            CommObj<string> res = null;
            // Replies whose text does not parse are dropped without any message.
            if (CommTool.ReadObj(message.ToString(), out res))
            {
                if (res.code == (int)Rsp_Code.ok)
                {
                    // On success the reply's data string becomes the address text, and the offer
                    // list is swapped for the pl_peacock panel; this completes the choice of
                    // tg_kq.
                    GameTool.FindTheChild(pl_peacock, "txt_address").gameObject.
                            GetComponent<Text>().text = res.data;
                    charge_scroll.SetActive(false);
                    pl_peacock.SetActive(true);
                }
                else
                {
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI, res.msg);
                }
            }
        }

        if (eventCode == OpCode.get_pay_diamond)
        {
            CommObj<int> res = null;
            if (CommTool.ReadObj(message.ToString(), out res))
            {
                if (res.code == (int)Rsp_Code.ok)
                {
                    // The server's value replaces the diamond count outright rather than being
                    // added to it; the coin_update message then reaches every UI that handles it,
                    // this one included, so each redraws its balances.
                    Player.account_data.account_instance.account_current_diamond = res.data;
                    UIManager.GetInstance().processSocketMsg(
                            new SocketMsg(OpCode.coin_update, 1));
                }

                // The toast sits outside the code check, so res.msg is shown on success and
                // failure alike.
                UIManager.GetInstance().ShowUI(EUiId.ToastUI, res.msg);
            }
        }

        if (eventCode == OpCode.get_wxpay_order)
        {
            CommObj<string> res = null;
            if (CommTool.ReadObj(message.ToString(), out res))
            {
                if (res.code == (int)Rsp_Code.ok)
                {
                    // Only an ok reply reaches the activity, whose WxPay method gets the order
                    // string in res.data unchanged; failures show nothing.
                    AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    obj_Activity.Call("WxPay", res.data);
                }
            }
        }
    }

    public void BindingCharge()
    {
        GameObject content = GameTool.FindTheChild(charge_scroll, "Content").gameObject;
        List<template_recharge> list = Singleton<DataController>.Instance.list_recharge;
        // Keeps offers whose recharge_platform is 0 or 1 and sorts them by template id, highest
        // first; e.g. ids 5 (platform 1), 7 (platform 2) and 9 (platform 0) yield rows charge_9
        // then charge_5.
        list = Singleton<DataController>.Instance.list_recharge.FindAll(x => x.recharge_platform == 1 || x.recharge_platform == 0);
        list = list.OrderByDescending(q => q.recharge_template_id).ToList();

        foreach (template_recharge item in list)
        {
            GameObject obj = GameObject.Instantiate(itemdata);
            // ChargeClieck recovers the recharge id from this name, so the prefix and the id must
            // both stay in it.
            obj.name = "charge_" + item.recharge_template_id;
            obj.transform.SetParent(content.transform);

            template_icon icon = Singleton<DataController>.Instance.list_icon.Find(
                x => x.icon_template_id == item.recharge_icon_id);

            // Without a matching icon template the clone keeps the template's image.
            if (icon != null)
            {
                GameTool.FindTheChild(obj, "img_good_icon").
                    GetComponent<Image>().sprite = UIManager.GetInstance().GetSprite(icon.icon_file_name);
                GameTool.FindTheChild(obj, "img_good_icon").GetComponent<Image>().SetNativeSize();
            }

            GameTool.FindTheChild(obj, "txt_charge").
                GetComponent<Text>().text = "X" + item.recharge_get_coin_number.ToString();

            GameObject btn_charge = GameTool.FindTheChild(obj, "btn_charge").gameObject;
            // Every row's button shares one handler, which can tell which offer was pressed only
            // from the button's parent name.
            UguiEventListener.Get(btn_charge).onClick = ChargeClieck;
            GameTool.FindTheChild(btn_charge, "txt_charge_num").
                GetComponent<Text>().text = item.recharge_consume_coin_number.ToString();

            Image img_icon = GameTool.FindTheChild(btn_charge, "img_icon").GetComponent<Image>();

            // Consume type 1 shows the "rmb" sprite and type 2 the "diamond" sprite; any other
            // type keeps the template's sprite, which is still resized below.
            if (item.recharge_consume_coin_type == 1)
            {
                img_icon.sprite = UIManager.GetInstance().GetSprite("rmb");
            }

            if (item.recharge_consume_coin_type == 2)
            {
                img_icon.sprite = UIManager.GetInstance().GetSprite("diamond");
            }

            img_icon.SetNativeSize();
            // A clone copies the template's active state, so it is switched on explicitly.
            obj.SetActive(true);
        }
    }



    /// <summary>
    /// Logs the string it is given with an ios tag and does nothing else; ShowProductList below
    /// works the same way.
    /// </summary>
    void IOSToU(string s)
    {
        Debug.Log(string.Format("[MsgFrom ios]{0}", s));
    }

    void ShowProductList(string s)
    {
        Debug.Log(string.Format("[ShowProductList ios]{0}", s));
    }

    void ProvideContent(string s)
    {
        Debug.Log(string.Format("[MsgFrom ios]proivideContent : {0}", s));

        // Posts the given string as the receipt together with the player uid; the doubled braces
        // in the format produce the literal outer braces.
        PostMessage(GameDefine.http_logic,  string.Format("{{type:\"set_ios_order\",account_instance_id:\"{0}\",receipt:\"{1}\"}}",
                     Player.uid, s));
    }


    public void ChargeClieck(GameObject objclieck)
    {

       // The button must be a direct child of its row, since only its parent's name is read.
       string szobj = objclieck.transform.parent.name;

        if (szobj.StartsWith("charge_"))
        {
            // For a parent named "charge_5" this yields "5", and with uid 12 the request becomes
            // {type:"get_wxpay_order",account_instance_id:"12",recharge_template_id:"5"}; the
            // reply is handled under get_wxpay_order in Execute.
            string recharge_template_id  = szobj.Replace("charge_", string.Empty).Trim();
             PostMessage(GameDefine.http_logic, string.Format("{{type:\"get_wxpay_order\",account_instance_id:\"{0}\",recharge_template_id:\"{1}\"}}",
                     Player.uid, recharge_template_id));
        }

    }

    public void Toggle_Clieck(GameObject clcobject)
    {
        base.BtnClieck(clcobject);

        // Only the switch to on does anything: tg_kq asks for the wallet and waits for the reply
        // to swap panels, while tg_wx brings the offer list back at once.
        if (clcobject.GetComponent<Toggle>().isOn)
        {
            if (clcobject.name == "tg_kq")
            {
                PostMessage(GameDefine.http_logic,
                            string.Format("{{type:\"get_pay_wallet\",account_instance_id:\"{0}\"}}", Player.uid)
                    );
            }

            if (clcobject.name == "tg_wx")
            {
                pl_peacock.SetActive(false);
                charge_scroll.SetActive(true);
            }
        }
    }


    //指定点击事件按钮
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);
        if (objclieck.name == "btn_copy")
        {
            // Copies whatever text the address field holds, which is set only by a successful
            // get_pay_wallet reply; the activity's CopyTo method does the copying.
            Text txt_a = GameTool.FindTheChild(pl_peacock, "txt_address").GetComponent<Text>();

            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            obj_Activity.Call("CopyTo", txt_a.text);
        }

        if (objclieck.name == "btn_close")
        {
            UIManager.GetInstance().RemoveUI(EUiId.ChargeUI);
        }

        if (objclieck.name == "btn_charge_already")
        {
            // The resulting diamond count arrives as get_pay_diamond in Execute.
            PostMessage(GameDefine.http_logic,
                        string.Format("{{type:\"get_pay_diamond\",account_instance_id:\"{0}\"}}", Player.uid)
                    );
        }
    }
}
