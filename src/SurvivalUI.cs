/*
 * Runs a true/false survival quiz round on a UI panel. Up to fifty role models are dealt
 * alternately into a left panel and a right panel. During a countdown the player moves their own
 * role between the panels while random roles switch sides, and the panel the player's role stands
 * on when time runs out becomes the answer. InitUIOnAwake finds the child objects and calls
 * InitUI, which builds the slot positions and starts the InitListRole → ReadyGo → RequestSubject
 * coroutine chain. Server replies arrive in Execute: a question goes to showquestion, which starts
 * the TimeLess countdown that ends in SendAnswer, and an answer result goes to BattleSig.
 * BattleSig picks an effect that Update sweeps up one panel, wiping that panel's roles before the
 * next question or the result panel appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Spine;
using Spine.Unity;
using UICore;
using UnityEngine;
using UnityEngine.UI;
using BridaNo.Model;
using Random = UnityEngine.Random;
using AnimationState = Spine.AnimationState;

/// <summary>
/// Role objects live as children of player_left or player_right, and the parent panel's name is
/// what ChooseAnswer and TimeLess read to know which answer the player's role currently stands for.
/// </summary>
public class SurvivalUI : BaseUI
{
    private GameObject boss_ask;
    private GameObject player_left;
    private GameObject player_right;
    private GameObject less_time;
    private GameObject obj_account;

    private Text txt_gold;
    private Text txt_exp;
    private Text txt_gold_cur;
    private Text txt_exp_cur;
    private Text txt_question;
    private Text txt_left_num;
    private Text txt_right_num;
    private Text txt_clain;
    private Text txt_stage;
    private Text txt_item_num;
    private Text txt_item_name;
    /// <summary>
    /// Container for the current effect instance; Update changes its sibling order relative to the
    /// targeted panel.
    /// </summary>
    private GameObject obj_effect;
    /// <summary>
    /// Current effect instance built by ChangeEffect; it is not cleared between rounds.
    /// </summary>
    private GameObject aniObj;
    /// <summary>
    /// Per-panel counters; only InitUI and the end of a sweep in Update write these fields, while
    /// the on-screen counts live in the text fields maintained by ChangeRoleNum and MovelHaflRole.
    /// </summary>
    private int left_num;
    private int right_num;
    /// <summary>
    /// Set by BattleSig once the effect is positioned; while true, Update moves aniObj upward each
    /// frame, and Update clears it when the effect leaves the screen.
    /// </summary>
    private bool show_effect;
    /// <summary>
    /// Panel the current effect targets: true for player_left, false for player_right; BattleSig
    /// sets it and Update reads it.
    /// </summary>
    private bool is_left;
    private GameObject ExitConfirmUI;
    private GameObject account_role_node;
    private List<MoveItem> listSrc = new List<MoveItem>();
    private List<MoveItem> listDis = new List<MoveItem>();
    private Vector3 roleScale = new Vector3(0.3f, 0.3f, 0.3f);
    private Vector3 disPos = new Vector3(0, 0, 0);
    /// <summary>
    /// First slot position, computed in InitUI; InitListPos walks the slot grid from here.
    /// </summary>
    private Vector3 startPos;
    private int total_num = 50; //游戏人数

    /// <summary>
    /// Units per second that Update raises aniObj by, scaled by Time.deltaTime; wind and water
    /// effects push roles upward at the same rate.
    /// </summary>
    private int move_speed = 2500; //卡牌移动速度

    /// <summary>
    /// TimeLess counts from second_time + second_pre down to zero, so with 5 and 2 there are eight
    /// ticks (7 to 0), and the digit sprite only shows for the last six (5 to 0).
    /// </summary>
    private int second_time = 5; //答题时间秒数
    private int second_pre = 2; //开始倒计时秒数

    /// <summary>
    /// Half of panel_width (115 with integer division) is both the column spacing and the outer
    /// column's x, giving three columns at -115, 0 and 115; role_heght is the row spacing.
    /// </summary>
    private int panel_width = 230;
    private int role_heght = 100;
    private int offset = 20;
    /// <summary>
    /// Every dealt role on both panels; direction says which panel it belongs to and pos_index
    /// which list_pos slot it occupies, so both must change together with the object's parent.
    /// </summary>
    private List<Role> list_role = new List<Role>();
    /// <summary>
    /// Wrapper object built by GetMyRoleModel for the player's role; the name of its parent panel
    /// decides the answer.
    /// </summary>
    private GameObject myObj;
    /// <summary>
    /// True after a wrong result; while set, ShowChoose starts neither the side shuffling nor the
    /// countdown, and Update does not show a queued next question.
    /// </summary>
    private bool is_fail;
    private GameObject music_obj;
    private GameObject music_hit;
    private GameObject readygo;
    private GameObject modle_bg;
    private RoleMove role_move;
    /// <summary>
    /// Question parsed from the answer reply's nextjson; Update shows it when the effect sweep
    /// ends.
    /// </summary>
    private template_question next_question;
    /// <summary>
    /// Answer chosen by button this round, 0 when none; showquestion resets it and TimeLess prefers
    /// it over the panel side.
    /// </summary>
    private int cur_select;
    /// <summary>
    /// Thirty slot positions in panel-local space, indexed by Role.pos_index; any pos_index used
    /// for a tween must stay below 30.
    /// </summary>
    private List<Vector3> list_pos;
    private int question_template_id;

    public SurvivalUI()
    {
    }

    public override void InitUIOnAwake()
    {
        // Buttons are bound by object name, and BtnClieck dispatches on the same names.
        base.InitUIOnAwake();
        BindClick("btn_exit", "btn_ok", "btn_wrong", "btn_account_exit", "btn_account_continue", "btn_exit_cancel",
            "btn_exit_confirm", "btn_share");
        boss_ask = GameTool.FindTheChild(gameObject, "boss_ask").gameObject;
        obj_account = GameTool.FindTheChild(gameObject, "account_node").gameObject;
        player_left = GameTool.FindTheChild(gameObject, "player_left").gameObject;
        player_right = GameTool.FindTheChild(gameObject, "player_right").gameObject;
        less_time = GameTool.FindTheChild(gameObject, "less_time").gameObject;
        txt_gold = GameTool.FindTheChild(gameObject, "txt_gold").gameObject.GetComponent<Text>();
        txt_exp = GameTool.FindTheChild(gameObject, "txt_exp").gameObject.GetComponent<Text>();
        txt_left_num = GameTool.FindTheChild(boss_ask, "txt_left_num").gameObject.GetComponent<Text>();
        txt_right_num = GameTool.FindTheChild(boss_ask, "txt_right_num").gameObject.GetComponent<Text>();
        txt_stage = GameTool.FindTheChild(obj_account, "txt_stage").GetComponent<Text>();
        txt_item_num = GameTool.FindTheChild(obj_account, "item_num").GetComponent<Text>();
        txt_item_name = GameTool.FindTheChild(obj_account, "item_name").GetComponent<Text>();
        txt_clain = GameTool.FindTheChild(gameObject, "txt_clain").gameObject.GetComponent<Text>();
        txt_question = GameTool.FindTheChild(boss_ask, "txt_question").gameObject.GetComponent<Text>();
        txt_gold_cur = GameTool.FindTheChild(boss_ask, "txt_gold_cur").gameObject.GetComponent<Text>();
        txt_exp_cur = GameTool.FindTheChild(boss_ask, "txt_exp_cur").gameObject.GetComponent<Text>();

        BindFont(true, txt_gold, txt_exp, txt_left_num, txt_right_num, txt_item_num, txt_clain, txt_gold_cur, txt_exp_cur);
        BindFont(false, txt_stage, txt_question);

        obj_effect = GameTool.FindTheChild(gameObject, "effect").gameObject;
        music_obj = GameTool.FindTheChild(gameObject, "music").gameObject;
        music_hit = GameTool.FindTheChild(gameObject, "music_hit").gameObject;
        readygo = GameTool.FindTheChild(gameObject, "readygo").gameObject;
        modle_bg = GameTool.FindTheChild(gameObject, "modle_bg").gameObject;
        ExitConfirmUI = GameTool.FindTheChild(gameObject, "ExitConfirmUI").gameObject;
        account_role_node = GameTool.FindTheChild(gameObject, "account_role").gameObject;


        // IniUIData registers the UI and removes the loading UI; InitUI then starts the first
        // round and writes to the fields found above, so it has to run after all the lookups.
        IniUIData();
        InitUI();
    }

    private void InitListPos()
    {
        // Slots are generated row by row through ResetDisPosition. With startPos (-115, -400):
        // slot 0 is (-115, -400), slot 1 (0, -400), slot 2 (115, -400), slot 3 wraps to (-115,
        // -300), and so on up to slot 29 at (115, 500).
        list_pos = new List<Vector3>();
        Vector3 vec = startPos;
        for (int i = 0; i < 30; i++)
        {
            list_pos.Add(vec);
            ResetDisPosition(ref vec);
        }
    }

    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }

    /// <summary>
    /// Plays the ready animation and two cues with realtime waits, so the timing ignores
    /// Time.timeScale, then hides it and requests the first question; this is the last link of the
    /// chain started by InitListRole.
    /// </summary>
    IEnumerator ReadyGo()
    {
        readygo.SetActive(true);
        readygo.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false);
        PlayAudio(EMusic.ready.ToString());
        yield return new WaitForSecondsRealtime(0.8f);
        PlayAudio(EMusic.go.ToString());
        yield return new WaitForSecondsRealtime(1f);
        readygo.SetActive(false);
        RequestSubject();
    }

    /// <summary>
    /// Registers the UI as EUiId.SurvivalUI in the KeepAbove root and removes the loading UI.
    /// </summary>
    public override void IniUIData()
    {
        base.IniUIData();
        this.UiId = EUiId.SurvivalUI;
        this.uiType.rootType = EUIRootType.KeepAbove;
        this.uiType.showMode = EShowUIMode.DoNothing;
        UIManager.GetInstance().RemoveUI(EUiId.LoadUI);
    }

    /// <summary>
    /// Resets a round; btn_account_continue also calls it to play again. The account must have a
    /// role instance whose state is enabled, because role_template_id is read from the result of
    /// Find.
    /// </summary>
    public void InitUI()
    {
        total_num = 50; //游戏人数
        is_fail = false;
        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
        txt_exp.text = "0";
        txt_clain.text = "0";
        // Integer arithmetic: 50 / 2 / 3 is 8, times 100 is 800, halved to 400, so startPos is
        // (-115, -400, 0).
        startPos = new Vector3(-panel_width / 2, -(total_num / 2 / 3 * role_heght) / 2, 0);
        // The dealer alternates panels by i % 2, so 50 roles give 25 per side, matching this
        // hard-coded count.
        left_num = 25; //左边有多少出生人员
        listDis.Clear();
        listSrc.Clear();
        right_num = total_num - left_num;
        txt_left_num.text = left_num.ToString();
        txt_right_num.text = right_num.ToString();
        // The slots must exist before InitListRole tweens roles into them.
        InitListPos();
        list_role.Clear();
        // The deal runs as a coroutine, so InitUI returns before any role exists; the round
        // continues from there into ReadyGo.
        StartCoroutine(InitListRole());
        var role_template_id = Player.account_data.role_instance_list
            .Find(q => q.role_state == ERoleStatus.enable.GetHashCode()).role_template_id;
        // Puts the player's current role, with the fail animation, on the result panel's role node
        // ahead of time.
        UIManager.GetInstance().SetCurrentRoleModel(role_template_id.Value, account_role_node, EAnimation.fail);
        UIManager.GetInstance().PlayBackMic("bgm3");
    }


    /// <summary>
    /// Deals total_num roles, one every 0.1 s realtime, alternating panels by i % 2. pos_index
    /// advances after each role placed on the right panel, so both panels fill their slots in step.
    /// Each role starts at one shared random point on the top edge and tweens to its slot in 0.3 s.
    /// </summary>
    IEnumerator InitListRole()
    {
        GameTool.RemoveAllChild(player_left);
        GameTool.RemoveAllChild(player_right);
        Vector3 start_pos = new Vector3(Random.Range(-130, 130), Screen.height / 2, 0);
        // Deal index in 0..9 at which the player's own role is inserted; it is created only while
        // myObj is null.
        int myPos = Random.Range(0, 10);
        int pos_index = 0;
        for (int i = 0; i < total_num; i++)
        {
            Role role = new Role();
            role.direction = i % 2;
            role.pos_index = pos_index;
            var parent = role.direction == EPlayerPos.right.GetHashCode() ? player_right : player_left;
            GameObject model_new = null;
            if (myPos == i && myObj == null)
            {
                model_new = GetMyRoleModel();
                model_new.transform.SetParent(parent.transform);
                myObj = model_new;
                role.is_me = true;
            }
            else
            {
                var model_temp = GetRandomRoleMode();
                model_new = Instantiate(model_temp, parent.transform);
                AnimationState state = model_new.GetComponent<SkeletonGraphic>().AnimationState;
                state.SetAnimation(0, EAnimation.run.ToString(), true);
            }

            // When no model was obtained the role is skipped: pos_index does not advance and
            // nothing is added to list_role.
            if (model_new == null)
            {
                continue;
            }

            role.obj = model_new;
            // Moving each new role to the first sibling makes later-dealt roles render behind
            // earlier ones, because uGUI draws later siblings on top.
            model_new.transform.SetAsFirstSibling();
            model_new.transform.localPosition = start_pos;
            model_new.name = "role_" + pos_index;
            model_new.transform.localScale = roleScale;
            model_new.transform.DOLocalMove(list_pos[pos_index], 0.3f);
            list_role.Add(role);
            if (role.direction == EPlayerPos.right.GetHashCode())
            {
                pos_index++;
            }

            yield return new WaitForSecondsRealtime(0.1f);
        }

        // The extra wait lets the last tween finish before ReadyGo starts; the question request
        // only comes after ReadyGo.
        yield return new WaitForSecondsRealtime(0.3f);
        StartCoroutine(ReadyGo());
    }


    /// <summary>
    /// The body is a relaxed JSON string with unquoted keys, concatenated around Player.uid;
    /// Execute handles the matching get_single_questionx reply.
    /// </summary>
    public void RequestSubject()
    {
        string sz_post = "{type:\"get_single_questionx\"," +
                         "account_instance_id:\"" + Player.uid + "\"}";
        PostMessage(GameDefine.http_logic, sz_post);
    }

    /// <summary>
    /// Button handler: EAnswer.right walks the player's role to player_left and EAnswer.wrong walks
    /// it to player_right, only when it is not already there. The value is stored in cur_select
    /// even when no move happens or answer is 0 or below.
    /// </summary>
    public void ChooseAnswer(int answer)
    {
        if (answer > 0 && myObj != null)
        {
            var role = list_role.Find(q => q.is_me == true);
            // The side is read from the wrapper's parent panel name, so the panels must keep the
            // names player_left and player_right.
            if (answer == EAnswer.right.GetHashCode() && myObj.transform.parent.name == "player_right")
            {
                MoveRole(role, EPlayerPos.left.GetHashCode());
            }

            if (answer == EAnswer.wrong.GetHashCode() && myObj.transform.parent.name == "player_left")
            {
                MoveRole(role, EPlayerPos.right.GetHashCode());
            }
        }

        cur_select = answer;
    }

    /// <summary>
    /// Hides the countdown and answer buttons and posts the chosen answer; Execute handles the
    /// answer_single_questionx reply by starting BattleSig.
    /// </summary>
    public void SendAnswer(int answer)
    {
        less_time.SetActive(false);
        ShowChoose(false);
        string sz_post = "{type:\"answer_single_questionx\"," +
                         "account_instance_id:\"" + Player.uid + "\",answer:\"" + answer + "\"}";
        PostMessage(GameDefine.http_logic, sz_post);
    }

    /// <summary>
    /// A reply is ignored unless it parses and carries RetCode.success.
    /// </summary>
    public override void Execute(OpCode eventCode, object message)
    {
        if (eventCode == OpCode.get_single_questionx)
        {
            CommObj<template_question> c_data = null;
            if (CommTool.ReadObj(message.ToString(), out c_data) && c_data.code == RetCode.success.GetHashCode())
            {
                showquestion(c_data.data);
            }
        }

        if (eventCode == OpCode.answer_single_questionx)
        {
            CommObj<AnswerNext> c_data = null;
            if (CommTool.ReadObj(message.ToString(), out c_data) && c_data.code == RetCode.success.GetHashCode())
            {
                StartCoroutine(BattleSig(c_data.data));
            }
        }
    }

    /// <summary>
    /// Shows a question and its bonuses, clears any previous choice and opens the answer buttons,
    /// which also starts the countdown unless the round has failed.
    /// </summary>
    public void showquestion(template_question tquestion)
    {
        question_template_id = tquestion.question_template_id;
        txt_question.text = tquestion.question_text;
        txt_exp_cur.text = tquestion.question_exp_bouns.ToString();
        txt_gold_cur.text = tquestion.question_coin_bouns.ToString();
        cur_select = 0;
        ShowChoose(true);
    }

    /// <summary>
    /// Picks a weighted random effect from the current map's effect group. Each entry's
    /// effect_get_chance is subtracted in order from a roll in 0..9999, and the first entry that
    /// brings it to zero or below wins. For example, chances 3000 and 7000 with a roll of 4500
    /// leave 1500 and then -5500, so the second entry is chosen.
    /// </summary>
    private void ChangeEffect()
    {
        int random = Random.Range(0, 10000);
        var list_effect = Singleton<DataController>.Instance.list_map_effect.FindAll(q =>
            q.effect_group_id == Player.template_map_instance.effect_group_id);
        template_map_effect map_effect = null;
        for (int i = 0; i < list_effect.Count; i++)
        {
            random = random - list_effect[i].effect_get_chance;
            if (random <= 0)
            {
                map_effect = list_effect[i];
                break;
            }
        }

        // If the chances sum to less than the roll nothing is chosen, obj_effect is left
        // untouched, and aniObj keeps its previous instance.
        if (map_effect != null)
        {
            var effect = Singleton<DataController>.Instance.list_effect.Find(q =>
                q.effect_template_id == map_effect.effect_template_id);
            var item = UIManager.GetInstance().GetEffect(effect.effect_file_name);
            if (item != null)
            {
                GameTool.RemoveAllChild(obj_effect);
                aniObj = Instantiate(item, obj_effect.transform);
                aniObj.name = effect.effect_file_name;
                // The lurker effect also needs its Image child given the lurker sprite.
                if (aniObj.name == EEfect.lurker.ToString())
                {
                    var sprite = UIManager.GetInstance().GetSprite(EEfect.lurker.ToString());
                    GameTool.FindTheChild(aniObj.gameObject, "ske_instance").GetComponent<Image>().sprite = sprite;
                }
            }
        }
    }

    /// <summary>
    /// Plays out an answer result: sound, effect choice, terrified animations on the targeted
    /// panel, then the sweep, which Update drives once show_effect is set. A correct result then
    /// updates coins, experience and the streak; a wrong one opens the result panel showing the
    /// streak.
    /// </summary>
    IEnumerator BattleSig(AnswerNext answerNext)
    {
        // Round-trips nextjson through Json.NET into a plain JSON string, so the same text can be
        // read below either as a question or as an int result.
        string nextjson = JsonConvert.SerializeObject(JsonConvert.DeserializeObject(answerNext.nextjson.ToString()));
        if (answerNext.curAnswer.right == EAnswer.right.GetHashCode())
        {
            PlayAudio(EMusic.right.ToString());
            is_fail = false;
            CommObj<template_question> c_data = null;
            if (CommTool.ReadObj(nextjson, out c_data) && c_data.code == RetCode.success.GetHashCode())
            {
                next_question = c_data.data;
            }
        }
        else
        {
            PlayAudio(EMusic.wrong.ToString());
            is_fail = true;
        }

        ChangeEffect();

        // When curAnswer.answer equals EAnswer.right the effect targets player_right, otherwise
        // player_left; player_left is where choosing EAnswer.right sends the player's role.
        is_left = answerNext.curAnswer.answer == (EAnswer.right.GetHashCode()) ? false : true;
        var list = list_role.FindAll(q => q.direction == (is_left ? EPlayerPos.left.GetHashCode() : EPlayerPos.right.GetHashCode()))
            .OrderBy(q => q.pos_index);
        foreach (var item in list.ToList())
        {
            PlayAnimation(item, EAnimation.terrifled);
        }

        // The effect starts at the target panel's x and the bottom edge of the screen. After 0.5
        // s, show_effect hands it to Update, and the 2 s wait lets the sweep play before the
        // result is applied.
        if (aniObj != null)
        {
            var pos = aniObj.transform.localPosition;
            pos.x = is_left ? player_left.transform.localPosition.x : player_right.transform.localPosition.x;
            pos.y = -Screen.height / 2;
            aniObj.transform.localPosition = pos;
            yield return new WaitForSecondsRealtime(0.5f);
            show_effect = true;
            UIManager.GetInstance().PlaySpecailSound(music_obj, aniObj.name);
            UIManager.GetInstance().PlaySpecailSound(music_hit, EMusic.hit.ToString());
            yield return new WaitForSecondsRealtime(2f);
        }
        

        if (answerNext.curAnswer.right == EAnswer.right.GetHashCode())
        {
            CommObj<template_question> c_data = null;
            if (CommTool.ReadObj(nextjson, out c_data) && c_data.code == RetCode.success.GetHashCode())
            {
                next_question = c_data.data;
            }

            Player.account_data.account_instance.account_current_coin =
                answerNext.curAnswer.account_current_coin;
            Player.account_data.account_instance.account_current_exp = answerNext.curAnswer.account_current_exp;
            // txt_exp is a running total for this run, so its current text is parsed and the stage
            // experience added; txt_gold shows the account total instead.
            txt_exp.text = (Convert.ToInt32(txt_exp.text) + answerNext.curAnswer.stage_current_exp).ToString();
            txt_gold.text = answerNext.curAnswer.account_current_coin.ToString();
            txt_clain.text = answerNext.curAnswer.player_win_clain.ToString();
            // Tells other UI that the coin total has changed.
            UIManager.GetInstance().processSocketMsg(new SocketMsg(OpCode.coin_update, 1));
        }
        else
        {
            CommObj<int> r_data = null;
            // The wrong-answer path shows the result only if nextjson parses as an int result; the
            // value itself is not read.
            if (CommTool.ReadObj(nextjson, out r_data))
            {
                var winobjImg = GameTool.FindTheChild(obj_account, "img_win").gameObject;
                var faileobjImg = GameTool.FindTheChild(obj_account, "img_fail").gameObject;
                winobjImg.SetActive(false);
                faileobjImg.SetActive(true);
                PlayRestultAnimation(EAnimation.fail.ToString());
                // Hides the four result slots num0 to num3, then re-shows only num0.
                for (int j = 0; j <= 3; j++)
                {
                    var item_obj = GameTool.FindTheChild(obj_account, "num" + j).gameObject;
                    item_obj.SetActive(false);
                }

                // The stage line shows the streak count followed by the Chinese for "correct in a
                // row".
                txt_stage.text = answerNext.curAnswer.player_win_clain + "连对";
                txt_clain.text = answerNext.curAnswer.player_win_clain.ToString();
                GameTool.FindTheChild(obj_account, "num0").gameObject.SetActive(true);
                var list_item = GameTool.FindTheChild(obj_account, "item_list").gameObject;
                GameTool.RemoveAllChild(list_item.transform.parent.gameObject, "item_list");
                obj_account.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Result feedback here is audio only, with the animation name used as the audio key.
    /// </summary>
    private void PlayRestultAnimation(string name)
    {
        PlayAudio(name);
    }

    public override void PushPara(object data)
    {
    }

    /// <summary>
    /// Shows or hides the answer buttons and the question board. Showing in a live round starts
    /// MoveHalfRoles and TimeLess, each once per call.
    /// </summary>
    public void ShowChoose(bool show)
    {
        var obj_choose = GameTool.FindTheChild(gameObject, "btn_choose").gameObject;
        obj_choose.SetActive(show);
        boss_ask.SetActive(show);
        if (show && !is_fail)
        {
            StartCoroutine(MoveHalfRoles());
        }

        if (show && !is_fail)
        {
            StartCoroutine(TimeLess());
        }
    }

    /// <summary>
    /// Dispatches by button object name after the base handling; the share text embeds the current
    /// streak from txt_clain.
    /// </summary>
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);
        if (objclieck.name == "btn_share")
        {
            UIManager.GetInstance().ShareContent("我答对了" + txt_clain.text + "题，你能对几题", "轮到你表演正真技术的时候了",
                GameDefine.http_share_img, GameDefine.http_share, 1);
        }

        if (objclieck.name == "btn_ok")
        {
            ChooseAnswer(EAnswer.right.GetHashCode());
        }

        if (objclieck.name == "btn_wrong")
        {
            ChooseAnswer(EAnswer.wrong.GetHashCode());
        }

        if (objclieck.name == "btn_exit")
        {
            ExitConfirmUI.SetActive(true);
        }

        // The result panel's exit and the confirm dialog both leave the mode: music goes back to
        // bgm1, this UI is removed, then memory is cleared.
        if (objclieck.name == "btn_account_exit" || objclieck.name == "btn_exit_confirm")
        {
            UIManager.GetInstance().PlayBackMic("bgm1");
            RemoveUI();
            GameTool.ClearMemory();
        }

        if (objclieck.name == "btn_exit_cancel")
        {
            ExitConfirmUI.SetActive(false);
        }

        // Restarting only hides the result and question panels and calls InitUI, which redeals
        // every role.
        if (objclieck.name == "btn_account_continue")
        {
            boss_ask.SetActive(false);
            GameTool.FindTheChild(gameObject, "account_node").gameObject.SetActive(false);
            InitUI();
        }
    }

    /// <summary>
    /// Returns the model prefab of a uniformly random role model definition, or null when there are
    /// none; callers instantiate the result.
    /// </summary>
    public GameObject GetRandomRoleMode()
    {
        GameObject role_model = null;
        var role_define = Singleton<DataController>.Instance.list_role_model;
        if (role_define.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, role_define.Count);
            role_model = UIManager.GetInstance().GetRoleModel(role_define[index].role_model_template_id);
        }

        return role_model;
    }

    /// <summary>
    /// Builds the player's role from the enabled role's initial model; an enabled skin the player
    /// owns for that role replaces it, and the last such skin in list_skin order wins. The model is
    /// instantiated as role_me inside a copy of modle_bg with the nickname and the img_me marker.
    /// The wrapper is returned, so PlayAnimation has to look up role_me to reach the skeleton.
    /// </summary>
    public GameObject GetMyRoleModel()
    {
        var role_template_id = Player.account_data.role_instance_list
            .Find(q => q.role_state == ERoleStatus.enable.GetHashCode()).role_template_id.Value;
        var role_define = Singleton<DataController>.Instance.list_role.Find(q => q.role_template_id == role_template_id);
        int modelid = role_define.role_init_model_id;
        var skin_define = Singleton<DataController>.Instance.list_skin.FindAll(q => q.role_template_id == role_template_id);
        foreach (var itemp in skin_define)
        {
            var skin_instance = Player.account_data.skin_instance_list.FindAll(q =>
                q.skin_template_id == itemp.skin_template_id && q.skin_state == ESkinStatus.enable.GetHashCode());
            if (skin_instance.Count > 0)
            {
                modelid = itemp.skin_init_model_id;
            }
        }

        var role_model = Singleton<DataController>.Instance.list_role_model.Find(q => q.role_model_template_id == modelid);
        GameObject model = UIManager.GetInstance().GetRoleModel(role_model.role_model_template_id);
        var me = Instantiate(modle_bg);
        me.SetActive(true);
        GameObject model_my = Instantiate(model, me.transform);
        model_my.name = "role_me";
        AnimationState state = model_my.GetComponent<SkeletonGraphic>().AnimationState;
        state.SetAnimation(0, EAnimation.run.ToString(), true);
        GameObject img_me = GameTool.FindTheChild(me, "img_me").gameObject;
        GameTool.FindTheChild(me, "txt_nick").GetComponent<Text>().text = Player.account_data.account_instance.account_nick_name;
        // As the last sibling, the marker draws over the model.
        img_me.transform.SetAsLastSibling();
        img_me.SetActive(true);
        return me;
    }

    /// <summary>
    /// Switches track 0 only when it is not already playing ani and the skeleton has an animation
    /// of that name, so Update can call it every frame without restarting the clip. It reads the
    /// current entry on track 0, which every dealt role has from its looping run animation.
    /// </summary>
    private void PlayAnimation(Role item, EAnimation ani, bool loop = false)
    {
        Spine.AnimationState state = null;
        if (item.is_me)
        {
            state = GameTool.FindTheChild(item.obj, "role_me").GetComponent<SkeletonGraphic>().AnimationState;
        }
        else
        {
            state = item.obj.GetComponent<SkeletonGraphic>().AnimationState;
        }

        if (state.GetCurrent(0).animation.name != ani.ToString())
        {
            var select = state.Data.skeletonData.FindAnimation(ani.ToString());
            if (select != null)
            {
                state.SetAnimation(0, ani.ToString(), loop);
            }
        }
    }

    /// <summary>
    /// Drives the sweep while show_effect is set: aniObj rises by move_speed per second, and roles
    /// on the targeted panel react once the effect passes them. When its y reaches height, the
    /// targeted panel is emptied and its counter zeroed. Any queued next question is then shown
    /// unless the round has failed.
    /// </summary>
    private void Update()
    {
        if (show_effect && aniObj != null)
        {
            Vector3 pos = aniObj.transform.localPosition;
            pos.y = pos.y + move_speed * Time.deltaTime;
            aniObj.transform.localPosition = pos;
            aniObj.SetActive(true);
            var rect = aniObj.GetComponent<RectTransform>();
            // The sweep ends once the effect's y passes its own height above the top edge; for
            // example, a 400-high effect on a 1920-high screen stops at 400 + 960 = 1360.
            float height = rect.sizeDelta.y + Screen.height / 2;
            var parent = player_right;
            var direction = is_left ? EPlayerPos.left.GetHashCode() : EPlayerPos.right.GetHashCode();
            var list = list_role.FindAll(q => q.direction == direction).OrderBy(q => q.pos_index);
            if (is_left)
            {
                parent = player_left;
            }

            // The effect's container first goes after the target panel so it draws over the roles.
            // Magma and lurker are then moved back to the panel's index, which puts them before
            // it, so they draw beneath the roles.
            aniObj.transform.parent.SetSiblingIndex(parent.transform.GetSiblingIndex() + 1);
            if (aniObj.name == EEfect.magma.ToString() || aniObj.name == EEfect.lurker.ToString())
            {
                aniObj.transform.parent.SetSiblingIndex(parent.transform.GetSiblingIndex());
            }

            foreach (var item in list.ToList())
            {
                // Death animations key off each role's slot y in list_pos, not its live position;
                // PlayAnimation skips roles already playing that animation.
                if (pos.y > list_pos[item.pos_index].y)
                {
                    if (aniObj.name == EEfect.fire.ToString() || aniObj.name == EEfect.electric.ToString())
                    {
                        PlayAnimation(item, EAnimation.denth);
                    }

                    if (aniObj.name == EEfect.magma.ToString())
                    {
                        PlayAnimation(item, EAnimation.falldown);
                    }

                    if (aniObj.name == EEfect.lurker.ToString())
                    {
                        PlayAnimation(item, EAnimation.blood);
                    }
                }
            }

            // Wind and water compare live positions instead: any role below the effect has its
            // tweens paused and is carried up at the effect's speed.
            if (aniObj.name == EEfect.wind.ToString() || aniObj.name == EEfect.water.ToString())
            {
                foreach (Role role in list.ToList())
                {
                    var obj = role.obj;
                    var objPos = obj.transform.localPosition;

                    if (pos.y > objPos.y)
                    {
                        obj.transform.DOPause();
                        objPos.y += move_speed * Time.deltaTime;
                        obj.transform.localPosition = objPos;
                        PlayAnimation(role, EAnimation.hit);
                    }
                }
            }

            if (aniObj.transform.localPosition.y >= height)
            {
                pos.y = -Screen.height / 2;
                aniObj.transform.localPosition = pos;
                aniObj.SetActive(false);
                show_effect = false;
                // Destroys every role on the targeted panel, the player's own included if it stood
                // there, then clears any children left on the panel.
                RemoveRoleFromList(direction);
                GameTool.RemoveAllChild(parent);
                if (is_left)
                {
                    left_num = 0;
                    txt_left_num.text = "0";
                }
                else
                {
                    right_num = 0;
                    txt_right_num.text = "0";
                }

                if (next_question != null && !is_fail)
                {
                    showquestion(next_question);
                }
            }
        }
    }

    /// <summary>
    /// Counts i from 7 down to 0 with one-second realtime waits. For i of 5 or less the time_less_i
    /// sprite and tick sound play, and for i above 2 (7 to 3, five times) a MoveRoles shuffle
    /// starts. After i = 0 and a further 0.5 s the answer is sent.
    /// </summary>
    IEnumerator TimeLess()
    {
        int all_time = second_time + second_pre;
        for (int i = all_time; i >= 0; i--)
        {
            if (i <= second_time)
            {
                less_time.GetComponent<Image>().sprite =
                    UIManager.GetInstance().GetSprite("time_less_" + i.ToString());
                less_time.SetActive(true);
                PlayAudio(EMusic.time.ToString());
            }

            if (i > 2)
            {
                StartCoroutine(MoveRoles());
            }

            yield return new WaitForSecondsRealtime(1);
            if (i == 0)
            {
                yield return new WaitForSecondsRealtime(0.5f);
                // Without a button choice, the answer is the side the player's role stands on:
                // player_left gives EAnswer.right and anything else EAnswer.wrong. A positive
                // cur_select overrides it.
                var result = myObj.transform.parent.name == "player_left"
                    ? EAnswer.right.GetHashCode()
                    : EAnswer.wrong.GetHashCode();
                if (cur_select > 0)
                {
                    result = cur_select;
                }

                SendAnswer(result);
            }
        }
    }

    /// <summary>
    /// Advances a slot one column right by 115; past x = 115 it wraps to -115 and moves up one row
    /// by role_heght. Example: (115, -400) becomes (230, -400), which wraps to (-115, -300).
    /// </summary>
    void ResetDisPosition(ref Vector3 pos)
    {
        pos.x += panel_width / 2;
        if (pos.x > panel_width / 2)
        {
            pos.x = -panel_width / 2;
            pos.y += role_heght;
        }
    }

    /// <summary>
    /// The matching roles are copied first so list_role can be modified during the loop, and each
    /// object is destroyed immediately rather than at frame end.
    /// </summary>
    void RemoveRoleFromList(int direction)
    {
        var list = list_role.FindAll(q => q.direction == direction).ToList();
        foreach (var item in list)
        {
            DestroyImmediate(item.obj, true);
            list_role.Remove(item);
        }
    }

    /// <summary>
    /// Refreshes both counters from the panels' child counts, then moves half of list (rounded
    /// down) into slots 0, 1, 2… of the target panel, one every 0.1 s, taking roles from the end of
    /// list. Example: 25 roles move 12 into slots 0 to 11. The moved entries are removed from the
    /// caller's list.
    /// </summary>
    IEnumerator MovelHaflRole(List<Role> list, int direction)
    {
        txt_left_num.text = player_left.transform.childCount.ToString();
        txt_right_num.text = player_right.transform.childCount.ToString();
        var parent = direction == EPlayerPos.right.GetHashCode() ? player_right : player_left;
        int num = list.Count / 2;
        for (int i = 0; i < num; i++)
        {
            var count = list.Count;
            var role = list[count - 1];
            role.direction = direction;
            role.obj.transform.SetParent(parent.transform);
            role.pos_index = i;
            role.obj.name = "role_" + i;
            role.obj.transform.SetAsFirstSibling();
            role.obj.transform.DOLocalMove(list_pos[i], 0.5f);
            ChangeRoleNum(direction);
            list.Remove(role);
            yield return new WaitForSecondsRealtime(0.1f);
        }

        yield return new WaitForSecondsRealtime(0.5f);
    }

    /// <summary>
    /// Shifts one from the left count to the right count when direction is right, and the reverse
    /// otherwise, working on the displayed text; the locals shadow the fields, so the left_num and
    /// right_num fields stay unchanged.
    /// </summary>
    private void ChangeRoleNum(int direction)
    {
        int left_num = int.Parse(txt_left_num.text);
        int right_num = int.Parse(txt_right_num.text);
        if (direction == EPlayerPos.right.GetHashCode())
        {
            left_num--;
            right_num++;
        }
        else
        {
            left_num++;
            right_num--;
        }

        txt_left_num.text = left_num.ToString();
        txt_right_num.text = right_num.ToString();
    }

    /// <summary>
    /// After 0.1 s, if one panel has no roles apart from the player's and the other panel has some,
    /// half of the other panel's roles move over, so both sides are populated again after a sweep.
    /// </summary>
    IEnumerator MoveHalfRoles()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        var list_l = list_role.FindAll(q => q.direction == EPlayerPos.left.GetHashCode() && q.is_me == false);
        var list_r = list_role.FindAll(q => q.direction == EPlayerPos.right.GetHashCode() && q.is_me == false);
        if (list_l.Count > 0 && list_r.Count == 0)
        {
            StartCoroutine(MovelHaflRole(list_l, EPlayerPos.right.GetHashCode()));
        }

        if (list_r.Count > 0 && list_l.Count == 0)
        {
            StartCoroutine(MovelHaflRole(list_r, EPlayerPos.left.GetHashCode()));
        }
    }

    /// <summary>
    /// Moves up to min(roles / 2, 10) roles, one every 0.5 s. Each time it takes a random
    /// non-player role from the panel holding more of them (the left on a tie) and sends it to the
    /// other panel. Example: 50 roles give 10 moves, 7 roles give 3.
    /// </summary>
    IEnumerator MoveRoles()
    {
        int count = list_role.Count;
        int move_count = count / 2;
        if (move_count > 10)
        {
            move_count = 10;
        }

        if (move_count > 0)
        {
            for (int i = 0; i < move_count; i++)
            {
                var list_left = list_role.FindAll(q => q.direction == EPlayerPos.left.GetHashCode() && q.is_me == false);
                var list_right = list_role.FindAll(q => q.direction == EPlayerPos.right.GetHashCode() && q.is_me == false);
                if (list_left.Count >= list_right.Count)
                {
                    int index = Random.Range(0, list_left.Count);
                    var role = list_left[index];
                    MoveRole(role, EPlayerPos.right.GetHashCode());
                }
                else
                {
                    int index = Random.Range(0, list_right.Count);
                    var role = list_right[index];
                    MoveRole(role, EPlayerPos.left.GetHashCode());
                }

                yield return new WaitForSecondsRealtime(0.5f);
            }
        }
    }

    /// <summary>
    /// Puts role into the first free slot of the target panel: walking that panel's roles by
    /// pos_index, _index counts up while pos_index matches the position in the walk. Indexes 0, 1,
    /// 3 give slot 2, and the role takes the sibling index of the role holding 3; with no gap it
    /// takes the slot after the last one. The role then tweens to its slot, and the displayed
    /// counts shift by one.
    /// </summary>
    void MoveRole(Role role, int direction)
    {
        var self = list_role.FindAll(q => q.direction == direction).OrderBy(q => q.pos_index).ToList();
        if (self != null)
        {
            int _index = 0;
            int sibling_index = 0;
            foreach (var item in self)
            {
                sibling_index = item.obj.transform.GetSiblingIndex();
                if (item.pos_index - _index > 0)
                {
                    break;
                }

                _index++;
            }

            var parent = direction == EPlayerPos.right.GetHashCode() ? player_right : player_left;
            role.obj.transform.SetParent(parent.transform);
            role.obj.transform.SetSiblingIndex(sibling_index);
            role.direction = direction;
            role.pos_index = _index;
            role.obj.name = "role_" + _index;
            role.obj.transform.DOLocalMove(list_pos[_index], 0.3f);
            ChangeRoleNum(direction);
        }

        // Second pass over the panel, now including the moved role. Each role is sent to the first
        // sibling in pos_index order, so the highest index ends up first and lower slots draw over
        // higher ones. A role whose pos_index exceeds its 1-based position i by 2 or more moves to
        // slot i, e.g. indexes 0, 1, 5 give i = 3, so 5 becomes 3.
        var list = list_role.FindAll(q => q.direction == direction).OrderBy(q => q.pos_index).ToList();
        int i = 0;
        foreach (var item in list)
        {
            item.obj.transform.SetAsFirstSibling();
            i++;
            if (item.pos_index - i >= 2)
            {
                item.pos_index = i;
                item.obj.transform.DOLocalMove(list_pos[i], 0.3f);
            }
        }
    }

    /// <summary>
    /// Thin wrapper that passes an audio key to BaseUI.PlayAudio.
    /// </summary>
    private void PlayAudio(string key)
    {
        base.PlayAudio(key);
    }
}
