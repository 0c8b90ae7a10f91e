/*
 * The lobby screen. On awake it binds its buttons, caches its text and image children, fills the
 * top bar and the active role, starts background music and a repeating mail and notice poll, and
 * rejoins a room if a room number is already stored. Clicks either open another screen or post a
 * JSON request. Replies come back through Execute keyed by OpCode, which updates Player state and
 * opens the matching screen or a toast. Several handlers read and rewrite fields on Player and
 * GameDefine, which are accessed through their type names.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UICore;
using UnityEngine;
using BridaNo.Model;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Linq;
using Assets.Scripts.UIScript;

public class HallUI: BaseUI
{
    /// <summary>
    /// Index into list_game_choice of the mode now shown. The previous and next buttons wrap it in
    /// both directions, so it stays between 0 and 3.
    /// </summary>
    int li_curmode = 0;
    public Image img_sel_node;
    public GameObject com_top;
    public GameObject user_role_model;

    string cur_sel_mode;
    /// <summary>
    /// Sprite names for the four modes. The start button compares the shown sprite's name against
    /// these entries, so renaming one changes which request is sent. "md_hy" has no branch of its
    /// own and falls through to room creation.
    /// </summary>
    string[] list_game_choice = new string[] { "md_single", "md_hy", "md_suv", "md_stage"};

    GameObject btn_start, btn_mail;

    Text txt_role_name,txt_notice,txt_nick, txt_gold, txt_zuan, txt_level;

    // Use this for initialization
    public override void InitUIOnAwake()
    {
        // The base setup runs first, then IniUIData sets this screen's id and closes the loading
        // overlay.
        base.InitUIOnAwake();
        IniUIData();
        BindClick(new string[] { "btn_previous", "btn_next","btn_set", "user_role", "btn_task" });
        BindClick(new string[] { "btn_rank", "btn_mall", "btn_friend" });
        BindClick(new string[] { "btn_start", "btn_role_right", "btn_role_left", "head_fr", "btn_mail", "btn_activity" });
        UIManager.GetInstance().RemoveUI(EUiId.LoginUI);

        // com_top has to be found before the top-bar texts below, because those texts are searched
        // under it rather than under the whole screen.
        com_top = GameTool.FindTheChild(gameObject, "ComTopUI").gameObject;

        user_role_model = GameTool.FindTheChild(gameObject, "user_role").gameObject;


        btn_mail = GameTool.FindTheChild(gameObject, "btn_mail").gameObject;

        img_sel_node = GameTool.FindTheChild(gameObject, "btn_mode").GetComponent<Image>();
        // Start on the first mode's sprite so the image agrees with li_curmode being 0.
        img_sel_node.sprite = UIManager.GetInstance().GetSprite(list_game_choice[0]);
        txt_role_name = GameTool.FindTheChild(gameObject,"txt_role_name").gameObject.GetComponent<Text>();
        txt_notice = GameTool.FindTheChild(gameObject, "txt_notice").GetComponent<Text>();
        txt_nick = GameTool.FindTheChild(com_top,"txt_nick").GetComponent<Text>();
        txt_gold = GameTool.FindTheChild(com_top, "txt_gold").GetComponent<Text>();
        txt_zuan = GameTool.FindTheChild(com_top, "txt_zuan").GetComponent<Text>();
        txt_level = GameTool.FindTheChild(com_top, "txt_level").GetComponent<Text>();
        // The flag passed to BindFont separates the numeric top-bar fields from the name and
        // notice texts.
        BindFont(true, txt_gold, txt_zuan, txt_level);
        BindFont(false, txt_role_name, txt_nick, txt_notice);
        btn_start = GameTool.FindTheChild(gameObject, "btn_start").gameObject;

        // The currency buttons are bound under com_top, not under the screen root.
        BindClick(com_top,new string[] { "btn_add_gold", "btn_add_zuan" });
        UIManager.GetInstance().PlayBackMic("bgm1");
        // InitPlayerInfo uses com_top, the cached texts and user_role_model, so it must come after
        // all of the lookups above.
        InitPlayerInfo();
        // Timer is invoked by name, first after 1 second and then every 20 seconds, so renaming
        // the method stops the polling without any error.
        InvokeRepeating("Timer", 1f, 20f);
        // With a stored room number, ask the login server which logic server holds that room. The
        // find_roominfo branch of Execute carries on from the reply.
        if (!string.IsNullOrEmpty(Player.roomno)) {
            PostMessage(GameDefine.http_login, "{type:\"find_roominfo\",roomno:\"" + Player.roomno + "\"}");
        }

         
        // Pick a random map template. The int overload of Random.Range excludes its upper bound,
        // so with 5 maps nc is 0 to 4.
        var nc = Random.Range(0, Singleton<DataController>.Instance.list_map.Count);
        Player.template_map_instance = Singleton<DataController>.Instance.list_map[nc];
    }
    void Timer() {
        // Each tick sends two requests: one for mail and one for the current notice.
        RequestMail();
        PostMessage(GameDefine.http_mail, "{type:\"notice_get\",account_instance_id:" + Player.uid + "}");
    }
    //请求邮件
    void RequestMail () {
        // 0 is what gets sent when nothing is cached locally.
        int max_mial = 0;
        Player.mail_local = UIManager.GetInstance().LoadMailLocal();
        if (Player.mail_local != null && Player.mail_local.Count > 0) {
            // Sorting by descending id puts the largest id at index 0. For cached ids 3, 9 and 5,
            // the request carries 9.
            Player.mail_local = Player.mail_local.OrderByDescending(q => q.mail_instance_id).ToList();
            max_mial = Player.mail_local[0].mail_instance_id;
        }
        PostMessage(GameDefine.http_mail, "{type:\"mail_get\",account_instance_id:" + Player.uid + ",mail_instance_id:"+ max_mial + "}");
    }
    /// <summary>
    /// Puts a notice into the scrolling text. Text at least 730 wide starts at x = 730 and slides
    /// left to minus its own width, linearly and forever. The duration is width × 12 / 730, so a
    /// width of 1460 takes 24 seconds per pass. Narrower text is set but not animated.
    /// </summary>
    void SetNotice (string strnotice) {
        // Looked up again by the same child name as the cached txt_notice, to reach its
        // RectTransform.
        RectTransform txt_tr = GameTool.FindTheChild(gameObject, "txt_notice").GetComponent<RectTransform>();
        // The scrolling of an earlier notice stops before the new one is set.
        txt_notice.transform.DOKill();
        txt_notice.text = strnotice;
        // preferredWidth is read after the text is assigned, so it measures the new notice.
        float textlength = txt_notice.preferredWidth;
        if (textlength >= 730)
        {
            txt_tr.anchoredPosition3D = new Vector3(730, 0, 0);
            double movetime = ((textlength * 12) / 730);
            float temp_movetime = (float)movetime;
            Tweener t = DG.Tweening.ShortcutExtensions.DOLocalMoveX(txt_notice.transform, -textlength, temp_movetime);
            // -1 loops without end. With auto-kill off, the tween persists, and only the DOKill at
            // the top of this method stops it.
            t.SetLoops(-1);
            t.SetAutoKill(false);
            t.SetEase(Ease.Linear);
            t.PlayForward();
        }
    }

    //显示当前主角色
    public void SetCurrentRoleModel(int role_template_id, GameObject parent,EAnimation emt, Text txt_role = null)
    {
        // Delegates entirely to UIManager. txt_role is optional and is passed through as null when
        // omitted.
        UIManager.GetInstance().SetCurrentRoleModel(role_template_id, parent, emt,txt_role);  
    }
    /// <summary>
    /// 替换角色
    /// </summary>
    /// <param name="addIndex">加1 减1</param>
    public void ChangeCurrentRole(int addIndex) {
        // A null list counts as 0 roles.
        int temp_count = Player.account_data.role_instance_list != null ? Player.account_data.role_instance_list.Count : 0;
        // With 0 or 1 role there is nothing to switch to, and no request is sent.
        if (Player.account_data.role_instance_list != null && temp_count > 1)
        {
            // Sorting by template id gives a fixed cycling order, whatever order the server sent.
            List<data_role_instance> temp_list = Player.account_data.role_instance_list.OrderBy(q => q.role_template_id).ToList();
            int curindex = 0;
            // The first enabled role is the current one. If none is enabled, the index stays 0, so
            // +1 selects the second role in the sorted list.
            data_role_instance currentitem = temp_list.Find(w => w.role_state == (int)ERoleStatus.enable);
            if (currentitem != null)
            {
                curindex = temp_list.IndexOf(currentitem);
            }
            curindex = curindex + addIndex;
            // Wraps at both ends. With 3 roles, index 2 plus 1 becomes 0, and index 0 minus 1
            // becomes 2.
            if (curindex >= temp_count)
            {
                curindex = 0;
            }
            if (curindex < 0)
            {
                curindex = temp_count - 1;
            }
            data_role_instance temp_item = temp_list[curindex];
            // This only asks for the change. The model is redrawn when the get_role_change reply
            // reaches Execute.
            PostMessage(GameDefine.http_logic, "{type:\"get_role_change\",account_instance_id:\"" + Player.uid + "\",role_template_id:\"" + temp_item.role_template_id + "\"}");
        }
    }
    //初始化语言
    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }

    /// <summary>
    /// Called from InitUIOnAwake. Besides setting the id, it closes the loading overlay, which the
    /// start button reopens for the single and survival modes.
    /// </summary>
    public override void IniUIData()
    {
        base.IniUIData();
        UiId = EUiId.HallUI;
        uiType.isResetReturnUIInfor = true;
        //关闭无用页面
        UIManager.GetInstance().RemoveUI(EUiId.LoadUI);
    }

    public override void PushPara(object data)
    {
    }

    /// <summary>
    /// 消息处理
    /// </summary>
    /// <param name="eventCode"></param>
    /// <param name="message"></param>
    public override void Execute(OpCode eventCode, object message)
    {
        // Every reply branch below follows one pattern: the message text is parsed into CommObj<T>
        // by CommTool.ReadObj, a failed parse is silently ignored, and the code field chooses
        // between success handling and, in some branches, a toast with msg. A coin update simply
        // redraws the top bar and role.
        if (eventCode == OpCode.coin_update) {
            InitPlayerInfo();

        }
        //返回关卡信息
        if (eventCode == OpCode.get_stage_data)
        {
            CommObj<List<date_stage_instance>> comobj = null;
            // Stage data is stored on the account before StageUI opens.
            if (CommTool.ReadObj<CommObj<List<date_stage_instance>>>(message.ToString(), out comobj))
            {
                if (comobj.code == (int)Rsp_Code.ok)
                {
                    Player.account_data.stage_instance_list = comobj.data;
                    UIManager.GetInstance().ShowUI(EUiId.StageUI, null);
                }
                else
                {
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI, comobj.msg);
                }
            }
        }
        //单机匹配
        if (eventCode == OpCode.enter_single_stage)
        {
            CommObj<int> comobj = null;
            if (CommTool.ReadObj<CommObj<int>>(message.ToString(), out comobj))
            {
                // A non-ok reply here shows no toast, unlike the stage and role branches.
                if (comobj.code == (int)Rsp_Code.ok)
                {
                    //匹配成功
                    UIManager.GetInstance().ShowUI(EUiId.MatchOnUI, null);
                }
            }
        }
        //生存
        if (eventCode == OpCode.enter_single_stagex)
        {
            CommObj<int> comobj = null;
            if (CommTool.ReadObj<CommObj<int>>(message.ToString(), out comobj))
            {
                // Survival mode opens SurvivalUI; a non-ok reply likewise shows nothing.
                if (comobj.code == (int)Rsp_Code.ok)
                {
                    //匹配成功
                    UIManager.GetInstance().ShowUI(EUiId.SurvivalUI, null);
                }
            }
        }
        //切换角色
        if (eventCode == OpCode.get_role_change)
        {
            CommObj<List<data_role_instance>> comobj = null;
            if (CommTool.ReadObj<CommObj<List<data_role_instance>>>(message.ToString(), out comobj))
            {
                if (comobj.code == (int)Rsp_Code.ok)
                {
                    Player.account_data.role_instance_list = comobj.data;
                    // Reads the enabled role from the freshly replaced list. role_template_id is
                    // nullable, hence .Value.
                    int temp_role_template_id = Player.account_data.role_instance_list.Find(q => q.role_state == (int)ERoleStatus.enable).role_template_id.Value;
                    SetCurrentRoleModel(temp_role_template_id, user_role_model, EAnimation.stand, txt_role_name);
                }
                else
                {
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI, comobj.msg);
                }
            }
        }
        //创建房间
        if (eventCode == OpCode.room_create)
        {
            CommObj<RoomInfo> comobj = null;
            if (CommTool.ReadObj<CommObj<RoomInfo>>(message.ToString(), out comobj))
            {
                if (comobj.code == (int)Rsp_Code.ok)
                {
                    //返回大厅
                    GameDefine.ws_room = comobj.data.socket_addr;
                    // The room's socket address is stored in GameDefine.ws_room just before
                    // RoomManager connects.
                    RoomManager.GetInstance().WsConnectChat();
                    UIManager.GetInstance().ShowUI(EUiId.FriendPKUI, comobj.data);
                }
            }
        }
        // 通过房间号获取自己所在房间的大厅
        if (eventCode == OpCode.find_roominfo) {
            CommObj<string> comobj = null;
            if (CommTool.ReadObj<CommObj<string>>(message.ToString(), out comobj))
            {
                //data 数据加入的大厅的 IP 
                if (comobj.code == (int)Rsp_Code.ok)
                {
                    // data is the address of the logic server holding the room. The join request
                    // is sent there, and both it and the chat login carry the old http_logic.
                    // Overwriting http_logic earlier would put the new address in both. The join
                    // reply is handled by the room_join branch.
                    string jsonobj = "{type:\"room_join\",account_instance_id:\"" + Player.uid + "\",roomno:\"" + Player.roomno + "\",oldlogic:\"" + GameDefine.http_logic + "\"}";
                    PostMessage(comobj.data, jsonobj);
                    //连接聊天服务器
                    UIManager.GetInstance().SendData("{type:\"login_chat_server\",account_instance_id:\"" + Player.uid + "\",logic_ser:\"" + GameDefine.http_logic + "\"}");
                    //替换原来游戏服务器为房间所在游戏服务器
                    GameDefine.http_logic = comobj.data;
                }
                else
                {
                    ShowToast(comobj.msg);
                }
            }
        }
        //加入房间（获取房间信息）
        if (eventCode == OpCode.room_join)
        {
            // Same handling as room creation, but a failed join shows a toast.
            CommObj<RoomInfo> comobj = null;
            if (CommTool.ReadObj<CommObj<RoomInfo>>(message.ToString(), out comobj))
            {
                if (comobj.code == (int)Rsp_Code.ok)
                {
                    //返回大厅
                    GameDefine.ws_room = comobj.data.socket_addr;
                    RoomManager.GetInstance().WsConnectChat();
                    UIManager.GetInstance().ShowUI(EUiId.FriendPKUI, comobj.data);
                }
                else
                {
                    ShowToast(comobj.msg);
                }
            }
        }
        //返回邮件内容
        if (eventCode == OpCode.mail_get) {
            // Merges the server's mail into the local list that RequestMail loaded just before the
            // request. Unknown ids are appended, and known ids only take the new mail_state. The
            // result is saved and then drives the mail button's Spine animation.
            CommObj<List<MapMail>> comobj = null;
            if (CommTool.ReadObj<CommObj<List<MapMail>>>(message.ToString(), out comobj))
            {
                if (comobj.code == (int)Rsp_Code.ok)
                {
                    if (comobj.data != null && comobj.data.Count > 0)
                    {
                        foreach (var item in comobj.data)
                        {
                            MapMail temp = Player.mail_local.Find(q=>q.mail_instance_id == item.mail_instance_id);
                            if (temp == null)
                            {
                                Player.mail_local.Add(item);
                            }
                            else {
                                temp.mail_state = item.mail_state;
                            }
                        }
                    }
                    // Keeps the saved list in descending id order, with the largest id first.
                    Player.mail_local = Player.mail_local.OrderByDescending(q => q.mail_instance_id).ToList();

                    UIManager.GetInstance().SaveMailLocal(Player.mail_local);
                    var ske = GameTool.FindTheChild(btn_mail, "ske").GetComponent<SkeletonGraphic>().AnimationState;
                    // Any mail with mail_state 1 loops the "tips" clip on track 0. Otherwise the
                    // "static" clip loops.
                    if (Player.mail_local.FindAll(q => q.mail_state == 1).Count > 0)
                    {
                        //有新邮件
                        ske.SetAnimation(0, "tips", true);
                    }
                    else {
                        ske.SetAnimation(0, "static", true);
                    }
                }
            }
        }
        //返回公告内容
        if (eventCode == OpCode.notice_get)
        {
            CommObj<string> comobj = null;
            if (CommTool.ReadObj<CommObj<string>>(message.ToString(), out comobj))
            {
                if (comobj.code == (int)Rsp_Code.ok)
                {
                    // Only a changed notice is applied. SetNotice kills and restarts the scroll,
                    // so reapplying the same text on every 20-second poll would jump it back to
                    // its start.
                    if (txt_notice.text.Trim() != comobj.data.Trim())
                    {
                        txt_notice.text = comobj.data;
                        SetNotice(txt_notice.text);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Fills the top bar from the account and shows the active role with its name.
    /// </summary>
    void InitPlayerInfo()
    {
        data_account_instance account = Player.account_data.account_instance;
        txt_nick.text = account.account_nick_name;
        txt_level.text = "LV." + account.account_level;
        txt_gold.text = account.account_current_coin + "";
        // The second currency field shows diamond plus gold. For example, 50 and 20 display as
        // "70".
        txt_zuan.text = (account.account_current_diamond + account.account_current_gold) + "";
        UIManager.GetInstance().LoadAsyncImage(account.account_head_image, GameTool.FindTheChild(com_top, "img_head").GetComponent<Image>());
        data_role_instance role = Player.account_data.role_instance_list.Find(q => q.role_state == (int)ERoleStatus.enable);
        // With no enabled role, the current model and name are left unchanged.
        if (role != null)
        {
            SetCurrentRoleModel(role.role_template_id.Value, user_role_model, EAnimation.stand, txt_role_name);
        }
    }

    /// <summary>
    /// Redraws only the two currency fields, looking them up by name instead of using the cached
    /// texts. Nick, level and role are not touched.
    /// </summary>
    public void UpdateCoin()
    {
        Text txt_gold_Comp = GameTool.FindTheChild(com_top, "txt_gold").GetComponent<Text>();
        txt_gold_Comp.text = Player.account_data.account_instance.account_current_coin.ToString();

        Text txt_zuan_Comp = GameTool.FindTheChild(com_top, "txt_zuan").GetComponent<Text>();
        txt_zuan_Comp.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();

    }

    public override void BtnClieck(GameObject objclieck)
    {
        // Base handling runs first. Each branch below compares against a bound child's name, and
        // the branches are independent ifs.
        base.BtnClieck(objclieck);

        //好友
        if (objclieck.name == "btn_friend")
        {
            UIManager.GetInstance().ShowUI(EUiId.FriendUI, null);
        }
        //代金券
        if (objclieck.name == "btn_add_gold" || objclieck.name == "btn_add_zuan")
        {
            UIManager.GetInstance().ShowUI(EUiId.ChargeUI, null);
        }
        //任务
        if (objclieck.name == "btn_task")
        {
            UIManager.GetInstance().ShowUI(EUiId.TaskUI, null);
        }
        //商城
        if (objclieck.name == "btn_mall")
        {
            UIManager.GetInstance().ShowUI(EUiId.ShopUI, null);
        }
        if (objclieck.name == "btn_previous")
        {
            // Wraps backwards: from 0, previous goes to 3.
            li_curmode = li_curmode == 0 ? list_game_choice.Length - 1 : li_curmode - 1;
            img_sel_node.sprite = UIManager.GetInstance().GetSprite(list_game_choice[li_curmode]);
        }
        if (objclieck.name == "btn_next")
        {
            li_curmode = li_curmode == list_game_choice.Length - 1 ? 0 : li_curmode + 1;
            img_sel_node.sprite = UIManager.GetInstance().GetSprite(list_game_choice[li_curmode]);
        }
        if (objclieck.name == "btn_start")
        {
            // The mode comes from the shown sprite's name, not from li_curmode, so GetSprite must
            // return sprites named exactly like the list entries.
            cur_sel_mode = img_sel_node.sprite.name;
            // A fresh random map is picked on every start, replacing the one chosen on awake.
            int nc = Random.Range(0, Singleton<DataController>.Instance.list_map.Count);
            Player.template_map_instance = Singleton<DataController>.Instance.list_map[nc];
            if (cur_sel_mode == "md_single")
            {
                PostMessage(GameDefine.http_logic, "{type:\"enter_single_stage\",account_instance_id:" + Player.uid + "}");
                // The loading overlay covers the wait for the reply. The stage and room requests
                // do not show it.
                UIManager.GetInstance().ShowUI(EUiId.LoadUI, null);
            }
            else if (cur_sel_mode == "md_suv")
            {
                PostMessage(GameDefine.http_logic, "{type:\"enter_single_stagex\",account_instance_id:" + Player.uid + "}");
                UIManager.GetInstance().ShowUI(EUiId.LoadUI, null);
            }
            else if (cur_sel_mode == "md_stage")
            {
                PostMessage(GameDefine.http_logic, "{type:\"get_stage_data\",account_instance_id:" + Player.uid + "}");
            }
            else
            {
                // Every other name, including "md_hy", creates a room. The room_create branch of
                // Execute handles the reply.
                PostMessage(GameDefine.http_logic, "{type:\"room_create\",account_instance_id:" + Player.uid + "}");
            }
        }
        if (objclieck.name == "btn_role_left")
        {
            ChangeCurrentRole(-1);
        }
        if (objclieck.name == "btn_role_right")
        {
            ChangeCurrentRole(1);
        }
        if (objclieck.name == "btn_set") {
            UIManager.GetInstance().ShowUI(EUiId.SetUI, null);
        }
        if (objclieck.name == "user_role") {
            UIManager.GetInstance().ShowUI(EUiId.RoleUI, null);
        }
        if (objclieck.name == "btn_rank") {
            UIManager.GetInstance().ShowUI(EUiId.RankUI, null);
        }
        if (objclieck.name == "head_fr") {
            UIManager.GetInstance().ShowUI(EUiId.UserInfoUI, null);
        }
        if (objclieck.name == "btn_mail") {
            UIManager.GetInstance().ShowUI(EUiId.MailUI, null);
        }
        if (objclieck.name == "btn_activity") {
            UIManager.GetInstance().ShowUI(EUiId.ActivityUI, null);
        }

    }

    /// <summary>
    /// A diagnostic that reports, through toasts, how far the Spine data of user_role's first child
    /// has loaded: the skeleton asset, the first atlas, and the first material's texture.
    /// </summary>
    public void ShowSpineTest() {
        GameObject role_obj = user_role_model.transform.GetChild(0).gameObject;
        SkeletonDataAsset skda = role_obj.GetComponent<SkeletonGraphic>().skeletonDataAsset;
        if (skda.IsLoaded)
        {
            if (skda.atlasAssets.Count() > 0)
            {
                if (skda.atlasAssets[0].IsLoaded)
                {
                    TextAsset atlasFile = skda.atlasAssets[0].atlasFile;

                    ShowToast("atlasAssets.name = " + atlasFile.name);

                    Material matfile = skda.atlasAssets[0].materials[0];

                    Texture tex = matfile.mainTexture;

                    if (tex == null)
                    {
                        ShowToast("texture is null ");
                    }
                    else
                    {
                        ShowToast("texture.name " + tex.name);
                    }
                    string imagespath = skda.GetSkeletonData(true).imagesPath;

                }
                else
                {
                    ShowToast("atlasAssets.IsLoaded =false ");
                }
            }
            else
            {
                ShowToast("atlasAssets.count=0 ");
            }
        }
        else {        
            ShowToast("skeletonDataAsset IsLoaded =false ");
        }

    }
    /// <summary>
    /// Only logs the name of the object it is given.
    /// </summary>
    public void Role_Choose(GameObject obj)
    {
        UnityEngine.Debug.Log(obj.name);
    }
    /// <summary>
    /// Coroutine that loads a bundle from GameTool.GetAssPath() plus modelname. It instantiates the
    /// prefab of the same name, replaces all of parent's children with it, and then unloads the
    /// bundle.
    /// </summary>
    IEnumerator LoadModel(GameObject parent, string modelname)
    {
        AssetBundle bundle = AssetBundle.LoadFromFile( GameTool.GetAssPath() + modelname);

        // LoadFromFile returns synchronously. Yielding a plain object just waits one frame.
        yield return bundle;

        if (bundle != null)
        {
            GameObject mod = bundle.LoadAsset<GameObject>(modelname);
            if (mod != null)
            {
                GameObject model_obj = Instantiate(mod);

                GameTool.RemoveAllChild(parent);
                // false keeps the model's local position, rotation and scale relative to the new
                // parent.
                model_obj.transform.SetParent(parent.transform,false);
            }

        }

        if (bundle != null)
        {
            // Unload(false) frees the bundle but keeps the instantiated model and its loaded
            // assets.
            bundle.Unload(false);
        }
    }
    /// <summary>
    /// Coroutine that loads, for each key, the sprite of that name from one bundle and assigns it
    /// to the mapped Image. It waits a frame per sprite, then unloads the bundle while keeping the
    /// sprites.
    /// </summary>
    IEnumerator LoadLocalSprite(string bundlename, Dictionary<string, Image> dic_img)
    {

        AssetBundle bundle = AssetBundle.LoadFromFile(GameTool.GetAssPath() +  bundlename);

        yield return bundle;

        foreach (KeyValuePair<string, Image> kitem in dic_img)
        {
            Sprite sprite = bundle.LoadAsset<Sprite>(kitem.Key);
            yield return sprite;
            // Assigns to the Image's sprite property rather than to the dictionary, so the
            // enumeration is not changed.
            dic_img[kitem.Key].sprite = sprite;
        }
        bundle.Unload(false);
    }



}
