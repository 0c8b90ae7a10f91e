/*
 * Shows the player's mailbox: a local cache of mail in Player.mail_local is merged with server
 * replies and drawn as one cloned row per mail, placed under the template row's parent. On awake
 * it wires the buttons, fills the coin texts and asks the server for mail newer than the highest
 * cached id. Buttons post text requests, and the replies come back through Execute, keyed by
 * OpCode. Execute then rebinds the list, removes rows or applies rewards to the account data. Rows
 * are named by mail_instance_id so later lookups can find them, and the cache is saved through
 * UIManager after each change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DragonBones;
using UICore;
using BridaNo.Model;
using System.Linq;
using UnityEngine.UI;
public class MailUI : BaseUI
{
    /// <summary>
    /// Template row that is cloned for each mail; its parent is the container for every row and is
    /// searched by name for rows to update or destroy.
    /// </summary>
    GameObject item_obj;
      Text txt_zuan;
        Text txt_gold;
    /// <summary>
    /// Maps mail_state codes 1 to 5 to display labels, used when rows are built and when a state
    /// changes.
    /// </summary>
    Dictionary<int, string> dicState;
    public MailUI()
    {
        dicState = new Dictionary<int, string>();
        dicState.Add(1, "未读");
        dicState.Add(2, "已读");
        dicState.Add(3, "未领取");
        dicState.Add(4, "已领取");
        dicState.Add(5, "已删除");
    }
    public override void InitUIOnAwake()
    {

        base.InitUIOnAwake();
        // These child lookups must run before UpdateCoin and RequestMail, because both the coin
        // texts and the later row building depend on these fields.
        item_obj = (GameTool.FindTheChild(gameObject, "com_item")).gameObject;
         txt_gold = (GameTool.FindTheChild(gameObject, "txt_gold")).gameObject.GetComponent<Text>();
         txt_zuan = (GameTool.FindTheChild(gameObject, "txt_zuan")).gameObject.GetComponent<Text>();
        BindClick(gameObject, new string[] { "btn_close", "btn_read_all", "btn_get_all", "btn_add_gold", "btn_add_zuan", "btn_del" });
        UpdateCoin();
        IniUIData();
        RequestMail();
       
    }
    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }
    void RequestMail()
    {
        // Stays 0 when the cache is empty, so the whole mailbox is requested; otherwise the
        // highest cached id is sent, e.g. cached ids 3, 7 and 5 send 7.
        int mail_instance_id = 0;
        Player.mail_local = UIManager.GetInstance().LoadMailLocal();
        if (Player.mail_local != null&&Player.mail_local.Count>0)
        {
            mail_instance_id = Player.mail_local.OrderByDescending<MapMail,int>(q => q.mail_instance_id).First().mail_instance_id;
        }
        // The body is built by string concatenation with unquoted keys; the reply is handled in
        // Execute under OpCode.mail_get.
        PostMessage(GameDefine.http_mail, "{type:\"mail_get\",account_instance_id:" + Player.uid + ",mail_instance_id:" + mail_instance_id+"}");
    }
    public void UpdateCoin()
    {
        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
        // The second text shows the sum of the diamond and gold fields, e.g. 10 and 5 show 15.
        txt_zuan.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();
    }
    public override void IniUIData()
    {
        base.IniUIData();
        UiId = EUiId.MailUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;
    }
    /// <summary>
    /// A non-null parameter is taken as a mail id and only its row is destroyed; Player.mail_local
    /// is not changed here.
    /// </summary>
    public override void PushPara(object data)
    {
        if (data != null)
        {
           DelMailByID(data.ToString());
        }
    }
    public void DelMailByID(string id)
    {

        // Finds the row by the name that BindMail gives it; if no row has that name, nothing
        // happens.
        Transform trans_item = GameTool.FindTheChild((item_obj.transform.parent).gameObject, id);
        if (trans_item != null)
        {
            GameObject.Destroy(trans_item.gameObject);
        }
    }
    /// <summary>
    /// Each OpCode branch is tested on its own. A reply that fails to parse is dropped silently,
    /// and a non-ok code shows the server's message as a toast.
    /// </summary>
    public override void Execute(OpCode eventCode, object message)
    {
        {
            if (eventCode == OpCode.coin_update)
            {
                UpdateCoin();
            }
            if (eventCode == OpCode.mail_item_read_all)
            {
                CommObj<List<MapMail>> mailobj = null;
                if (CommTool.ReadObj<CommObj<List<MapMail>>>(message.ToString(), out mailobj))
                {
                    if (mailobj.code == (int)Rsp_Code.ok)
                    {
                        // The read-all reply carries mail that is merged and redrawn exactly like
                        // a fresh fetch.
                        BindMail(mailobj.data);
                    }
                    else
                    {
                        ShowToast(mailobj.msg);
                      

                    }
                }
            }
            if (eventCode == OpCode.mail_get)
            {
                CommObj<List<MapMail>> mailobj = null;
                if (CommTool.ReadObj<CommObj<List<MapMail>>>(message.ToString(), out mailobj))
                {
                    if (mailobj.code == (int)Rsp_Code.ok)
                    {
                        BindMail(mailobj.data);
                    }
                    else
                    {
                        ShowToast(mailobj.msg);
                    }
                }
            }
            if (eventCode == OpCode.mail_del_all)
            {
                CommObj<List<MapMail>> mailobj = null;
                if (CommTool.ReadObj<CommObj<List<MapMail>>>(message.ToString(), out mailobj))
                {
                    if (mailobj.code == (int)Rsp_Code.ok)
                    {
                        // The reply's list is not used; read mail (states 2 and 4) is removed
                        // locally instead.
                        DelAllReadEmail();

                    }
                    else
                    {
                        ShowToast(mailobj.msg);
                    }
                }
            }
            if (eventCode == OpCode.mail_item_get_all)
            {
                CommObj<List<map_win>> updateobj = null;
                if (CommTool.ReadObj<CommObj<List<map_win>>>(message.ToString(), out updateobj))
                {
                    if (updateobj.code == (int)Rsp_Code.ok)
                    {
                        // Each reward entry may replace the account instance, then upserts its
                        // skins and items by instance id.
                        foreach (var item in updateobj.data)
                        {
                            if (item.account_instance != null)
                            {
                                Player.account_data.account_instance = item.account_instance;
                            }
                            foreach (var skin_item in item.list_skin)
                            {
                                // Upsert: a match is replaced at its own index so list order is
                                // kept, and an unknown id is appended.
                                data_skin_instance data_skin_instance = Player.account_data.skin_instance_list.Find(q => q.skin_instance_id == skin_item.skin_instance_id);
                                if (data_skin_instance == null)
                                {
                                    Player.account_data.skin_instance_list.Add(skin_item);

                                }
                                else
                                {
                                    Player.account_data.skin_instance_list[Player.account_data.skin_instance_list.IndexOf(data_skin_instance)] = skin_item;
                                }
                            }
                            foreach (var list_item in item.list_sitem)
                            {
                                data_item_instance data_item_instance = Player.account_data.item_instance_list.Find(q => q.item_instance_id == list_item.item_instance_id);
                                if (data_item_instance == null)
                                {
                                    Player.account_data.item_instance_list.Add(list_item);

                                }
                                else
                                {
                                    Player.account_data.item_instance_list[Player.account_data.item_instance_list.IndexOf(data_item_instance)] = list_item;
                                }
                            }
                        }
                        // After the rewards are applied, mail with a state below 4 is dropped from
                        // both the cache and the rows; FindAll returns a separate list, so
                        // removing from mail_local inside the loop does not disturb the
                        // enumeration.
                        List<MapMail> list = Player.mail_local.FindAll(q => q.mail_state < 4);
                        foreach (var item in list)
                        {
                            DelMailByID(item.mail_instance_id.ToString());
                            Player.mail_local.Remove(item);
                            
                        }
                        UIManager.GetInstance().SaveMailLocal(Player.mail_local);
                        // Pushes a coin_update message through UIManager after the account data
                        // has been replaced.
                        UIManager.GetInstance().processSocketMsg(new SocketMsg(BridaNo.Model.OpCode.coin_update, 1));
                    }
                    else
                    {
                        ShowToast(updateobj.msg);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Merges by mail_instance_id: new mail is added and a known mail takes only the server's
    /// state. Null or empty data still leads to a re-sort, a save and a full rebuild of the rows.
    /// </summary>
    void BindMail(List<MapMail> data)
    {
      
        if (data != null && data.Count > 0)
        {
         
            foreach (var item in data)
            {
                MapMail memail = Player.mail_local.Find(q => q.mail_instance_id == item.mail_instance_id);

                if (memail == null)
                {
                 
                        Player.mail_local.Add(item);
                    
                }
                else
                {
                    memail.mail_state = item.mail_state;
                }
            }

           
        }
        // Newest first, ordered by descending id.
        Player.mail_local = Player.mail_local.OrderByDescending<MapMail, int>(q => q.mail_instance_id).ToList();
        UIManager.GetInstance().SaveMailLocal(Player.mail_local);

        // Old clones are cleared before rebuilding, so rows are not duplicated.
        GameTool.RemoveAllChild((item_obj.transform.parent).gameObject, "com_item");

        foreach (var item in Player.mail_local)
        {
           
          
            GameObject item_go = GameObject.Instantiate(item_obj);
            // Passing false keeps the clone's local layout values instead of its world position.
            item_go.transform.SetParent(item_obj.transform.parent, false);
            item_go.name = item.mail_instance_id.ToString();
            // Titles longer than 6 characters are cut to 6 with "..." added; an 8-character title
            // shows its first 6 plus "...".
            string title = item.mail_title.Length > 6 ? item.mail_title.Substring(0, 6) + "..." : item.mail_title;
            GameTool.FindTheChild(item_go, "txt_title").GetComponent<Text>().text = title;
            if (dicState[item.mail_state] != null)
            {
                GameTool.FindTheChild(item_go, "txt_state").GetComponent<Text>().text = dicState[item.mail_state];
            }
            item_go.SetActive(true);
            // Each listener captures its own row object, so a click reports the row that was
            // pressed.
            item_go.GetComponent<Button>().onClick.AddListener(delegate { MailItemClick(item_go); });
        }
    }
    /// <summary>
    /// Recovers the mail id from the row name. Only state 1 sends a read request, and the local
    /// state is set at once without waiting for the reply: 3 if the mail has goods, otherwise 2.
    /// </summary>
    void MailItemClick(GameObject obj)
    {
        base.BtnClieck(obj);
        MapMail memail = Player.mail_local.Find(q => q.mail_instance_id == Convert.ToInt32(obj.name));

        if (memail != null&&memail.mail_state==1)
        {
          
            PostMessage(GameDefine.http_mail, "{type:\"mail_read\",account_instance_id:" + Player.uid + ",mail_instance_id:" + memail.mail_instance_id + "}");
            memail.mail_state = 2;
            if (memail.list_goods != null && memail.list_goods.Count > 0)
                memail.mail_state = 3;
            GameTool.FindTheChild(obj, "txt_state").GetComponent<Text>().text = dicState[memail.mail_state];
            UIManager.GetInstance().SaveMailLocal(Player.mail_local);

        }

        // The read view is opened for every click, whatever the mail's state.
        UIManager.GetInstance().ShowUI(EUiId.MailReadUI, memail);
    }
    /// <summary>
    /// Marks each state-1 mail as read. Mail with goods becomes state 3 and its row label is
    /// updated, while mail without goods is removed from the cache but its row stays.
    /// </summary>
    void ReadAllEmail()
    {
        List<MapMail> list = Player.mail_local.FindAll(q => q.mail_state == 1);
        foreach (var item in list)
        {

          item.mail_state = 2;
            if (item.list_goods != null && item.list_goods.Count > 0)
            {
                item.mail_state = 3;
                Transform trans_item = GameTool.FindTheChild((item_obj.transform.parent).gameObject, item.mail_instance_id.ToString());
                if (trans_item != null)
                {
                    GameTool.FindTheChild(trans_item.gameObject, "txt_state").GetComponent<Text>().text = dicState[item.mail_state];
                }
                
            }
            else
                Player.mail_local.Remove(item);
        }

        UIManager.GetInstance().SaveMailLocal(Player.mail_local);
    }
    void DelAllReadEmail()
    {
        // Collects state 2 or 4 into a separate list first, so removing from mail_local inside the
        // loop does not break the enumeration.
        List<MapMail> list = Player.mail_local.FindAll(q => q.mail_state == 2||q.mail_state==4);
        foreach (var item in list)
        {
            // The row is looked up by id before the cache entry is removed; a missing row only
            // skips the destroy.
            Transform trans_item= GameTool.FindTheChild((item_obj.transform.parent).gameObject, item.mail_instance_id.ToString());
            Player.mail_local.Remove(item);
            if (trans_item != null)
            {
                GameObject.Destroy(trans_item.gameObject);
            }
            
            
        }
        UIManager.GetInstance().SaveMailLocal(Player.mail_local);
    }
    /// <summary>
    /// Buttons are told apart by object name. The get-all request goes to the logic endpoint and
    /// the others go to the mail endpoint; all replies are handled in Execute.
    /// </summary>
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);
        if (objclieck.name == "btn_close")
        {
            UIManager.GetInstance().RemoveUI(EUiId.MailUI);
        }
        if (objclieck.name == "btn_read_all")
        {

            PostMessage(GameDefine.http_mail, "{type:\"mail_item_read_all\",account_instance_id:" + Player.uid + "}");
          
        }
        if (objclieck.name == "btn_get_all")
        {
            PostMessage(GameDefine.http_logic, "{type:\"mail_item_get_all\",account_instance_id:" + Player.uid + "}");
        }
        if (objclieck.name == "btn_del")
        {
            PostMessage(GameDefine.http_mail, "{type:\"mail_del_all\",account_instance_id:" + Player.uid + "}");
           
        }
        // Both add buttons open the same charge screen.
        if (objclieck.name == "btn_add_gold"|| objclieck.name == "btn_add_zuan")
        {
            UIManager.GetInstance().ShowUI(EUiId.ChargeUI, null);
        }
    }
}
