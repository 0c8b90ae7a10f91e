/*
 * Runs the settings panel. On awake it finds two volume sliders and two on/off toggles, binds the
 * close, phone and exit buttons, fills the controls from the player config held by UIManager, and
 * sets its id and display mode. Each slider or toggle handler writes its value back into that
 * shared config and saves it at once. Music changes are also pushed straight onto the background
 * audio source's volume. Exit posts a logout message, stops the music, clears player data, removes
 * this panel and the hall panel, and shows the Panel_Sdk_Wx child of Canvas.
 */
using DG.Tweening;
using UICore;
using UnityEngine;
using UnityEngine.UI;

public class SetUI : BaseUI
{
    /// <summary>
    /// Set once in InitUIOnAwake; every handler below reads them without a null check, so they must
    /// not run before awake.
    /// </summary>
    Slider volume_music;
    Slider volume_effect;
    Toggle tgmusic_set;
    Toggle tgeffect_set;
    public SetUI()
    {

    }

    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();

        volume_music = GameTool.FindTheChild(gameObject, "volume_music").GetComponent<Slider>();
        volume_effect = GameTool.FindTheChild(gameObject, "volume_effect").GetComponent<Slider>();
        // The scene child names differ from the field names, so a renamed child breaks the lookup
        // rather than the field.
        tgmusic_set = GameTool.FindTheChild(gameObject,"tg_miuse").GetComponent<Toggle>();
        tgeffect_set = GameTool.FindTheChild(gameObject,"tg_effect").GetComponent<Toggle>();

        BindClick(gameObject, new string[] { "btn_close", "btn_phone","btn_exit"});

        // Sliders and switches are filled from the saved config before IniUIData runs, so they
        // open at the stored volumes and settings.
        IntiVolumeData();
        IniUIData();
    }

    void IntiVolumeData()
    {
        volume_music.value = UIManager.GetInstance().Player_Config.music_volume;
        volume_effect.value = UIManager.GetInstance().Player_Config.effect_volume;
        tgmusic_set.isOn = UIManager.GetInstance().Player_Config.music;
        tgeffect_set.isOn = UIManager.GetInstance().Player_Config.effect;


    }

    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }

    public override void IniUIData()
    {
        base.IniUIData();

        UiId = EUiId.SetUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;
    }

    public override void PushPara(object data)
    {
    }

    /// <summary>
    /// type 0 is music and type 1 is effects; any other value changes nothing but still saves the
    /// config. Convert.ToInt32 on a float rounds to nearest with ties to even, so 40.5 stores 40
    /// and 41.5 stores 42.
    /// </summary>
    public void SliderChange(int type)
    {
        if (type==0)
        {
            UIManager.GetInstance().Player_Config.music_volume = System.Convert.ToInt32(volume_music.value);
        }
        if (type == 1)
        {
            UIManager.GetInstance().Player_Config.effect_volume = System.Convert.ToInt32(volume_effect.value);
        }

        UIManager.GetInstance().SaveConfig();

        // Only music is applied live; a slider at 40 gives the background source a volume of 40 *
        // 1.0f / 100 = 0.4. Music switched off stays silent, as PlayBackMic leaves it.
        if (type==0)
        {
            UIManager.GetInstance().backgrounmic.volume = UIManager.GetInstance().Player_Config.music ? UIManager.GetInstance().Player_Config.music_volume*1.0f/100 : 0;
        }
    }

    /// <summary>
    /// Besides storing the switch, it swaps the miuse-on and miuse-off indicator children, which
    /// are looked up by name on every call.
    /// </summary>
    public void Set_TgmusicChange()
    {
        UIManager.GetInstance().Player_Config.music = tgmusic_set.isOn;
       
        GameTool.FindTheChild(gameObject, "miuse-on").gameObject.SetActive(tgmusic_set.isOn);

        GameTool.FindTheChild(gameObject, "miuse-off").gameObject.SetActive(!tgmusic_set.isOn);

        UIManager.GetInstance().SaveConfig();

        if (UIManager.GetInstance().Player_Config.music)
        {
            UIManager.GetInstance().backgrounmic.volume = UIManager.GetInstance().Player_Config.music_volume * 1.0f / 100;
        }
        if (UIManager.GetInstance().Player_Config.music)
        {
            UIManager.GetInstance().backgrounmic.volume = UIManager.GetInstance().Player_Config.music_volume * 1.0f / 100;
        }
        else
        {
            UIManager.GetInstance().backgrounmic.volume = 0;
        }
    }

    /// <summary>
    /// Only stores and saves the switch and flips the indicators; no effect audio is changed here.
    /// </summary>
    public void Set_TgeffectChange()
    {
        UIManager.GetInstance().Player_Config.effect = tgeffect_set.isOn;
        GameTool.FindTheChild(gameObject, "effect-on").gameObject.SetActive(tgeffect_set.isOn);

        GameTool.FindTheChild(gameObject, "effect-off").gameObject.SetActive(!tgeffect_set.isOn);

        UIManager.GetInstance().SaveConfig();
    }

    public override void Execute(BridaNo.Model.OpCode eventCode, object message)
    {
       
    }

    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);
        if (objclieck.name== "btn_close")
        {
            UIManager.GetInstance().RemoveUI(EUiId.SetUI);
            UIManager.GetInstance().SaveConfig();
            // The config is saved before the bgm1 track is restarted, so the restart sees the
            // latest music settings.
            UIManager.GetInstance().PlayBackMic("bgm1");
        }
        if (objclieck.name=="btn_exit")
        {
            // The uid is read here, before Player.Clear further down, so this message must stay
            // ahead of the clear.
            PostMessage(GameDefine.http_logic, "{type:\"out_game_logic\",account_instance_id:" + Player.uid + "}");
            UIManager.GetInstance().StopBackMic();

            UIManager.GetInstance().SaveConfig();
            Player.Clear();
            UIManager.GetInstance().RemoveUI(UiId);
            UIManager.GetInstance().RemoveUI(EUiId.HallUI);
            GameObject gCanvas = GameObject.Find("Canvas");
            GameTool.FindTheChild(gCanvas, "Panel_Sdk_Wx").gameObject.SetActive(true);
            GameTool.ClearMemory();
        }
    }
}
