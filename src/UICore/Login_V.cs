/*
 * Declares two internal UI contracts: one plays enter, quit and reset animations, and one
 * registers and unregisters event listeners.
 */
using UICore;
using UnityEngine;
using UnityEngine.UI;

namespace UICore
{
    interface IUIAnimation
    {
        void EnterAnimation(); //播放动画
        void QuitAnimation();  //退出动画
        void ResetAnimation(); //重置动画
    }

    interface IEventListener
    {
        void RegisterEvent();   //注册事件，事件在界面显示出来的时候注册
        void UnRegisterEvent(); //取消事件的注册，事件在界面被关闭的时候取消
    }
}
