/*
 * Runs a one-to-one chat window with a single friend over the chat socket that UIManager owns.
 * PushPara sets the friend id and draws stored history plus this session's messages. Execute then
 * reacts to socket events: it logs in when the connection opens, appends a sent message once the
 * server confirms it, and appends and marks read incoming messages from the open friend. A
 * heartbeat every two seconds counts unanswered beats in heart and reconnects when too many pile
 * up. Player.listMsg holds the session's messages, and InitMsgList reads it back whenever the chat
 * is opened.
 */
using UnityEngine;
using UnityEngine.UI;
using BridaNo.Model;
using UICore;
using System;
using DG.Tweening;

public class ChatUI : BaseUI
{
    private Text txt_input;
    private ScrollRect scrollRect;

    GameObject sv_content;
    GameObject chat_item;

    Text txt_gold;
    Text txt_zuan;

    /// <summary>
    /// Set only by PushPara; every send, echo and filter in this window compares against it.
    /// </summary>
    private int friend_instance_id;
    /// <summary>
    /// Grows by 2 per heartbeat sent and drops to 0 when the server answers with OpCode.heart.
    /// </summary>
    private int heart = 0;
    public ChatUI() : base()
    {
    }

    // 绑定事件等初始化操作
    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();

        txt_gold = GameTool.FindTheChild(this.gameObject, "txt_gold").gameObject.GetComponent<Text>();
        txt_zuan = GameTool.FindTheChild(this.gameObject, "txt_zuan").gameObject.GetComponent<Text>();

        txt_input = GameTool.FindTheChild(this.gameObject, "txt_input").GetComponent<Text>();

        sv_content = GameTool.FindTheChild(this.gameObject, "Content").gameObject;
        chat_item = GameTool.FindTheChild(sv_content, "chat_item").gameObject;
        scrollRect = GameTool.FindTheChild(this.gameObject, "sv_list").GetComponent<ScrollRect>();

        BindClick(
            "btn_close",
            "btn_send"
        );

        UpdateCoin();

        IniUIData();

