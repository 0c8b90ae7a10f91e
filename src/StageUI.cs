/***********************************************
*功能描述：弹窗查看关卡
***********************************************/
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UICore;
using BridaNo.Model;
using System;
using System.Linq;










/// <summary>
/// Lays out one cell per stage template in the grid, marks the stages the player has passed with
/// their stars, opens a detail popup when a passed cell is clicked, and asks the server to enter
/// the chosen stage.
/// </summary>
public class StageUI : BaseUI
{


    public StageUI()
    {
    }
    //关卡显示数量，最大关卡死约定的
    public int allcount = 0;
    private Text cur_stage;
    public GameObject com_top;
    private Text txt_less = null;
    private GameObject obj_notice = null;
    /// <summary>
    /// Passed-stage instances, matched to templates by stage_template_id. InitUIOnAwake and the
    /// client_stage_update handler replace this empty starting list with the account's list.
    /// </summary>
    private List<date_stage_instance> list_stage_pass = new List<date_stage_instance>();//关卡模版数据
    /// <summary>
    /// Cells per page. Used only to work out the filler count at the end of ShowAllStage.
    /// </summary>
    private int pagesize = 15;
    /// <summary>
    /// The stage picked in the popup. It is set by StageClieck and gates both btn_start and the
    /// enter_normal_stage reply. It is cleared once the battle UI opens.
    /// </summary>
    private date_stage_instance stage_cur = null;
    /// <summary>
    /// 界面对象创建时的初始化（当游戏开始，只调用一次）
    /// </summary>
    public override void InitUIOnAwake()
    {

        base.InitUIOnAwake();

        // Sets UiId, which BtnClieck later passes to RemoveUI when closing.
        IniUIData();
        //设置要绑定的单击事件
        this.BindClick(new string[] { "btn_back", "btn_start", "btn_close" });
        cur_stage = GameTool.FindTheChild(gameObject, "txt_curstage").GetComponent<Text>();
        com_top = GameTool.FindTheChild(gameObject, "ComTopUI").gameObject;
        obj_notice = GameTool.FindTheChild(gameObject, "ClieckNoti").gameObject;
        txt_less = GameTool.FindTheChild(obj_notice, "txt_less").gameObject.GetComponent<Text>();
        // Must be assigned before ShowAllStage, because that method takes Max over this list and
        // looks up each template in it.
        list_stage_pass = Player.account_data.stage_instance_list;
        ShowAllStage();

        // Switches the music to bgm2. Closing the view switches it back to bgm1.
        UIManager.GetInstance().PlayBackMic("bgm2");
        InitPlayerInfo();
    }

