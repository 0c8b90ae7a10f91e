/*
 * Shows a skin picker for one role. PushPara takes a role id, draws that role's model and the
 * account totals, and rebuilds the skin rows through ShowSkin. ShowSkin first sets the bottom
 * buttons from whether the player owns the role, then clones one toggle row per skin of that role.
 * Selecting a row stores skin_template_id, swaps the Spine model and, for an owned role, lists
 * that skin's compose conditions; for an unowned role the same panel lists the role's unlock
 * conditions instead. Buttons post text requests to the logic endpoint, and Execute writes each
 * reply into Player.account_data and sends a coin_update message through UIManager. The fields
 * role_temple_id, skin_template_id and is_role_lock carry state between these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UICore;
using UnityEngine;
using UnityEngine.UI;
using BridaNo.Model;


public class SkinUI : BaseUI
{
    /// <summary>
    /// Panel root; every other lookup in InitUIOnAwake searches under it by child name.
    /// </summary>
    GameObject obj_skin;
    /// <summary>
    /// Container for the shown role model; its children are removed and replaced whenever a skin
    /// row is selected.
    /// </summary>
    GameObject auto_model;
    /// <summary>
    /// Gets cloned icon and text children for conditions; it is emptied and hidden at the start of
    /// each listing and shown again only if something was added.
    /// </summary>
    GameObject condition_panle;
    GameObject temple_iocon;
    GameObject temple_text;
    /// <summary>
    /// Searched by row name ("skin_" plus id) when a compose reply updates row labels in place.
    /// </summary>
    GameObject skin_scroll;

    /// <summary>
    /// Parent of the bottom buttons; HideAll switches which of them are visible.
    /// </summary>
    GameObject pl_botton;
    GameObject btn_change_torole;
    GameObject btn_change_add;
    GameObject btn_change_buy;
    GameObject btn_save;

    /// <summary>
    /// Template row; clones are placed under the same parent as siblings, one per skin of the
    /// current role.
    /// </summary>
    GameObject itemdata;
    Text txt_skin_name;
    Text txt_gold;
    Text txt_zuan;

    /// <summary>
    /// Label inside the template row, so the font bound to it is carried into each cloned row.
    /// </summary>
    Text txt_state;

    /// <summary>
    /// Id of the role on show; it stays 0 until PushPara or ChangeShowRole sets it, and the unlock
    /// request is only sent when it is above 0.
    /// </summary>
    int role_temple_id = 0;
    /// <summary>
    /// Id parsed from the selected row's name, sent in the skin requests; it is 0 until a row is
    /// selected and again after a role switch.
    /// </summary>
    int skin_template_id = 0;
    /// <summary>
    /// True when the player has no role instance for role_temple_id; it blocks saving and keeps the
    /// unlock conditions in the panel instead of compose conditions.
    /// </summary>
    bool is_role_lock = false;

    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
        #region 1、组件获取
        obj_skin = this.gameObject;

        // Each lookup dereferences the result at once, so the prefab must contain every named
        // child for awake to finish.
        auto_model = GameTool.FindTheChild(obj_skin, "auto_model").gameObject;
        condition_panle = GameTool.FindTheChild(obj_skin, "condition_panle").gameObject;
        temple_iocon = GameTool.FindTheChild(obj_skin, "temple-icon").gameObject;
        temple_text = GameTool.FindTheChild(obj_skin, "temple-txt").gameObject;
        skin_scroll = GameTool.FindTheChild(obj_skin, "skin_scroll").gameObject;

        pl_botton = GameTool.FindTheChild(obj_skin, "pl_botton").gameObject;
        itemdata = GameTool.FindTheChild(obj_skin, "item_skin").gameObject;

        // These buttons are searched under pl_botton, not the root, so their names only need to be
        // unique there.
        btn_change_torole = GameTool.FindTheChild(pl_botton, "btn_change_torole").gameObject;
        btn_change_buy = GameTool.FindTheChild(pl_botton, "btn_change_buy").gameObject;
        btn_save = GameTool.FindTheChild(pl_botton, "btn_save").gameObject;

        txt_skin_name = GameTool.FindTheChild(obj_skin, "txt_skin_name").gameObject.GetComponent<Text>();
        txt_gold = GameTool.FindTheChild(obj_skin, "txt_gold").gameObject.GetComponent<Text>();
        txt_zuan = GameTool.FindTheChild(obj_skin, "txt_zuan").gameObject.GetComponent<Text>();

        txt_state = GameTool.FindTheChild(itemdata, "txt_state").gameObject.GetComponent<Text>();
        #endregion
        #region 2、设置字体
        BindFont(true, txt_gold, txt_zuan);
        BindFont(false, txt_state, txt_skin_name);
        #endregion
        #region 3、绑定按钮
        // Clicks on these named children go to BtnClieck, which dispatches on the clicked object's
        // name.
        BindClick(this.gameObject, "btn_close", "btn_add_gold", "btn_add_zuan", "btn_left", "btn_right");

        // The bottom buttons are bound separately, under their own parent.
        BindClick(pl_botton, "btn_change_buy", "btn_change_torole", "btn_save");
        #endregion

        // Called last so the panel's id and display mode are set once all child references exist.
        IniUIData();

    }

    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }
    /// <summary>
    /// UI面板初始化数据
    /// </summary>
    public override void IniUIData()
    {
        base.IniUIData();
        UiId = EUiId.SkinUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;
    }

    public override void PushPara(object data)
    {
        // Convert.ToInt32 accepts a boxed int or a numeric string, e.g. "3" gives 3; a null
        // argument gives 0, which leaves the unlock button inert.
        role_temple_id = Convert.ToInt32(data);
        // Draws the role's default model into auto_model before the skin rows are built.
        UIManager.GetInstance().SetCurrentRoleModel(role_temple_id, auto_model, EAnimation.stand, txt_skin_name);

        UpdateCoin();

    }
    public void UpdateCoin()
    {
        // Rebuilding the rows here means every coin refresh also recreates the rows, so no row is
        // left selected afterwards.
        ShowSkin(role_temple_id);
        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
        // The second label shows diamond plus gold, e.g. 50 diamond and 20 gold display as 70.
        txt_zuan.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();
    }

    public void ShowSkin(int role_temple_id)
    {
        // HideAll must run first: it sets is_role_lock, which row selection reads to decide
        // between compose and unlock conditions.
        HideAll();
        LoadSkin(role_temple_id);
    }
    private void LoadSkin(int role_temple_id)
    {
        // Clears the rows left by an earlier call under the template's parent before new clones
        // are added; the template's name is passed along.
        GameTool.RemoveAllChild(itemdata.transform.parent.gameObject, "item_skin");
        // A role with no skin templates gets an empty list here, and the loop adds no rows.
        List<template_skin> list_t = Singleton<DataController>.Instance.list_skin.FindAll(q => q.role_template_id == role_temple_id);
        foreach (template_skin titem in list_t)
        {
            GameObject skin_row = GameObject.Instantiate(itemdata);
            skin_row.transform.SetParent(itemdata.transform.parent, false);
            // The name carries the skin id, e.g. "skin_1203"; Role_Clieck parses it back and the
            // compose reply finds rows by it.
            skin_row.name = "skin_" + titem.skin_template_id;
            GameTool.FindTheChild(skin_row, "txt_name").GetComponent<Text>().text = titem.skin_init_name;
            // An owned skin gets a label from its state, and a skin with no instance gets the
            // not-obtained label; only the enable state and state 2 hide the lock image.
            data_skin_instance data_skin = Player.account_data.skin_instance_list.Find(q => q.skin_template_id == titem.skin_template_id);
            if (data_skin != null)
            {
                if (data_skin.skin_state == (int)ESkinStatus.enable)
                {
                    GameTool.FindTheChild(skin_row, "txt_state").GetComponent<Text>().text = "已穿戴";
                }
                if (data_skin.skin_state == 2)
                {
                    GameTool.FindTheChild(skin_row, "txt_state").GetComponent<Text>().text = "未穿戴";
                }
                if (data_skin.skin_state == 3)
                {
                    GameTool.FindTheChild(skin_row, "txt_state").GetComponent<Text>().text = "已过期";
                }
                if (data_skin.skin_state == (int)ESkinStatus.enable || data_skin.skin_state == 2)
                    GameTool.FindTheChild(skin_row, "img_lock").gameObject.SetActive(false);
            }
            else
            {
                GameTool.FindTheChild(skin_row, "txt_state").GetComponent<Text>().text = "未获得";
            }

            // The head image is replaced only when an icon template matches; otherwise the clone
            // keeps the template's sprite.
            template_icon t_icon = Singleton<DataController>.Instance.list_icon.Find(q => q.icon_template_id == titem.skin_head_image_id);
            if (t_icon != null)
            {
                GameTool.FindTheChild(skin_row, "img_head").GetComponent<Image>().sprite = UIManager.GetInstance().GetIcon(t_icon.icon_file_name);
            }
            Toggle toggle = skin_row.GetComponent<Toggle>();

            // The listener fires when a toggle turns on and when it turns off; Role_Clieck acts
            // only on the on case, and each delegate captures its own row.
            toggle.onValueChanged.AddListener(delegate (bool value) {
                Role_Clieck(skin_row);
            });
            // The clone is activated explicitly rather than keeping the template's active state.
            skin_row.SetActive(true);
        }
    }
    /// <summary>
    /// 皮肤选中状态 时
    /// </summary>
    /// <param name="clcobject"></param>
    public void Role_Clieck(GameObject clcobject)
    {
        // Parses the id back out of the row name, e.g. "skin_1203" splits into "skin" and "1203";
        // names with another shape are ignored.
        string[] name_parts = clcobject.name.Split('_');
        if (name_parts.Length == 2 && name_parts[0] == "skin")
        {
            // Only the newly checked toggle acts, so the toggle being switched off in the same
            // change does nothing.
            if (clcobject.GetComponent<Toggle>().isOn)
            {
                skin_template_id = Convert.ToInt32(name_parts[1]);
                template_skin r_skin = Singleton<DataController>.Instance.list_skin.Find(q => q.skin_template_id == skin_template_id);

                // Plays the skin's voice when a sound template matches its voice id.
                template_sound t_sound = Singleton<DataController>.Instance.list_sound.Find(q => q.sound_template_id == r_skin.skin_init_voice_id);
                if (t_sound != null)
                {
                    UIManager.GetInstance().PlaySound(t_sound.sound_file_name);
                }
                if (r_skin != null)
                {
                    template_role_model t_role_model = Singleton<DataController>.Instance.list_role_model.Find(q => q.role_model_template_id == r_skin.skin_init_model_id);
                    if (t_role_model != null)
                    {
                        // The prefab from UIManager is cloned, never parented itself; existing
                        // children are removed first so only one model is shown.
                        GameObject role_model = UIManager.GetInstance().GetRoleModel(t_role_model.role_model_template_id);
                        GameObject newModel = GameObject.Instantiate(role_model);
                        GameTool.RemoveAllChild(auto_model);
                        // Parenting with worldPositionStays false makes the model take its
                        // position from auto_model's local space.
                        newModel.transform.SetParent(auto_model.transform, false);
                        // The animation name is the enum member's name ("stand"), looped on track
                        // 0.
                        newModel.GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, Enum.GetName(typeof(EAnimation), EAnimation.stand), true);
                        txt_skin_name.text = r_skin.skin_init_name;
                    }
                    // For a locked role the panel keeps the unlock conditions GetLock wrote, so
                    // compose conditions are skipped.
                    if (!is_role_lock)
                    {
                        GetSkinComposition(r_skin.skin_template_id);
                    }
                }
            }

        }
    }
    /// <summary>
    /// Lists the compose conditions of one skin. Only the composition with the lowest condition
    /// group id is used, e.g. groups 30 and 12 show group 12 alone; each condition in that group
    /// adds an optional icon and a text line.
    /// </summary>
    private void GetSkinComposition(int skin_template_id)
    {
        GameTool.RemoveAllChild(condition_panle);
        condition_panle.SetActive(false);
        List<template_skin_composition> list = Singleton<DataController>.Instance.list_skin_composition.FindAll(q => q.skin_template_id == skin_template_id).OrderBy(q => q.skin_composition_condition_group_id).ToList();
        Debug.Log("list_skin.Count=" + list.Count);
        if (list.Count > 0)
        {
            template_skin_composition skin_composition = list.First();
            List<template_condition> list_condition = Singleton<DataController>.Instance.list_condition.FindAll(q => q.condition_group_id == skin_composition.skin_composition_condition_group_id);
            Debug.Log("list_condition.Count=" + list_condition.Count);
            List<data_item_instance> list_data_item_instance = Player.account_data.item_instance_list;
            foreach (var t_condition in list_condition)
            {
                string text_name = string.Empty;
                string image_name = string.Empty;

                // Separate ifs, not else-if: each condition type sets its own text and optional
                // icon name, and a type not listed here leaves both empty, so nothing is added for
                // it.
                if (t_condition.condition_type == 1)
                {
                    text_name = "等级:" + t_condition.condition_param1;
                }
                if (t_condition.condition_type == 2)
                {
                    text_name = "称号:" + t_condition.condition_param1;
                }
                if (t_condition.condition_type == 3)
                {
                    text_name = t_condition.condition_param1 + "(不消耗)";
                    image_name = "coin";
                }
                if (t_condition.condition_type == 4)
                {
                    text_name = t_condition.condition_param1 + "(消耗)";
                    image_name = "coin";
                }
                if (t_condition.condition_type == 5)
                {
                    text_name = t_condition.condition_param1 + "(不消耗)";
                    image_name = "diamond";
                }
                if (t_condition.condition_type == 6)
                {
                    text_name = t_condition.condition_param1 + "(消耗)";
                    image_name = "diamond";
                }
                if (t_condition.condition_type == 10)
                {
                    // For type 10, param2 is the amount shown and param1 is the item id looked up
                    // in the player's items, e.g. needing 5 with 3 held reads "5(消耗)/3(剩余)".
                    text_name = t_condition.condition_param2 + "(消耗)";
                    image_name = "stack";

                    // Starts at 0, so a player with no such item shows 0 remaining.
                    int? item_stack_num = 0;
                    if (list_data_item_instance.Count > 0)
                    {
                        data_item_instance data_item_instance = list_data_item_instance.Find(q => q.item_template_id == t_condition.condition_param1);
                        if (data_item_instance != null)
                            item_stack_num = data_item_instance.item_stack_num;
                    }
                    text_name = text_name + "/" + item_stack_num + "(剩余)";

                }
                if (t_condition.condition_type == 7)
                {
                    text_name = "累计充值:" + t_condition.condition_param1;

                }
                if (t_condition.condition_type == 8)
                {
                    // The stage label is the 1-based position of the matching stage in
                    // list_template, e.g. index 4 shows stage 5; with no match the text stays
                    // empty and the condition adds nothing.
                    for (int i = 0; i < Singleton<DataController>.Instance.list_template.Count; i++)
                    {
                        if (Singleton<DataController>.Instance.list_template[i].stage_template_id == t_condition.condition_param1)
                        {
                            text_name = "通关:关卡" + (i + 1) + "";
                            break;
                        }
                    }

                }
                if (t_condition.condition_type == 9)
                {
                    text_name = "完成任务:" + t_condition.condition_param1;

                }

                // The icon is added before its text, so it comes first in the panel's child order.
                if (!string.IsNullOrEmpty(image_name))
                {
                    GameObject temple_iocon_item = GameObject.Instantiate(temple_iocon);
                    temple_iocon_item.GetComponent<Image>().sprite = UIManager.GetInstance().GetSprite(image_name);
                    temple_iocon_item.transform.SetParent(condition_panle.transform, false);
                    temple_iocon_item.SetActive(true);
                }
                if (!string.IsNullOrEmpty(text_name))
                {
                    GameObject temple_text_item = GameObject.Instantiate(temple_text);
                    temple_text_item.GetComponent<Text>().text = text_name;
                    temple_text_item.transform.SetParent(condition_panle.transform, false);
                    temple_text_item.SetActive(true);
                }

            }
            // The panel stays hidden when no condition produced an icon or text.
            if (condition_panle.transform.childCount > 0)
            {
                condition_panle.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Sets the bottom buttons and the lock flag from whether the player holds any role instance of
    /// role_temple_id. Zero instances shows only the unlock button and lists the unlock conditions;
    /// otherwise buy and save are shown.
    /// </summary>
    private void HideAll()
    {
        GameTool.RemoveAllChild(condition_panle);
        condition_panle.SetActive(false);
        int role_count = Player.account_data.role_instance_list.FindAll(q => q.role_template_id == role_temple_id).Count;

        if (role_count == 0)
        {
            btn_change_torole.SetActive(true);
            btn_change_buy.SetActive(false);
            btn_save.SetActive(false);
            is_role_lock = true;
            GetLock();
        }
        else
        {
            btn_change_torole.SetActive(false);
            btn_change_buy.SetActive(true);
            btn_save.SetActive(true);
            is_role_lock = false;
        }
    }
    /// <summary>
    /// Lists every condition in the role's unlock group with the same formatting rules as the
    /// compose listing. It relies on HideAll having just emptied and hidden the panel, and a role
    /// missing from list_role shows nothing.
    /// </summary>
    private void GetLock()
    {

        template_role r_role = Singleton<DataController>.Instance.list_role.Find(q => q.role_template_id == role_temple_id);
        if (r_role != null)
        {
            List<template_condition> list_condition = Singleton<DataController>.Instance.list_condition.FindAll(q => q.condition_group_id == r_role.role_unlock_condition_id);

            foreach (var t_condition in list_condition)
            {
                Debug.Log("t_condition.condition_type" + t_condition.condition_type);
                Debug.Log("t_condition.condition_param1=" + t_condition.condition_param1);
                string text_name = string.Empty;
                string image_name = string.Empty;

                if (t_condition.condition_type == 1)
                {
                    text_name = "等级:" + t_condition.condition_param1;
                }
                if (t_condition.condition_type == 2)
                {
                    text_name = "称号:" + t_condition.condition_param1;
                }
                if (t_condition.condition_type == 3)
                {
                    text_name = t_condition.condition_param1 + "(不消耗)";
                    image_name = "coin";
                }
                if (t_condition.condition_type == 4)
                {
                    text_name = t_condition.condition_param1 + "(消耗)";
                    image_name = "coin";
                }
                if (t_condition.condition_type == 5)
                {
                    text_name = t_condition.condition_param1 + "(不消耗)";
                    image_name = "diamond";
                }
                if (t_condition.condition_type == 6)
                {
                    text_name = t_condition.condition_param1 + "(消耗)";
                    image_name = "diamond";
                }
                if (t_condition.condition_type == 7)
                {
                    text_name = "累计充值:" + t_condition.condition_param1;

                }
                if (t_condition.condition_type == 8)
                {
                    for (int i = 0; i < Singleton<DataController>.Instance.list_template.Count; i++)
                    {
                        if (Singleton<DataController>.Instance.list_template[i].stage_template_id == t_condition.condition_param1)
                        {
                            text_name = "通关:关卡" + (i + 1) + "";
                            break;
                        }
                    }
                }
                if (t_condition.condition_type == 9)
                {
                    text_name = "完成任务:" + t_condition.condition_param1;

                }
                if (t_condition.condition_type == 10)
                {
                    text_name = t_condition.condition_param2 + "(消耗)";
                    image_name = "stack";

                    int? item_stack_num = 0;
                    // The player's items are read here only for type 10, to show how many are
                    // held.
                    List<data_item_instance> list_data_item_instance = Player.account_data.item_instance_list;
                    if (list_data_item_instance.Count > 0)
                    {
                        data_item_instance data_item_instance = list_data_item_instance.Find(q => q.item_template_id == t_condition.condition_param1);
                        if (data_item_instance != null)
                            item_stack_num = data_item_instance.item_stack_num;
                    }
                    text_name = text_name + "/" + item_stack_num + "(剩余)";
                }

                if (!string.IsNullOrEmpty(image_name))
                {
                    GameObject temple_iocon_item = GameObject.Instantiate(temple_iocon);
                    temple_iocon_item.GetComponent<Image>().sprite = UIManager.GetInstance().GetSprite(image_name);
                    temple_iocon_item.transform.SetParent(condition_panle.transform, false);
                    temple_iocon_item.SetActive(true);
                }
                if (!string.IsNullOrEmpty(text_name))
                {
                    GameObject temple_text_item = GameObject.Instantiate(temple_text);
                    temple_text_item.GetComponent<Text>().text = text_name;
                    temple_text_item.transform.SetParent(condition_panle.transform, false);
                    temple_text_item.SetActive(true);
                }

            }
            if (condition_panle.transform.childCount > 0)
            {
                condition_panle.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Each opcode is tested on its own. A reply that CommTool.ReadObj cannot parse is ignored, a
    /// reply with an error code shows its message as a toast, and a successful reply replaces the
    /// player's lists wholesale with the server's.
    /// </summary>
    public override void Execute(OpCode eventCode, object message)
    {
        if (eventCode == OpCode.coin_update)
        {
            UpdateCoin();
        }
        if (eventCode == OpCode.get_role_unlock)
        {
            CommObj<map_change_role> comm_change_role;
            if (CommTool.ReadObj(message.ToString(), out comm_change_role))
            {
                if (comm_change_role.code == (int)Rsp_Code.ok)
                {
                    // After unlocking, the role list now contains this role, so the ShowSkin call
                    // below recomputes is_role_lock and switches the buttons.
                    Player.account_data.role_instance_list = comm_change_role.data.list_role;
                    Player.account_data.account_instance.account_current_coin = comm_change_role.data.coin;
                    Player.account_data.account_instance.account_current_diamond = comm_change_role.data.diamond;

                    Player.account_data.skin_instance_list = comm_change_role.data.list_skin;
                    ShowSkin(role_temple_id);
                    // Sends coin_update through UIManager, the same opcode this class handles by
                    // calling UpdateCoin.
                    UIManager.GetInstance().processSocketMsg(new SocketMsg(OpCode.coin_update, 1));
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI, "解锁成功！");
                }
                else
                {
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI, comm_change_role.msg);
                }
            }
        }
        if (eventCode == OpCode.get_role_change)
        {
            CommObj<List<data_role_instance>> comm_role;
            if (CommTool.ReadObj(message.ToString(), out comm_role))
            {
                if (comm_role.code == (int)Rsp_Code.ok)
                {
                    // A role change closes this panel after updating the role list.
                    Player.account_data.role_instance_list = comm_role.data;
                    UIManager.GetInstance().processSocketMsg(new SocketMsg(OpCode.coin_update, 1));
                    UIManager.GetInstance().RemoveUI(EUiId.SkinUI);
                }
                else
                {
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI, comm_role.msg);
                }
            }
        }
        if (eventCode == OpCode.get_skin_change || eventCode == OpCode.get_skin_cancle)
        {
            CommObj<List<data_skin_instance>> comm_skin_instance;
            if (CommTool.ReadObj(message.ToString(), out comm_skin_instance))
            {
                if (comm_skin_instance.code == (int)Rsp_Code.ok)
                {
                    // Skin change and cancel share one handler that removes RoleUI, not this
                    // panel.
                    Player.account_data.skin_instance_list = comm_skin_instance.data;
                    UIManager.GetInstance().processSocketMsg(new SocketMsg(OpCode.coin_update, 1));
                    UIManager.GetInstance().RemoveUI(EUiId.RoleUI);
                }
                else
                {
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI, comm_skin_instance.msg);
                }
            }
        }
        if (eventCode == OpCode.get_skin_compose)
        {
            CommObj<map_change_skin_item> comm_skin_item;
            //item_instance_list 道具实例
            //skin_instance_list 皮肤实例列表
            if (CommTool.ReadObj(message.ToString(), out comm_skin_item))
            {
                if (comm_skin_item.code == (int)Rsp_Code.ok)
                {
                    Player.account_data.skin_instance_list = comm_skin_item.data.list_skin;// skin_instance_list
                    Player.account_data.item_instance_list = comm_skin_item.data.list_item;// item_instance_list
                    Player.account_data.account_instance.account_current_coin = comm_skin_item.data.coin;
                    Player.account_data.account_instance.account_current_diamond = comm_skin_item.data.diamond;
                    // Relabels only the rows that exist under skin_scroll for skins in the reply;
                    // rows of other skins keep their text, and lock images are left as they are.
                    foreach (data_skin_instance item in comm_skin_item.data.list_skin)
                    {
                        GameObject skin_row = GameTool.FindTheChild(skin_scroll, "skin_" + item.skin_template_id)?.gameObject;
                        if (skin_row != null)
                        {
                            if (item.skin_state == (int)ESkinStatus.enable)
                            {
                                GameTool.FindTheChild(skin_row, "txt_state").GetComponent<Text>().text = "使用中";
                            }
                            if (item.skin_state == 2)
                            {
                                GameTool.FindTheChild(skin_row, "txt_state").GetComponent<Text>().text = "已拥有";
                            }
                            if (item.skin_state == 3)
                            {
                                GameTool.FindTheChild(skin_row, "txt_state").GetComponent<Text>().text = "已过期";
                            }
                        }

                    }

                    UIManager.GetInstance().processSocketMsg(new SocketMsg(OpCode.coin_update, 1));

                }
                else
                {
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI, comm_skin_item.msg);
                }
            }
        }
    }
    /// <summary>
    /// 按钮
    /// </summary>
    /// <param name="objclieck"></param>
    public override void BtnClieck(GameObject objclieck)
    {
        // Requests are built by string concatenation, with every id sent as a quoted string;
        // replies arrive later through Execute.
        base.BtnClieck(objclieck);
        if (objclieck.name == "btn_change_add")
        {
            PostMessage(GameDefine.http_logic, "{type:\"get_skin_compose\",account_instance_id:\"" + Player.uid + "\",skin_template_id:\"" + skin_template_id + "\"}");
        }
        else if (objclieck.name == "btn_save")
        {
            // Save sends the skin change and then the role change; the role change reply closes
            // this panel. A locked role sends nothing.
            if (!is_role_lock)
            {
                PostMessage(GameDefine.http_logic, "{type:\"get_skin_change\",account_instance_id:\"" + Player.uid + "\",skin_template_id:\"" + skin_template_id + "\"}");
                PostMessage(GameDefine.http_logic, "{type:\"get_role_change\",account_instance_id:\"" + Player.uid + "\",role_template_id:\"" + role_temple_id + "\"}");
            }

        }
        else if (objclieck.name == "btn_skin_load")
        {
            // Sends the current skin_template_id, which is 0 if no row was selected since the last
            // role switch.
            PostMessage(GameDefine.http_logic, "{type:\"get_skin_change\",account_instance_id:\"" + Player.uid + "\",skin_template_id:\"" + skin_template_id + "\"}");
        }
        else if (objclieck.name == "btn_skin_unload")
        {
            PostMessage(GameDefine.http_logic, "{type:\"get_skin_cancle\",account_instance_id:\"" + Player.uid + "\",skin_template_id:\"" + skin_template_id + "\"}");
        }
        else if (objclieck.name == "btn_change_buy")
        {
            UIManager.GetInstance().ShowUI(EUiId.ShopUI, null);
        }
        else if (objclieck.name == "btn_close")
        {
            UIManager.GetInstance().RemoveUI(EUiId.SkinUI);
        }
        else if (objclieck.name == "btn_change_skin")
        {
            ShowSkin(role_temple_id);
        }
        else if (objclieck.name == "btn_change_torole")
        {
            // Guards against sending the unset role id 0.
            if (role_temple_id > 0)
            {
                PostMessage(GameDefine.http_logic, "{type:\"get_role_unlock\",account_instance_id:\"" + Player.uid + "\",role_template_id:\"" + role_temple_id + "\"}");
            }

        }
        else if (objclieck.name == "btn_right")
        {
            // Right steps forward and left steps back through the roles, wrapping at either end.
            ChangeShowRole(1);
        }
        else if (objclieck.name == "btn_left")
        {
            ChangeShowRole(-1);
        }
        else if (objclieck.name == "btn_add_gold" || objclieck.name == "btn_add_zuan")
        {
            UIManager.GetInstance().ShowUI(EUiId.ChargeUI, null);

        }
    }

    /// <summary>
    /// 切换人物模型
    /// </summary>
    /// <param name="addIndex"></param>
    public void ChangeShowRole(int addIndex)
    {
        // Roles are ordered by id and the current index is stepped with wraparound, e.g. ids 1, 2,
        // 5: from 5 going right gives index 3, which wraps to 0 (role 1); from 1 going left gives
        // -1, which wraps to 2 (role 5). An id not in the list counts as index 0, and nothing
        // happens with one role or none.
        int role_count = Singleton<DataController>.Instance.list_role.Count;
        if ((Singleton<DataController>.Instance.list_role != null) && (role_count > 1))
        {
            List<template_role> sorted_roles = Singleton<DataController>.Instance.list_role.OrderBy(q => q.role_template_id).ToList();
            int getIndex = 0;
            template_role tr = sorted_roles.Find(q => q.role_template_id == role_temple_id);
            if (tr != null)
            {
                getIndex = sorted_roles.IndexOf(tr);
            }
            getIndex = getIndex + addIndex;
            if (getIndex >= role_count)
            {
                getIndex = 0;
            }
            if (getIndex < 0)
            {
                getIndex = role_count - 1;
            }
            template_role r_role = sorted_roles[getIndex];
            role_temple_id = r_role.role_template_id;
            // A skin chosen for the role before is not this role's.
            skin_template_id = 0;
            // The new role's default model is drawn before ShowSkin rebuilds buttons, conditions
            // and rows for it.
            UIManager.GetInstance().SetCurrentRoleModel(r_role.role_template_id, auto_model, EAnimation.stand, txt_skin_name);
            ShowSkin(role_temple_id);
        }
    }
}
