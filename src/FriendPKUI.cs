/*
 * Shows a friend battle room: balances, one row per member with ready state, and invite, ready and
 * start buttons. PushPara stores the room in Player.room_info, whose roomno and share address the
 * later requests read. Once RoomManager reports its connection open, Execute sends the enter
 * request. Replies to show_userinfo then rebuild the member rows, and a show_question reply opens
 * GamePKUI with the question. Ready and start go to the room server as hand-built strings, and
 * failures come back as toasts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using BridaNo.Model;
using UICore;

public class FriendPKUI: BaseUI
{
    Text txt_nick;
    Text txt_gold;
    Text txt_zuan;

    Text txt_lv;
    Text txt_ready;

    /// <summary>
    /// Template member row; its parent holds every member row, each keyed by the name "pk_" plus
    /// the member's uid.
    /// </summary>
    GameObject item_obj;

    public FriendPKUI() : base()
    {
    }

    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
        item_obj = GameTool.FindTheChild(gameObject, "pk_item").gameObject;

        txt_gold = GameTool.FindTheChild(this.gameObject, "txt_gold").gameObject.GetComponent<Text>();
        txt_zuan = GameTool.FindTheChild(this.gameObject, "txt_zuan").gameObject.GetComponent<Text>();

        // These point at the template row's texts, not at any clone.
        txt_nick = GameTool.FindTheChild(item_obj, "txt_nick").GetComponent<Text>();
        txt_lv = GameTool.FindTheChild(item_obj, "txt_lv").GetComponent<Text>();
        txt_ready = GameTool.FindTheChild(item_obj, "txt_ready").GetComponent<Text>();

        BindFont(true, txt_gold, txt_zuan);
        BindFont(false, txt_nick, txt_lv, txt_ready);

        BindClick(this.gameObject, new string[] { "btn_close",
                                                  "btn_yq",
                                                  "btn_start",
                                                  "btn_ready",
                                                  "btn_add_gold",
                                                  "btn_add_zuan"});

        GameTool.RemoveAllChild(item_obj.transform.parent.gameObject, item_obj.name);

        UpdateCoin();

        IniUIData();
    }

    public void UpdateCoin()
    {
        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
        txt_zuan.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();
    }


    //初始化房间已存的玩家
    void InitScrollData(List<RoomUser> data)
    {
        // Starts true, so an empty list counts as all ready; any member with redly 0 clears it.
        bool bolHasReady = true;
        bool bolIsMe = false;

        foreach (RoomUser item in data)
        {
            string txtName = "pk_" + item.uid.ToString();

            Transform find_trs = GameTool.FindTheChild(item_obj.transform.parent.gameObject, txtName);
            GameObject subobj = null;

            // A reused row keeps the head image and nickname set when it was created; later
            // updates rewrite only the ready text.
            if (find_trs != null)
            {
                subobj = find_trs.gameObject;
            }
            else
            {
                subobj = GameObject.Instantiate(item_obj);
                subobj.name = txtName;
                subobj.transform.SetParent(item_obj.transform.parent);
                UIManager.GetInstance().LoadAsyncImage( item.headimg, 
                                GameTool.FindTheChild(subobj, "img_head").GetComponent<Image>());
                GameTool.FindTheChild(subobj, "txt_nick").GetComponent<Text>().text = item.nick.ToString();
                subobj.SetActive(true);
            }

            Text ready = GameTool.FindTheChild(subobj, "txt_ready").GetComponent<Text>();
            if (item.redly == 0)
            {
                bolHasReady = false;
                ready.text = "未准备";
            }

            // Values other than 0 and 1 leave the ready text as it was and do not block the start.
            if (item.redly == 1)
            {
                ready.text = "已准备";
            }

            // Start is shown only to the creator (creat 1) whose uid matches this account. Once
            // shown, nothing hides it again.
            if (item.creat == 1 && item.uid == Player.account_data.account_instance_id)
            {
                bolIsMe = true;
            }
        }

        // Rows of members no longer in the list go.
        Transform rows = item_obj.transform.parent;
        for (int i = rows.childCount - 1; i >= 0; i--)
        {
            GameObject row = rows.GetChild(i).gameObject;
            // E.g. rows pk_3, pk_5 and pk_8 with members 3 and 8 lose pk_5; the template itself is
            // never removed.
            if (row != item_obj && !data.Exists(q => "pk_" + q.uid == row.name))
            {
                Destroy(row);
            }
        }

        //都准备了且自己是房主，开启开始按钮
        if (bolIsMe && bolHasReady)
        {
            GameTool.FindTheChild(this.gameObject, "btn_start").gameObject.SetActive(true);
            GameTool.FindTheChild(this.gameObject, "btn_ready").gameObject.SetActive(false);
        }
    }


    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }

    public override void IniUIData()
    {
        base.IniUIData();
        this.UiId = EUiId.FriendPKUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;
    }

    public override void PushPara(object data)
    {
        // A non-null value of another type throws InvalidCastException here; the stored room
        // supplies roomno and share_addr to the requests below.
        Player.room_info = (RoomInfo)data;
    }

    // 处理广播事件
    public override void Execute(OpCode eventCode, System.Object message)
    {
        if (eventCode == OpCode.coin_update)
        {
            UpdateCoin();
        }

        if (eventCode == OpCode.enter_single_stage_one)
        {
            CommObj<string> res = null;
            if (CommTool.ReadObj(message.ToString(), out res))
            {
                // Only failures give feedback; on success the rows are redrawn when show_userinfo
                // arrives.
                if (res.code != (int)Rsp_Code.ok)
                {
                    ShowToast(res.msg);
                }
            }
        }

        if (eventCode == OpCode.room_connect_open)
        {
            // Here account_instance_id is written as a bare number, not in quotes as in the chat
            // and charge requests.
            RoomManager.GetInstance().Senddata(
                 string.Format("{{type:\"enter_single_stage_one\",account_instance_id:{0},roomno:\"{1}\"}}",
                 Player.uid, Player.room_info.roomno));
        }

        //准备
        if (eventCode == OpCode.redly_single_stage_one)
        {
            CommObj<string> res = null;
            if (CommTool.ReadObj(message.ToString(), out res))
            {
                if (res.code != (int)Rsp_Code.ok)
                {
                    ShowToast(res.msg);
                }
            }
        }

        //开始游戏
        if (eventCode == OpCode.start_single_stage_one)
        {
            CommObj<string> res = null;
            if (CommTool.ReadObj(message.ToString(), out res))
            {
                if (res.code == (int)Rsp_Code.ok)
                {
                }
            }
        }

        //接收到所有玩家的数据
        if (eventCode == OpCode.show_userinfo)
        {
            CommObj<List<RoomUser>> res = null;
            if (CommTool.ReadObj(message.ToString(), out res))
            {
                if (res.code == (int)Rsp_Code.ok)
                {
                    // The member list is kept in Player.user_info as well as drawn.
                    Player.user_info = res.data;
                    InitScrollData(res.data);
                }
            }
        }

        //开始分发题目
        if (eventCode == OpCode.show_question)
        {
            CommObj<template_question> res = null;
            if (CommTool.ReadObj(message.ToString(), out res))
            {
                if (res.code == (int)Rsp_Code.ok)
                {
                    // The current ticks go into the shared UIManager.ticks just before GamePKUI
                    // opens with the question.
                    UIManager.ticks = GameTool.GetCurentTicks();
               
                    UIManager.GetInstance().ShowUI(EUiId.GamePKUI, res.data);
                }
            }
        }

    }


    //指定点击事件按钮
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);

        if (objclieck.name == "btn_close")
        {
            UIManager.GetInstance().RemoveUI(EUiId.FriendPKUI);
        }


        if (objclieck.name == "btn_yq")
        {
             // Shares a fixed title and text along with the share image and the room's share_addr.
             UIManager.GetInstance().ShareContent("聪明的你会点的", "你的好友已经在吃鸡养鲲你还在等什么", GameDefine.http_share_img, Player.room_info.share_addr, 1);
        }

        //开始pk
        if (objclieck.name == "btn_start")
        {
            // Start and ready change nothing locally; their replies arrive as
            // start_single_stage_one and redly_single_stage_one, and the ready labels change only
            // through show_userinfo.
            RoomManager.GetInstance().Senddata(
                string.Format("{{type:\"start_single_stage_one\",account_instance_id:{0},roomno:\"{1}\"}}",
                Player.uid, Player.room_info.roomno));

        }

        //准备
        if (objclieck.name == "btn_ready")
        {
            RoomManager.GetInstance().Senddata(
                string.Format("{{type:\"redly_single_stage_one\",account_instance_id:{0},roomno:\"{1}\"}}",
                Player.uid, Player.room_info.roomno));

        }

        if ( objclieck.name == "btn_add_gold" || objclieck.name == "btn_add_zuan")
        {
            // Both balance buttons open the same ChargeUI with no parameter.
            UIManager.GetInstance().ShowUI(EUiId.ChargeUI, null);
        }
    }

}