    /// <summary>
    /// Fills the top bar from the account data. It runs on open and again on every coin_update
    /// event.
    /// </summary>
    public void InitPlayerInfo()
    {
        Debug.Log("Player.account_data.account_instance.account_nick_name=" + Player.account_data.account_instance.account_nick_name);
        GameTool.FindTheChild(com_top, "txt_nick").GetComponent<Text>().text = Player.account_data.account_instance.account_nick_name;
        GameTool.FindTheChild(com_top, "txt_id").GetComponent<Text>().text = "ID:" + Player.account_data.account_instance.account_instance_id;
        GameTool.FindTheChild(com_top, "txt_level").GetComponent<Text>().text = "LV." + Player.account_data.account_instance.account_level;
        GameTool.FindTheChild(com_top, "txt_gold").GetComponent<Text>().text = Player.account_data.account_instance.account_current_coin + "";
        // The diamond label shows diamond and gold added together. For example, 10 diamonds and 5
        // gold display as "15".
        GameTool.FindTheChild(com_top, "txt_zuan").GetComponent<Text>().text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold) + "";
        // Both add buttons are routed to BtnClieck, whose own branches match only btn_close,
        // btn_back and btn_start.
        UguiEventListener.Get(GameTool.FindTheChild(com_top, "btn_add_gold").gameObject).onClick = BtnClieck;
        UguiEventListener.Get(GameTool.FindTheChild(com_top, "btn_add_zuan").gameObject).onClick = BtnClieck;
        UIManager.GetInstance().LoadAsyncImage(Player.account_data.account_instance.account_head_image, GameTool.FindTheChild(com_top, "img_head").GetComponent<Image>());
    }

    /// <summary>
    /// 显示全部关卡
    /// </summary>
    public void ShowAllStage()
    {
        allcount = Singleton<DataController>.Instance.list_template.Count;
        // A part page counts as a whole one. For example, 31 stages give 3 pages, and 30 stages
        // give 2.
        int maxpagecount = (allcount + pagesize - 1) / pagesize;
        // Hidden template cell. Every stage cell and filler cell is cloned from it into the same
        // parent.
        GameObject itemobj = GameTool.FindTheChild(gameObject, "item_page").gameObject;
        //生成关卡节点
        int maxstage = Convert.ToInt32(list_stage_pass.Max(q => q.stage_template_id));
        for (int i = 0; i < Singleton<DataController>.Instance.list_template.Count; i++)
        {
            // Passing false to SetParent keeps the clone's local layout values, so the parent's
            // layout places it like the template.
            GameObject itemstage = GameObject.Instantiate(itemobj);
            // The index suffix is the template's position in list_template. StageClieck parses it
            // back, and the update handler finds the cell by this name.
            itemstage.name = "item_stage_" + i;
            itemstage.transform.SetParent(itemobj.transform.parent, false);

            template_stage temp_stage = Singleton<DataController>.Instance.list_template[i];
            // A template with no matching instance counts as not passed.
            date_stage_instance stagedata = list_stage_pass.Find(q => q.stage_template_id == temp_stage.stage_template_id);
            if (stagedata != null)
            {
                GameObject passnode = GameTool.FindTheChild(itemstage, "pass").gameObject;
                passnode.SetActive(true);
                GameTool.FindTheChild(passnode, "pass_no").GetComponent<Text>().text = (i + 1).ToString();
                // The three toggles show the star count as a threshold. For example, 2 stars turns
                // on tg_xno1 and tg_xno2 and leaves tg_xno3 off.
                GameTool.FindTheChild(passnode, "tg_xno1").GetComponent<Toggle>().isOn = stagedata.stage_star_number > 0;
                GameTool.FindTheChild(passnode, "tg_xno2").GetComponent<Toggle>().isOn = stagedata.stage_star_number > 1;
                GameTool.FindTheChild(passnode, "tg_xno3").GetComponent<Toggle>().isOn = stagedata.stage_star_number > 2;
                // passnode is declared inside the loop, so each lambda captures its own cell's
                // node.
                passnode.GetComponent<Button>().onClick.AddListener(() =>
                {
                    StageClieck(passnode);
                });
                if (stagedata.stage_template_id == maxstage)
                {
                    cur_stage.text = temp_stage.stage_name;
                }
            }
            else
            {
                // Unpassed cells get no click listener, so their popup cannot be opened.
                GameTool.FindTheChild(itemstage, "nopass").gameObject.SetActive(true);
            }
            itemstage.SetActive(true);
        }

        //--凑最后节点
        int lessstage = (maxpagecount * pagesize) - allcount;
        for (int i = 0; i < lessstage; i++)
        {
            GameObject itemstage = GameObject.Instantiate(itemobj);
            itemstage.name = "item_stage_" + i;
            itemstage.transform.SetParent(itemobj.transform.parent, false);
         
            // Fillers are activated without this code turning on their pass or nopass child.
            itemstage.SetActive(true);
        }
    }

    private void StageClieck(GameObject clcobject)
    {
        UIManager.GetInstance().PlaySound("anniu");
        // The clicked object is the pass node, and its parent is the cell named item_stage_<index>
        // in ShowAllStage. Stripping the prefix recovers the template index.
        string stagestr = clcobject.transform.parent.name.Replace("item_stage_", string.Empty);
        // Cleared first, so a failed lookup below leaves no stage selected for btn_start.
        stage_cur = null;
        int i_stage = Convert.ToInt32(stagestr);
        // Indexes outside the template list are ignored, and the popup stays closed.
        if (i_stage >= 0 && i_stage < Singleton<DataController>.Instance.list_template.Count)
        {
            BridaNo.Model.template_stage temp_stage = Singleton<DataController>.Instance.list_template[i_stage];

            date_stage_instance data_stage = list_stage_pass.Find(q => q.stage_template_id == temp_stage.stage_template_id);
            // Clicks on stages without a passed instance stop here with a toast.
            if (data_stage == null)
            {
                ShowToast("关卡数据错误");
                return;
            }
            stage_cur = data_stage;
            //通关奖励
            int itemdropid = 0;
            // A stage with zero stars uses the first-clear bonus drop id. Any star count above
            // zero uses the normal bonus.
            if (data_stage.stage_star_number == 0)
            {
                itemdropid = Convert.ToInt32(temp_stage.stage_bouns_first_id);
            }
            else
            {
                itemdropid = Convert.ToInt32(temp_stage.stage_bouns_normal_id);
            }
            template_boss temp_boss = Singleton<DataController>.Instance.list_boss.Find(q => q.boss_template_id == temp_stage.stage_boss_template_id);

            // Remaining entries for today. For example, a maximum of 5 with 2 passes today shows
            // "3".
            txt_less.text = (temp_stage.stage_enter_times_max - stage_cur.stage_pass_times_today).ToString();
            if (temp_boss.boss_head_image_id > 0)
            {
            }

            GameTool.FindTheChild(obj_notice, "lable_stage_name").GetComponent<Text>().text = temp_stage.stage_name;
            GameTool.FindTheChild(obj_notice, "lable_stage_desc").GetComponent<Text>().text = temp_stage.stage_desc;

            //通过奖励 新增奖励1-n行
            template_item_drop item_drop = Singleton<DataController>.Instance.list_itemdrop.Find(q => q.item_drop_template_id == itemdropid);
            if (item_drop != null)
            {
                // Every drop-group row sharing the drop's group id becomes one reward row.
                var temp_dropgroup = Singleton<DataController>.Instance.list_itemdrop_group.FindAll(q => q.item_drop_group_id == item_drop.item_drop_group_id);
                GameObject itemshowobj = GameTool.FindTheChild(obj_notice, "item_list").gameObject;
                // Clears earlier reward rows from the container, passing the template's name,
                // before new rows are cloned. This stops rows from a previously opened stage from
                // piling up.
                GameTool.RemoveAllChild(itemshowobj.transform.parent.gameObject, "item_list");
                foreach (var titem in temp_dropgroup)
                {
                    GameObject showitem = GameObject.Instantiate(itemshowobj);
                    showitem.transform.SetParent(itemshowobj.transform.parent, false);
                    // The count is shown even when the item template lookup below fails. In that
                    // case the name and icon stay as cloned.
                    GameTool.FindTheChild(showitem, "item_num").GetComponent<Text>().text = "X" + titem.item_num;
                    var t_item = Singleton<DataController>.Instance.list_item.Find(q => q.item_template_id == titem.item_template_id);
                    if (t_item != null)
                    {
                        GameTool.FindTheChild(showitem, "item_name").GetComponent<Text>().text = t_item.item_name;
                        var t_icon = Singleton<DataController>.Instance.list_icon.Find(q => q.icon_template_id == t_item.item_icon_id);
                        if (t_icon != null)
                        {
                            GameTool.FindTheChild(showitem, "item_icon").GetComponent<Image>().sprite = UIManager.GetInstance().GetSprite(t_icon.icon_file_name);
                        }
                    }
                    showitem.SetActive(true);
                }
            }
            // The popup is shown only after all its labels and reward rows are filled.
            obj_notice.SetActive(true);
        }
    }

    public override void Execute(OpCode eventCode, object message)
    {
        // Refreshes the top bar's currency labels.
        if (eventCode == BridaNo.Model.OpCode.coin_update)
        {
            InitPlayerInfo();
        }
        // The server reply is handled only while a stage is selected. Without one, there is no
        // instance to hand to the battle view.
        if (eventCode == BridaNo.Model.OpCode.enter_normal_stage && stage_cur != null)
        {
            CommObj<map_HitBoss> receiveobj = null;
            // The message is turned to a string and parsed as a CommObj of map_HitBoss. If parsing
            // fails, nothing happens and stage_cur is kept.
            if (CommTool.ReadObj<BridaNo.Model.CommObj<BridaNo.Model.map_HitBoss>>(message.ToString(), out receiveobj))
            {
                template_stage temp_stage = Singleton<DataController>.Instance.list_template.Find(q => q.stage_template_id == stage_cur.stage_template_id);
                obj_notice.SetActive(false);
                UIManager.GetInstance().ShowUI(EUiId.AnswerUI, new BattlePara(stage_cur,receiveobj.data, temp_stage));
                // Clearing the selection makes a repeated reply fall through the stage_cur check
                // above.
                stage_cur = null;
            }
        }
        if (eventCode == OpCode.client_stage_update)
        {
            // The message carries the instances that changed. The full list is re-read from the
            // account data so that later clicks and Max see the new passes.
            List<date_stage_instance> list_stage_new = (List<date_stage_instance>)message;
            list_stage_pass = Player.account_data.stage_instance_list;

            // Recomputed from the refreshed list, so a newly passed, higher stage takes over the
            // cur_stage label.
            int maxstage = Convert.ToInt32(list_stage_pass.Max(q => q.stage_template_id));
            foreach (date_stage_instance newdate in list_stage_new)
            {
                // Linear scan to turn each template id into its position, which is the suffix in
                // the cell's name.
                for (int i = 0; i < Singleton<DataController>.Instance.list_template.Count; i++)
                {
                    template_stage showstage = Singleton<DataController>.Instance.list_template[i];
                    if (showstage.stage_template_id == newdate.stage_template_id)
                    {
                        GameObject itemstage = GameTool.FindTheChild(gameObject, "item_stage_" + i).gameObject;
                        if (itemstage != null)
                        {
                            // Flips a cell from unpassed to passed in place, without rebuilding
                            // the grid.
                            GameTool.FindTheChild(itemstage, "nopass").gameObject.SetActive(false);
                            GameObject passnode = GameTool.FindTheChild(itemstage, "pass").gameObject;
                            passnode.SetActive(true);
                            GameTool.FindTheChild(passnode, "pass_no").GetComponent<Text>().text = (i + 1).ToString();
                            GameTool.FindTheChild(passnode, "tg_xno1").GetComponent<Toggle>().isOn = newdate.stage_star_number > 0;
                            GameTool.FindTheChild(passnode, "tg_xno2").GetComponent<Toggle>().isOn = newdate.stage_star_number > 1;
                            GameTool.FindTheChild(passnode, "tg_xno3").GetComponent<Toggle>().isOn = newdate.stage_star_number > 2;
                            // Assigning onClick, rather than adding to it, leaves a single
                            // listener-driven handler no matter how many updates arrive; the
                            // button's listener of a stage passed when the map was built goes.
                            passnode.GetComponent<Button>().onClick.RemoveAllListeners();
                            // The new handler is attached through UguiEventListener, which passes
                            // the clicked object to StageClieck just as the original lambda did.
                            UguiEventListener.Get(passnode).onClick = StageClieck;
                            if (newdate.stage_template_id == maxstage)
                            {
                                cur_stage.text = showstage.stage_name;
                            }
                        }
                    }
                }
            }
        }
    }
    private void PageClieck(GameObject clcobject)
    {
        // Reads the page number from a bottom_page_<n> name suffix.
        string pagestr = clcobject.name.Replace("bottom_page_", string.Empty);
        int page = Convert.ToInt32(pagestr);
    }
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
        // UiId identifies this view to UIManager. The close branch of BtnClieck removes the view
        // by it.
        UiId = UICore.EUiId.StageUI;
        this.uiType.rootType = UICore.EUIRootType.KeepAbove;
        this.uiType.showMode = UICore.EShowUIMode.DoNothing;
    }
    public override void PushPara(object data)
    {

    }
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);
        // Closing restores bgm1, which InitUIOnAwake replaced with bgm2.
        if (objclieck.name == "btn_close")
        {
            // 关闭界面
            UIManager.GetInstance().RemoveUI(UiId);
            UIManager.GetInstance().PlayBackMic("bgm1");
            GameTool.ClearMemory();
        }
        // Only hides the popup. stage_cur is kept, so btn_start is still gated by the last
        // selection.
        if (objclieck.name == "btn_back")
        {
            // 关闭界面
            obj_notice.SetActive(false);
        }

        // Does nothing when no stage is selected, for example after a failed StageClieck lookup.
        if (objclieck.name == "btn_start" && stage_cur != null)
        {
            //进入关卡,请求服务端数据
            template_stage temp_stage = Singleton<DataController>.Instance.list_template.Find(q => q.stage_template_id == stage_cur.stage_template_id);
            if(temp_stage==null)
            {
                ShowToast("关卡模版数据错误");
                return;
            }
            // Entry is refused once today's passes reach the maximum.
            if (stage_cur.stage_pass_times_today >= temp_stage.stage_enter_times_max)
            {
                ShowToast("关卡进入次数已达上限");
                return;
            }
            // The request body is built by string concatenation. The server's reply arrives in
            // Execute as enter_normal_stage, which opens AnswerUI.
            PostMessage(GameDefine.http_logic, "{type:\"enter_normal_stage\",account_instance_id:\"" + Player.uid + "\",stage_instance_id:\"" + stage_cur.stage_instance_id + "\"}");
            obj_notice.SetActive(false);
            // LoadUI is shown while the reply is awaited.
            UIManager.GetInstance().ShowUI(EUiId.LoadUI,null);
        }
    }

    protected override void Start()
    {

    }
    private void pageChanged(int index)
    {
        // Turns on the bottom page toggle whose name ends in the given index.
        GameTool.FindTheChild(gameObject, "bottom_page_" + index).GetComponent<Toggle>().isOn = true;
    }

    private void Destroy()
    {
    }
}
