/*
 * Task window: it asks the server for the player's task list, then builds one row per task of the
 * selected tab, daily (type 2, the default) or achievement (type 1), from a hidden template row.
 * Server replies arrive through Execute, which stores the list on Player.account_data and calls
 * InitTask to rebuild the rows. A row's claim button sends get_task_earn with the instance id
 * taken from the row's name, and the reply replaces the list, hands the reward items to the UI
 * manager and refreshes the coin texts. Share tasks open the share dialog, and a successful
 * share_back reply fetches the list again.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UICore;
using UnityEngine;
using UnityEngine.UI;
using BridaNo.Model;

/// <summary>
/// 任务界面
/// </summary>
public class TaskUI : BaseUI
{
    private GameObject task_scroll;
    /// <summary>
    /// Hidden template row under the scroll content; InitTask clones it for each task and names
    /// each clone "task_&lt;instance id&gt;".
    /// </summary>
    private GameObject itemdata;
    private GameObject tg_rch;//日常
    private GameObject tg_chj;//成就
    private Text txt_gold;
    private Text txt_zuan;
    private Text txt_task_condition;
    private Text txt_task_pass;
    private Text txt_good_num;
    /// <summary>
    /// Task type shown by the rows: 2 for the daily tab, 1 for the achievement tab; matched against
    /// data_task_instance.task_type.
    /// </summary>
    private int cur_type = 2;
    public TaskUI() : base()
    {
      }
    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
        // The fields must be resolved before UpdateCoin below, which writes into txt_gold and
        // txt_zuan.
        task_scroll = GameTool.FindTheChild(this.gameObject, "task_scroll").gameObject;
        itemdata = GameTool.FindTheChild(task_scroll, "item_task").gameObject;
        txt_gold = GameTool.FindTheChild(this.gameObject, "txt_gold").gameObject.GetComponent<Text>();
        txt_zuan = GameTool.FindTheChild(this.gameObject, "txt_zuan").gameObject.GetComponent<Text>();
        txt_task_condition = GameTool.FindTheChild(itemdata, "txt_task_condition").gameObject.GetComponent<Text>();
        txt_task_pass = GameTool.FindTheChild(itemdata, "txt_task_pass").gameObject.GetComponent<Text>();
        txt_good_num = GameTool.FindTheChild(itemdata, "txt_good_num").gameObject.GetComponent<Text>();
        tg_rch = GameTool.FindTheChild(this.gameObject, "tg_rch").gameObject;
        tg_chj = GameTool.FindTheChild(this.gameObject, "tg_chj").gameObject;
        // onValueChanged fires when a toggle turns on and when it turns off; Toggle_Clieck acts
        // only on the one that is now on.
        tg_rch.GetComponent<Toggle>().onValueChanged.AddListener((value)=>
        {
            Toggle_Clieck(tg_rch);
        });
        tg_chj.GetComponent<Toggle>().onValueChanged.AddListener((value) =>
        {
            Toggle_Clieck(tg_chj);
        });

        BindFont(true, txt_gold, txt_zuan);
        BindFont(false, txt_task_condition, txt_task_pass, txt_good_num);
        BindClick("btn_close", "btn_add_gold", "btn_add_zuan");
        UpdateCoin();
        IniUIData();
        // Rows are not built here; they appear once the get_task_list reply reaches Execute.
        GetTaskRequest();
    }
    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }
    public override void IniUIData()
    {
        base.IniUIData();
        this.UiId = UICore.EUiId.TaskUI;
        this.uiType.rootType = EUIRootType.KeepAbove;
        this.uiType.showMode = EShowUIMode.DoNothing;
    }
    public void GetTaskRequest()
    {
        // The task list reply comes back later as OpCode.get_task_list in Execute.
        PostMessage(UICore.GameDefine.http_logic, "{type:\"get_task_list\",account_instance_id:\"" + Player.uid + "\"}");
    }
    public override void PushPara(System.Object data)
    {
        
    }

    public void UpdateCoin()
    {
        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
        // The second currency text shows diamonds plus gold as one sum, e.g. 30 diamonds and 20
        // gold display as 50.
        txt_zuan.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();
    }
    public override void Execute(BridaNo.Model.OpCode eventCode, System.Object message)
    {
        if (eventCode == BridaNo.Model.OpCode.coin_update)
        {
            UpdateCoin();
        }
        if (eventCode == BridaNo.Model.OpCode.get_task_list)
        {
            // Parse failures are ignored silently; only a parsed reply with a non-ok code shows
            // its msg in a toast.
            CommObj<List<data_task_instance>> temp_obj = null;
            if (CommTool.ReadObj(message.ToString(), out temp_obj))
            {
                if (temp_obj.code == (int)Rsp_Code.ok)
                {
                    Player.account_data.task_instance_list = temp_obj.data;
                    InitTask();
                }
                else
                {
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI, temp_obj.msg);
                }
            }
        }
        if (eventCode == BridaNo.Model.OpCode.get_task_earn)
        {
            CommObj<TastModel> temp_obj = null;
            if (CommTool.ReadObj(message.ToString(), out temp_obj))
            {
                if (temp_obj.code == (int)Rsp_Code.ok)
                {
                    Player.account_data.task_instance_list = temp_obj.data.list_task;
                    // Same order for both replies: store the new list first, then rebuild, since
                    // InitTask reads Player.account_data.task_instance_list rather than the reply.
                    UIManager.GetInstance().UpdateMapWin(temp_obj.data.listitem);
                    InitTask();
                    // Dispatches coin_update through the UI manager, the message this method
                    // answers by rewriting the coin texts.
                    UIManager.GetInstance().processSocketMsg(new SocketMsg(BridaNo.Model.OpCode.coin_update, 1));
                }
                else
                {
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI, temp_obj.msg);
                }
            }
        }
        if (eventCode == BridaNo.Model.OpCode.share_back)
        {
            CommObj<string> temp_obj = null;
            if (CommTool.ReadObj(message.ToString(), out temp_obj)) //只用关注返回值的code值
            {
                if (temp_obj.code == (int)Rsp_Code.ok)
                {
                    // A successful share reply refetches the whole task list so the share task's
                    // new state shows.
                    GetTaskRequest();
                }
            }
        }

    }
    public void GetClick(GameObject obj)
    {
        // Claim button: its parent is expected to be a row named by InitTask, so a row named
        // "task_42" sends task_instance_id "42".
        if (obj.name == "btn_get")
        {
            string str = obj.transform.parent.name.Replace("task_", string.Empty);
            PostMessage(UICore.GameDefine.http_logic, "{type:\"get_task_earn\",account_instance_id:\"" + Player.uid + "\",task_instance_id:\""+str+"\"}");
        }
        if (obj.name.StartsWith("btn_share_"))
        {
            // Share buttons are renamed "btn_share_<daily task type>" in InitTask, so str is "6"
            // or "7"; type 6 shares one text and any other value the second.
            string str = obj.name.Replace("btn_share_", string.Empty);
            if(str=="6")
                UIManager.GetInstance().ShareContent("聪明的你会点的", "你的好友已经在吃鸡养鲲你还在等什么",GameDefine.http_share_img, GameDefine.http_share, 1);
            else
                UIManager.GetInstance().ShareContent("答题吃鸡大吉大利", "我在智闯西游等你哦", GameDefine.http_share_img, GameDefine.http_share, 2);
        }
    }
    public void InitTask()
    {
        // Clears rows from an earlier build (the template's name is passed along) so tab switches
        // and server replies don't stack duplicate rows.
        GameTool.RemoveAllChild(itemdata.transform.parent.gameObject, "item_task");
        // Filters by the current tab; an empty result leaves the list with no rows.
        List<data_task_instance> temp_list = Player.account_data.task_instance_list.FindAll(q => q.task_type == cur_type);
        foreach (var item in temp_list)
        {
            // Each instance links to a template_task, whose task_type_template_id selects a grow
            // task (tab 1) or a daily task (tab 2); instances missing either template are skipped.
            template_task task = Singleton<DataController>.Instance.list_task.Find(q => q.task_template_id == item.task_template_id);
            if (task != null)
            {
                if (cur_type == 1)
                {
                    template_grow_task temp_gr_task = Singleton<DataController>.Instance.list_grow_task.Find(q => q.task_grow_template_id == task.task_type_template_id);
                    {
                        if (temp_gr_task != null)
                        {
                            var obj = GameObject.Instantiate(itemdata);
                            obj.transform.SetParent(itemdata.transform.parent, false);
                            obj.name = "task_" + item.task_instance_id;
                            GameTool.FindTheChild(obj, "txt_task_condition").GetComponent<Text>().text = temp_gr_task.task_grow_template_describe;
                            int pass = item.task_variable.Value;
                            // Progress fraction, e.g. pass 3 of param 5 gives 0.6, which becomes
                            // slider value 60 and text "3/5".
                            float count = (float)pass / (float)temp_gr_task.task_grow_param_one;

                            // Button choice: grey by default, the claim button when onComplete,
                            // the done button when finished; only the chosen one is activated
                            // below.
                            var btn_get = GameTool.FindTheChild(obj, "btn_grey").gameObject;
                            if (item.task_state == (int)data_task_state.onComplete)
                            {
                                btn_get = GameTool.FindTheChild(obj, "btn_get").gameObject;
                                // The listener goes on a fresh clone each build, so it is attached
                                // once per row.
                                btn_get.GetComponent<Button>().onClick.AddListener(() => { GetClick(btn_get); });
                            }
                            if (item.task_state == (int)data_task_state.finished)
                            {
                                btn_get = GameTool.FindTheChild(obj, "btn_aready").gameObject;
                            }
                            btn_get.SetActive(true);

                            GameTool.FindTheChild(obj, "sd_pass").GetComponent<Slider>().value = count * 100;
                            GameTool.FindTheChild(obj, "txt_task_pass").GetComponent<Text>().text = pass.ToString() + "/" + temp_gr_task.task_grow_param_one.ToString();
                            //任务奖品
                            template_item_drop item_drop = Singleton<DataController>.Instance.list_itemdrop.Find(q => q.item_drop_template_id == temp_gr_task.item_drop_group_id);
                            if (item_drop != null)
                            {
                                List<template_item_drop_group> itemdrop_group_list = Singleton<DataController>.Instance.list_itemdrop_group.FindAll(q => q.item_drop_group_id == item_drop.item_drop_group_id);
                                var item_good = GameTool.FindTheChild(obj, "item_good").gameObject;
                                // Every drop entry writes into the same item_good slot, so the
                                // count and icon that remain are those of the last entry in the
                                // group.
                                foreach (var titem in itemdrop_group_list)
                                {
                                    GameTool.FindTheChild(item_good, "txt_good_num").GetComponent<Text>().text = "x" + titem.item_num.ToString();
                                    template_item t_item = Singleton<DataController>.Instance.list_item.Find(q => q.item_template_id == titem.item_template_id);
                                    if (t_item != null)
                                    {
                                        template_icon t_icon = Singleton<DataController>.Instance.list_icon.Find(q => q.icon_template_id == t_item.item_icon_id);
                                        if (t_icon != null)
                                        {
                                            GameTool.FindTheChild(item_good, "img_good_icon").GetComponent<Image>().sprite = UIManager.GetInstance().GetSprite(t_icon.icon_file_name);
                                        }
                                    }
                                    item_good.SetActive(true);
                                }
                            }
                            obj.SetActive(true);
                        }
                    }
                }
                if (cur_type == 2)
                {
                    template_daily_task temp_daily_task = Singleton<DataController>.Instance.list_daily_task.Find(q => q.task_daily_template_id == task.task_type_template_id);
                    {
                        if (temp_daily_task != null)
                        {
                            var obj = GameObject.Instantiate(itemdata);
                            obj.transform.SetParent(itemdata.transform.parent, false);
                            obj.name = "task_" + item.task_instance_id;
                            GameTool.FindTheChild(obj, "txt_task_condition").GetComponent<Text>().text = temp_daily_task.task_daily_template_describe;
                            var btn_get = GameTool.FindTheChild(obj, "btn_grey").gameObject;
                            // Daily types 6 and 7 are share tasks: while running they show the
                            // share button instead of the grey one.
                            if (temp_daily_task.task_daily_type == 6 || temp_daily_task.task_daily_type == 7)
                            {
                                if (item.task_state == (int)data_task_state.running)
                                {
                                    btn_get = GameTool.FindTheChild(obj, "btn_share").gameObject;
                                    // The rename carries the task type to GetClick, which reads it
                                    // back from the button's name.
                                    btn_get.name = "btn_share_" + temp_daily_task.task_daily_type;
                                    btn_get.GetComponent<Button>().onClick.AddListener(() => { GetClick(btn_get); });
                                }
                            }
                            // These state checks follow the share check, so a share task in
                            // onComplete or finished state still shows the claim or done button.
                            if (item.task_state == (int)data_task_state.onComplete)
                            {
                                btn_get = GameTool.FindTheChild(obj, "btn_get").gameObject;
                                btn_get.GetComponent<Button>().onClick.AddListener(() => { GetClick(btn_get); });
                            }
                            if (item.task_state == (int)data_task_state.finished)
                            {
                                btn_get = GameTool.FindTheChild(obj, "btn_aready").gameObject;
                            }
                            btn_get.SetActive(true);

                            //sd_pass
                            int pass = item.task_variable.Value;
                            // Same progress math as the achievement branch, using
                            // task_daily_param_one as the target.
                            float count = (float)pass / (float)temp_daily_task.task_daily_param_one;
                            GameTool.FindTheChild(obj, "sd_pass").GetComponent<Slider>().value = count * 100;
                            GameTool.FindTheChild(obj, "txt_task_pass").GetComponent<Text>().text = pass.ToString() + "/" + temp_daily_task.task_daily_param_one.ToString();

                            // Reward lookup: the task's item_drop_group_id finds a
                            // template_item_drop, whose own group id selects the drop entries,
                            // each resolved to an item and then to its icon sprite.
                            template_item_drop item_drop = Singleton<DataController>.Instance.list_itemdrop.Find(q => q.item_drop_template_id == temp_daily_task.item_drop_group_id);
                            if (item_drop != null)
                            {
                                List<template_item_drop_group> itemdrop_group_list = Singleton<DataController>.Instance.list_itemdrop_group.FindAll(q => q.item_drop_group_id == item_drop.item_drop_group_id);
                                var item_good = GameTool.FindTheChild(obj, "item_good").gameObject;
                                foreach (var titem in itemdrop_group_list)
                                {
                                    GameTool.FindTheChild(item_good, "txt_good_num").GetComponent<Text>().text = "x" + titem.item_num.ToString();
                                    template_item t_item = Singleton<DataController>.Instance.list_item.Find(q => q.item_template_id == titem.item_template_id);
                                    if (t_item != null)
                                    {
                                        template_icon t_icon = Singleton<DataController>.Instance.list_icon.Find(q => q.icon_template_id == t_item.item_icon_id);
                                        if (t_icon != null)
                                        {
                                            var spr = UIManager.GetInstance().GetSprite(t_icon.icon_file_name);
                                            GameTool.FindTheChild(item_good, "img_good_icon").GetComponent<Image>().sprite = spr;
                                        }
                                    }
                                    item_good.SetActive(true);
                                }
                            }

                            obj.SetActive(true);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Both add-currency buttons open the same charge window.
    /// </summary>
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);
        if (objclieck.name == "btn_close")
        {
            UIManager.GetInstance().RemoveUI(EUiId.TaskUI);
        }
        if (objclieck.name == "btn_add_gold" || objclieck.name == "btn_add_zuan")
        {
            UIManager.GetInstance().ShowUI(EUiId.ChargeUI, null);
        }
    }
    public void Toggle_Clieck(GameObject clcobject)
    {
        // Routed through the base click handler before switching, as regular button clicks are.
        base.BtnClieck(clcobject);
        if (clcobject.GetComponent<Toggle>().isOn)
        {
            if (clcobject.name == "tg_rch")
            {
                // Daily tab; tg_chj below selects the achievement tab (type 1). Each switch
                // rebuilds from the stored list without a new server request.
                cur_type = 2;
                InitTask();
            }
            if (clcobject.name == "tg_chj")
            {
                cur_type = 1;
                InitTask();
            }
        }
    }
}
