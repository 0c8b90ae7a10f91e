/*
 * Runs a timed question-and-answer boss battle screen against a game server. PushPara stores the
 * battle parameters and calls InitUI, which shows a ready animation and the player's HP, plays the
 * pre-battle chat, and then requests the first question. Server replies come back through Execute,
 * keyed by OpCode. A question reply starts ShowQuestion and the countdown. An answer reply updates
 * HP and rewards, then runs BattleSig, which ends in CheckEnd: that either asks for the next
 * question or runs BattleEnd to post a win or lose request. The is_select flag, shared by
 * SendAnswer, ShowQuestion and TimeLess, allows one answer post per question.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BridaNo.Model;
using UnityEngine.UI;
using System;
using UICore;
using DG.Tweening;
using GameHelper;
using Spine.Unity;


public class AnswerUI : BaseUI
{
	[SerializeField]
	GameObject boss_node;
	[SerializeField]
	GameObject role_node;
	[SerializeField]
	GameObject boss_ask;
	[SerializeField]
	GameObject user_blood;
	[SerializeField]
	GameObject boss_blood;
	[SerializeField]
	Text txt_gold;
	[SerializeField]
	Text txt_exp;
	[SerializeField]
	Text txt_gold_cur;
	[SerializeField]
	Text txt_exp_cur;
	[SerializeField]
	Text txt_question;
	[SerializeField]
	GameObject obj_role;
	[SerializeField]
	GameObject obj_effect;
	/// <summary>
	/// These are looked up by child name in InitUIOnAwake instead of being assigned in the
	/// inspector.
	/// </summary>
	GameObject user_role_node;
	GameObject user_role;
	GameObject account_role_node;
	GameObject account_role;
	GameObject account_node;
	GameObject less_time;
	GameObject light_obj;
	GameObject star_obj;
	GameObject ExitConfirmUI;

	/// <summary>
	/// Set by the btn_account_next handler and read when the enter_normal_stage_x reply arrives,
	/// where it replaces the stage held in battlePara.
	/// </summary>
	date_stage_instance stage_next;
	/// <summary>
	/// Assigned by PushPara and read by almost every method, so it must be set before InitUI runs;
	/// mapboss holds both HP values that CheckEnd tests.
	/// </summary>
	BattlePara battlePara;
	/// <summary>
	/// Holds the chat group ids for the current stage template; it is null when InitUI finds no
	/// match, and the answer and end-of-battle paths then dereference it.
	/// </summary>
	template_stage_chat stage_chat;

	/// <summary>
	/// True while a wrong-answer effect is animating; UpdateTween moves things only while it is
	/// true, and ShowQuestion skips its one-second wait when it is still set.
	/// </summary>
	bool show_effect;
	GameObject aniObj;
	/// <summary>
	/// False only between ShowQuestion showing the buttons and the first SendAnswer call;
	/// SendAnswer posts only while it is false, and TimeLess stops when it turns true.
	/// </summary>
	bool is_select;

	/// <summary>
	/// Resting position of the player's role, captured on awake before anything moves it; RoleRunIn
	/// tweens the role back here.
	/// </summary>
	Vector3 role_end_pos;
	/// <summary>
	/// Width of the effect area; the wind effect jitters the role in a range of plus or minus a
	/// quarter of it, so a width of 800 gives x between -200 and 200.
	/// </summary>
	Vector2 effect_size;
	GameObject music_obj;
	GameObject readygo;

	/// <summary>
	/// Pixels the effect (and a water or wind carried role) move on each tween update; second_time
	/// is the countdown's starting number.
	/// </summary>
	int move_speed = 50;
	int second_time = 5;
	/// <summary>
	/// Keeps the fire death animation to one play per effect pass; UpdateTween clears it when the
	/// effect leaves the top.
	/// </summary>
	public bool is_play_dead = false;
	/// <summary>
	/// The id of the question on screen, sent back with the answer.
	/// </summary>
	int question_template_id;
	//初始化数据
	public override void InitUIOnAwake()
	{
		// Every node lookup must come before role_end_pos and effect_size are read, and
		// InitRoleModel runs last because it fills the role nodes found here.
		base.InitUIOnAwake();

		BindClick(new string[] { "btn_exit", "btn_ok", "btn_wrong", "btn_account_exit", "btn_account_continue", "btn_exit_confirm", "btn_exit_cancel", "btn_account_next"});
		account_node = GameTool.FindTheChild(gameObject,"account_node").gameObject;
		user_role_node = GameTool.FindTheChild(gameObject, "user_role").gameObject;
		account_role_node = GameTool.FindTheChild(account_node, "account_role").gameObject;
		less_time = GameTool.FindTheChild(gameObject, "less_time").gameObject;
		obj_effect = GameTool.FindTheChild(gameObject, "effect").gameObject;
		music_obj = GameTool.FindTheChild(gameObject, "music").gameObject;
		readygo = GameTool.FindTheChild(gameObject, "readygo").gameObject;
		star_obj = GameTool.FindTheChild(gameObject, "star_obj").gameObject;
		light_obj = GameTool.FindTheChild(gameObject, "light_obj").gameObject;
		ExitConfirmUI = GameTool.FindTheChild(gameObject, "ExitConfirmUI").gameObject;
		
		role_end_pos = user_role_node.transform.localPosition;
		effect_size = obj_effect.GetComponent<RectTransform>().sizeDelta;
		IniUIData();
		UIManager.GetInstance().PlayBackMic("bgm3");
		InitRoleModel();
	}

	/// <summary>
	/// The waits use real time, so the about 1.8 second sequence also runs when Time.timeScale is
	/// zero.
	/// </summary>
	IEnumerator ReadyGo()
	{
		readygo.SetActive(true);
		SkeletonGraphic skeObj = readygo.GetComponent<SkeletonGraphic>();
		skeObj.AnimationState.SetAnimation(0, "animation", false);
		PlayAudio(Enum.GetName(typeof(EMusic), EMusic.ready));
		yield return new WaitForSecondsRealtime(0.8f);
		PlayAudio(Enum.GetName(typeof(EMusic), EMusic.go));
		yield return new WaitForSecondsRealtime(1f);
		readygo.SetActive(false);
	}

	public void InitRoleModel()
	{
		// Expects the account to hold a role in the enabled state; the first such role is used for
		// both the battle and the result panel.
		int? role_id = Player.account_data.role_instance_list.Find(q=>q.role_state==(int)ERoleStatus.enable).role_template_id;
		UIManager.GetInstance().SetCurrentRoleModel((int)role_id, user_role_node, EAnimation.run);
		UIManager.GetInstance().SetCurrentRoleModel((int)role_id, account_role_node, EAnimation.victory);
		// user_role is still null on this call, so RoleRunIn skips its animation step and only
		// places and tweens the node.
		RoleRunIn();
		account_role = GameTool.FindTheChild(account_role_node, "role_instance").gameObject;
		user_role = GameTool.FindTheChild(user_role_node, "role_instance").gameObject;
	}

	//多语言文字
	public override void InitLauguageText()
	{
		base.InitLauguageText();
	}

	public override void IniUIData()
	{
		base.IniUIData();
		UiId = EUiId.AnswerUI;
		uiType.rootType = EUIRootType.KeepAbove;
		uiType.showMode = EShowUIMode.DoNothing;
		// The loading screen is closed as soon as this screen initializes.
		UIManager.GetInstance().RemoveUI(EUiId.LoadUI);
	}

	/// <summary>
	/// Dialogue plays only until the stage has a first-pass date; each line stays for two seconds,
	/// chat_type 1 fills the boss bubble and any other type fills the role bubble.
	/// </summary>
	IEnumerator ShowChat(int groupid,bool request = false)
	{
		if (!battlePara.stage_instance.stage_first_pass_date.HasValue)
		{
			//显示多句对话
			List<template_chat> list_chat = Singleton<DataController>.Instance.list_chat.FindAll(q => q.chat_group_id == groupid);
			for (int n = 0; n < list_chat.Count; n++)
			{
				//对话BOSS在左边，否则在右边
				template_chat tchat = list_chat[n];
				boss_node.SetActive(false);
				role_node.SetActive(false);
				if (tchat.chat_type == 1)
				{
					GameTool.FindTheChild(boss_node, "txt_boss").GetComponent<Text>().text = tchat.chat_text;
					boss_node.SetActive(true);
				}
				else
				{
					GameTool.FindTheChild(role_node, "txt_role").GetComponent<Text>().text = tchat.chat_text;
					role_node.SetActive(true);
				}
				yield return new WaitForSecondsRealtime(2f);
			}
			boss_node.SetActive(false);
			role_node.SetActive(false);
		}

		// Only InitUI passes request as true, so the first question follows the opening chat;
		// after a pass the chat is skipped but the question still comes one second later.
		if (request)
		{
			yield return new WaitForSecondsRealtime(1f);
			RequestSubject();
		}       
	}

	/// <summary>
	/// Resets the screen for one battle attempt; it is called from PushPara and from both
	/// enter-stage replies.
	/// </summary>
	public void InitUI()
	{
		GameTool.ClearMemory();
		boss_ask.SetActive(false);
		GameTool.FindTheChild(gameObject, "btn_choose").gameObject.SetActive(false);
		StartCoroutine(ReadyGo());
		account_node.SetActive(false);
		txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
		// The exp counter starts at zero for each battle, and the answer reply adds to this text.
		txt_exp.text = "0";
		stage_chat = Singleton<DataController>.Instance.list_stage_chat.Find(q => q.stage_template_id == battlePara.stage_template.stage_template_id);


		// One HP icon per player HP point.
		ShowBlood(user_blood, battlePara.mapboss.player_current_hp);
		// The first question is requested only through ShowChat, so without chat data no question
		// is requested.
		if (stage_chat == null)
		{
			ShowToast("对话数据加载失败");			
		}
		else
		{
			StartCoroutine(ShowChat(Convert.ToInt32( stage_chat.stage_chat_before_battle_id),true));
		}
	}

	//发送答案
	public void SendAnswer(int answer)
	{
		// Buttons and countdown are hidden on every call, but only the first call for a question
		// posts; a timeout sends answer 0.
		if (!is_select)
		{
			PostMessage(GameDefine.http_logic,
			     "{type:\"answer_normal_question\"," +
			     "account_instance_id:\"" + Player.uid + "\"," +
			     "stage_instance_id:\"" + battlePara.stage_instance.stage_instance_id + "\"," +
			     "question_template_id:\"" + question_template_id + "\"," +
			     "answer:\"" + answer + "\"}");
		}
		is_select = true;
		less_time.SetActive(false);
		ShowChoose(false);
	}

	//请求题目
	public void RequestSubject()
	{
		// The reply is handled in Execute under OpCode.get_normal_question.
		PostMessage(GameDefine.http_logic, "{type:\"get_normal_question\"," +
		            "account_instance_id:\"" + Player.uid + "\"," +
		            "stage_instance_id:\"" + battlePara.stage_instance.stage_instance_id + "\"}");
	}

	/// <summary>
	/// The boss HP shown here reflects the last answer reply.
	/// </summary>
	IEnumerator ShowQuestion(CommObj<template_question> rtns)
	{
		ShowBloodBoss(battlePara.mapboss.boss_current_hp);
		question_template_id = rtns.data.question_template_id;
		txt_question.text = rtns.data.question_text;
		txt_exp_cur.text = rtns.data.question_exp_bouns.ToString();
		txt_gold_cur.text = rtns.data.question_coin_bouns.ToString();
		if (!show_effect)
		{
			yield return new WaitForSecondsRealtime(1f);
		}

		ShowChoose(true);
		// Cleared only after the buttons are visible, so a late timeout call from the previous
		// question cannot post for this one.
		is_select = false;
		yield return new WaitForSecondsRealtime(2f);
		StartCoroutine(TimeLess());
	}

	/// <summary>
	/// With second_time 5 it shows six sprites, time_less_5 down to time_less_0, one per second.
	/// The timeout answer follows the one second on time_less_0. If the player answered during that
	/// last second, SendAnswer's own is_select check stops a second post.
	/// </summary>
	IEnumerator TimeLess()
	{
		for (int i = second_time; i >= 0; i--)
		{
			if (is_select)
			{
				break;
			}
			less_time.GetComponent<Image>().sprite = UIManager.GetInstance().GetSprite("time_less_" + i);
			less_time.SetActive(true);
			PlayAudio(Enum.GetName(typeof(EMusic), EMusic.time));
			
			yield return new WaitForSecondsRealtime(1f);
			if (i == 0)
			{
				SendAnswer(0);
			}
		}
	}

	/// <summary>
	/// Each branch parses the reply with CommTool.ReadObj and does nothing when parsing fails.
	/// </summary>
	public override void Execute(OpCode eventCode, object message)
	{
		//进入关卡
		if (eventCode == OpCode.enter_normal_stage)
		{
			CommObj<map_HitBoss> rtns;
			if (CommTool.ReadObj<CommObj<map_HitBoss>>(message.ToString(), out rtns))
			{
				battlePara.mapboss = rtns.data;
				InitUI();
			}		
		}
		//进入下一个关卡
		if (eventCode == OpCode.enter_normal_stage_x)
		{
			CommObj<map_HitBoss> rtns;
			if (CommTool.ReadObj<CommObj<map_HitBoss>>(message.ToString(), out rtns))
			{
				// The new stage instance and template replace battlePara's before InitUI, so the
				// new stage's chat data and name are used.
				template_stage stage_t = Singleton<DataController>.Instance.list_template.Find(q => q.stage_template_id == stage_next.stage_template_id);
				battlePara.mapboss = rtns.data;
				Debug.Log("enter_normal_stage_x:");
				battlePara.stage_instance = stage_next;
				battlePara.stage_template = stage_t;
				InitUI();
			}
		}
		//请求题目
		if (eventCode == OpCode.get_normal_question)
		{
			CommObj<template_question> rtns;
			if (CommTool.ReadObj<CommObj<template_question>>(message.ToString(), out rtns))
			{
				if (rtns.code == (int)Rsp_Code.ok)
				{
					StartCoroutine(ShowQuestion(rtns));
				}
			}
		}
		//发送答案
		if (eventCode == OpCode.answer_normal_question)
		{
			CommObj<AnswerRep> rtns;
			if (CommTool.ReadObj<CommObj<AnswerRep>>(message.ToString(), out rtns))
			{
				if (rtns.code == (int)Rsp_Code.ok)
				{
					//根据新的用户血量显示血量
					battlePara.mapboss.player_current_hp = rtns.data.player_current_hp;
					battlePara.mapboss.boss_current_hp = rtns.data.boss_current_hp;
					battlePara.mapboss.player_win_clain = rtns.data.player_win_clain;
					
					ShowBlood(user_blood, rtns.data.player_current_hp);
					ShowBloodBoss(rtns.data.boss_current_hp);

					//计算经验金币
					if (rtns.data.right == (int)EAnswer.right)
					{
						Player.account_data.account_instance.account_current_coin = rtns.data.account_current_coin;
						Player.account_data.account_instance.account_current_exp = rtns.data.account_current_exp;
						txt_exp.text = (Convert.ToInt32(txt_exp.text) + rtns.data.stage_current_exp).ToString();
						txt_gold.text = rtns.data.account_current_coin.ToString();
						UIManager.GetInstance().processSocketMsg(new SocketMsg(OpCode.coin_update, 1));
					}

					// The fight animation and the right or wrong chat run at the same time.
					StartCoroutine(BattleSig(rtns.data.right));
					StartCoroutine(ShowChat(Convert.ToInt32(rtns.data.right == (int)EAnswer.right ? stage_chat.stage_chat_right_id : stage_chat.stage_chat_wrong_id)));
				}
			}
		}
		//战斗胜利
		if (eventCode == OpCode.win_nomal_stage)
		{
			CommObj<map_win> rtns;
			if (CommTool.ReadObj<CommObj<map_win>>(message.ToString(), out rtns))
			{
				// Collects the current stage, and a newly unlocked one, for the
				// client_stage_update message.
				List<date_stage_instance> stage_list = new List<date_stage_instance>();
				//更新账户
				Player.account_data.account_instance = rtns.data.account_instance;
				txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();

				//更新关卡信息并且把当前关卡显示出来
				for (int n = 0; n < Player.account_data.stage_instance_list.Count; n++)
				{
					if (Player.account_data.stage_instance_list[n].stage_instance_id == rtns.data.stage_cur.stage_instance_id)
					{
						Player.account_data.stage_instance_list[n] = rtns.data.stage_cur;
					}
				}
				date_stage_instance stage_new = rtns.data.stage_cur;
				battlePara.stage_instance = stage_new;
				stage_list.Add(rtns.data.stage_cur);

				//更新下一关关卡
				if (rtns.data.stage_new != null)
				{
					date_stage_instance stage_instance = Player.account_data.stage_instance_list.Find(q => q.stage_instance_id == rtns.data.stage_new.stage_instance_id);
					if (stage_instance == null)
					{
						Player.account_data.stage_instance_list.Add(rtns.data.stage_new);
						stage_list.Add(rtns.data.stage_new);
					}				
				}

				//更新皮肤
				foreach (data_skin_instance skin_item in rtns.data.list_skin)
				{
					data_skin_instance skin_edit = Player.account_data.skin_instance_list.Find(q => q.skin_instance_id == skin_item.skin_instance_id);
					if (skin_edit == null)
					{
						Player.account_data.skin_instance_list.Add(skin_item);
					}
					else
					{
						int skin_index = Player.account_data.skin_instance_list.IndexOf(skin_edit);
						Player.account_data.skin_instance_list[skin_index] = skin_item;
					}
				}

				//更新道具
				foreach (data_item_instance list_item in rtns.data.list_sitem)
				{
					data_item_instance item_edit = Player.account_data.item_instance_list.Find(q => q.item_instance_id == list_item.item_instance_id);
					if (item_edit == null)
					{
						Player.account_data.item_instance_list.Add(list_item);
					}
					else
					{
						int item_index = Player.account_data.item_instance_list.IndexOf(item_edit);
						Player.account_data.item_instance_list[item_index] = list_item;
					}
				}

				//显示战斗结算
				GameTool.FindTheChild(account_node, "txt_stage").GetComponent<Text>().text = battlePara.stage_template.stage_name;

				// The item_list row is cloned once per reward entry under its own parent.
				GameObject item_list = GameTool.FindTheChild(account_node, "item_list").gameObject;
				GameTool.RemoveAllChild(item_list.transform.parent.gameObject, "item_list");
				foreach (template_item titem in rtns.data.list_item)
				{
					GameObject obj_item = Instantiate(item_list);
					obj_item.transform.SetParent(item_list.transform.parent, false);
					// The amount shown is the reward entry's item_stack_max; name and icon come
					// from the matching item template.
					GameTool.FindTheChild(obj_item, "item_num").GetComponent<Text>().text = "+" + titem.item_stack_max;
					template_item t_item = Singleton<DataController>.Instance.list_item.Find(q => q.item_template_id == titem.item_template_id);
					if (t_item != null)
					{
						GameTool.FindTheChild(obj_item, "item_name").GetComponent<Text>().text = t_item.item_name;

						template_icon t_icon = Singleton<DataController>.Instance.list_icon.Find(q => q.icon_template_id == t_item.item_icon_id);
                        if (t_icon != null)
                        {
                        }
					}
					obj_item.SetActive(true);					
				}
				
				// The star count from the reply drives the star animation on the result panel.
				PlayRestultAnimation(EAnimation.victory, rtns.data.startnum);
				UIManager.GetInstance().processSocketMsg(new SocketMsg(OpCode.client_stage_update, stage_list));
				UIManager.GetInstance().processSocketMsg(new SocketMsg(OpCode.coin_update, 1));
			}
		}
		//战斗失败
		if (eventCode == OpCode.lose_nomal_stage)
		{
			CommObj<int> rtns;
			if (CommTool.ReadObj<CommObj<int>>(message.ToString(), out rtns))
			{
				GameTool.FindTheChild(account_node, "txt_stage").GetComponent<Text>().text = battlePara.stage_template.stage_name;
				GameObject item_list = GameTool.FindTheChild(account_node, "item_list").gameObject;
				GameTool.RemoveAllChild(item_list.transform.parent.gameObject, "item_list");
				PlayRestultAnimation(EAnimation.fail, 0);
			}
		}
	}

	/// <summary>
	/// Shows the result panel: win or fail image and the matching next or continue button. num0
	/// appears only for zero stars. The enum name serves as the animation name for the role and
	/// light and as the audio name.
	/// </summary>
	void PlayRestultAnimation(EAnimation result,int star_num)
	{
		account_node.SetActive(true);
		GameTool.FindTheChild(account_node,"img_win").gameObject.SetActive(result == EAnimation.victory);
		GameTool.FindTheChild(account_node,"img_fail").gameObject.SetActive(result == EAnimation.fail);
		GameTool.FindTheChild(account_node, "num0").gameObject.SetActive(star_num == 0);
		GameTool.FindTheChild(account_node,"btn_account_continue").gameObject.SetActive(result == EAnimation.fail);
		GameTool.FindTheChild(account_node, "btn_account_next").gameObject.SetActive(result == EAnimation.victory);

		string animtaion = Enum.GetName(typeof(EAnimation), result);

		if (account_role != null)
		{
			account_role_node.SetActive(true);
			account_role.GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, animtaion, true, 0.1f);
		}

		if(light_obj != null)
			light_obj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, animtaion, true);
		
		// Stars 1 to 3 play animation x1 to x3, so star_num 2 plays "x2"; any other value hides
		// the stars.
		if (star_num > 0 && star_num < 4)
		{
			star_obj.SetActive(true);
			star_obj.GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "x" + star_num.ToString(), false, 0.1f);
		}
        else
        {
			star_obj.SetActive(false);
        }

		PlayAudio(animtaion);	

	}
	/// <summary>
	/// Weighted random choice among the current map's effects. ran starts in 0 to 9999 and each
	/// chance is subtracted until it reaches zero or below. With chances 3000 and 7000 and ran
	/// 4500, it falls to 1500 and then to -5500, so the second effect is chosen. When the chances
	/// add up to less than ran, nothing is chosen and aniObj keeps its earlier object.
	/// </summary>
	void ChangeEffect()
	{
		int ran = UnityEngine.Random.Range(0, 10000);
		List<template_map_effect> map_list = Singleton<DataController>.Instance.list_map_effect.FindAll(q => q.effect_group_id == Player.template_map_instance.effect_group_id);
		template_map_effect map_effect = null;
		for (int n = 0; n < map_list.Count; n++)
		{
			ran -= map_list[n].effect_get_chance;
			if (ran <= 0)
			{
				map_effect = map_list[n];
				break;
			}
		}
		if (map_effect != null)
		{
			template_effect t_effect = Singleton<DataController>.Instance.list_effect.Find(q => q.effect_template_id == map_effect.effect_template_id);
			GameObject eff = UIManager.GetInstance().GetEffect(t_effect.effect_file_name);
            if (eff != null)
            {
				GameTool.RemoveAllChild(obj_effect);
				aniObj = Instantiate(eff, obj_effect.transform);
				aniObj.name = t_effect.effect_file_name;
				// The lurker effect takes its image from a sprite of the same name.
				if (aniObj.name == EEfect.lurker.ToString())
				{
					Sprite sp = UIManager.GetInstance().GetSprite(EEfect.lurker.ToString());
					GameTool.FindTheChild(aniObj.gameObject, "ske_instance").GetComponent<Image>().sprite = sp;
				}
			}				
		}
	}

	//战斗
	IEnumerator BattleSig(int right)
	{
		// A wrong answer plays an effect and brings the role back in after three seconds; a right
		// answer only pauses one second. Both paths end in CheckEnd.
		if (right != (int)EAnswer.right)
		{
			PlayAudio(Enum.GetName(typeof(EMusic), EMusic.wrong));
			//播放动画
			ChangeEffect();
			if (aniObj != null)
			{
				aniObj.SetActive(true);
				show_effect = true;

				int number = 0;
				UIManager.GetInstance().PlaySpecailSound(music_obj, aniObj.name);

				// Tweens a counter from 0 to 100 over five seconds only to get per-frame
				// callbacks; the movement in UpdateTween is per update, so its speed depends on
				// frame rate.
				var tween = DOTween.To(() => number, x => number = x, 100, 5);
				tween.OnUpdate(() => UpdateTween(number));
			}
			
			yield return new WaitForSecondsRealtime(3f);
			RoleRunIn();			
		}else
        {
			PlayAudio(Enum.GetName(typeof(EMusic), EMusic.right));
			yield return new WaitForSecondsRealtime(1f);
		}

		CheckEnd();
	}

	/// <summary>
	/// Raises the effect by move_speed on each update. Once it is above the role, water lifts the
	/// role, wind lifts it and shifts it sideways at random, and fire plays the death animation
	/// once. When its y reaches its own height plus the screen height (1480 for 400 and 1080), it
	/// is hidden, sent back to -Screen.height/2, and the flags are cleared.
	/// </summary>
	void UpdateTween(int num)
	{
		if (show_effect)
		{
            //从底部向顶部攻击
            float end_height = aniObj.GetComponent<RectTransform>().sizeDelta.y + Screen.height;
            Vector3 aniPos = aniObj.transform.localPosition;
            aniPos.y += move_speed;
            aniObj.transform.localPosition = aniPos;

            //角色也要移动
            Vector3 rolepos = user_role_node.transform.localPosition;
            if (aniPos.y > rolepos.y)
            {
                if (aniObj.name == Enum.GetName(typeof(EEfect), EEfect.water))
                {
                    //水
                    rolepos.y += move_speed;
                    user_role_node.transform.localPosition = rolepos;
                }
                if (aniObj.name == Enum.GetName(typeof(EEfect), EEfect.wind))
                {
                    //风
                    rolepos.y += move_speed;
                    rolepos.x = UnityEngine.Random.Range(-effect_size.x / 4, effect_size.x / 4);
                    user_role_node.transform.localPosition = rolepos;
                }
                if (aniObj.name == Enum.GetName(typeof(EEfect), EEfect.fire))
                {
                    //火
                    if (!is_play_dead)
                    {
                        user_role.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, Enum.GetName(typeof(EAnimation), EAnimation.denth), false);
                    }
                    is_play_dead = true;
                }
            }

            if (aniObj.transform.localPosition.y >= end_height)
            {
                aniPos.y = -Screen.height/2;
                aniObj.SetActive(false);
                show_effect = false;
                aniObj.transform.localPosition = aniPos;
                is_play_dead = false;
            }
        }      

	}

	private void Update()
	{

	}

	//角色移动
	void RoleRunIn()
	{
		if (user_role != null)
		{
			user_role.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, Enum.GetName(typeof(EAnimation), EAnimation.run), true);
		}
        Vector2 role_size = user_role_node.GetComponent<RectTransform>().sizeDelta;
		Vector3 rolePos = role_end_pos;
		rolePos.y = role_size.y + Screen.height / 2;
		user_role_node.transform.localPosition = rolePos;

		user_role_node.transform.DOLocalMove(role_end_pos, 2f);
	}

	//判断是否结束
	private void CheckEnd()
	{
		//boss
		if (battlePara.mapboss.boss_current_hp == 0)
		{			
			StartCoroutine(BattleEnd(Convert.ToInt32(stage_chat.stage_chat_win_id), OpCode.win_nomal_stage));
		}
		//user
		else if (battlePara.mapboss.player_current_hp == 0)
		{			
			StartCoroutine(BattleEnd(Convert.ToInt32(stage_chat.stage_chat_lose_id), OpCode.lose_nomal_stage));
		}
		else
		{
			RequestSubject();
		}
	}

	/// <summary>
	/// Waits for the closing chat before posting the result request.
	/// </summary>
	IEnumerator BattleEnd(int chatgroupid, OpCode opCode)
	{
		//结束对话
		if (!battlePara.stage_instance.stage_first_pass_date.HasValue)
		{
			yield return StartCoroutine(ShowChat(chatgroupid));
		}
		RequestEnd(opCode);
	}

	/// <summary>
	/// The OpCode's name is sent as the request type.
	/// </summary>
	public void RequestEnd(OpCode opcode)
	{
		PostMessage(GameDefine.http_logic,
			"{type:\""+opcode.ToString()+"\"," +
			"account_instance_id:\"" + Player.uid + "\"," +
			"stage_instance_id:\"" + battlePara.stage_instance.stage_instance_id + "\"}");
	}

	/// <summary>
	/// One icon per HP point; zero or negative HP shows none.
	/// </summary>
	void ShowBlood(GameObject blood,int hp)
	{
		GameObject item_list = GameTool.FindTheChild(blood, "item").gameObject;
		GameTool.RemoveAllChild(item_list.transform.parent.gameObject, "item");
		for (int n = 0; n < hp; n++)
		{
			GameObject obj_item = Instantiate(item_list);
			obj_item.transform.SetParent(item_list.transform.parent, false);
			obj_item.SetActive(true);
		}
	}

	/// <summary>
	/// Each full boss icon stands for two HP and an odd remainder adds one half icon, so 5 HP shows
	/// two full icons and one half.
	/// </summary>
	void ShowBloodBoss(int hp)
	{
		GameObject item_list = GameTool.FindTheChild(boss_blood, "item").gameObject;
		GameTool.RemoveAllChild(item_list.transform.parent.gameObject, "item");

		int blood_half = hp % 2;
		int blood_integer = hp / 2;
		for (int n = 0; n < blood_integer; n++)
		{
			GameObject obj_item = Instantiate(item_list);
			obj_item.transform.SetParent(item_list.transform.parent, false);
			obj_item.SetActive(true);
		}

		for (int n = 0; n < blood_half; n++)
		{
			GameObject obj_item = Instantiate(item_list);
			obj_item.transform.SetParent(item_list.transform.parent, false);
			obj_item.GetComponent<Image>().sprite = UIManager.GetInstance().GetSprite("blood_half");
			obj_item.SetActive(true);
			obj_item.SetActive(true);
		}
	}

	/// <summary>
	/// Entry point of a battle; data must be a BattlePara or the cast throws.
	/// </summary>
	public override void PushPara(object data)
	{
		Debug.Log("Pushpara");
		battlePara = (BattlePara)data;
		InitUI();
	}

	public void ShowChoose(bool show)
    {
		GameTool.FindTheChild(gameObject, "btn_choose").gameObject.SetActive(show);
		boss_ask.SetActive(show);
	}

	public override void BtnClieck(GameObject objclieck)
	{
		base.BtnClieck(objclieck);
		if (objclieck.name == "btn_ok")
		{
			// The right and wrong buttons send the two EAnswer values; the server's reply decides
			// whether the answer was correct.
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
		if (objclieck.name == "btn_account_next")
		{
			template_stage stage_cur = battlePara.stage_template;
			if (stage_cur != null)
			{
				// The next stage is found through stage_unlock_next_id of the current template,
				// then matched to the player's own instance of it; the last stage has none.
				template_stage stage_temp = Singleton<DataController>.Instance.list_template.Find(q => q.stage_template_id == stage_cur.stage_unlock_next_id);
				List<date_stage_instance> list_stage = Player.account_data.stage_instance_list;
				date_stage_instance stage_t = stage_temp == null ? null : list_stage.Find(q => q.stage_template_id == stage_temp.stage_template_id);
				if (stage_t == null)
				{
					ShowToast("关卡数据错误");
				}
				else {
					stage_next = stage_t;
					// The template is looked up again so its daily entry maximum can be checked
					// before posting.
					template_stage t_stage = Singleton<DataController>.Instance.list_template.Find(q => q.stage_template_id == stage_next.stage_template_id);
					if (t_stage == null)
					{
						ShowToast("关卡模版数据错误");
					}
					else {
						// The limit blocks entry once today's passes reach the maximum; a null
						// count never blocks.
						if (stage_next.stage_pass_times_today.HasValue && stage_next.stage_pass_times_today >= t_stage.stage_enter_times_max)
						{
							ShowToast("关卡进入次数已达上限");
						}
						else
						{
							// The reply is handled in Execute as enter_normal_stage_x, which
							// switches battlePara to stage_next.
							PostMessage(GameDefine.http_logic,
							 "{type:\"enter_normal_stage_x\"," +
							 "account_instance_id:\"" + Player.uid + "\"," +
							 "stage_instance_id:\"" + stage_next.stage_instance_id + "\"}");
						}
					}				
				}
			}		
		}
		// Both the result-panel exit and the confirmed exit restore bgm2 and close this screen.
		if (objclieck.name == "btn_account_exit" || objclieck.name == "btn_exit_confirm")
		{
			UIManager.GetInstance().PlayBackMic("bgm2");
			RemoveUI();
			GameTool.ClearMemory();
		}

		if (objclieck.name == "btn_exit_cancel")
		{
			ExitConfirmUI.SetActive(false);
		}

		if (objclieck.name == "btn_account_continue")
		{
			//战斗次数判断
			if (battlePara.stage_instance.stage_pass_times_today.HasValue && battlePara.stage_instance.stage_pass_times_today >= battlePara.stage_template.stage_enter_times_max)
			{
				ShowToast("关卡进入次数已达上限");
			}else
			{
				boss_ask.SetActive(false);
				GameTool.FindTheChild(gameObject, "btn_choose").gameObject.SetActive(false);

				PostMessage(GameDefine.http_logic,
					 "{type:\"enter_normal_stage\"," +
					 "account_instance_id:\"" + Player.uid + "\"," +
					 "stage_instance_id:\"" + battlePara.stage_instance.stage_instance_id + "\"}");
			}		
		}
	}
}
