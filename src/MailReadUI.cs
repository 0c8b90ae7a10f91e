/*
 * Shows one mail handed in through PushPara: its title and content, plus a cloned row per attached
 * good, with icons resolved through the DataController item and icon tables. The coin texts
 * refresh at startup and on coin_update. Claiming posts mail_item_get to the logic server, and
 * deleting posts mail_del to the mail server. Either successful reply runs DelLocalEmail, which
 * updates MailUI, drops the mail from the local list, saves it and closes this screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UICore;
using BridaNo.Model;
using System.Collections.Generic;

public class MailReadUI : BaseUI
{
    /// <summary>
    /// Template row; clones are made from it and placed under its parent.
    /// </summary>
    private GameObject item_obj;
    private GameObject btn_get;
    private GameObject btn_del;

    private Text txt_zuan;
    private Text txt_gold;
    private MapMail mail;

    /// <summary>UI的标题</summary>
    private Text txt_title;
    /// <summary>UI的内容</summary>
    private Text txt_content;

    public MailReadUI()
    {
    }

    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
        item_obj = GameTool.FindTheChild(gameObject, "com_item").gameObject;
        btn_get = GameTool.FindTheChild(gameObject, "btn_get").gameObject;
        btn_del = GameTool.FindTheChild(gameObject, "btn_del").gameObject;
        // Claiming stays hidden until PushPara finds goods on the mail.
        btn_get.SetActive(false);
        txt_gold = GameTool.FindTheChild(gameObject, "txt_gold").gameObject.GetComponent<Text>();
        txt_zuan = GameTool.FindTheChild(gameObject, "txt_zuan").gameObject.GetComponent<Text>();
        txt_title = GameTool.FindTheChild(gameObject, "txt_title").gameObject.GetComponent<Text>();
        txt_content = GameTool.FindTheChild(gameObject, "txt_content").gameObject.GetComponent<Text>();
        BindClick(gameObject, new string[] { "btn_close", "btn_get","btn_add_gold", "btn_add_zuan","btn_del" });

        // Needs Player.account_data to be loaded already, since UpdateCoin reads it without a null
        // check.
        UpdateCoin();
        IniUIData();
    }

    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }

    public void UpdateCoin()
    {
        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
        // Shows the sum of diamond and gold, so 10 and 5 display as "15".
        txt_zuan.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();
    }


    public override void IniUIData()
    {
        base.IniUIData();
        UiId = EUiId.MailReadUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;
    }//窗口初始化属性设置

    public override void PushPara(object data)
    {
        // Anything other than a MapMail or null throws on this cast; null is stored and leaves the
        // texts unchanged.
        this.mail = (MapMail)data;
        if (mail != null)
        {
            txt_title.text = mail.mail_title;
            txt_content.text = mail.mail_content;
            /** 清理赠送物品(儿子) */
            GameTool.RemoveAllChild(item_obj.transform.parent.gameObject, "com_item");
            if (mail.list_goods != null && mail.list_goods.Count > 0)
            {
                foreach (MailGoods item in mail.list_goods)
                {
                    GameObject gv = Instantiate(item_obj);
                    gv.transform.SetParent(item_obj.transform.parent, false);
                    GameTool.FindTheChild(gv, "item_num").GetComponent<Text>().text = item.goods_number.ToString();
                    // The good is looked up by template id, then its icon by icon id; if either
                    // lookup misses, the clone keeps its default image.
                    template_item good = Singleton<DataController>.Instance.list_item.Find(q => q.item_template_id == item.goods_template_id);
                    if (good != null) {
                        template_icon icon = Singleton<DataController>.Instance.list_icon.Find(q => q.icon_template_id == good.item_icon_id);
                        if (icon != null)
                        {
                            GameTool.FindTheChild(gv, "item_icon").GetComponent<Image>().sprite = UIManager.GetInstance().GetSprite(icon.icon_file_name);
                        }
                    }
                    gv.SetActive(true);
                }
                // A mail with goods can be claimed but not deleted; a mail without goods leaves
                // both buttons as they were.
                btn_get.SetActive(true);
                btn_del.SetActive(false);
            }
        }
    }

    public override void Execute(OpCode eventCode, object message)
    {
        if (eventCode == OpCode.coin_update)
        {
            UpdateCoin();
        }
        if (eventCode == OpCode.mail_item_get)
        {
            BridaNo.Model.CommObj<BridaNo.Model.map_win> data = null;
            /** 解包处理 */
            if (CommTool.ReadObj<BridaNo.Model.CommObj<BridaNo.Model.map_win>>(message.ToString(), out data))
            {
                if (data.code == (int)Rsp_Code.ok)
                {
                    UIManager.GetInstance().UpdateMapWin(data.data);
                    ShowToast("领取成功！");
                    // A claimed mail is removed locally just like a deleted one.
                    DelLocalEmail();
                }
                else
                {
                    ShowToast("领取失败！");
                }
            }
        }

        if (eventCode == OpCode.mail_del)
        {
            BridaNo.Model.CommObj<string> data = null;
            /** 解包处理 */
            if (CommTool.ReadObj<BridaNo.Model.CommObj<string>>(message.ToString(), out data))
            {
                if (data.code == (int)Rsp_Code.ok)
                {
                    DelLocalEmail();
                }
                else
                {
                    ShowToast("删除失败！");
                }
            }
        }
    }

    private void DelLocalEmail()
    {
        // Uses the stored mail, so PushPara must have run with a non-null mail first.
        UIManager.GetInstance().GetBaseUI(EUiId.MailUI).PushPara(mail.mail_instance_id);
        Player.mail_local.RemoveAll(q => q.mail_instance_id == mail.mail_instance_id);
        UIManager.GetInstance().SaveMailLocal(Player.mail_local);
        RemoveUI();
    }


    /** 按钮点击 */
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);//请不要删除该代码
        if (objclieck.name == "btn_close")
        {
            UIManager.GetInstance().RemoveUI(EUiId.MailReadUI);
        }
        if (objclieck.name == "btn_del")
        {
            // The ids are concatenated unquoted. Delete goes to the mail address, while claiming
            // below goes to the logic address.
            PostMessage(GameDefine.http_mail, "{type:\"mail_del\",account_instance_id:" + Player.uid + ",mail_instance_id:" + mail.mail_instance_id + "}");
        }
        if (objclieck.name == "btn_get")
        {
            PostMessage(GameDefine.http_logic, "{type:\"mail_item_get\",account_instance_id:" + Player.uid + ",mail_instance_id:" + mail.mail_instance_id + "}");
        }
        if (objclieck.name == "btn_add_gold" || objclieck.name == "btn_add_zuan")
        {
            // Both currency buttons open the same charge screen.
            UIManager.GetInstance().ShowUI(UICore.EUiId.ChargeUI, null);
        }

    }
}
