using ECS;
using Module;
using UnityEngine;

namespace UICore
{
    public enum UIEvent
    {
        Register = 1,
        Login = 0
    }


    /// <summary>
    /// UI界面对象ID枚举
    /// </summary>
    public enum EUiId
    {
        /// <summary>
        /// NullUI takes 0, so a default EUiId means no screen. LoginUI is 1 and MailReadUI is 25.
        /// </summary>
        NullUI, //占位

        LoginUI,    //登录界面
        ToastUI,    //提示框界面
        HallUI,     //大厅界面
        StageUI,    //关卡界面
        AnswerUI,   //答题界面
        MatchOnUI,  //匹配界面    
        LoadUI,     //加载界面
        TaskUI,     //增加金币界面    
        ChargeUI,   //充值界面
        SurvivalUI, //生存界面
        FriendUI,   //好友界面
        ChatUI,     //聊天界面
        UserInfoUI, //用户界面
        RankUI,     //排行界面
        SetUI,      //设置界面
        RoleUI,     //角色界面
        SkinUI,     //皮肤界面
        ShopUI,     //商店界面
        RoomUI,     //房间界面
        FriendPKUI, //好友PK界面
        FriendYQUI, //好友友情赛界面
        GamePKUI,   //游戏PK界面
        ActivityUI, //活动界面
        MailUI,     //邮件界面
        /// <summary>
        /// Add new screens after this one so existing ids keep their values.
        /// </summary>
        MailReadUI, //邮件阅读界面

        BaseUI = NullUI, //无上一个界面
    }
}
