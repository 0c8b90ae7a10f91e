/*
 * Message popup: PushPara takes the text, sizes the background to it, and a tap on the background
 * or the backdrop closes the window.
 */
using System;
using UICore;
using UnityEngine;
using UnityEngine.UI;
public class ToastUI : BaseUI
{
    private Text txt_msg;
    public ToastUI() : base()
    {
      }

    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
        BindClick("toast_bg","bg");
        txt_msg = GameTool.FindTheChild(this.gameObject, "txt_msg").GetComponent<Text>();
        BindFont(false, txt_msg);
        IniUIData();
    }
    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }
    public override void IniUIData()
    {
        base.IniUIData();
        this.UiId = UICore.EUiId.ToastUI;
        this.uiType.rootType = EUIRootType.KeepAbove;
        this.uiType.showMode = EShowUIMode.DoNothing;
    }
    public override void PushPara(System.Object data)
    {
        // data must be a string; the cast throws for other types.
        txt_msg.text = (string)data;
        float height = txt_msg.preferredHeight;
        RectTransform rect = GameTool.FindTheChild(gameObject, "toast_bg").GetComponent<RectTransform>();
        // Background height follows the text, e.g. a preferred height of 80 gives 280; the width
        // stays as laid out.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height+200);

    }
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);
        if ("toast_bg" == objclieck.name || objclieck.name == "bg")
        {
            // Removes by UiId, which IniUIData set to ToastUI.
            UIManager.GetInstance().RemoveUI(UiId);
        }
    }
}
