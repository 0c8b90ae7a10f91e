/*
 * Shows the role collection screen. Every template role in DataController.list_role gets a row:
 * owned roles use full-colour icons and unowned ones are masked, and the own/all toggles filter
 * the rows. LoadAllRole clones the item_role rows only while the template is alone under its
 * parent; later calls just show or hide rows by ownership. The enabled role's row is pre-selected
 * with is_click cleared, so that selection plays its voice without opening SkinUI. Execute applies
 * server replies: get_role_unlock updates account lists, balances and row icons, and
 * get_role_change replaces the role list and closes the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BridaNo.Model;
using UICore;
using DG.Tweening;
public class RoleUI : BaseUI
{
    GameObject obj_role = null;
    GameObject role_scroll = null;
    /// <summary>
    /// Row template; clones are named "role_&lt;template id&gt;", and Role_Clieck, the filter pass
    /// and Execute all rely on that name.
    /// </summary>
    GameObject itemdata = null;
    GameObject tg_own = null;
    GameObject tg_all = null;
    Text txt_gold = null;
    Text txt_zuan = null;
    Text txt_own_num = null;
    /// <summary>
    /// Template id of the currently toggled-on role row, or 0 after that row is turned off.
    /// </summary>
    int role_temple_id;
    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
        obj_role = gameObject;
        role_scroll = GameTool.FindTheChild(obj_role, "role_scroll").gameObject;
        itemdata = GameTool.FindTheChild(obj_role, "item_role").gameObject;
        txt_gold = GameTool.FindTheChild(obj_role, "txt_gold").gameObject.GetComponent<Text>();
        txt_zuan = GameTool.FindTheChild(obj_role, "txt_zuan").gameObject.GetComponent<Text>();
        txt_own_num = GameTool.FindTheChild(obj_role, "txt_own_num").gameObject.GetComponent<Text>();
        tg_own = GameTool.FindTheChild(obj_role, "tg_own").gameObject;
        tg_all = GameTool.FindTheChild(obj_role, "tg_all").gameObject;
        // These filter toggles reach Role_Clieck on both on and off changes, and each one reloads
        // the list.
        tg_own.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool value) { Role_Clieck(tg_own); });
        tg_all.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool value) { Role_Clieck(tg_all); });


        BindFont(true, txt_gold, txt_zuan);
        BindFont(false, txt_own_num);
        BindClick(gameObject, "btn_close", "btn_add_gold", "btn_add_zuan");
        // IniUIData registers the screen first; the list then opens showing owned roles only.
        IniUIData();


        UpdateCoin();
        LoadAllRole(false);
    }

    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }

    public override void IniUIData()
    {
        base.IniUIData();
        UiId = EUiId.RoleUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;

    }

    public override void PushPara(System.Object data)
    {

    }
    /// <summary>
    /// When false, the next role-row event skips opening SkinUI; Role_Clieck sets it back to true
    /// after handling that one event.
    /// </summary>
    bool is_click = true;
    public void UpdateCoin()
    {

        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
        // The second balance shows diamonds plus gold, as in RankUI.
        txt_zuan.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();
    }


    public void LoadAllRole(bool is_all)
    {
        int count_all = Singleton<DataController>.Instance.list_role.Count;
        int count_own = Player.account_data.role_instance_list.Count;
        // The owned count is the number of role instances, shown against all templates, for
        // example "3/12".
        txt_own_num.text = count_own.ToString() + "/" + count_all.ToString();
        // A child count of 1 means only the template sits under the parent, so rows are built
        // once; later calls go straight to the filter pass below.
        if (itemdata.transform.parent.childCount == 1)
        {
            foreach (var titem in Singleton<DataController>.Instance.list_role)
            {
                GameObject role_row = GameObject.Instantiate(itemdata);
                role_row.transform.SetParent(itemdata.transform.parent, false);
                role_row.name = "role_" + titem.role_template_id;
                // isown counts instances with this template id; a count of 0 shows the mask.
                var isown = Player.account_data.role_instance_list.FindAll(q => q.role_template_id == titem.role_template_id).Count;
                GameTool.FindTheChild(role_row, "img_mask").gameObject.SetActive(isown == 0);
                template_icon head_icon = Singleton<DataController>.Instance.list_icon.Find(q => q.icon_template_id == titem.role_head_image_id);
                if (head_icon != null)
                {
                    // Icon names come from the head icon's file name. Owned roles use the bare
                    // name for the head and "_1" for the name image; unowned roles use "_0" and
                    // "_2". For example, file "hero" unowned gives "hero_0" and "hero_2".
                    string name_head = isown == 0 ? head_icon.icon_file_name + "_0" : head_icon.icon_file_name;
                    string name_name = isown == 0 ? head_icon.icon_file_name + "_2" : head_icon.icon_file_name + "_1";
                    GameTool.FindTheChild(role_row, "img_head").GetComponent<Image>().sprite = UIManager.GetInstance().GetIcon(name_head);
                    GameTool.FindTheChild(role_row, "role_name").GetComponent<Image>().sprite = UIManager.GetInstance().GetIcon(name_name);
                }

                Toggle tg = role_row.GetComponent<Toggle>();
                tg.onValueChanged.AddListener(delegate (bool value) { Role_Clieck(role_row); });

                // Rows are only activated here; the filter pass below also deactivates the rows
                // that are hidden.
                if (is_all || isown>0)
                {
                    role_row.SetActive(true);
                }
                var role = titem.role_template_id;
                // The current role is the instance whose role_state equals ERoleStatus.enable.
                var seltemple = Player.account_data.role_instance_list.Find(q => q.role_state == (int)ERoleStatus.enable).role_template_id;
                if (role == seltemple)
                {
                    is_click = false;
                    // Setting isOn raises onValueChanged, which calls the listener added just
                    // above. Role_Clieck then runs with is_click false, so it plays the voice but
                    // doesn't open SkinUI.
                    role_row.GetComponent<Toggle>().isOn = true;

                }

            }
        }
        // Also runs right after the build above. Child 0 is the template, because clones are
        // appended after it, so the loop starts at index 1 and applies the own/all filter to every
        // row.
        if (itemdata.transform.parent.childCount > 1)
        {
            int seltemple_id = Player.account_data.role_instance_list.Find(q => q.role_state == (int)ERoleStatus.enable).role_template_id.Value;
            string selname = "role_" + seltemple_id.ToString();
            Transform tsf=itemdata.transform.parent;
            for (int i=1;i<tsf.childCount;i++)
            {
                GameObject itemobj = tsf.GetChild(i).gameObject;
                // Reads the id back from the row name, for example "role_12" gives 12.
                int roleid = Convert.ToInt32(itemobj.name.Split('_')[1]);
                int isown = Player.account_data.role_instance_list.FindAll(q => q.role_template_id == roleid).Count;
                if (is_all || isown > 0)
                {
                    itemobj.SetActive(true);
                }
                else
                {
                    itemobj.SetActive(false);
                }
            }


        }




    }

    /// <summary>
    /// Handles both role rows and the two filter toggles, told apart by their object names.
    /// </summary>
    public void Role_Clieck(GameObject clcobject)
    {


        string[] name_parts = clcobject.name.Split('_');
        // Only names that split into exactly "role" and one id count as role rows. "tg_own" splits
        // into "tg" and "own", so it fails here and is handled further down.
        if (name_parts.Length == 2 && name_parts[0] == "role")
        {


            if (clcobject.GetComponent<Toggle>().isOn)
            {
                role_temple_id = Convert.ToInt32(name_parts[1]);
                //处理音效
                template_role r_role = Singleton<DataController>.Instance.list_role.Find(q => q.role_template_id == role_temple_id);
                // The voice comes from the template's role_init_voice_id, looked up in list_sound;
                // if the role or the sound is missing, nothing plays.
                if (r_role != null)
                {
                    template_sound titem = Singleton<DataController>.Instance.list_sound.Find(q => q.sound_template_id == r_role.role_init_voice_id);
                    if (titem != null)
                    {
                        UIManager.GetInstance().PlaySound(titem.sound_file_name);
                    }
                }
                // SkinUI gets the selected template id as its parameter.
                if (is_click) {
                    UIManager.GetInstance().ShowUI(EUiId.SkinUI, role_temple_id);
                }
               
             
            }
            else
            {
                role_temple_id = 0;
            }

            // Re-arms SkinUI opening after the one suppressed event from pre-selection.
            if (!is_click)
            {
                is_click = true;
            }

        }
        // Reloads whether the toggle turned on or off.
        if (clcobject.name == "tg_own")
        {

            LoadAllRole(false);
        }
        if (clcobject.name == "tg_all")
        {
            LoadAllRole(true);
        }

    }

    public override void Execute(OpCode eventCode, System.Object message)
    {
        if (eventCode == OpCode.coin_update)
        {
            UpdateCoin();
        }
        // An unlock reply replaces the role list, coin, diamond and skin list on the account with
        // the server's values.
        if (eventCode == OpCode.get_role_unlock)
        {
            CommObj<map_change_role> readobj = null;
            if (CommTool.ReadObj(message.ToString(), out readobj))
            {
                if (readobj.code == (int)Rsp_Code.ok)
                {

                    Player.account_data.role_instance_list = readobj.data.list_role;
                    Player.account_data.account_instance.account_current_coin = readobj.data.coin;
                    Player.account_data.account_instance.account_current_diamond = readobj.data.diamond;

                    Player.account_data.skin_instance_list = readobj.data.list_skin;

                    // Every role in the new list has an instance by definition, so isown is at
                    // least 1 here. Each of these rows is unmasked and gets the owned icon names
                    // (bare and "_1").
                    foreach(var ditem in readobj.data.list_role)
                    {
                         
                        GameObject role_row = GameTool.FindTheChild(role_scroll, "role_" + ditem.role_template_id).gameObject;
                       
                        if (role_row != null)
                        {
                            template_role role = Singleton<DataController>.Instance.list_role.Find(q => q.role_template_id == ditem.role_template_id);
                            template_icon head_icon = Singleton<DataController>.Instance.list_icon.Find(q => q.icon_template_id == role.role_head_image_id);
                            var isown=Player.account_data.role_instance_list.FindAll(q => q.role_template_id == ditem.role_template_id).Count;
                            GameTool.FindTheChild(role_row, "img_mask").gameObject.SetActive(false);

                            Image img = GameTool.FindTheChild(role_row, "img_head").GetComponent<Image>();
                            string name_head = isown == 0 ? head_icon.icon_file_name + "_0" : head_icon.icon_file_name;
                            img.sprite= UIManager.GetInstance().GetIcon(name_head);
                            string name_name = isown == 0 ? head_icon.icon_file_name + "_2" : head_icon.icon_file_name + "_1";
                            GameTool.FindTheChild(role_row, "role_name").GetComponent<Image>().sprite = UIManager.GetInstance().GetIcon(name_name);
                        }
                    }
                   
      
                    // Raises coin_update through UIManager, which this screen's Execute handles by
                    // refreshing its balance texts.
                    UIManager.GetInstance().processSocketMsg(new SocketMsg(OpCode.coin_update, 1));

                }
                else
                {
           
                    // A failed reply shows the server message in ToastUI.
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI
                        , readobj.msg);

                }
            }
        }
        // A role-change reply replaces the role list, raises coin_update and then closes this
        // screen.
        if (eventCode==OpCode.get_role_change)
         {
            CommObj<List<data_role_instance>> readobj = null;
            if (CommTool.ReadObj(message.ToString(), out readobj))
            {
                if (readobj.code == (int)Rsp_Code.ok)
                {
                    Player.account_data.role_instance_list = readobj.data;
                    int seltemple_id = Player.account_data.role_instance_list.Find(q => q.role_state == (int)ERoleStatus.enable).role_template_id.Value;
                  
                    UIManager.GetInstance().processSocketMsg(new SocketMsg(OpCode.coin_update, 1));
                    UIManager.GetInstance().RemoveUI(EUiId.RoleUI);
                }
                else
                {

                    UIManager.GetInstance().ShowUI(EUiId.ToastUI
                        , readobj.msg);

                }
            }
        }

    }

    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);

        GameObject obj = objclieck;
        // Here the top-up buttons open ChargeUI.
        if (obj.name == "btn_add_gold"||obj.name == "btn_add_zuan")
        {
            UIManager.GetInstance().ShowUI(EUiId.ChargeUI);
        }
        if (obj.name == "btn_close") 
        {
            UIManager.GetInstance().RemoveUI(EUiId.RoleUI);
        }
    }
}
