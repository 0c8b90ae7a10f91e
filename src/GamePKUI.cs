/*
 * Runs one knockout quiz round on a Unity UI screen: each room user gets a running role figure,
 * the server sends questions and judged answers, and the side whose answer was not the correct one
 * is swept by a hazard effect that removes its roles. InitUI lays out the slot grid, spawns the
 * roles onto the left side one at a time and then plays ReadyGo, which shows the question stored
 * by PushPara or Execute. Execute handles server events; show_answer starts ShowAnswer, which
 * moves roles to the side of their answer and picks an effect that Update sweeps upward until it
 * leaves the screen, after which the next stored question is shown. The local player answers with
 * the buttons or, when TimeLess runs out, with the side their role stands on, and each answer goes
 * out as a text message through RoomManager. The coroutines and Update share list_role, list_pos,
 * the question fields and the is_fail, show_effect and is_left flags.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNo.Model;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine.UI;
public class GamePKUI : RoomUI
{

	/// <summary>
	/// Read only when InitUI derives the height of startPos; InitUI sets it back to 50 on every
	/// round.
	/// </summary>
	private int total_num = 50;

	/// <summary>
	/// Speed of the hazard sweep in Update, in local units per second; wind and water lift caught
	/// roles at the same rate.
	/// </summary>
	private int move_speed = 2500;

	/// <summary>
	/// Seconds the answer countdown in TimeLess starts from; ReadyGo lowers it for the first
	/// question only.
	/// </summary>
	private int second_time = 8;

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



	private GameObject obj_effect;

	private GameObject aniObj;

	/// <summary>
	/// Set by ShowAnswer to start the sweep in Update, and cleared by Update once the effect passes
	/// end_y.
	/// </summary>
	private bool show_effect;

	/// <summary>
	/// Side being swept, true for player_left; ShowAnswer sets it from the correct answer and
	/// Update reads it.
	/// </summary>
	private bool is_left;

	private GameObject ExitConfirmUI;

	private GameObject account_role_node;

	/// <summary>
	/// panel_width and role_heght space the slot grid: columns half a panel width apart and rows
	/// role_heght apart, as stepped by ResetDisPosition.
	/// </summary>
	private int panel_width = 230;

	private int role_heght = 100;

	/// <summary>
	/// One Role per room user, with its side (direction), slot (pos_index), uid and on-screen
	/// object; InitUI empties it and RemoveRoleFromList drops the swept side.
	/// </summary>
	private List<Role> list_role = new List<Role>();

	/// <summary>
	/// Slot 0 of the grid; with the defaults InitUI sets it to (-115, -400), since 50/2/3 is 8 in
	/// integer division and -8*100/2 is -400.
	/// </summary>
	private Vector3 startPos;

	/// <summary>
	/// True once the local player answered wrongly; it stops the countdown, the half-split of roles
	/// and any further question.
	/// </summary>
	private bool is_fail;



	private GameObject music_obj;

	private GameObject music_hit;

	private GameObject readygo;

	private GameObject modle_bg;


	/// <summary>
	/// Last question received from PushPara or the server; it can still be unshown when
	/// ShowNextQuestion compares it with question_template_id.
	/// </summary>
	private template_question next_question;

	private Vector3 roleScale = new Vector3(0.3f, 0.3f, 0.3f);

	/// <summary>
	/// Answer the local player picked for the current question, 0 while none; TimeLess sends it
	/// when time runs out.
	/// </summary>
	private int cur_select = 0;

	/// <summary>
	/// Slot positions shared by both sides; a role's pos_index indexes this list of 30 entries.
	/// </summary>
	private List<Vector3> list_pos;

	/// <summary>
	/// Id of the question on screen; ShowNextQuestion and TimeLess compare it with the stored
	/// question and with the one they started for.
	/// </summary>
	private int question_template_id;
	/// <summary>
	/// True while no new question is stored; Execute then shows the next question as soon as it
	/// arrives.
	/// </summary>
	private bool wait_question;



	/// <summary>
	/// Grows by 2 per heartbeat sent and is reset by the server's heart reply; HeartBeat reconnects
	/// once it passes 4.
	/// </summary>
	private int heart = 0;

	public override void InitUIOnAwake()
	{
		base.InitUIOnAwake();
		// Names of the child buttons whose clicks reach BtnClieck.
		this.BindClick(new string[]{
			"btn_exit",
			"btn_ok",
			"btn_wrong",
			"btn_account_exit",
			"btn_account_continue",
			"btn_exit_cancel",
			"btn_exit_confirm",
			"btn_share"
		});

		// Caches child objects and texts by name: the side counts, question and rewards sit under
		// boss_ask, and the result texts under account_node.
		this.boss_ask = GameTool.FindTheChild(base.gameObject, "boss_ask").gameObject;
		this.obj_account = GameTool.FindTheChild(base.gameObject, "account_node").gameObject;
		this.player_left = GameTool.FindTheChild(base.gameObject, "player_left").gameObject;
		this.player_right = GameTool.FindTheChild(base.gameObject, "player_right").gameObject;
		this.less_time = GameTool.FindTheChild(base.gameObject, "less_time").gameObject;
		this.txt_gold = GameTool.FindTheChild(base.gameObject, "txt_gold").gameObject.GetComponent<Text>();
		this.txt_exp = GameTool.FindTheChild(base.gameObject, "txt_exp").gameObject.GetComponent<Text>();
		this.txt_left_num = GameTool.FindTheChild(this.boss_ask, "txt_left_num").gameObject.GetComponent<Text>();
		this.txt_right_num = GameTool.FindTheChild(this.boss_ask, "txt_right_num").gameObject.GetComponent<Text>();
		this.txt_stage = GameTool.FindTheChild(this.obj_account, "txt_stage").GetComponent<Text>();
		this.txt_item_num = GameTool.FindTheChild(this.obj_account, "item_num").GetComponent<Text>();
		this.txt_item_name = GameTool.FindTheChild(this.obj_account, "item_name").GetComponent<Text>();
		this.txt_clain = GameTool.FindTheChild(base.gameObject, "txt_clain").gameObject.GetComponent<Text>();
		this.txt_question = GameTool.FindTheChild(this.boss_ask, "txt_question").gameObject.GetComponent<Text>();
		this.txt_gold_cur = GameTool.FindTheChild(this.boss_ask, "txt_gold_cur").gameObject.GetComponent<Text>();
		this.txt_exp_cur = GameTool.FindTheChild(this.boss_ask, "txt_exp_cur").gameObject.GetComponent<Text>();
		this.BindFont(true, new Text[]{
			this.txt_gold,
			this.txt_exp,
			this.txt_left_num,
			this.txt_right_num,
			this.txt_item_num,
			this.txt_clain,
			this.txt_gold_cur,
			this.txt_exp_cur
		});
		this.BindFont(false, new Text[]{
			this.txt_stage,
			this.txt_question
		});
		this.obj_effect = GameTool.FindTheChild(base.gameObject, "effect").gameObject;
		this.music_obj = GameTool.FindTheChild(base.gameObject, "music").gameObject;
		this.music_hit = GameTool.FindTheChild(base.gameObject, "music_hit").gameObject;
		this.readygo = GameTool.FindTheChild(base.gameObject, "readygo").gameObject;
		this.modle_bg = GameTool.FindTheChild(base.gameObject, "modle_bg").gameObject;
		this.ExitConfirmUI = GameTool.FindTheChild(base.gameObject, "ExitConfirmUI").gameObject;
		this.account_role_node = GameTool.FindTheChild(base.gameObject, "account_role").gameObject;
		// Starts the keep-alive one second after awake and repeats it every two seconds.
		this.InvokeRepeating("HeartBeat", 1f, 2f);
		// IniUIData sets the screen's id and closes the loading and friend screens before InitUI
		// starts the round.
		this.IniUIData();
		this.InitUI();
	}

	private void InitListPos()
	{
		// Builds 30 slot positions from startPos, three per row; ResetDisPosition gives each step.
		this.list_pos = new List<Vector3>();
		Vector3 pos = this.startPos;
		for (int i = 0; i < 30; i++) {
			this.list_pos.Add(pos);
			this.ResetDisPosition(ref pos);
		}
	}

	public void HeartBeat()
	{
		// Each call without a reply adds 2, giving 2, 4 and 6; the fourth call after the last
		// reply sees 6 > 4 and reconnects instead of sending.
		if (this.heart > 4) {
			UICore.RoomManager.GetInstance().WsConnectChat();
			this.heart = 0;
		} else {
			UICore.RoomManager.GetInstance().Senddata("{type:\"heart\"}");
			this.heart += 2;
		}
	}

	public override void InitLauguageText()
	{
		base.InitLauguageText();
	}

	/// <summary>
	/// Plays the ready/go intro with its two sounds 0.8 s apart, in real time, then shows the
	/// stored question about 1.8 s after the start.
	/// </summary>
	private IEnumerator ReadyGo()
	{
		this.readygo.SetActive(true);
		this.readygo.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false);
		this.PlayAudio(Enum.GetName(typeof(UICore.EMusic), UICore.EMusic.ready));
		yield return new WaitForSecondsRealtime(0.8f);
		this.PlayAudio(Enum.GetName(typeof(UICore.EMusic), UICore.EMusic.go));
		yield return new WaitForSecondsRealtime(1f);
		this.readygo.SetActive(false);
		// Takes the time already used since the question arrived (ticks is stamped in Execute on
		// show_question) off the answer countdown, so the ready/go animation eats into the first
		// question's time only: second_time is given back once that countdown has started.
		int used = GameTool.GetCurentTicks() - UICore.UIManager.ticks;
		this.second_time -= used;

		this.ShowNextQuestion();
		this.second_time += used;
	}

	public override void IniUIData()
	{
		base.IniUIData();
		base.UiId = UICore.EUiId.GamePKUI;
		base.uiType.rootType = UICore.EUIRootType.KeepAbove;
		base.uiType.showMode = UICore.EShowUIMode.DoNothing;

		UICore.UIManager.GetInstance().RemoveUI(UICore.EUiId.LoadUI);
		UICore.UIManager.GetInstance().RemoveUI(UICore.EUiId.FriendPKUI);
	}

	public void InitUI()
	{
		// Resets the round: is_fail is cleared so the countdown and questions run again, counters
		// are zeroed and the roles rebuilt; btn_account_continue also comes here.
		this.total_num = 50;
		this.is_fail = false;
		this.txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString ();
		this.txt_exp.text = "0";
		this.txt_clain.text = "0";
		this.startPos = new Vector3 ((float)(-this.panel_width / 2), (float)(-(this.total_num / 2 / 3) * this.role_heght / 2), 0f);
		this.txt_left_num.text = "0";
		this.txt_right_num.text = "0";
		this.InitListPos ();
		this.list_role.Clear ();
		base.StartCoroutine (this.InitListRole ());
		// The local player's enabled role picks the figure on the result panel, which is set up
		// with the fail animation.
		int my_role_id = Player.account_data.role_instance_list.Find ((data_role_instance q) => {
			return q.role_state == (int)UICore.ERoleStatus.enable;
		}).role_template_id.Value;
		UICore.UIManager.GetInstance().SetCurrentRoleModel(my_role_id, this.account_role_node, UICore.EAnimation.fail);
		UICore.UIManager.GetInstance().PlayBackMic("bgm3");
	}

	private IEnumerator InitListRole()
	{
		// Roles from an earlier round are removed from both sides before the new set is spawned.
		GameTool.RemoveAllChild (this.player_left);
		GameTool.RemoveAllChild (this.player_right);
		// All roles start at one shared random point on the top edge, x from -130 to 129, and
		// tween down into their slots.
		Vector3 start_pos = new Vector3 ((float)UnityEngine.Random.Range(-130, 130), (float)(Screen.height / 2), 0f);
		int pos_index = 0, right_num = 0, left_num = 0;
		for (int i = 0; i < Player.user_info.Count; i++) {
			RoomUser user = Player.user_info [i];
			Role role = new Role ();
			// Every user starts on the left, so slots go out 0, 1, 2 in user order and the left
			// count rises with each one.
			role.direction = (int)UICore.EPlayerPos.left;
			role.pos_index = pos_index;
			GameObject parent = role.direction == (int)UICore.EPlayerPos.right ? this.player_right : this.player_left; 
			GameObject go = GetRoleModelById (user);
			go.transform.SetParent (parent.transform);
			if (user.uid == Player.uid) {
				role.is_me = true;
			}
			role.uid = user.uid;
			role.obj = go;

			// Putting each new role first in child order makes it draw behind the roles placed
			// before it.
			go.transform.SetAsFirstSibling ();
			go.transform.localPosition = start_pos;
			go.name = "role_" + pos_index;
			go.transform.localScale = this.roleScale;
			go.transform.DOLocalMove (this.list_pos [pos_index], 0.3f);

			list_role.Add (role);
			if (role.direction == (int)UICore.EPlayerPos.right) {
				right_num++;
				txt_right_num.text = right_num.ToString ();
			} else {
				pos_index++;
				left_num++;
				txt_left_num.text = left_num.ToString ();
			}
			// Roles appear 0.1 s apart; the intro starts 0.3 s after the last one.
			yield return new WaitForSecondsRealtime (0.1f);
		}
		yield return new WaitForSecondsRealtime (0.3f);
		StartCoroutine (ReadyGo ());
	}

	private GameObject GetRoleModelById(RoomUser user)
	{
		// Looks up the user's model template by modleid; the prefab is placed inside a fresh copy
		// of modle_bg, which also carries the nickname and the img_me marker.
		template_role_model role_model = Singleton<DataController>.Instance.list_role_model.Find ((template_role_model q) => {
			return q.role_model_template_id == user.modleid;
		});
		GameObject role_model_prefab = UICore.UIManager.GetInstance().GetRoleModel(role_model.role_model_template_id);
		GameObject modle_bg_go = Instantiate(modle_bg);
		modle_bg_go.SetActive(true);
		GameObject go = Instantiate(role_model_prefab, modle_bg_go.transform);
		go.name = "role_" + user.uid;

		Spine.AnimationState state = go.GetComponent<SkeletonGraphic>().AnimationState;
		state.SetAnimation(0, Enum.GetName(typeof(UICore.EAnimation), UICore.EAnimation.run), true);
		GameObject img_me = GameTool.FindTheChild(modle_bg_go, "img_me").gameObject;
		// img_me is moved last in the container so it draws over the model, and it shows only on
		// the local player's figure.
		img_me.transform.SetAsLastSibling();
		GameTool.FindTheChild(modle_bg_go, "txt_nick").GetComponent<Text>().text = user.nick;
		img_me.SetActive(user.uid == Player.uid ? true : false);

		return modle_bg_go;
	}

	public void RequestSubject()
	{
	}

	public void ChooseAnswer(int answer)
	{
		// Moves the local role at once to the side that matches the choice (left for right, right
		// for wrong), judged by its parent's name; an answer of 0 or less is only sent.
		if (answer > 0) {
			Role role = list_role.Find((Role q) => {
				return q.is_me == true;
			});
			if(answer == (int)UICore.EAnswer.right && role.obj.transform.parent.name == "player_right")
			{
				this.MoveRole(role, (int)UICore.EPlayerPos.left);
			}
			if(answer == (int)UICore.EAnswer.wrong && role.obj.transform.parent.name == "player_left")
			{
				this.MoveRole(role, (int)UICore.EPlayerPos.right);
			}
		}
		// Remembered so that TimeLess sends this choice, not the side, when time runs out.
		cur_select = answer;
		UICore.RoomManager.GetInstance().Senddata("{type:\"answer_single_question_one\",account_instance_id:"+ Player.uid+",roomno:\""+ Player.room_info.roomno +"\",answer:\"" + answer + "\"}");
	}

	public void SendAnswer(int answer)
	{
		// Used when the countdown ends: hides its image and the buttons before sending.
		this.less_time.SetActive(false);
		this.ShowChoose(false);
		this.ChooseAnswer(answer);
	}

	public override void Execute(OpCode eventCode, object message)
	{
		if(eventCode == OpCode.room_connect_open)
		{
			// When the room socket opens, asks the server to enter the stage.
			UICore.RoomManager.GetInstance().Senddata("{type:\"enter_single_stage_one\",account_instance_id:"+ Player.uid+",roomno:\""+ Player.room_info.roomno +"\"}");
			Debug.Log("room_connect_open  enter_single_stage_one");
		}
		if (eventCode == OpCode.heart) {
			// Any heart reply clears the counter, so HeartBeat keeps sending instead of
			// reconnecting.
			this.heart = 0;
		}
		if (eventCode == OpCode.show_question) {
			CommObj<template_question> result = null;
			// The question is only stored, not shown. It is displayed either by ReadyGo or after
			// the hazard finishes in Update, so a new question never interrupts the running sweep;
			// one that comes after those has been waited for and is shown at once.
			if (CommTool.ReadObj<CommObj<template_question>> (message.ToString (), out result) && result.code == (int)UICore.Rsp_Code.ok) {
				UICore.UIManager.ticks = GameTool.GetCurentTicks ();
				this.next_question = result.data;
				if (this.wait_question) {
					this.ShowNextQuestion();
				}
			}
		}
		if (eventCode == OpCode.show_answer) {
			CommObj<List<AnswerRep>> result = null;
			if (CommTool.ReadObj<CommObj<List<AnswerRep>>> (message.ToString (), out result) && result.code == (int)UICore.Rsp_Code.ok) {
				// The judged answers are played out over several seconds by the ShowAnswer
				// coroutine.
				base.StartCoroutine(this.ShowAnswer(result.data));
			}
		}
		if (eventCode == OpCode.room_cancle) {
			CommObj<string> result = null;
			// The server confirms leaving, as asked by the exit buttons, and only then is this
			// screen closed and the hall shown.
			if (CommTool.ReadObj<CommObj<string>> (message.ToString (), out result) && result.code == (int)UICore.Rsp_Code.ok) {
				this.RemoveUI ();
				GameTool.ClearMemory ();
				UICore.UIManager.GetInstance ().ShowUI (UICore.EUiId.HallUI, null);
				UICore.UIManager.GetInstance ().PlayBackMic ("bgm1");
			}
		}
	}

	/// <summary>
	/// Shows the question that came last, unless it is the one already shown; then the next one is
	/// waited for.
	/// </summary>
	private void ShowNextQuestion()
	{
		// Waits when nothing is stored or the stored id equals the one shown; Execute calls this
		// again when a question arrives.
		this.wait_question = this.next_question == null || this.next_question.question_template_id == this.question_template_id;
		if (!this.wait_question) {
			this.showquestion (this.next_question);
		}
	}

	public void showquestion(template_question tquestion)
	{
		// Storing the id lets ShowNextQuestion skip a repeat and lets an older TimeLess see that
		// it is stale; cur_select is cleared so the new countdown starts with no choice.
		this.question_template_id = tquestion.question_template_id;
		this.txt_question.text = tquestion.question_text;
		this.txt_exp_cur.text = tquestion.question_exp_bouns.ToString ();
		this.txt_gold_cur.text = tquestion.question_coin_bouns.ToString ();
		this.cur_select = 0;
		this.ShowChoose (true);
	}

	private void ChangeEffect()
	{
		// Weighted pick: rate runs from 0 to 9999 and each effect's chance is taken off in turn,
		// and the first that brings it to 0 or below wins. With chances 3000 and 7000 and rate
		// 4500, the first leaves 1500 and the second goes below 0 and is picked.
		int rate = UnityEngine.Random.Range (0, 10000);
		List<template_map_effect> aniOptions = Singleton<DataController>.Instance.list_map_effect.FindAll ((template_map_effect q) => {
			return q.effect_group_id == Player.template_map_instance.effect_group_id;
		});
		template_map_effect map_effect = null;
		for (int i = 0; i < aniOptions.Count; i++) {
			rate -= aniOptions [i].effect_get_chance;
			if (rate <= 0) {
				map_effect = aniOptions [i];
				break;
			}
		}
		// When no entry is picked, aniObj keeps its earlier value and obj_effect is left as it
		// was.
		if (map_effect != null) {
			template_effect effect_item = Singleton<DataController>.Instance.list_effect.Find ((template_effect q) => {
				return q.effect_template_id == map_effect.effect_template_id;
			});
			GameObject obj_ani_prefab = UICore.UIManager.GetInstance().GetEffect(effect_item.effect_file_name);
			if (obj_ani_prefab != null) {
				// One effect lives under obj_effect at a time, so the old one is removed first.
				GameTool.RemoveAllChild (this.obj_effect);
				this.aniObj = GameObject.Instantiate (obj_ani_prefab, this.obj_effect.transform);
				this.aniObj.name = effect_item.effect_file_name;
				// The lurker effect also gets its own sprite on its ske_instance child.
				if (this.aniObj.name == UICore.EEfect.lurker.ToString ()) {
					Sprite blood_image = UICore.UIManager.GetInstance ().GetSprite (UICore.EEfect.lurker.ToString());
					GameTool.FindTheChild (aniObj.gameObject, "ske_instance").GetComponent<Image> ().sprite = blood_image;
				}
			}
		}
	}

	private IEnumerator ShowAnswer(List<AnswerRep> data)
	{
		if (data != null && data.Count > 0) {
			// The local player's entry decides the sound, is_fail, the effect side and the result
			// panel below.
			AnswerRep myAnwer = data.Find ((AnswerRep q) => {
				return q.uid == Player.account_data.account_instance_id;
			});
			foreach (AnswerRep item in data) {
				Role role = list_role.Find ((Role q) => {
					return q.uid == item.uid;
				});
				if (role != null) {
					// Each role goes to the side of its answer, right answers left and others
					// right, and MoveRole repacks that side.
					int dir = item.answer == (int)UICore.EAnswer.right ? (int)UICore.EPlayerPos.left : (int)UICore.EPlayerPos.right;
					if (role.direction != dir) {
						this.MoveRole (role, dir);
					}
				}
			}
			yield return new WaitForSecondsRealtime (0.5f);
			// A wrong local answer sets is_fail, which later stops the countdown and any further
			// question.
			if (myAnwer.right == myAnwer.answer) {
				this.PlayAudio (Enum.GetName(typeof(UICore.EMusic), UICore.EMusic.right));
				this.is_fail = false;

			} else {

				this.PlayAudio (Enum.GetName(typeof(UICore.EMusic), UICore.EMusic.wrong));
				this.is_fail = true;
			}
			this.ChangeEffect ();
			if (this.aniObj != null) {
				// The effect hits the side whose answer was not the correct one: when the correct
				// answer is right, the wrong answers stand on the right, so is_left is false.
				this.is_left = myAnwer.right == (int)UICore.EAnswer.right ? false : true;
				Vector3 pos = this.aniObj.transform.localPosition;
				pos.x = this.is_left ? this.player_left.transform.localPosition.x : this.player_right.transform.localPosition.x;
				// The effect starts below the screen, centred on that side's container, and Update
				// moves it up once show_effect is set.
				pos.y = -Screen.height / 2;
				this.aniObj.transform.localPosition = pos;
				yield return new WaitForSecondsRealtime (0.5f);
				this.show_effect = true;
				UICore.UIManager.GetInstance().PlaySpecailSound(this.music_obj, this.aniObj.name);
				UICore.UIManager.GetInstance().PlaySpecailSound(this.music_hit, Enum.GetName(typeof(UICore.EMusic), UICore.EMusic.hit));
				// Two seconds give the sweep time to run before the rewards or the result panel
				// appear.
				yield return new WaitForSecondsRealtime (2f);
			}
			if (myAnwer.right == myAnwer.answer) {
				// Correct: the server's totals replace the local coin and exp, the shown exp adds
				// this stage's gain, and a coin_update message lets other screens refresh.
				Player.account_data.account_instance.account_current_coin = myAnwer.account_current_coin;
				Player.account_data.account_instance.account_current_exp = myAnwer.account_current_exp;
				txt_exp.text = (Convert.ToInt32(this.txt_exp.text) + myAnwer.stage_current_exp).ToString();
				txt_gold.text = myAnwer.account_current_coin.ToString();
				txt_clain.text = myAnwer.player_win_clain.ToString();
				UICore.UIManager.GetInstance().processSocketMsg(new SocketMsg(OpCode.coin_update, 1));
			} else {
				// Wrong: the result panel is set to its fail state, the num markers are hidden
				// except num0, the streak is shown, the reward list area is cleared and the panel
				// opens.
				GameTool.FindTheChild (this.obj_account, "img_win").gameObject.SetActive (false);
				GameTool.FindTheChild (this.obj_account, "img_fail").gameObject.SetActive (true);
				this.PlayRestultAnimation (Enum.GetName(typeof(UICore.EAnimation), UICore.EAnimation.fail));
				for (int i = 0; i <= 3; i++) {
					GameTool.FindTheChild (this.obj_account, "num" + i).gameObject.SetActive (false);
				}
				this.txt_stage.text = myAnwer.player_win_clain + "连对";
				this.txt_clain.text = myAnwer.player_win_clain.ToString();
				GameTool.FindTheChild (this.obj_account, "num0").gameObject.SetActive (true);
				GameObject item_list = GameTool.FindTheChild (this.obj_account, "item_list").gameObject;
				GameTool.RemoveAllChild (item_list.transform.parent.gameObject, "item_list");
				this.obj_account.SetActive (true);
			}
		}
	}

	private void PlayRestultAnimation(string name)
	{
		base.PlayAudio (name);
	}

	public override void PushPara(object data)
	{
		// A question handed over when the screen opens; ReadyGo shows it after the intro.
		this.next_question = (template_question)data;
	}

	public void ShowChoose(bool show)
	{
		// Showing the buttons also starts, unless the player has failed, the half-split of roles
		// and a new countdown; hiding them starts nothing.
		GameTool.FindTheChild (base.gameObject, "btn_choose").gameObject.SetActive (show);
		this.boss_ask.SetActive(show);
		if (show && !this.is_fail) {
			base.StartCoroutine (this.MoveHalfRoles ());
		}
		if (show && !this.is_fail) {
			base.StartCoroutine (this.TimeLess ());
		}
	}

	public override void BtnClieck(GameObject objclieck)
	{
		base.BtnClieck (objclieck);
		// Shares the number of correct answers shown in txt_clain.
		if (objclieck.name == "btn_share") {
			UICore.UIManager.GetInstance ().ShareContent ("我答对了" + this.txt_clain.text + "题，你能对几题", "轮到你表演正真技术的时候了", UICore.GameDefine.http_share_img, UICore.GameDefine.http_share,1);
		}
		// The buttons only record and send a choice and move the local role; they stay up, so a
		// later click replaces the earlier choice.
		if (objclieck.name == "btn_ok") {
			this.ChooseAnswer ((int)UICore.EAnswer.right);
		}
		if (objclieck.name == "btn_wrong") {
			this.ChooseAnswer ((int)UICore.EAnswer.wrong);
		}
		if (objclieck.name == "btn_exit") {
			this.ExitConfirmUI.SetActive (true);
		}
		// Both exits only ask the server to cancel the room; the screen closes when the
		// room_cancle reply reaches Execute.
		if (objclieck.name == "btn_account_exit" || objclieck.name == "btn_exit_confirm") {
			UICore.RoomManager.GetInstance().Senddata("{type:\"room_cancle\",account_instance_id:"+ Player.uid+",roomno:\""+ Player.room_info.roomno +"\"}");
		}
		if (objclieck.name == "btn_exit_cancel") {
			this.ExitConfirmUI.SetActive (false);
		}
		// Starts a fresh round with the current room users.
		if (objclieck.name == "btn_account_continue") {
			this.boss_ask.SetActive(false);
			GameTool.FindTheChild (base.gameObject, "account_node").gameObject.SetActive (false);
			this.InitUI ();
		}
	}

	/// <summary>
	/// Returns a model prefab for a random template, not an instance, and null when no templates
	/// are loaded.
	/// </summary>
	public GameObject GetRandomRoleMode()
	{
		GameObject target_model = null; 
		List<template_role_model> list_model = Singleton<DataController>.Instance.list_role_model;
		if (list_model.Count > 0) {
			int rand_index = UnityEngine.Random.Range (0, list_model.Count);
			target_model = UICore.UIManager.GetInstance().GetRoleModel(list_model [rand_index].role_model_template_id);
		} 
		return target_model;
	}

	public GameObject GetMyRoleModel()
	{
		// Starts from the enabled role's own model and switches to the model of any enabled skin;
		// when several are enabled, the last one in list_skin wins.
		int my_role_id = Player.account_data.role_instance_list.Find ((data_role_instance q) => {
			return q.role_state == (int)UICore.ERoleStatus.enable;
		}).role_template_id.Value;
		template_role role = Singleton<DataController>.Instance.list_role.Find ((template_role q) => {
			return q.role_template_id == my_role_id;
		});
		var modelid = role.role_init_model_id;
		var list_skin = Singleton<DataController>.Instance.list_skin.FindAll ((template_skin q) => {
			return q.role_template_id == my_role_id;
		});
		foreach (template_skin itemp in list_skin) {
			if (Player.account_data.skin_instance_list.FindAll ((data_skin_instance q) => {
				return q.skin_template_id == itemp.skin_template_id && q.skin_state == (int)UICore.ESkinStatus.enable;
			}).Count > 0) {
				modelid = itemp.skin_init_model_id;
			}
		}
		template_role_model model = Singleton<DataController>.Instance.list_role_model.Find ((template_role_model q) => {
			return q.role_model_template_id == modelid;
		});
		GameObject target_model_prefab = UICore.UIManager.GetInstance().GetRoleModel(model.role_model_template_id);
		// Built like GetRoleModelById, but named role_me, with img_me always shown and no nickname
		// set.
		GameObject modle_bg_go = Instantiate(modle_bg);
		modle_bg_go.SetActive(true);
		GameObject go = Instantiate(target_model_prefab, modle_bg_go.transform);
		go.name = "role_me";
		Spine.AnimationState state = go.GetComponent<SkeletonGraphic>().AnimationState;
		state.SetAnimation(0, Enum.GetName(typeof(UICore.EAnimation), UICore.EAnimation.run), true);
		GameObject img_me = GameTool.FindTheChild(modle_bg_go, "img_me").gameObject;
		img_me.transform.SetAsLastSibling();
		img_me.SetActive(true);
		return modle_bg_go;
	}

	private void PlayAnimation(Role item, UICore.EAnimation ani, bool loop = false)
	{
		Spine.AnimationState state = null;
		// Track 0 changes only when another animation is playing there and the skeleton has the
		// target one, so Update can call this every frame without restarting it.
		state = item.obj.transform.GetChild (0).GetComponent<SkeletonGraphic> ().AnimationState;
		if (state.GetCurrent (0).animation.name != Enum.GetName (typeof(UICore.EAnimation), ani)) {
			Spine.Animation skel_ani = state.Data.skeletonData.FindAnimation (Enum.GetName (typeof(UICore.EAnimation), ani));
			if (skel_ani != null) {
				state.SetAnimation (0, Enum.GetName (typeof(UICore.EAnimation), ani), loop);
			}
		}
	}

	void Update()
	{
		if (this.show_effect && this.aniObj != null) {
			Vector3 pos = this.aniObj.transform.localPosition;
			// At 2500 units per second and 60 frames, the effect rises about 42 units a frame.
			pos.y += this.move_speed * Time.deltaTime;
			this.aniObj.transform.localPosition = pos;
			this.aniObj.SetActive (true);
			// end_y is half the screen height plus the effect's own height, so the sweep runs
			// until the effect is past the top.
			float end_y = this.aniObj.GetComponent<RectTransform>().sizeDelta.y + (float)(Screen.height / 2);
			GameObject role_parent = this.player_right;
			// Only roles on the swept side, in slot order, react to the effect.
			int direction = this.is_left ? (int)UICore.EPlayerPos.left : (int)UICore.EPlayerPos.right;
			var all = this.list_role.FindAll ((Role q) => {
				return q.direction == direction;
			}).OrderBy ((Role q) => {
				return q.pos_index;
			});
			if (this.is_left) {
				role_parent = this.player_left;
			}
			// Each frame the effect's container gets a child index just after the side's
			// container; magma and lurker take that container's own index instead.
			this.aniObj.transform.parent.SetSiblingIndex (role_parent.transform.GetSiblingIndex () + 1);
			if (this.aniObj.name == Enum.GetName (typeof(UICore.EEfect), UICore.EEfect.magma) || this.aniObj.name == Enum.GetName(typeof(UICore.EEfect), UICore.EEfect.lurker)) {
				this.aniObj.transform.parent.SetSiblingIndex (role_parent.transform.GetSiblingIndex ());
			}
			foreach (Role item in all) {
				// A role reacts once the effect rises past its slot's y: fire and electric play
				// denth, magma plays falldown and lurker plays blood.
				if (pos.y > this.list_pos [item.pos_index].y) {
					if (this.aniObj.name == Enum.GetName (typeof(UICore.EEfect), UICore.EEfect.fire) || this.aniObj.name == Enum.GetName (typeof(UICore.EEfect), UICore.EEfect.electric)) {
						this.PlayAnimation (item, UICore.EAnimation.denth);
					}
					if (this.aniObj.name == Enum.GetName (typeof(UICore.EEfect), UICore.EEfect.magma)) {
						this.PlayAnimation (item, UICore.EAnimation.falldown);
					}
					if (this.aniObj.name == Enum.GetName (typeof(UICore.EEfect), UICore.EEfect.lurker)) {
						this.PlayAnimation (item, UICore.EAnimation.blood);
					}
				}
			}
			// Wind and water instead lift each role the effect has passed: its tween is paused and
			// it moves up at the effect's speed while playing hit.
			if (this.aniObj.name == Enum.GetName (typeof(UICore.EEfect), UICore.EEfect.wind) || this.aniObj.name == Enum.GetName (typeof(UICore.EEfect), UICore.EEfect.water)) {
				foreach (Role item in all) {
					GameObject role = item.obj;
					Vector3 role_pos = role.transform.localPosition;
					if (pos.y > role_pos.y) {
						role.transform.DOPause ();
						role_pos.y += this.move_speed * Time.deltaTime;
						role.transform.localPosition = role_pos;
						this.PlayAnimation (item, UICore.EAnimation.hit);
					}
				}
			}
			// Past the top, the effect is reset below the screen and hidden, every role on the
			// swept side is destroyed and its count set to 0; the next question follows only while
			// the local player is still in.
			if (this.aniObj.transform.localPosition.y >= end_y) {
				pos.y = -Screen.height / 2;
				this.aniObj.transform.localPosition = pos;
				this.aniObj.SetActive (false);
				this.show_effect = false;
				this.RemoveRoleFromList (direction);
				GameTool.RemoveAllChild (role_parent);
				if (this.is_left) {
					this.txt_left_num.text = "0";
				} else {
					this.txt_right_num.text = "0";
				}
				if (!this.is_fail) {
					this.ShowNextQuestion();
				}
			}
		}
	}

	private IEnumerator TimeLess()
	{
		// Counts from second_time down to 0, one step per second, which is 9 steps with the
		// default 8; from 5 down the number image shows and the tick sound plays.
		int all_time = this.second_time;
		int asked = this.question_template_id;
		for (int i = all_time; i >= 0; i--) {
			if (i <= 5) {
				this.less_time.GetComponent<Image> ().sprite = UICore.UIManager.GetInstance().GetSprite("time_less_" + i);
				this.less_time.SetActive (true);
				this.PlayAudio (Enum.GetName(typeof(UICore.EMusic), UICore.EMusic.time));
			}
			yield return new WaitForSecondsRealtime (1f);
			// Once the next question is shown it has its own countdown; this one ends, so it does
			// not hide the new question's buttons.
			if (asked != this.question_template_id) {
				yield break;
			}
			// Once the round is judged (this player is out and swept, or the next question has
			// come) the countdown ends with its image and the buttons, and sends nothing more.
			if (this.is_fail || asked != this.next_question.question_template_id) {
				this.less_time.SetActive(false);
				this.ShowChoose(false);
				yield break;
			}
			// Time is up: the choice made is sent, or else the side the local role stands on,
			// where left means right.
			if (i == 0) {
				Role role = list_role.Find ((Role q) => {
					return q.is_me == true;
				});
				int my_answer = role.direction == (int)UICore.EPlayerPos.left ? (int)UICore.EAnswer.right : (int)UICore.EAnswer.wrong;
				if (this.cur_select > 0) {
					my_answer = this.cur_select;
				}
				this.SendAnswer (my_answer);
			}
		}
	}

	private void ResetDisPosition(ref Vector3 pos)
	{
		// Steps one column right by half a panel width and past the right edge wraps to the left
		// column one row up. From (-115, -400) x goes to 0 and then 115, and 230 wraps to (-115,
		// -300), so each row holds three slots.
		pos.x += panel_width / 2;
		if (pos.x > panel_width / 2) {
			pos.x = -panel_width / 2;
			pos.y += role_heght;
		}
	}

	private void RemoveRoleFromList(int direction)
	{
		// Collecting the side first lets roles be removed from list_role while looping over the
		// copy; their objects are destroyed at once.
		List<Role> all = list_role.FindAll ((Role q) => {
			return q.direction == direction;
		}).ToList();
		foreach (Role item in all) {
			DestroyImmediate (item.obj, true);
			this.list_role.Remove (item);
		}
	}

	private IEnumerator MovelHaflRole(List<Role> list, int direction)
	{
		// Counts are reset from the containers' child counts, then changed one at a time as roles
		// move.
		this.txt_left_num.text = player_left.transform.childCount.ToString ();
		this.txt_right_num.text = player_right.transform.childCount.ToString ();
		GameObject parent = direction == (int)UICore.EPlayerPos.right ? this.player_right : player_left;
		// Moves half of the list, rounded down, taking roles from its end and giving them slots 0,
		// 1, 2 on the other side; 5 roles move 2.
		int num = list.Count / 2;
		for (int i = 0; i < num; i++) {
			int count = list.Count;
			Role role = list [count - 1];
			role.direction = direction;
			role.obj.transform.SetParent (parent.transform);
			role.pos_index = i;
			role.obj.name = "role_" + i;
			role.obj.transform.SetAsFirstSibling ();
			role.obj.transform.DOLocalMove (this.list_pos [i], 0.5f);
			this.ChangeRoleNum (direction);
			list.Remove (role);
			yield return new WaitForSecondsRealtime (0.1f);
		}
		yield return new WaitForSecondsRealtime (0.5f);
	}

	private void ChangeRoleNum(int direction)
	{
		// Shifts one role between the shown counts towards direction; a count that would drop to 0
		// or below shows as 0.
		int left_num = int.Parse(this.txt_left_num.text);
		int right_num = int.Parse(this.txt_right_num.text);
		if (direction == (int)UICore.EPlayerPos.right) {
			left_num--;
			right_num++;
		} else {
			left_num++;
			right_num--;
		}
		this.txt_left_num.text = left_num > 0 ? left_num.ToString () : "0";
		this.txt_right_num.text = right_num > 0 ? right_num.ToString () : "0";
	}

	private IEnumerator MoveHalfRoles()
	{
		// When every other player stands on one side, half of them cross over; the local role is
		// left out. With 6 others on the left and none on the right, 3 move right.
		yield return new WaitForSecondsRealtime (0.1f);
		List<Role> list_l = list_role.FindAll ((Role q) => {
			return q.direction == (int)UICore.EPlayerPos.left && q.is_me == false;
		});
		List<Role> list_r = list_role.FindAll ((Role q) => {
			return q.direction == (int)UICore.EPlayerPos.right && q.is_me == false;
		});
		if (list_l.Count > 0 && list_r.Count == 0) {
			base.StartCoroutine (this.MovelHaflRole (list_l, (int)UICore.EPlayerPos.right));
		}
		if (list_r.Count > 0 && list_l.Count == 0) {
			base.StartCoroutine (this.MovelHaflRole (list_r, (int)UICore.EPlayerPos.left));
		}
	}

	private IEnumerator MoveRoles()
	{
		int count = list_role.Count;
		int move_count = count / 2;
		if(move_count > 10)
		{
			move_count = 10;
		}
		if (move_count > 0) {
			for(int i = 0;i < move_count; i++)
			{
				List<Role> list_l = list_role.FindAll ((Role q) => {
					return q.direction == (int)UICore.EPlayerPos.left && q.is_me == false;
				});
				List<Role> list_r = list_role.FindAll ((Role q) => {
					return q.direction == (int)UICore.EPlayerPos.right && q.is_me == false;
				});
				if (list_l.Count >= list_r.Count) {
					int rand_index = UnityEngine.Random.Range (0, list_l.Count);
					Role role = list_l [rand_index];
					this.MoveRole (role, (int)UICore.EPlayerPos.right);
				} else {
					int rand_index = UnityEngine.Random.Range (0, list_r.Count);
					Role role = list_r [rand_index];
					this.MoveRole (role, (int)UICore.EPlayerPos.left);
				}
				yield return new WaitForSecondsRealtime (0.5f);
			}
		}
	}

	private void MoveRole(Role role, int direction)
	{
		List<Role> all = list_role.FindAll((Role q) => {
			return q.direction == direction;
		}).OrderBy((Role q) => {
			return q.pos_index;
		}).ToList();
		// Finds the first free slot on the target side: slots are walked in order and the first
		// pos_index larger than the count so far marks the gap. Indices 0, 1, 3 give slot 2, with
		// the child index of the role at slot 3; 0, 1, 2 give slot 3; an empty side gives 0.
		if (all != null) {
			int target_index = 0;
			int target_child_index = 0;
			foreach (Role item in all) {
				target_child_index = item.obj.transform.GetSiblingIndex ();
				if (item.pos_index - target_index > 0) {
					break;
				}
				target_index++;
			}
			GameObject go = direction == (int)UICore.EPlayerPos.right ? this.player_right : this.player_left;
			role.obj.transform.SetParent (go.transform);
			role.obj.transform.SetSiblingIndex (target_child_index);
			role.direction = direction;
			role.pos_index = target_index;
			role.obj.name = "role_" + target_index.ToString();
			role.obj.transform.DOLocalMove (this.list_pos [target_index], 0.3f);
			this.ChangeRoleNum (direction);
		}
		all = list_role.FindAll((Role q) => {
			return q.direction == direction;
		}).OrderBy((Role q) => {
			return q.pos_index;
		}).ToList();
		// Packs the side again by putting each role first in child order. A role past the slot of
		// its 0-based rank moves forward to that slot, so no two roles share one.
		int index = 0;
		foreach (Role item in all) {
			item.obj.transform.SetAsFirstSibling ();
			if (item.pos_index > index) {
				item.pos_index = index;
				item.obj.transform.DOLocalMove (this.list_pos [index], 0.3f); 
			}
			index++;
		}
	}

}
