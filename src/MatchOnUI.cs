/*
 * Runs a timed true/false quiz round drawn as two crowds of animated roles. The left crowd stands
 * for the "right" answer, the right crowd for "wrong", and the player's own role sits in one of
 * them. InitUI builds both crowds and a plan of crowd moves, ReadyGo asks for the first question,
 * and Execute passes server replies to showquestion and BattleSig. During each countdown TimeLess
 * shifts other roles between crowds in batches, and the answer moves the player's role. BattleSig
 * then picks an effect that Update sweeps up one side, deleting that crowd. On a correct answer
 * UpdateRoleMove refills the emptied side and shows the held next question; on a wrong one the
 * result panel opens.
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

public class MatchOnUI : BaseUI
{

    #region param


    /// <summary>
    /// Question panel; ShowChoose shows and hides it together with the answer buttons.
    /// </summary>
    [SerializeField] private GameObject boss_ask;
    /// <summary>
    /// Container of the crowd for the "right" answer. SendAnswer and TimeLess read a parent name of
    /// "player_left" as that answer.
    /// </summary>
    [SerializeField] private GameObject player_left;
    /// <summary>
    /// Container of the crowd for the "wrong" answer, matched by the parent name "player_right".
    /// </summary>
    [SerializeField] private GameObject player_right;
    /// <summary>
    /// Countdown image; TimeLess swaps its sprite each second and SendAnswer hides it.
    /// </summary>
    [SerializeField] private GameObject less_time;
    /// <summary>
    /// Coin total for the run, replaced with the server value after each correct answer.
    /// </summary>
    [SerializeField] private Text txt_gold;
    /// <summary>
    /// Experience earned this run, parsed as an int and added to by BattleSig, so it must always
    /// hold a number.
    /// </summary>
    [SerializeField] private Text txt_exp;
    /// <summary>
    /// Coin bonus of the current question.
    /// </summary>
    [SerializeField] private Text txt_gold_cur;
    /// <summary>
    /// Experience bonus of the current question.
    /// </summary>
    [SerializeField] private Text txt_exp_cur;
    [SerializeField] private Text txt_question;
    [SerializeField] private Text txt_left_num;
    [SerializeField] private Text txt_right_num;


    /// <summary>
    /// Parent for the sweep effect; ChangeEffect clears it before creating a new effect.
    /// </summary>
    [SerializeField] private GameObject obj_effect;



    /// <summary>
    /// The sweep effect now under obj_effect. Update moves it only while show_effect is set.
    /// </summary>
    private GameObject aniObj;

    /// <summary>
    /// Streak count from the server; the share text and the result panel use it.
    /// </summary>
    private Text txt_clain;

    /// <summary>
    /// Size of a full crowd; also the number of layout slots AddMoveRolesToList builds.
    /// </summary>
    private int total_num = 50;


    private int left_num;

    private int right_num;

    /// <summary>
    /// Upward speed of the sweep in local units per second, since Update scales it by
    /// Time.deltaTime.
    /// </summary>
    private int move_speed = 2500;

    /// <summary>
    /// Seconds shown by the countdown (5 down to 0). It also sets the batch count: second_time + 1
    /// = 6 MoveNum entries.
    /// </summary>
    private int second_time = 5;

    /// <summary>
    /// Lead-in seconds before the countdown number appears; crowd batches already run during them.
    /// </summary>
    private int second_pre = 2;

    /// <summary>
    /// Set by BattleSig to start the sweep in Update, cleared once the effect leaves the top.
    /// </summary>
    private bool show_effect = false;

    /// <summary>
    /// Side the sweep hits: true for player_left, false for player_right.
    /// </summary>
    private bool is_left;

    private GameObject ExitConfirmUI;
    private GameObject account_role_node;

    /// <summary>
    /// Width of the grid the crowds are laid out on. ResetDisPosition steps x by half of it, so
    /// columns sit near -115, 0 and 115.
    /// </summary>
    private int panel_width = 230;

    /// <summary>
    /// Vertical distance between rows of the grid.
    /// </summary>
    private int role_heght = 100;

    /// <summary>
    /// Jitter range: most placements add Random.Range(-20, 20), which gives -20..19 because the int
    /// overload excludes its upper bound.
    /// </summary>
    private int offset = 20;

    /// <summary>
    /// Grid origin set by InitUI: x = -230/2 = -115, y = -((50/2)/3)*100/2 = -(8*100/2) = -400, all
    /// in integer math.
    /// </summary>
    private Vector3 startPos;

    private Vector3 roleScale = new Vector3(0.3f, 0.3f, 0.3f);

    /// <summary>
    /// Running layout cursor shared by InitPlayers and UpdateRoleMove; each resets it to startPos
    /// before use.
    /// </summary>
    private Vector3 disPos = new Vector3(0, 0, 0);

    /// <summary>
    /// Wrapper of the player's own role. SendAnswer and TimeLess read its parent to know which
    /// answer it stands on.
    /// </summary>
    private GameObject myObj;

    /// <summary>
    /// True once an answer is taken for the current question. It stops TimeLess and lets SendAnswer
    /// post only once per question.
    /// </summary>
    private bool is_select = false;

    /// <summary>
    /// Set by BattleSig on a wrong answer. It keeps Update from starting UpdateRoleMove, so the
    /// crowds are not refilled after a loss.
    /// </summary>
    private bool is_fail = false;

    private GameObject music_obj;
    private GameObject music_hit;

    private GameObject readygo;
    /// <summary>
    /// Template for the player's role wrapper; GetMyRoleModel clones it and shows its "img_me"
    /// child.
    /// </summary>
    private GameObject modle_bg;

    /// <summary>
    /// Plan and bookkeeping for moving roles between the "right" and "fail" sides during a
    /// countdown.
    /// </summary>
    private RoleMove role_move;

    /// <summary>
    /// Question parsed from a correct answer's reply, shown by UpdateRoleMove after the crowd is
    /// refilled.
    /// </summary>
    private template_question next_question;

    private int question_template_id;

    #endregion

    #region main

    public MatchOnUI()
    {
    }


    /// <summary>
    /// Binds the named buttons to BtnClieck and looks up the child nodes this screen uses. Then it
    /// sets the UI type and starts the first round through InitUI.
    /// </summary>
    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
        BindClick(new string[]
        {
            "btn_exit", "btn_ok", "btn_wrong", "btn_account_exit",
            "btn_account_continue", "btn_exit_cancel", "btn_exit_confirm", "btn_share"
        });

        music_obj = GameTool.FindTheChild(gameObject, "music").gameObject;
        music_hit = GameTool.FindTheChild(gameObject, "music_hit").gameObject;

        readygo = GameTool.FindTheChild(gameObject, "readygo").gameObject;

        modle_bg = GameTool.FindTheChild(gameObject, "modle_bg").gameObject;

        ExitConfirmUI = GameTool.FindTheChild(gameObject, "ExitConfirmUI").gameObject;

        txt_clain = GameTool.FindTheChild(gameObject, "txt_clain").gameObject.GetComponent<Text>();

        txt_question = GameTool.FindTheChild(boss_ask, "txt_question").gameObject.GetComponent<Text>();
        txt_gold_cur = GameTool.FindTheChild(boss_ask, "txt_gold_cur").gameObject.GetComponent<Text>();
        txt_exp_cur = GameTool.FindTheChild(boss_ask, "txt_exp_cur").gameObject.GetComponent<Text>();

        account_role_node = GameTool.FindTheChild(gameObject, "account_role").gameObject;
        IniUIData();
        InitUI();
    }


    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }


    /// <summary>
    /// Clears memory, plays the "ready"/"go" animation and sounds, then requests the first
    /// question. It waits 0.8 s + 1.0 s in real time, so a zero time scale does not stall it.
    /// </summary>
    private IEnumerator ReadyGo()
    {
        GameTool.ClearMemory();

        readygo.SetActive(true);
        readygo.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false);
        PlaySoundByKey(Enum.GetName(typeof(EMusic), EMusic.ready));
        yield return new WaitForSecondsRealtime(0.8f);
        PlaySoundByKey(Enum.GetName(typeof(EMusic), EMusic.go));
        yield return new WaitForSecondsRealtime(1.0f);

        readygo.SetActive(false);
        RequestSubject();
    }

    /// <summary>
    /// Registers this screen as KeepAbove, removes the loading screen and clears memory.
    /// </summary>
    public override void IniUIData()
    {
        base.IniUIData();
        UiId = EUiId.MatchOnUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;
        UIManager.GetInstance().RemoveUI(EUiId.LoadUI);
        GameTool.ClearMemory();
    }

    /// <summary>
    /// Starts a round: resets the counters, builds both crowds, plans the first countdown's moves
    /// and runs ReadyGo. The continue button calls it again to restart.
    /// </summary>
    public void InitUI()
    {
        total_num = 50;
        is_fail = false;
        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
        txt_exp.text = "0";
        txt_clain.text = "0";
        startPos = new Vector3(-panel_width / 2,
            -(((total_num / 2) / 3) * role_heght / 2), 0);

        // Random.Range(25, 27) gives 25 or 26, so the crowds split 25/25 or 26/24.
        left_num = Random.Range(25, 27);
        right_num = total_num - left_num;
        txt_left_num.text = left_num.ToString();
        txt_right_num.text = right_num.ToString();


        // Shows the enabled role in account_role_node with the fail animation; the Find expects
        // one enabled role to exist.
        int role_template_id = Player.account_data.role_instance_list
            .Find(q => q.role_state == (int)ERoleStatus.enable)
            .role_template_id.Value;

        UIManager.GetInstance().SetCurrentRoleModel(role_template_id, account_role_node, EAnimation.fail);

        // Left is built first, and InitPlayers creates the player's role only while myObj is null,
        // so on a first start it lands on the left.
        InitPlayers(player_left, left_num);
        InitPlayers(player_right, right_num);

        // The plan needs both crowds built, because it reads their child counts.
        InitRoleMove();

        UIManager.GetInstance().PlayBackMic("bgm3");
        StartCoroutine(ReadyGo());
    }

    /// <summary>
    /// Asks the server for a question; the reply comes back through Execute as get_single_question.
    /// </summary>
    public void RequestSubject()
    {
        string pstr =
            "{type:\"get_single_question\",account_instance_id:\"" +
            Player.uid + "\"}";
        PostMessage(GameDefine.http_logic, pstr);
    }

    /// <summary>
    /// Handles both button presses and the timeout. If the player's role stands on the other
    /// answer's side, it moves there first, then posts the answer. Nothing is posted when is_select
    /// is already set or myObj is null, yet the buttons are hidden and is_select is set either way.
    /// </summary>
    public void SendAnswer(int answer)
    {
        less_time.SetActive(false);
        ShowChoose(false);
        if (!is_select && myObj != null)
        {
            if (answer == (int)EAnswer.right && myObj.transform.parent.name == "player_right")
            {
                MoveMyPostion(player_left);
            }

            if (answer == (int)EAnswer.wrong && myObj.transform.parent.name == "player_left")
            {
                MoveMyPostion(player_right);
            }
            
            PostMessage(GameDefine.http_logic, "{type:\"answer_single_question\",account_instance_id:\"" +
                                         Player.uid + "\",answer:\"" + answer + "\"}");
        }

        is_select = true;
    }


    /// <summary>
    /// Puts the player's role next to a random member of the target crowd. The pick comes from the
    /// back half, [count/2, count-1): with 26 children the index is 13..24. It is then placed one
    /// sibling after that member and tweened over 0.5 s to its position, shifted -60..59 in x and
    /// -20..-1 in y.
    /// </summary>
    public void MoveMyPostion(GameObject parent)
    {
        int count = parent.transform.childCount;
        int right_index = Random.Range(count / 2, count - 1);
        
        int sibing_index =parent.transform.GetChild(right_index).GetSiblingIndex();
        Vector3 pos = parent.transform.GetChild(right_index).transform.localPosition;

        pos.x += Random.Range(-(offset) * 3, (offset) * 3);
        pos.y += Random.Range(-(offset), 0);
        
        
        myObj.transform.SetParent(parent.transform);
        myObj.transform.SetSiblingIndex(sibing_index+1);
        myObj.transform.DOLocalMove(pos, 0.5f);
    }

    /// <summary>
    /// Routes server replies. A reply that fails to parse or has a code other than ok is dropped
    /// with no other effect.
    /// </summary>
    public override void Execute(OpCode eventCode, object message)
    {
        if (eventCode == OpCode.get_single_question)
        {
            CommObj<template_question> question;
            if (CommTool.ReadObj(message.ToString(), out question))
            {
                if (question.code == (int)Rsp_Code.ok)
                {
                    showquestion(question.data);
                }
            }
        }

        if (eventCode == OpCode.answer_single_question)
        {
            CommObj<AnswerNext> an;
            if (CommTool.ReadObj(message.ToString(), out an))
            {
                if (an.code == (int)Rsp_Code.ok)
                {
                    
                    StartCoroutine(BattleSig(an.data));
                }
            }
        }
    }

    /// <summary>
    /// Fills the panel from a question, clears is_select for the new question and shows the
    /// buttons, which starts the TimeLess countdown.
    /// </summary>
    public void showquestion(template_question tquestion)
    {
        question_template_id = tquestion.question_template_id;
        txt_question.text = tquestion.question_text;
        txt_exp_cur.text = tquestion.question_exp_bouns.ToString();
        txt_gold_cur.text = tquestion.question_coin_bouns.ToString();
        is_select = false;
        ShowChoose(true);
    }

    #endregion

    #region 动画

    /// <summary>
    /// Does the same as the sweep in Update, but each call adds move_speed whole, with no
    /// Time.deltaTime scaling. It also forces the effect's x onto the swept crowd each call.
    /// </summary>
    private void UpdateTween(int num)
    {
        if (show_effect && aniObj != null)
        {
            Vector3 pso = aniObj.transform.localPosition;
            pso.x = is_left ? player_left.transform.localPosition.x : player_right.transform.localPosition.x;

            pso.y += move_speed;
            aniObj.transform.localPosition = pso;
            aniObj.SetActive(true);

            var end_height = aniObj.GetComponent<RectTransform>().sizeDelta.y + Screen.height / 2;
            GameObject obj = player_right;
            if (is_left)
            {
                obj = player_left;
            }

            for (int i = 0; i < obj.transform.childCount; i++)
            {
                GameObject g = obj.transform.GetChild(i).gameObject;
                Vector3 game_pso = g.transform.localPosition;
                if (pso.y > game_pso.y)
                {
                    if (aniObj.name == Enum.GetName(typeof(EEfect), EEfect.wind) ||
                        aniObj.name == Enum.GetName(typeof(EEfect), EEfect.water))
                    {
                        g.transform.DOPause();
                        game_pso.y += move_speed;
                        g.transform.localPosition = game_pso;
                    }
                }
            }

            if (aniObj.transform.localPosition.y >= end_height)
            {
                pso.y = -Screen.height / 2;
                aniObj.transform.localPosition = pso;
                aniObj.SetActive(false);
                show_effect = false;

                GameTool.RemoveAllChild(obj);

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
                
                if (!is_fail)
                {
                    StartCoroutine(UpdateRoleMove());
                }
                
               
            }
        }
    }

    /// <summary>
    /// Picks a weighted effect for the current map's group. A roll in [0, 10000) is reduced by each
    /// entry's effect_get_chance until it drops to 0 or below. For example, with chances 3000 and
    /// 7000 a roll of 4500 becomes 1500, then -5500, so the second entry wins. If the roll outlasts
    /// the whole list, nothing is picked and aniObj keeps its earlier value.
    /// </summary>
    private void ChangeEffect()
    {
        int index = Random.Range(0, 10000);
        List<template_map_effect> list_mem = Singleton<DataController>.Instance.list_map_effect
            .FindAll(q => q.effect_group_id == Player.template_map_instance.effect_group_id);

        template_map_effect map_effect = null;

        for (int i = 0; i < list_mem.Count; i++)
        {
            index -= list_mem[i].effect_get_chance;
            if (index <= 0)
            {
                map_effect = list_mem[i];
                break;
            }
        }
        
        if (map_effect != null)
        {
            template_effect te =
                Singleton<DataController>.Instance.list_effect.Find(q =>
                    q.effect_template_id == map_effect.effect_template_id);

            GameObject g = UIManager.GetInstance().GetEffect(te.effect_file_name);

            
            if (g != null)
            {
                
                // Only one effect lives under obj_effect at a time.
                GameTool.RemoveAllChild(obj_effect);
                aniObj = Instantiate(g, obj_effect.transform);
                // Instantiate adds "(Clone)" to the name. Renaming to the file name lets Update
                // and the sound lookup compare it with EEfect names.
                aniObj.name = te.effect_file_name;
                if (aniObj.name == EEfect.lurker.ToString())
                {
                    Sprite s = UIManager.GetInstance().GetSprite(EEfect.lurker.ToString());
                    GameTool.FindTheChild(aniObj.gameObject, "ske_instance").GetComponent<Image>().sprite = s;
                }

            }
        }
    }

    #endregion

    #region 处理逻辑

    /// <summary>
    /// Plays the result of an answer: sound, a sweep through one crowd, then updated totals or the
    /// result panel. It waits 0.5 s before the sweep and 2 s after it, in real time.
    /// </summary>
    private IEnumerator BattleSig(AnswerNext answerNext)
    {
        // The nested reply is turned back into a JSON string so CommTool.ReadObj can parse it
        // again, as a question or as a result.
        JToken actObj = (JToken)JsonConvert.DeserializeObject(answerNext.nextjson.ToString());
        string next_json = JsonConvert.SerializeObject(actObj);
        // right == 1 means the answer was correct; every other value counts as a failure and ends
        // the run. The next question is held before the sweep, as UpdateRoleMove shows it once the
        // runners are in.
        if (answerNext.curAnswer.right == (int)EAnswer.right)
        {
            PlaySoundByKey(Enum.GetName(typeof(EMusic), EMusic.right));
            is_fail = false;
            CommObj<template_question> question;
            if (CommTool.ReadObj(next_json, out question))
            {
                if (question.code == (int)Rsp_Code.ok)
                {
                    next_question = question.data;
                }
            }
        }
        else
        {
            PlaySoundByKey(Enum.GetName(typeof(EMusic), EMusic.wrong));
            is_fail = true;
        }

        // Even on a wrong answer, the sweep plays before the result panel opens.
        ChangeEffect();

        if (aniObj != null)
        {
            // A reply answer equal to EAnswer.right sweeps player_right; any other value sweeps
            // player_left.
            is_left = answerNext.curAnswer.answer == (int)EAnswer.right ? false : true;

            var pos = aniObj.transform.localPosition;
            pos.x = is_left ? player_left.transform.localPosition.x : player_right.transform.localPosition.x;
            aniObj.transform.localPosition = pos;

            yield return new WaitForSecondsRealtime(0.5f);
            
            
            // From here Update moves the effect each frame, lifts roles and deletes the swept
            // crowd.
            show_effect = true;
            
            UIManager.GetInstance().PlaySpecailSound(music_obj, aniObj.name);
            UIManager.GetInstance().PlaySpecailSound(music_hit,Enum.GetName(typeof(EMusic), EMusic.hit));
            yield return new WaitForSecondsRealtime(2.0f);
        }

        if (answerNext.curAnswer.right == (int)EAnswer.right)
        {
            Player.account_data.account_instance.account_current_coin = answerNext.curAnswer.account_current_coin;
            Player.account_data.account_instance.account_current_exp = answerNext.curAnswer.account_current_exp;
            // The run's experience builds up from each answer's stage_current_exp, while coins
            // take the server total.
            txt_exp.text = (Convert.ToInt32(txt_exp.text) + answerNext.curAnswer.stage_current_exp).ToString();
            txt_gold.text = answerNext.curAnswer.account_current_coin.ToString();
            txt_clain.text = answerNext.curAnswer.player_win_clain.ToString();
            // Tells other screens that the coin total changed.
            UIManager.GetInstance().processSocketMsg(new SocketMsg(OpCode.coin_update, 1));
        }
        else
        {
            //游戏结束

            CommObj<int> num;

            // The result panel opens only if the reply parses as CommObj<int>.
            if (CommTool.ReadObj(next_json, out num))
            {
                GameObject account_node = GameTool.FindTheChild(gameObject, "account_node").gameObject;
                GameTool.FindTheChild(account_node, "img_win").gameObject.SetActive(false);
                GameTool.FindTheChild(account_node, "img_fail").gameObject.SetActive(true);
                PlayRestultAnimation(Enum.GetName(typeof(EAnimation), EAnimation.fail));
                // Hides the four number nodes num0..num3; only num0 is then shown again.
                for (int i = 0; i <= 3; i++)
                {
                    GameObject g = GameTool.FindTheChild(account_node, "num" + i).gameObject;
                    g.SetActive(false);
                }

                GameTool.FindTheChild(account_node, "txt_stage").GetComponent<Text>().text =
                    answerNext.curAnswer.player_win_clain + "连对";
                
                GameTool.FindTheChild(account_node, "num0").gameObject.SetActive(true);

                GameObject itemlist = GameTool.FindTheChild(account_node, "item_list").gameObject;

                // Removes children of item_list's parent through GameTool.RemoveAllChild, with
                // "item_list" passed by name.
                GameTool.RemoveAllChild(itemlist.transform.parent.gameObject,"item_list");

                account_node.SetActive(true);
            }
        }
    }


    private void PlayRestultAnimation(string name)
    {
        PlayAudio(name);
    }
    #endregion


    public override void PushPara(object data)
    {
    }

    /// <summary>
    /// Shows or hides the answer buttons and the question panel. Only showing starts a countdown,
    /// so each shown question gets its own TimeLess.
    /// </summary>
    public void ShowChoose(bool show)
    {
        GameTool.FindTheChild(gameObject, "btn_choose").gameObject.SetActive(show);
        boss_ask.SetActive(show);

        if (show)
        {
            StartCoroutine(TimeLess());
        }
    }

    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);

        if (objclieck.name == "btn_share")
        {
            UIManager.GetInstance().ShareContent("我答对了"+txt_clain.text+"题，你能对几题","轮到你表演正真技术的时候了",GameDefine.http_share_img,GameDefine.http_share,1);
        }
        
        if (objclieck.name == "btn_ok")
        {
            SendAnswer((int)EAnswer.right);
        }

        if (objclieck.name == "btn_wrong")
        {
            SendAnswer((int)EAnswer.wrong);
        }

        if (objclieck.name == "btn_exit")
        {
            ExitConfirmUI.SetActive(true);
        }

        // Both the result panel's exit and the confirmed exit restore the menu music "bgm1" and
        // close this screen.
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

        // Restarts without leaving the screen: it hides the panels and rebuilds both crowds
        // through InitUI.
        if (objclieck.name == "btn_account_continue")
        {
            boss_ask.SetActive(false);
            GameTool.FindTheChild(gameObject, "account_node").gameObject.SetActive(false);
            InitUI();
        }
    }


    /// <summary>
    /// Clears a crowd and fills it with num roles along the shared grid walk. One random slot in
    /// 0..num-2 gets the player's role if none exists yet. A null model ends the loop early, so the
    /// crowd may be smaller than num. Each new role becomes the first sibling, which draws it
    /// behind the roles placed before it.
    /// </summary>
    void InitPlayers(GameObject parent, int num)
    {
        GameTool.RemoveAllChild(parent);
        disPos = startPos;
        int index = Random.Range(0, num - 1);
        for (int i = 0; i < num; i++)
        {
            GameObject game = null;
            if (index == i && myObj == null)
            {
                game = GetMyRoleModel();
                game.transform.SetParent(parent.transform.transform);
                myObj = game;
            }
            else
            {
                GameObject ran_objs = GetRandomRoleMode();
                game = Instantiate(ran_objs, parent.transform);
                if (game != null)
                {
                    AnimationState asta = game.GetComponent<SkeletonGraphic>().AnimationState;
                    asta.SetAnimation(0, Enum.GetName(typeof(EAnimation), EAnimation.run), true);
                }
            }

            if (game == null)
            {
                return;
            }


            game.transform.localScale = roleScale;

            // Jitter is added to the cursor itself, so y drift builds up down the whole crowd; x
            // is set back to -115 at each new row.
            disPos.x += Random.Range(-(offset), (offset));
            disPos.y += Random.Range(-(offset), (offset));
            game.transform.localPosition = disPos;
            game.name = "role_" + i;
            game.transform.SetAsFirstSibling();

            ResetDisPosition(ref disPos);
            if (index == i && myObj == null)
            {
                myObj = game;
            }
        }
    }


    /// <summary>
    /// Returns a random role model prefab, or null when the model list is empty.
    /// </summary>
    public GameObject GetRandomRoleMode()
    {
        GameObject obj = null;
        List<template_role_model> list = Singleton<DataController>.Instance.list_role_model;
        if (list.Count > 0)
        {
            int index = Random.Range(0, list.Count);
            obj = UIManager.GetInstance().GetRoleModel(list[index].role_model_template_id);
        }

        return obj;
    }


    /// <summary>
    /// Builds the player's role: the enabled role's base model, replaced by the model of any skin
    /// the player has enabled for it (the last match in the list wins). It is wrapped in a clone of
    /// modle_bg, with "img_me" moved above the model. The wrapper comes back with no parent, so
    /// callers must SetParent it.
    /// </summary>
    public GameObject GetMyRoleModel()
    {
        int role_template_id = Player.account_data.role_instance_list
            .Find(q => q.role_state == (int)ERoleStatus.enable)
            .role_template_id.Value;
        template_role temp_role =
            Singleton<DataController>.Instance.list_role.Find(q => q.role_template_id == role_template_id);
        int modelid = temp_role.role_init_model_id;
        List<template_skin> temp_skins =
            Singleton<DataController>.Instance.list_skin.FindAll(q => q.role_template_id == role_template_id);
        foreach (var itemp in temp_skins)
        {
            if (Player.account_data.skin_instance_list
                    .FindAll(q => q.skin_template_id == itemp.skin_template_id && q.skin_state == (int)ESkinStatus.enable).Count > 0)
            {
                modelid = itemp.skin_init_model_id;
            }
        }

        template_role_model temp_modle =
            Singleton<DataController>.Instance.list_role_model.Find(q =>
                q.role_model_template_id == modelid);
        GameObject model = UIManager.GetInstance().GetRoleModel(temp_modle.role_model_template_id);

        GameObject wrapper = Instantiate(modle_bg);
        wrapper.SetActive(true);


        GameObject obj = Instantiate(model, wrapper.transform);
        AnimationState asta = obj.GetComponent<SkeletonGraphic>().AnimationState;
        asta.SetAnimation(0, Enum.GetName(typeof(EAnimation), EAnimation.run), true);

        GameObject me_obj = GameTool.FindTheChild(wrapper, "img_me").gameObject;
        me_obj.transform.SetAsLastSibling();
        me_obj.SetActive(true);
        return wrapper;
    }

    /// <summary>
    /// Moves the sweep effect up each frame while show_effect is set. For wind and water effects,
    /// every role on the swept side that is below the effect has its tweens paused and is lifted at
    /// the same speed. When the effect reaches its own height plus half the screen, it is reset
    /// below the screen and hidden, the crowd is deleted and its count set to 0. If the answer was
    /// right, the refill starts.
    /// </summary>
    void Update()
    {
        if (show_effect && aniObj != null)
        {
            Vector3 pso = aniObj.transform.localPosition;

            pso.y += (move_speed * Time.deltaTime);
            aniObj.transform.localPosition = pso;
            aniObj.SetActive(true);

            // For example, an effect 800 high on a 1920-pixel screen stops at y = 800 + 960 =
            // 1760.
            var end_height = aniObj.GetComponent<RectTransform>().sizeDelta.y + Screen.height / 2;
            GameObject obj = player_right;
            if (is_left)
            {
                obj = player_left;
            }

            for (int i = 0; i < obj.transform.childCount; i++)
            {
                GameObject g = obj.transform.GetChild(i).gameObject;
                Vector3 game_pso = g.transform.localPosition;
                if (pso.y > game_pso.y)
                {
                    if (aniObj.name == Enum.GetName(typeof(EEfect), EEfect.wind) ||
                        aniObj.name == Enum.GetName(typeof(EEfect), EEfect.water))
                    {
                        g.transform.DOPause();
                        game_pso.y += (move_speed * Time.deltaTime);
                        g.transform.localPosition = game_pso;
                    }
                }
            }

            if (aniObj.transform.localPosition.y >= end_height)
            {
                pso.y = -Screen.height / 2;
                aniObj.transform.localPosition = pso;
                aniObj.SetActive(false);
                show_effect = false;

                GameTool.RemoveAllChild(obj);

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
                
                if (!is_fail)
                {
                    StartCoroutine(UpdateRoleMove());
                }
                
            }
        }
    }

    /// <summary>
    /// Counts i from 7 down to 0, one second apart. Numbers 5..0 appear only once i &lt;=
    /// second_time. Batches run for i = 7..2, taking move_list[7 - i], that is entries 0..5. After
    /// the wait at i = 0 the answer is sent from the side the player's role stands on, so standing
    /// still counts as a choice. An answer taken earlier ends the loop at its next check.
    /// </summary>
    private IEnumerator TimeLess()
    {
        int all_time = second_time + second_pre;
        for (int i = all_time; i >= 0; i--)
        {
            if (is_select)
            {
                break;
            }

            if (i <= second_time)
            {
                less_time.GetComponent<Image>().sprite = UIManager.GetInstance().GetSprite("time_less_" + i);
                less_time.SetActive(true);
                PlaySoundByKey(Enum.GetName(typeof(EMusic), EMusic.time));
            }

            if (role_move.move_list.Count > 0)
            {
                if (i > 1)
                {
                    StartCoroutine(MovePlayers(role_move.move_list[all_time - i]));
                }
                
            }

            yield return new WaitForSecondsRealtime(1.0f);

            if (i == 0)
            {
                int answer = myObj.transform.parent.name == "player_left" ? (int)EAnswer.right : (int)EAnswer.wrong;
                SendAnswer(answer);
            }
        }
    }

    /// <summary>
    /// Sorts a crowd's children by height, highest first, waits 3 s, then sets their sibling order
    /// so higher roles draw behind lower ones. The order is taken before the wait, so roles that
    /// move during it keep their earlier rank.
    /// </summary>
    private IEnumerator ReSetOrderIndex(GameObject obj)
    {
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            list.Add(obj.transform.GetChild(i).gameObject);
        }

        list = list.OrderByDescending(x => x.transform.localPosition.y).ToList();
        
        yield return new WaitForSecondsRealtime(3.0f);
        for (int i = 0; i < list.Count; i++)
        {
            list[i].transform.SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Steps the cursor one column right and wraps to a new row once x passes 115. Because
    /// placement jitter is added in between, a row holds two or three roles. For example, with x
    /// jitters of 5 and 3, the second step gives 115 + 8 = 123 &gt; 115, which wraps after two
    /// roles.
    /// </summary>
    void ResetDisPosition(ref Vector3 pos)
    {
        pos.x = pos.x + panel_width / 2;
        if (pos.x > panel_width / 2)
        {
            pos.x = -panel_width / 2;
            pos.y = pos.y + role_heght;
        }
    }

    /// <summary>
    /// Runs one planned batch. First, rm.right_num roles move from the "right" side to the "fail"
    /// side; then rm.fail_num roles move the other way, 0.1 s apart, with both count texts updated.
    /// A moved role is already the last child when the random neighbour is picked, and the
    /// exclusive bound of Random.Range(0, count - 1) keeps it from picking itself unless it is the
    /// only child.
    /// </summary>
    private IEnumerator MovePlayers(MoveNum rm)
    {
        // A batch stops once its side has no role left to move.
        if (rm.right_num > 0)
        {
            for (int i = 0; i < rm.right_num && role_move.list_right.Count > 0; i++)
            {
                List<GameObject> listObj = role_move.list_right;
                int index = Random.Range(0, listObj.Count);
                GameObject moveObj = listObj[index];
                if (moveObj != null)
                {
                    moveObj.transform.SetParent(role_move.fail_obj.transform);
                    listObj.RemoveAt(index);
                    int count = role_move.fail_obj.transform.childCount;
                    int rand_index = Random.Range(0, (count - 1));
                    GameObject rand_obj = role_move.fail_obj.transform.GetChild(rand_index).gameObject;

                    int sibing_index = rand_obj.transform.GetSiblingIndex();
                    
                    
                    Vector3 pos = rand_obj.transform.localPosition;

                    pos.x += Random.Range(-(offset), (offset));
                    pos.y += Random.Range(-(offset), (offset));
                    moveObj.transform.SetSiblingIndex(sibing_index+1);
                    moveObj.transform.DOLocalMove(pos, 0.5f);
                    role_move.fail_txt.text = (int.Parse(role_move.fail_txt.text) + 1).ToString();
                    role_move.right_txt.text = (int.Parse(role_move.right_txt.text) - 1).ToString();
                    
                    yield return new WaitForSecondsRealtime(0.1f);
                }
               
                
            }
            
            Vector3 movePos = startPos;
            // After the batch, every role on the side is laid out again from list_pos, with the
            // last child taking slot 0. list_pos has a slot for each role of a full crowd.
            for (int i = role_move.fail_obj.transform.childCount-1; i >= 0; i--)
            {
                movePos.x += Random.Range(-(offset), (offset));
                movePos.y += Random.Range(-(offset), (offset));

                movePos = role_move.list_pos[role_move.fail_obj.transform.childCount - (i + 1)];
                
                Transform trs = role_move.fail_obj.transform.GetChild(i);
                if (trs != null)
                {
                    trs.DOLocalMove(movePos, 0.5f);
                }

                ResetDisPosition(ref movePos);
            }


        }

        if (rm.fail_num > 0)
        {
            // Mirror of the batch above: roles go from the "fail" side to the "right" side, and
            // the counts change the other way.
            for (int i = 0; i < rm.fail_num && role_move.list_fail.Count > 0; i++)
            {
                List<GameObject> listObj = role_move.list_fail;
                int index = Random.Range(0, listObj.Count);
                GameObject moveObj = listObj[index];
                if (moveObj != null)
                {
                    moveObj.transform.SetParent(role_move.right_obj.transform);
                    listObj.RemoveAt(index);
                
                    int count = role_move.right_obj.transform.childCount;
                    int rand_index = Random.Range(0, (count - 1));
                    GameObject rand_obj = role_move.right_obj.transform.GetChild(rand_index).gameObject;
                    
                    int sibing_index = rand_obj.transform.GetSiblingIndex();

                    Vector3 pos = rand_obj.transform.localPosition;

                    pos.x += Random.Range(-(offset), (offset));
                    pos.y += Random.Range(-(offset), (offset));
                    moveObj.transform.SetSiblingIndex(sibing_index+1);
                    moveObj.transform.DOLocalMove(pos, 0.5f);

                    role_move.fail_txt.text = (int.Parse(role_move.fail_txt.text) - 1).ToString();
                    role_move.right_txt.text = (int.Parse(role_move.right_txt.text) + 1).ToString();
                    
                    yield return new WaitForSecondsRealtime(0.1f);
                }
                
                
            }
            
            Vector3 movePos = startPos;
            for (int i = role_move.right_obj.transform.childCount-1; i >= 0; i--)
            {
                movePos.x += Random.Range(-(offset), (offset));
                movePos.y += Random.Range(-(offset), (offset));
                movePos = role_move.list_pos[role_move.right_obj.transform.childCount - (i + 1)];
                
                Transform trs = role_move.right_obj.transform.GetChild(i);
                if (trs != null)
                {
                    trs.DOLocalMove(movePos, 0.5f);
                }


                ResetDisPosition(ref movePos);
            }
        }
    }

    /// <summary>
    /// Refreshes the move candidates from each side's current children. The player's role is always
    /// left out, so batches never move it.
    /// </summary>
    private void AddMoveRolesToList()
    {
        role_move.list_right.Clear();
        role_move.list_fail.Clear();
        role_move.list_pos.Clear();
        
        //添加right角色
        for (int i = 0; i < role_move.right_obj.transform.childCount; i++)
        {
            GameObject game = role_move.right_obj.transform.GetChild(i).gameObject;
            if (!game.Equals(myObj))
            {
                role_move.list_right.Add(game);
            }
        }

        //添加fail角色
        for (int i = 0; i < role_move.fail_obj.transform.childCount; i++)
        {
            GameObject game = role_move.fail_obj.transform.GetChild(i).gameObject;
            if (!game.Equals(myObj))
            {
                role_move.list_fail.Add(game);
            }
        }
        
        //添加保存目的地坐标
        
        Vector3 target_pos = startPos;
        // A precomputed grid slot with random jitter for each role of a full crowd (one side can
        // hold them all), reused as layout targets by MovePlayers.
        for (int i = 0; i < total_num; i++)
        {
            target_pos.x += Random.Range(-(offset), (offset));
            target_pos.y += Random.Range(-(offset), (offset));
            
            role_move.list_pos.Add(target_pos);
            ResetDisPosition(ref target_pos);
        }
        
        
    }


    /// <summary>
    /// Plans the first countdown. Roles on player_left count as "right" and those on player_right
    /// as "fail". total_right moves fail→right and total_fail moves right→fail, each 1/5 to under
    /// 1/2 of the source crowd. With 26 left and 24 right, total_right is 4..11 and total_fail is
    /// 5..12.
    /// </summary>
    private void InitRoleMove()
    {
        if (role_move == null)
        {
            role_move = new RoleMove();
        }


        role_move.right_obj = player_left;
        role_move.fail_obj = player_right;
        role_move.fail_txt = txt_right_num;
        role_move.right_txt = txt_left_num;
        role_move.move_list.Clear();
        role_move.list_fail.Clear();
        role_move.list_right.Clear();

        int old_right_num = player_left.transform.childCount;
        int old_fail_num = player_right.transform.childCount;
        int total_right = Random.Range(old_fail_num / 5, old_fail_num / 2);
        int total_fail = Random.Range(old_right_num / 5, old_right_num / 2);
        
        // Splits each total over six batches. Each of the first five takes Random.Range(0,
        // remaining), so at most remaining-1 (0 when nothing is left), and the last takes the
        // rest. The batches therefore always add up to the total. For example, 8 could split as 3,
        // 0, 2, 1, 0, 2.
        for (int i = 0; i <= second_time; i++)
        {
            MoveNum mn = new MoveNum();

            if (i == second_time)
            {
                mn.right_num = total_fail;
                mn.fail_num = total_right;
            }
            else
            {
                mn.right_num = Random.Range(0, total_fail);
                mn.fail_num = Random.Range(0, total_right);

                total_fail -= mn.right_num;
                total_right -= mn.fail_num;
            }

            role_move.move_list.Add(mn);
        }

        AddMoveRolesToList();
    }

    /// <summary>
    /// Refills the swept side after a correct answer. The swept side becomes "fail" and the
    /// surviving crowd becomes "right". The new crowd size is 40..50, and fail_add_num = size -
    /// survivors new roles run in one by one. It then rebuilds the move plan the same way
    /// InitRoleMove does, refreshes the candidate lists and shows the held next question.
    /// </summary>
    private IEnumerator UpdateRoleMove()
    {
        if (role_move == null)
        {
            role_move = new RoleMove();
        }
        
        role_move.list_fail.Clear();
        role_move.list_right.Clear();

        role_move.total_num = Random.Range(40, total_num+1);
        role_move.right_obj = is_left ? player_right : player_left;
        role_move.fail_obj = is_left ? player_left : player_right;
        role_move.fail_txt = is_left ? txt_left_num : txt_right_num;
        role_move.right_txt = is_left ? txt_right_num : txt_left_num;
        role_move.move_list.Clear();


        int right_num = role_move.right_obj.transform.childCount;

        if (right_num == 0)
        {
            // With no survivors, a random count is recorded in right_add_num and used in place of
            // the child count when working out fail_add_num and right_move.
            right_num = Random.Range(0,role_move.total_num/2);
            role_move.right_add_num = right_num;
        }
        else
        {
            role_move.right_add_num = 0;
        }


        role_move.fail_add_num = role_move.total_num -right_num;
        
        // Example: 26 survivors and a size of 45 give 19 new roles; fail_move is 3..8 and
        // right_move is 5..12.
        int fail_move = Random.Range(role_move.fail_add_num/5, role_move.fail_add_num/2);
        int right_move = Random.Range(right_num/5,right_num/2);
        
        for (int i = 0; i <= second_time; i++)
        {
            MoveNum mn = new MoveNum();
            
            if (i == second_time)
            {
                mn.right_num = right_move;
                mn.fail_num = fail_move;
            }
            else
            {
                mn.right_num = Random.Range(0, right_move);
                mn.fail_num = Random.Range(0,fail_move);

                right_move -= mn.right_num;
                fail_move -= mn.fail_num;
            }

            role_move.move_list.Add(mn);
        }
        
        disPos = startPos;
        
        for (int i = 0; i < role_move.fail_add_num; i++)
        {
           
            disPos.x += Random.Range(-(offset), (offset));
            disPos.y += Random.Range(-(offset), (offset));
            PlayerRunIn(role_move.fail_obj, role_move.fail_txt, disPos);
            ResetDisPosition(ref disPos);
            yield return new WaitForSecondsRealtime(0.1f);
            
        }
        
        
        yield return new WaitForSecondsRealtime(0.5f);
        // Waits for the run-in tweens before refreshing the lists, so the new roles are candidates
        // for the coming batches.
        AddMoveRolesToList();


        if (next_question != null)
        {
            showquestion(next_question);
        }
    }

    /// <summary>
    /// Spawns a role at a random x in -130..129 at the top edge, tweens it to its slot and adds 1
    /// to the side's count text.
    /// </summary>
    void PlayerRunIn(GameObject obj, Text txt, Vector3 pos)
    {
        Vector3 startPos = new Vector3(Random.Range(-130, 130), Screen.height / 2, 0);
        AddPlayer(obj, startPos, pos);
        txt.text = (int.Parse(txt.text) + 1).ToString();
    }

    /// <summary>
    /// Adds one role to a crowd and tweens it from pos to disPos over 0.5 s. The player's role is
    /// created again only when myObj is null. Other roles queue the run animation after 0.1 s
    /// instead of setting it at once.
    /// </summary>
    void AddPlayer(GameObject parent, Vector3 pos, Vector3 disPos)
    {
        GameObject game = null;
        if (myObj == null)
        {
            game = GetMyRoleModel();
            game.transform.SetParent(parent.transform.transform);
            myObj = game;
        }
        else
        {
            GameObject ran_objs = GetRandomRoleMode();
            game = Instantiate(ran_objs, parent.transform);
            if (game != null)
            {
                AnimationState asta = game.GetComponent<SkeletonGraphic>().AnimationState;
                asta.AddAnimation(0, Enum.GetName(typeof(EAnimation), EAnimation.run), true, 0.1f);
            }
        }

        if (game == null)
        {
            return;
        }


        game.transform.localScale = roleScale;

        game.transform.SetAsFirstSibling();
        
        game.transform.localPosition = pos;
        game.transform.DOLocalMove(disPos, 0.5f);
    }

    /// <summary>
    /// DebuggerHidden makes the debugger step over this wrapper.
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
    private void PlaySoundByKey(string key)
    {
        PlayAudio(key);
    }
}
