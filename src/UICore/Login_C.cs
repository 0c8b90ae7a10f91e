namespace UICore
{
    public delegate void DelAfterHideUI();

    public enum EShowUIMode
    {
        DoNothing, //不做任何设置
        HideOther, //隐藏其他界面
        NoReturn, //不能返回
    }


    public enum EAnimation
    {
        stand,      //待机
        run,        //跑步
        victory,    //胜利
        fail,       //失败
        denth,      //死亡
        falldown,   //跌倒
        hit,        //受击
        blood,      //喷血
        terrifled,  //胆怯
    }

    public enum EUIRootType
    {
        KeepAbove,     //无视其他UI的设定，置于最顶层
        Normal,        //根据其他UI的设定
        BackGroundUI,  //背景层，不进返回栈
    }

    /// <summary>
    /// Values follow declaration order from 0, so inserting a member shifts every later value.
    /// </summary>
    public enum EMusic
    {
        bgm1,   //背景音1
        bgm2,   //背景音2
        bgm3,   //背景音3
        ready,  //出发
        go,     //开始
        right,  //回答正确
        wrong,  //回答错误
        hit,    //受击
        anniu,  //结算点击
        coin,   //获得金币
        time,   //倒计时
    }

    public enum EEfect
    {
         /// <summary>
         /// Starts explicitly at 0 and the rest count up from it, so fire is 2 and lurker is 5.
         /// </summary>
         wind = 0,             //风
         water,             //水
         fire,              //火
         magma,             //岩浆
         electric,          //电
         lurker,            //暗影
    }

    public enum EAnswer
    {
        right = 1,
        wrong,
    }

    public enum EPlayerPos
    {
        left,
        right,
    }

    public enum ERoleStatus
    {
        enable = 1,
    }

    public enum ESkinStatus
    {
        enable = 1,
    }

    public enum RetCode
    {
        success = 1,
    }

    public enum Rsp_Code
    {
        ok = 1,
    }

    public enum data_task_state
    {
        running = 1,
        onComplete = 2,
        finished = 3,
    }

    public enum EEventType
    {
        BuyPropSucess,
        SellItem,
        ItemBeClick,
    }
}
