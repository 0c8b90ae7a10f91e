/*
 * A loading overlay that, when awakened, registers itself under the LoadUI id and asks to stay
 * above other screens without changing them when it is shown. Any parameter pushed to it is
 * ignored.
 */
using UICore;
using UnityEngine;
using UnityEngine.UI;
using BridaNo.Model;

namespace Assets.Scripts.UIScript
{
    public class LoadUI : BaseUI
    {
        // Use this for initialization
        public override void InitUIOnAwake()
        {
            base.InitUIOnAwake();
            IniUIData();
        }

        //初始化语言
        public override void InitLauguageText()
        {
            base.InitLauguageText();
        }

        public override void IniUIData()
        {
            base.IniUIData();
            UiId = EUiId.LoadUI;
            uiType.rootType = EUIRootType.KeepAbove;
            uiType.showMode = EShowUIMode.DoNothing;
        }

        public override void PushPara(object data)
        {
           
        }
    }
}
