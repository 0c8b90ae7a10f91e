/*
 * Shows a ranking screen with weekly and monthly tabs, plus the player's coin total and a combined
 * diamond-and-gold total. On awake it binds child widgets and tab listeners, then IniUIData
 * registers the screen and asks for the weekly list. GetRank uses the list cached in
 * Player.dic_dataonline under the opcode's name when there is one, and otherwise posts a request.
 * Execute handles the rank_week or rank_month reply, caches it under that same key and passes it
 * to BindRank, which rebuilds the rows by cloning the item_rank template.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BridaNo.Model;
using UICore;
/// <summary>
/// 排行UI
/// </summary>
public class RankUI : BaseUI
{
    GameObject rank_scroll=null;
    /// <summary>
    /// Row template, found under rank_scroll; BindRank clones it once per entry into the same
    /// parent and activates each clone itself.
    /// </summary>
    GameObject itemdata = null;
    GameObject tg_week = null;
    GameObject tg_month = null;
    Text txt_gold = null;
    Text txt_zuan = null;
    Text txt_name = null;
    Text txt_level = null;
    Text txt_lianda = null;
    Text txt_ls = null;
    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();

        rank_scroll = GameTool.FindTheChild(gameObject, "rank_scroll").gameObject;
        itemdata = GameTool.FindTheChild(rank_scroll, "item_rank").gameObject;

        tg_week = GameTool.FindTheChild(gameObject, "tg_week").gameObject;
        tg_month = GameTool.FindTheChild(gameObject, "tg_month").gameObject;
        // Toggle listeners fire on both on and off changes, so Toggle_Clieck checks isOn and acts
        // only for the tab that turned on.
        tg_week.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool value) { Toggle_Clieck(tg_week); });
        tg_month.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool value) { Toggle_Clieck(tg_month); });
        txt_gold = GameTool.FindTheChild(gameObject, "txt_gold").gameObject.GetComponent<Text>();
        txt_zuan = GameTool.FindTheChild(gameObject, "txt_zuan").gameObject.GetComponent<Text>();
        txt_name = GameTool.FindTheChild(gameObject, "txt_name").gameObject.GetComponent<Text>();
        txt_level = GameTool.FindTheChild(gameObject, "txt_level").gameObject.GetComponent<Text>();
        txt_lianda = GameTool.FindTheChild(gameObject, "txt_lianda").gameObject.GetComponent<Text>();
        txt_ls = GameTool.FindTheChild(gameObject, "txt_ls").gameObject.GetComponent<Text>();

        BindFont(true, txt_gold, txt_zuan, txt_ls, txt_level);
        BindFont(false, txt_name, txt_lianda);
        BindClick(gameObject, "btn_close", "btn_add_gold", "btn_add_zuan");
        // UpdateCoin reads txt_gold and txt_zuan, so it has to run after they are looked up above;
        // IniUIData then sends the first rank request.
        UpdateCoin();
        IniUIData();
    }

    public override void InitLauguageText()
    {
        base.InitLauguageText();




    }

    public override void IniUIData()
    {
        base.IniUIData();
        UiId = EUiId.RankUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;
        // The weekly tab is the default list on open.
        GetRank(OpCode.rank_week.ToString());
    }

    public override void PushPara(System.Object data)
    {
    }

    public void Toggle_Clieck(GameObject clcobject)
    {
        base.BtnClieck(clcobject);

        // Switching tabs turns one toggle off and the other on, so only one list load happens per
        // switch.
        if (clcobject.GetComponent<Toggle>().isOn)
        {
            if (clcobject.name == "tg_week")
            {
                GetRank(OpCode.rank_week.ToString());
            }
            if (clcobject.name == "tg_month")
            {
                GetRank(OpCode.rank_month.ToString());
            }

        }
    }

    /// <summary>
    /// The cache key is the opcode's name, for example "rank_week", which is the key Execute
    /// writes; a second visit to a tab reuses that list with no new request. The uid is placed in
    /// the JSON as a bare number.
    /// </summary>
    public void GetRank(string opcode)
    {
        if (Player.dic_dataonline.ContainsKey(opcode))
        {
            BindRank((List<map_rank>)Player.dic_dataonline[opcode]);
        }
        else
        {
            PostMessage(GameDefine.http_logic, "{type:\"" + opcode + "\",account_instance_id:" + Player.uid + "}");
        }
    }

    public void BindRank(List<map_rank> data)
    {
        // GameTool.RemoveAllChild runs on the template's parent, with the template's name, before
        // new rows are cloned.
        GameTool.RemoveAllChild(itemdata.transform.parent.gameObject, "item_rank");
        // The player's 1-based place in this list, or 0 if the uid is absent; for example a match
        // at i = 4 gives 5.
        int rank=0;
        for (int i = 0; i < data.Count; i++)
        {
            map_rank item = data[i];
            GameObject rank_row = GameObject.Instantiate(itemdata);
            rank_row.transform.SetParent(itemdata.transform.parent, false);
            if (item.account_instance_id == Player.uid) {
                rank = i + 1;
            }
            // Only the first row swaps the img_fr frame for img_fr1.
            if (i == 0)
            {
                GameTool.FindTheChild(rank_row, "img_fr").gameObject.SetActive(false);
                GameTool.FindTheChild(rank_row, "img_fr1").gameObject.SetActive(true);
            }
            // Places 1 to 3 (i = 0..2) show the sprite "rank1" to "rank3" and hide the number
            // text's parent. From place 4 on, the number i + 1 is shown as text instead.
            if (i <= 2)
            {
                GameTool.FindTheChild(rank_row, "img_rank").GetComponent<Image>().sprite= UIManager.GetInstance().GetSprite("rank" + (i + 1).ToString());
                GameTool.FindTheChild(rank_row, "txt_rank").parent.gameObject.SetActive(false);
                GameTool.FindTheChild(rank_row, "img_rank").gameObject.SetActive(true);
            }
            else
            {
                GameTool.FindTheChild(rank_row, "img_rank").gameObject.SetActive(false);
                GameTool.FindTheChild(rank_row, "txt_rank").GetComponent<Text>().text = (i + 1).ToString();
                GameTool.FindTheChild(rank_row, "txt_rank").parent.gameObject.SetActive(true);
            }
            GameTool.FindTheChild(rank_row, "txt_name").GetComponent<Text>().text = item.account_nick_name;
            GameTool.FindTheChild(rank_row, "txt_level").GetComponent<Text>().text = item.account_level.ToString();
            GameTool.FindTheChild(rank_row, "txt_ls").GetComponent<Text>().text = item.win_clain_top.ToString();
            // The avatar loads asynchronously from the URL or key in account_head_image into this
            // row's img_head.
            UIManager.GetInstance().LoadAsyncImage(item.account_head_image, GameTool.FindTheChild(rank_row, "img_head").GetComponent<Image>());
            rank_row.SetActive(true);

        }
        
        
    }
    public void UpdateCoin()
    {
        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
        // The second balance shows diamonds plus gold; for example 30 diamonds and 5 gold display
        // as 35.
        txt_zuan.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();
    }
    public override void Execute(OpCode eventCode, System.Object message)
    {
        if (eventCode == OpCode.coin_update) {
            UpdateCoin();
        }
        // A reply that CommTool.ReadObj can't parse is ignored. An ok reply replaces or adds the
        // cached list, so fresh server data overwrites an earlier cache. Any other code shows the
        // server's msg as a toast.
        if (eventCode == OpCode.rank_week || eventCode == OpCode.rank_month)
        {
            CommObj<List<map_rank>> readobj = null;
            if (CommTool.ReadObj(message.ToString(), out readobj))
            {
                if (readobj.code == (int)Rsp_Code.ok)
                {
                    if(Player.dic_dataonline.ContainsKey(eventCode.ToString()))
                    {
                        Player.dic_dataonline[eventCode.ToString()] = readobj.data;
                    }else{
                        Player.dic_dataonline.Add(eventCode.ToString(), readobj.data);
                    }
                    BindRank(readobj.data);
                }
                else
                {
                    ShowToast(readobj.msg);
                }


            }

        }




    }

    /// <summary>
    /// Close removes this screen; both top-up buttons open ShopUI.
    /// </summary>
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);

        GameObject obj = objclieck;
        if (obj.name == "btn_close")
        {
            UIManager.GetInstance().RemoveUI(EUiId.RankUI);
        }
        if (obj.name == "btn_add_gold"||obj.name == "btn_add_zuan")
        {
            UIManager.GetInstance().ShowUI(EUiId.ShopUI);
        }
    }
}
