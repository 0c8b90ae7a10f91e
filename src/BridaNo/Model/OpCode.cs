using Newtonsoft.Json;
using UnityEngine;

namespace BridaNo.Model
{
    /// <summary>
    /// Message codes exchanged with the servers. Every member has an explicit value, so members can
    /// be reordered or grouped freely. The number itself is what both sides must agree on, and two
    /// members sharing a value could not be told apart.
    /// </summary>
    public enum OpCode
    {
        #region 请求协议

        /// <summary>
        /// Codes run from 1000 upward through 1080 with no gaps or repeats, so the next free code
        /// is 1081.
        /// </summary>
        login_game_main = 1000, //登录游戏服务器返回账号ID
        create_account_main = 1001, //创建账号返回账号ID
        login_game_online = 1002,//登录在线服务器返回在线服务器ID
        login_game_logic = 1003,//登录逻辑服务器返回逻辑服务器ID
        login_chat_server = 1004,//登录聊天服务器返回聊天服务器ID
        find_server_valid = 1005, //获得一个可用的服务器返回可用服务器ID

        get_account_instance_data = 1006,   //获取账号数据
        save_account_data = 1007,           //存储账号数据
        get_stage_data = 1008,              //获取关卡数据  
        enter_normal_stage = 1009,          //进入关卡事件   
        /// <summary>
        /// The x and _x codes are separate messages with their own values, each paired with the
        /// code just above it.
        /// </summary>
        enter_normal_stage_x = 1010,        //已经进入关卡事件   
        get_normal_question = 1011,         //获得图文问题
        answer_normal_question = 1012,      //回答图文问题
        win_nomal_stage = 1013,             //胜利关卡事件请求   
        lose_nomal_stage = 1014,            //失败关卡事件请求
        client_stage_update = 1015,         //客户端更新关卡次数自增
        coin_update = 1016,
        enter_single_stage = 1017,          //进入单词关卡事件   
        enter_single_stagex = 1018,         //已经进入单词关卡事件   
        get_single_question = 1019,         //获得单词匹配问题
        get_single_questionx = 1020,         //获得单词匹配问题       
        answer_single_question = 1021,      //回答单词匹配问题
        answer_single_questionx = 1022,     //回答单词匹配问题次数自增
        get_role_unlock = 1023,             //角色解锁
        get_skin_buy = 1024,                //皮肤购买
        get_skin_compose = 1025,            //皮肤合成
        get_role_change = 1026,             //角色更换
        get_skin_change = 1027,             //皮肤更换
        get_skin_cancle = 1028,             //皮肤取消
        rank_top_num = 1029,                //我的排名获取  
        rank_top_clain = 1030,              //排行领取
        rank_week = 1031,                   //人物周信息
        rank_month = 1032,                  //人物月信息

        get_shop_buy = 1033,                //商店购买协议
        WxCallBack = 1034,                  //微信支付回调完成订单
        get_pay_wallet = 1035,              //钱包获取
        get_pay_diamond = 1036,             //钻石获取
        get_task_list = 1037,               //任务列表获取
        get_task_earn = 1038,               //任务赚取都领取
        get_wxpay_order = 1039,             //微信订单未完成操作
        friend_list = 1040,                 //好友列表
        friend_find = 1041,                 //查找好友
        friend_chat = 1042,                 //好友聊天
        friend_add = 1043,                  //好友添加
        friend_list_change = 1044,          //好友请求变更
        friend_list_del = 1045,             //好友请求删除
        friend_argee = 1046,                //好友是否同意
        friend_del = 1047,                  //玩家删除

        msg_push = 1048,                    //消息推送
        msg_read = 1049,                    //消息已读

        room_create = 1050,                 //房间创建
        room_join = 1051,                   //房间加入
        room_cancle = 1052,                 //房间取消

        user_data_remove = 1053,            //用户数据减
        user_data_add = 1054,               //用户数据加
        user_date_get = 1055,               //用户得到问题
        show_question = 1056,               //展示问题
        add_question_get = 1057,               //奖励问题
        show_answer = 1058,               //展示回答




        #endregion

        /// <summary>
        /// Sits outside the request region but still continues the sequence directly after
        /// show_answer at 1058.
        /// </summary>
        show_userinfo = 1059,               //展示用户数据

        enter_single_stage_one = 1060, //进入单词关卡事件
        redly_single_stage_one = 1061,  //已经准备好了进入
        start_single_stage_one = 1062,  //开始
        room_connect_open = 1063,   //游戏连接打开   
        answer_single_question_one = 1064,  //回答单次匹配问题
        find_roominfo = 1065, //邀请战斗设置房间信息
        mail_get = 1066, //获取邮件
        mail_read = 1067, //邮件读取
        mail_del = 1068, //邮件删除
        mail_item_get = 1069, //获取邮件道具
        mail_item_get_all = 1070, //获得邮件所有道具
        mail_del_all = 1071, //邮件删除所有道具
        notice_get = 1072, //公告获取
        share_back = 1073, //分享回调
        get_activity = 1074, //获取活动
        get_activity_item = 1075, //获取活动道具
        mail_item_read_all = 1076,  //所有邮件已阅
        /// <summary>
        /// Heartbeat code 1077. Like every other code here, changing it puts client and server out
        /// of step.
        /// </summary>
        heart = 1077,       //心跳协议
        ChatConnectOpen = 1078, //聊天连接打开        
        out_game_logic = 1079, //退出游戏
        set_ios_order = 1080, //iOS 支付凭证
    }
}