        // First beat one second after awake, then every two seconds; Unity finds the method by
        // this name, so renaming HeartBeat silently stops the timer.
        InvokeRepeating("HeartBeat", 1.0f, 2.0f);
    }

    public void UpdateCoin()
    {
        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
        txt_zuan.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();
    }


    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }

    public override void IniUIData()
    {
        base.IniUIData();
        this.UiId = EUiId.ChatUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;
    }


    //心跳
    public void HeartBeat()
    {
        // With no replies, beats go out at heart 0, 2 and 4 (ending at 6); the fourth tick sees 6
        // > 4 and reconnects and resets instead of sending, about six seconds after the first
        // unanswered beat.
        if (heart > 4)
        {
            UIManager.GetInstance().WsConnectChat();
            heart = 0;
            return;
        }

        UIManager.GetInstance().SendData("{type:\"heart\"}");
        heart = heart + 2;
    }


    public override void PushPara(object data)
    {
        // The data must convert to an int friend id; InitMsgList uses chat_item and sv_content, so
        // this has to come after InitUIOnAwake.
        friend_instance_id = Convert.ToInt32(data);
        InitMsgList();
    }


    // 处理广播事件
    public override void Execute(OpCode eventCode, System.Object message)
    {
        if (eventCode == OpCode.ChatConnectOpen)
        {
            // Logs into the chat server with the uid and the logic server address each time this
            // event arrives.
            UIManager.GetInstance().SendData(
                        string.Format("{{type:\"login_chat_server\",account_instance_id:\"{0}\",logic_ser:\"{1}\"}}",
                        Player.uid, GameDefine.http_logic)
                        );

            Debug.Log("chatserver open");
        }

        if (eventCode == OpCode.heart)
        {
            heart = 0;
        }

        if (eventCode == OpCode.coin_update)
        {
            UpdateCoin();
        }


        //发送消息
        if (eventCode == OpCode.friend_chat)
        {
            CommObj<string> res = null;
            if (CommTool.ReadObj(message.ToString(), out res))
            {
                if (res.code == (int)Rsp_Code.ok)
                {
                    // The reply's data is not used; the echoed text is whatever txt_input holds
                    // when the confirmation arrives, and it is stored in Player.listMsg so a later
                    // opening of this chat shows it again.
                    MsgClient mc = new MsgClient();
                    mc.friend_instance_id = friend_instance_id;
                    mc.chat_msg = txt_input.text;
                    mc.is_me = true;
                    Player.listMsg.Add(mc);
                    AddMsg(mc);
                }
                else
                {
                    UIManager.GetInstance().ShowUI(EUiId.ToastUI, res.msg);
                }
            }
        }


        //接收到消息
        if (eventCode == OpCode.msg_push)
        {
            MsgModel res = null;
            if (CommTool.ReadObj(message.ToString(), out res))
            {
                // Only the open friend's messages are shown and read here; another friend's stay
                // unread, for that friend's chat.
                if (res != null && res.friend_instance_id == friend_instance_id)
                {
                    MsgClient mc = new MsgClient();
                    mc.friend_instance_id = res.friend_instance_id;
                    mc.chat_msg = res.chat_msg;
                    mc.is_me = false;
                    Player.listMsg.Add(mc);
                    AddMsg(mc);


                    // Each shown message is acknowledged by its chat_msgno right away.
                    UIManager.GetInstance().SendData(
                        string.Format("{{type:\"msg_read\",account_instance_id:\"{0}\",friend_instance_id:\"{1}\",chat_msgno:\"{2}\"}}",
                        Player.uid, this.friend_instance_id, res.chat_msgno));
                }
            }
        }
    }

    /// <summary>
    /// Nothing calls it.
    /// </summary>
    void onSkipToBottomShow()
    {
    }


    void InitMsgList()
    {
        // Stored history comes from the friend's dic_msg, whose values are JSON text parsed into
        // MsgModel; without a matching friend no history is drawn.
        FriendModel fm = Player.list_friend.Find(q => q.account_instance_id == friend_instance_id);
        if (fm != null)
        {
            //初始数据

            foreach (var item in fm.dic_msg)
            {
                MsgModel res = null;
                if (CommTool.ReadObj(item.Value, out res))
                {
                    if (res != null)
                    {
                        var obj = GameObject.Instantiate(chat_item);
                        obj.transform.SetParent(sv_content.transform);

                        // All stored history is drawn on the left side with the friend's head
                        // image, whoever sent it.
                        var subobj = GameTool.FindTheChild(obj, "left").gameObject;
                        UIManager.GetInstance().LoadAsyncImage(fm.account_head_image, GameTool.FindTheChild(subobj, "img_head").GetComponent<Image>());
                        GameTool.FindTheChild(subobj, "txt_msg").GetComponent<Text>().text = res.chat_msg;

                        subobj.SetActive(true);
                        obj.SetActive(true);
                    }
                }
            }
        }


        //最新数据
        var lst_msg = Player.listMsg.FindAll(q => q.friend_instance_id == friend_instance_id);
        // Messages from this session follow through AddMsg, sent ones on the right.
        foreach (MsgClient item in lst_msg)
        {
            AddMsg(item);
        }

        //强制当前条目滑动到最底部要放在锁定可视对象后最后那面，
        //强制刷新界面
        DG.Tweening.DOTween.To(() => {
            // Start and end are both 0, so for 0.1 s the setter keeps writing 0, the bottom, on
            // every tween update; the ease has no visible effect. This pins the view to the bottom
            // across several frames rather than once.
            return scrollRect.verticalNormalizedPosition = 0;

        }, v => {
                scrollRect.verticalNormalizedPosition = v;
        }, 0, 0.1f)
        .SetEase(DG.Tweening.Ease.InElastic);


    }

    void AddMsg(MsgClient mc)
    {
        var obj = GameObject.Instantiate(chat_item);
        obj.transform.SetParent(sv_content.transform);

        GameObject sv = null;
        // Own messages go right with the account's head image; others go left with the friend's
        // image, which stays the template's if the friend is not in list_friend.
        if (mc.is_me)
        {
            sv = GameTool.FindTheChild(obj, "right").gameObject;
            UIManager.GetInstance().LoadAsyncImage(Player.account_data.account_instance.account_head_image,
                GameTool.FindTheChild(sv, "img_head").GetComponent<Image>());
        }
        else
        {
            sv = GameTool.FindTheChild(obj, "left").gameObject;
            FriendModel fm = Player.list_friend.Find(q => q.account_instance_id == mc.friend_instance_id);
            if (fm != null)
            {
                UIManager.GetInstance().LoadAsyncImage(fm.account_head_image,
                    GameTool.FindTheChild(sv, "img_head").GetComponent<Image>());
            }

        }

        GameTool.FindTheChild(sv, "txt_msg").GetComponent<Text>().text = mc.chat_msg;


        sv.SetActive(true);
        obj.SetActive(true);

        //强制当前条目滑动到最底部
        scrollRect.verticalNormalizedPosition = 0;
        //强制刷新界面
        DG.Tweening.DOTween.To(() => {
            // The direct write above takes effect at once; this 0-to-0 tween then repeats it for
            // 0.1 s.
            return scrollRect.verticalNormalizedPosition = 0;

        }, v => {
            scrollRect.verticalNormalizedPosition = v;
        }, 0, 0.1f)
        .SetEase(DG.Tweening.Ease.InElastic);
    }


    //指定点击事件按钮
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);

        if (objclieck.name == "btn_close")
        {
            // Closing returns to the friend list by removing this window and showing FriendUI.
            UIManager.GetInstance().RemoveUI(EUiId.ChatUI);
            UIManager.GetInstance().ShowUI(EUiId.FriendUI, null);
        }

        if (objclieck.name == "btn_send")
        {
            // Only the message text is escaped; the local echo waits for the friend_chat reply in
            // Execute.
            UIManager.GetInstance().SendData(
                       string.Format("{{type:\"friend_chat\",account_instance_id:\"{0}\",friend_instance_id:\"{1}\",chat_msg:\"{2}\"}}",
                       Player.uid, this.friend_instance_id, JsonEscape(txt_input.text)));
        }
    }

    private static string JsonEscape(string s)
    {
        // Null and empty both give an empty string.
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }

        var sb = new System.Text.StringBuilder(s.Length);
        foreach (char c in s)
        {
            switch (c)
            {
                case '\\': sb.Append("\\\\"); break;
                case '"': sb.Append("\\\""); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ')
                    {
                        sb.Append(string.Format("\\u{0:x4}", (int)c));
                    }
                    else
                    {
                        sb.Append(c);
                    }
                    break;
            }
        }
        return sb.ToString();
    }

}
