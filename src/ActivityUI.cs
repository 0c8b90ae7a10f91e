/*
 * Shows an activity panel: a row of toggles for the player's activities, the selected activity's
 * description and image, and its task list with progress, rewards and claim or share buttons.
 * InitUIOnAwake sends a get_activity request, and Execute takes the reply and stores it in
 * Player.acitivity. BindActivity then builds the toggles, Toggle_Clieck records the selected
 * template id in cur_sel, and BindTask draws that activity's tasks. A once-a-second Timer asks for
 * the activities again when one runs out or a refresh cycle comes round. Claiming a reward posts
 * get_activity_item, and its reply redraws the task list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using BridaNo.Model;
using DG.Tweening;
using UICore;
using System.IO;

public class ActivityUI : BaseUI
{
    private GameObject item_obj;
    private GameObject item_task;
    private GameObject task_scroll;
    private GameObject tg_group;
    private GameObject btn_save;

    private UnityEngine.UI.Text txt_zuan;
    private UnityEngine.UI.Text txt_gold;
    private UnityEngine.UI.Text txt_content;
    private UnityEngine.UI.Text txt_title;
    private UnityEngine.UI.Image img_bg;

    /// <summary>
    /// Template id of the selected activity toggle, or 0 while no toggle has been switched on since
    /// the last rebuild; BindTask and the get_activity_item reply both look it up.
    /// </summary>
    private int cur_sel;

    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
        item_obj = GameTool.FindTheChild(gameObject, "com_item").gameObject;
        tg_group = GameTool.FindTheChild(gameObject, "tg_group").gameObject;
        item_task = GameTool.FindTheChild(gameObject, "item_task").gameObject;
        btn_save = GameTool.FindTheChild(gameObject, "btn_save").gameObject;
        task_scroll = GameTool.FindTheChild(gameObject, "task_scroll").gameObject;
        txt_gold = GameTool.FindTheChild(gameObject, "txt_gold").gameObject.GetComponent<UnityEngine.UI.Text>();
        txt_zuan = GameTool.FindTheChild(gameObject, "txt_zuan").gameObject.GetComponent<UnityEngine.UI.Text>();
        txt_content = GameTool.FindTheChild(gameObject, "txt_content").gameObject.GetComponent<UnityEngine.UI.Text>();
        txt_title = GameTool.FindTheChild(gameObject, "txt_title").gameObject.GetComponent<UnityEngine.UI.Text>();
        img_bg = GameTool.FindTheChild(gameObject, "img_activity").GetComponent<Image>();
        // BtnClieck dispatches on these exact object names, so renaming a button in the prefab
        // means changing both places.
        BindClick(gameObject, new string[] { "btn_close", "btn_add_gold", "btn_add_zuan", "btn_save" });
        // The task area stays hidden until a selected activity turns out to have a task group.
        task_scroll.SetActive(false);
        BindFont(true, new Text[] { txt_gold, txt_zuan });
        UpdateCoin();
        IniUIData();
        // The reply comes back through Execute with OpCode.get_activity, which builds the toggles.
        RequestActivity();
        // Timer is named by string, so renaming the method silently stops the polling; the first
        // call comes after 1 second and then every second.
        InvokeRepeating("Timer", 1, 1);
    }

    public void Timer()
    {
        // Each branch below returns right after sending a request, so one tick sends at most one
        // get_activity.
        foreach (var item in Player.acitivity.list_activity)
        {
            // Example: start 10:00:00 with a continued time of 3600 triggers from 11:00:00 on, and
            // keeps triggering each second while the stored data still holds that entry.
            if (item.activity_continued_time > 0)
            {
                //当前时间大于开始时间+持续时间
                if (GetTimeTicks(DateTime.Now) - GetTimeTicks((DateTime)item.activity_start_date) >= item.activity_continued_time)
                {
                    RequestActivity();
                    return;
                }
            }
        }

        // These loops walk the activity templates, not the player's activity state used above.
        foreach (var item in Singleton<DataController>.Instance.list_activity)
        {
            if (item.activity_refresh_cycle > 0)
            {
                // Seconds since the start, taken modulo the cycle; with a cycle of 86400 and a
                // start at midnight, the value is 0 at the next midnight and 1 a second later.
                int notime = (GetTimeTicks(DateTime.Now) - GetTimeTicks(item.activity_start_date)) % item.activity_refresh_cycle;
                // This can match on two consecutive ticks (remainders 0 and 1), and each match
                // sends a get_activity request. Before the start there is no cycle yet.
                if (notime < 2 && item.activity_start_date <= DateTime.Now)
                {
                    RequestActivity();
                    return;
                }
            }
                
            // A cycle of 0 means a one-off activity: once its start has passed and the player's
            // data has no entry with that template id, a request is sent each second until a reply
            // adds one.
            if (item.activity_refresh_cycle == 0)
            {
                //当前时间大于开始时间
                if(item.activity_start_date < DateTime.Now && Player.acitivity.list_activity.FindAll(q => q.activity_template_id == item.activity_template_id).Count==0)
                {
                    RequestActivity();
                    return;
                }
            }
        }
    }

    //获取时间戳方法(单位为秒)
    public int GetTimeTicks(DateTime date)
    {
        //localtime格式.
        DateTime time1 = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        //获取方法中time格式.
        TimeSpan shijiancha = (date - time1); //计算差值.
        // Whole seconds between the date and 1970-01-01 converted to local time, truncated by the
        // int cast; a date exactly one day after that epoch gives 86400.
        return (int)shijiancha.TotalSeconds;
    }

    public void RequestActivity()
    {
        // The uid is joined in unquoted here, while GetClick wraps it in quotes.
        PostMessage(GameDefine.http_logic, "{type:\"get_activity\",account_instance_id:" + Player.uid + "}");
    }
    //更新钻石
    public void UpdateCoin()
    {
        // Coins go to the gold label.
        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();

        // The diamond label shows diamonds and gold added together, e.g. 30 diamonds and 20 gold
        // show as 50.
        txt_zuan.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();
    }

    /// <summary>
    /// 初始化语言包文本
    /// </summary>
    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    public override void IniUIData()
    {
        base.IniUIData();
        // These settings only describe the panel; InitUIOnAwake calls this before the first
        // request.
        UiId = EUiId.ActivityUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;
    }

    /// <summary>
    /// 传递数据
    /// </summary>
    public override void PushPara(object data)
    {
    }

    /// <summary>
    /// Draws the task rows for the activity in cur_sel, and only when that template has a task
    /// group id above 0; otherwise the task area keeps the hidden state Toggle_Clieck left.
    /// </summary>
    public void BindTask()
    {
        template_activity act = Singleton<DataController>.Instance.list_activity.Find(q => q.activity_template_id == cur_sel);
        if (act != null)
        {

            if (act.task_activity_group_id > 0)
            {
                task_scroll.SetActive(true);
                List<data_task_instance> list_data = Player.acitivity.list_task;
                // Old rows are cleared under the template row's parent before rebuilding, so this
                // can run again after each reward claim.
                GameTool.RemoveAllChild(item_task.transform.parent.gameObject, "item_task");
                List<template_activity_task> list_temp = Singleton<DataController>.Instance.list_activity_task.FindAll(q => q.task_activity_group_id==act.task_activity_group_id);
                foreach (var item in list_temp)
                {
                    // The player's task instance is matched to the template by task template id.
                    data_task_instance data = list_data.Find(q => q.task_template_id==item.task_activity_template_id);
                    GameObject task_row = UnityEngine.Object.Instantiate<GameObject>(item_task);
                    task_row.transform.SetParent(item_task.transform.parent, false);
                    // GetClick later strips the "task_" prefix from this name to get the instance
                    // id sent to the server.
                    task_row.name = "task_" + data.task_instance_id;

                    Text txt = GameTool.FindTheChild(task_row, "txt_task_condition").GetComponent<Text>();
                    txt.text = item.task_activity_template_describe;
                    // The grey button is the default; the state checks below may swap in another
                    // button, and only the last one chosen is activated.
                    GameObject btn_get = GameTool.FindTheChild(task_row, "btn_grey").gameObject;

                    //分享的任务类型为6或者7
                    if(data.task_type==6|| data.task_type == 7)
                    {
                        if (data.task_state == (int)data_task_state.running)
                        {
                            btn_get = GameTool.FindTheChild(task_row, "btn_share").gameObject;
                            // The task type is kept in the name so GetClick can choose the share
                            // text; e.g. type 7 gives "btn_share_7".
                            btn_get.name = "btn_share_"+data.task_type;
                            btn_get.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                            {
                                GetClick(btn_get);
                            });
                        }
                    }

                    if (data.task_state==(int)data_task_state.onComplete)
                    {
                        // This button keeps its prefab name "btn_get", which is what GetClick
                        // tests for a claim.
                        btn_get = GameTool.FindTheChild(task_row, "btn_get").gameObject;
                        btn_get.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                        {
                            GetClick(btn_get);
                        });
                    }

                    if (data.task_state == (int)data_task_state.finished)
                    {
                        btn_get = GameTool.FindTheChild(task_row, "btn_aready").gameObject;
                    }

                    btn_get.SetActive(true);

                    int val = (int)data.task_variable;

                    // Progress as a fraction of the target, scaled to 0–100 for the slider; e.g. 3
                    // of 5 gives 0.6, a slider value of 60 and the text "3/5".
                    float f = (float)val / (float)item.task_activity_param_one;
                    Slider sd = GameTool.FindTheChild(task_row, "sd_pass").GetComponent<Slider>();
                    sd.value = f*100;
                    Text txt_num = GameTool.FindTheChild(task_row, "txt_task_pass").GetComponent<Text>();
                    txt_num.text = val + "/" + item.task_activity_param_one;

                    // The task's item_drop_group_id is matched against the drop table's template
                    // id, and that drop's own group id then selects the group entries.
                    template_item_drop item_drop=Singleton<DataController>.Instance.list_itemdrop.Find(q=>q.item_drop_template_id==item.item_drop_group_id);
                    if (item_drop != null)
                    {
                        List<template_item_drop_group> tg_list_drop = Singleton<DataController>.Instance.list_itemdrop_group.FindAll(q=>q.item_drop_group_id==item_drop.item_drop_group_id);

                        GameObject item_good = GameTool.FindTheChild(task_row, "item_good").gameObject;
                        // Every entry writes into the same item_good child, so the count and icon
                        // left on screen are those of the last entry.
                        foreach (var titem in tg_list_drop)
                        {
                            Text txt_num1 = GameTool.FindTheChild(item_good, "txt_good_num").GetComponent<Text>();
                            txt_num1.text = "x" + titem.item_num;
                            template_item t_item=Singleton<DataController>.Instance.list_item.Find(q=>q.item_template_id==titem.item_template_id);
                            if(t_item!=null)
                            {
                                template_icon t_icon=Singleton<DataController>.Instance.list_icon.Find(q=>q.icon_template_id==t_item.item_icon_id);
                                if(t_icon!=null)
                                {
                                    Sprite sp=UIManager.GetInstance().GetSprite(t_icon.icon_file_name);
                                    UnityEngine.UI.Image img = GameTool.FindTheChild(item_good, "img_good_icon").GetComponent<UnityEngine.UI.Image>();
                                    img.sprite =sp;
                                }
                            }
                            // The reward slot is shown even when no item or icon was found; only
                            // the count text is always set.
                            item_good.SetActive(true);
                            Debug.Log("item_good.activeself="+item_good.activeSelf);
                        }
                    }
                    task_row.SetActive(true);

                }
            }
        }
    }

    public void GetClick(GameObject obj)
    {
        if (obj.name == "btn_get")
        {
            // E.g. a parent named "task_123" gives the instance id "123".
            string task_id = obj.transform.parent.name.Replace("task_", string.Empty);
            PostMessage(GameDefine.http_logic, "{type:\"get_activity_item\",account_instance_id:\"" + Player.uid + "\",task_instance_id:\""+task_id+"\"}");
        }

        if (obj.name.StartsWith("btn_share_"))
        {
            string task_type = obj.name.Replace("btn_share_",string.Empty);

            // Type 6 and every other share type differ only in their texts and the last argument,
            // 1 or 2.
            if(task_type=="6")
            {
                UIManager.GetInstance().ShareContent(
                "聪明的你会点的", 
                "你的好友已经在吃鸡养鲲你还在等什么",
                GameDefine.http_share_img, 
                GameDefine.http_share, 1);
            }
            else
            {
                UIManager.GetInstance().ShareContent(
                "答题吃鸡大吉大利",
                "我在智闯西游等你哦",
                GameDefine.http_share_img,
                GameDefine.http_share, 2);
            }
        }
    }

    private void BindActivity(MapActivity data)
    {
        // Resetting to 0 lets the first created toggle be switched on below.
        cur_sel = 0;
        GameTool.RemoveAllChild(item_obj.transform.parent.gameObject, "com_item");
        foreach (var item in data.list_activity)
        {
            template_activity act=Singleton<DataController>.Instance.list_activity.Find(q=>q.activity_template_id==item.activity_template_id);
            if (act != null)
            {
                GameObject act_toggle = UnityEngine.Object.Instantiate<GameObject>(item_obj);
                act_toggle.transform.SetParent(item_obj.transform.parent, false);
                // The template id doubles as the object name; Toggle_Clieck parses it back and the
                // get_activity_item reply finds the toggle by it.
                act_toggle.name = act.activity_template_id.ToString();
                // The listener fires on both on and off changes; Toggle_Clieck acts only when the
                // toggle is on.
                act_toggle.GetComponent<UnityEngine.UI.Toggle>().onValueChanged.AddListener(value =>
                {
                    Toggle_Clieck(act_toggle);
                });
                // Switching the first toggle on fires its listener, whose Toggle_Clieck sets
                // cur_sel to a nonzero id, so later toggles are left off.
                if (cur_sel == 0)
                {
                    act_toggle.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                }

                // The checked state uses the same icon name with "_c" added; the toggle is only
                // made active when the icon template is found.
                template_icon t_icon = Singleton<DataController>.Instance.list_icon.Find(q => q.icon_template_id == act.activity_template_name_icon);
                if (t_icon != null)
                {
                    UnityEngine.UI.Image icon = GameTool.FindTheChild(act_toggle, "Background").GetComponent<Image>();
                    UnityEngine.UI.Image icon_check = GameTool.FindTheChild(act_toggle, "Checkmark").GetComponent<Image>();
                    icon.overrideSprite = UIManager.GetInstance().GetSprite(t_icon.icon_file_name);
                    icon_check.overrideSprite = UIManager.GetInstance().GetSprite(t_icon.icon_file_name + "_c");
                    act_toggle.SetActive(true);
                }
            }
        }
    }

    public void Toggle_Clieck(GameObject clcobject)
    {
        // The task area and the background image are hidden first, so a toggle turning off leaves
        // them hidden, and turning on shows them again only if there are tasks or a sprite.
        task_scroll.SetActive(false);


        img_bg.gameObject.SetActive(false);
        if (clcobject.GetComponent<UnityEngine.UI.Toggle>().isOn)
        {
            // Throws if the object name is not a number; BindActivity names toggles by template
            // id.
            cur_sel = Convert.ToInt32(clcobject.name);

            if (cur_sel == 70100001)
            {
                btn_save.SetActive(false);
            }
            else
            {
                btn_save.SetActive(false);
            }
            template_activity act = Singleton<DataController>.Instance.list_activity.Find(q => q.activity_template_id == cur_sel);
            txt_content.text = act.activity_template_describe;

            template_icon t_icon = Singleton<DataController>.Instance.list_icon.Find(q => q.icon_template_id == act.activity_template_describe_icon);
            if (t_icon != null)
            {
                Sprite sp = UIManager.GetInstance().GetSprite(t_icon.icon_file_name);
                if (sp != null)
                {
                    img_bg.sprite = sp;
                    // The image takes the sprite's own pixel size and is centred in its parent.
                    img_bg.SetNativeSize();
                    img_bg.gameObject.SetActive(true);
                    img_bg.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                }
            }

            BindTask();
        }
    }



    public override void Execute(OpCode eventCode, object message)
    {
        if (eventCode == OpCode.coin_update)
        {
            UpdateCoin();
        }

        if (eventCode == OpCode.get_activity)
        {
            CommObj<MapActivity> obj = null;
            // Replies that fail to parse or carry a non-ok code are ignored here, without a toast.
            if (CommTool.ReadObj<CommObj<MapActivity>>(message.ToString(), out obj))
            {
                if (obj.code == (int)Rsp_Code.ok)
                {
                    // The player's activity state is replaced only by non-null data, which also
                    // rebuilds the list.
                    Player.acitivity = obj.data ?? Player.acitivity;
                    if (obj.data != null)
                    {
                        BindActivity(obj.data);
                    }
                }
            }
        }

        if (eventCode == OpCode.get_activity_item)
        {
            CommObj<TastModel> obj = null;
            if (CommTool.ReadObj<CommObj<TastModel>>(message.ToString(), out obj))
            {
                if (obj.code == (int)Rsp_Code.ok)
                {
                    // Only the task list is replaced; the rest of the activity state stays as it
                    // was.
                    Player.acitivity.list_task = obj.data.list_task;
                    // The reply's item list is passed on to the map window.
                    UIManager.GetInstance().UpdateMapWin(obj.data.listitem); 
                    // The toggle is found by the selected template id under tg_group; its task
                    // rows are only redrawn if it is still on.
                    Toggle tg = GameTool.FindTheChild(tg_group, cur_sel.ToString()).GetComponent<Toggle>();
                    if (tg.isOn)
                    {
                        BindTask();
                    }
                }
                else
                {
                    // Error replies show the server message as a toast.
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI, obj.msg);
                }
            }
        }
    }

    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);
        if (objclieck.name == "btn_close")
        {
            RemoveUI();
        }

        if (objclieck.name == "btn_add_gold"|| objclieck.name == "btn_add_zuan")
        {
            // Both currency add buttons open the same charge panel.
            UIManager.GetInstance().ShowUI(EUiId.ChargeUI, null);
        }

        if (objclieck.name=="btn_save")
        {
            // The screenshot is written under this fixed file name, so each save replaces the last
            // one.
            StartCoroutine(CutImage("ScreenBridaNo.png"));
        }
    }
    private IEnumerator ScreenshotSave()
    {
        string path = Application.persistentDataPath + "/ScreenCut.png";
        ScreenCapture.CaptureScreenshot("ScreenCut.png");
        float time = Time.time;
        bool isOk2 = false;
        yield return new WaitUntil(() =>
        {
            isOk2 = File.Exists(path);
            return isOk2 || Time.time - time > 2;
        });
        if (isOk2)
        {
            ShowToast("保存成功！");
        }
    }
    private IEnumerator CutImage(string name)
    {
        // The texture covers the whole screen in RGB without alpha.
        var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        // Reading pixels has to wait until the frame has finished rendering, or the capture would
        // miss this frame's UI.
        yield return new WaitForEndOfFrame();
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
        tex.Apply();
        // Yielding the texture only delays the rest by one frame.
        yield return tex;
        //将图片保存至SD卡
        var byt = tex.EncodeToPNG();
        // Keeps the part of the data path before "Android"; e.g.
        // "/storage/emulated/0/Android/data/app/files" gives "/storage/emulated/0/", and the
        // screenshot goes under its Pictures/Screenshots folder.
        string path = Application.persistentDataPath.Substring(0, Application.persistentDataPath.IndexOf("Android"));
        bool isOk2 = false;
        float time = Time.time;
        string end_path = path + "/Pictures/Screenshots/"+name;
        File.WriteAllBytes(end_path, byt);
        // Checks every frame for up to 2 seconds; the success toast shows only if the file is
        // found in that time.
        yield return new WaitUntil(() =>
        {
            isOk2 = File.Exists(end_path);
            return isOk2 || Time.time - time > 2;
        });
        if (isOk2)
        {
            ShowToast("保存成功！");
        }
    }

}
