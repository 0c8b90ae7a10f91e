/*
 * Runs the friends window: it asks the server for the friend list, keeps the reply in
 * Player.list_friend, and draws a friends tab, a pending-requests tab or a search tab from it.
 * Requests go out as hand-built JSON strings through UIManager.SendData. Replies come back into
 * Execute keyed by OpCode, where they update the shared list and redraw the open tab. cur_sel
 * holds the open tab, and both the tab toggles and the tab buttons set it before redrawing.
 * Selecting a friend row stores its id in cur_instance_id, which the toolbar's chat, agree, refuse
 * and delete buttons then use.
 */
using System;
using System.Collections.Generic;
using UICore;
using UnityEngine;
using UnityEngine.UI;
using BridaNo.Model;

public class FriendUI : BaseUI {
	private GameObject tg_group;
	private GameObject pl_search;
	private GameObject pl_friend;
	private GameObject fr_item;
	private GameObject search_item;
	private GameObject fr_tool;

	private GameObject pl_buttons;
	private GameObject btn_list;
	private GameObject btn_list_c;
	private GameObject btn_apply;
	private GameObject btn_apply_c;
	private GameObject btn_search;
	private GameObject btn_search_c;

	private Text txt_gold;
	private Text txt_zuan;
	private Text txt_input;
	private Text txt_holder;

	/// <summary>
	/// Open tab: 1 lists entries with friend_state 1, 2 lists entries with friend_state 2, and 3
	/// shows the search panel. It starts at 2, so the first friend_list reply draws the friends
	/// tab.
	/// </summary>
	private int cur_sel = 2;
	/// <summary>
	/// Id of the friend row last toggled on, parsed from its "fr_" name; it stays 0 until a row is
	/// selected.
	/// </summary>
	private int cur_instance_id;
	public override void InitUIOnAwake()
	{
		base.InitUIOnAwake();

		// btn_search holds the child named "btn_sear", which is also the click name that opens the
		// search tab in BtnClieck.
		pl_buttons = GameTool.FindTheChild(gameObject, "pl_buttons").gameObject;
		btn_list = GameTool.FindTheChild(pl_buttons, "btn_list").gameObject;
		btn_list_c = GameTool.FindTheChild(pl_buttons, "btn_list_c").gameObject;
		btn_apply = GameTool.FindTheChild(pl_buttons, "btn_apply").gameObject;
		btn_apply_c = GameTool.FindTheChild(pl_buttons, "btn_apply_c").gameObject;
		btn_search = GameTool.FindTheChild(pl_buttons, "btn_sear").gameObject;
		btn_search_c = GameTool.FindTheChild(pl_buttons, "btn_search_c").gameObject;

		tg_group = GameTool.FindTheChild(gameObject, "tg_group").gameObject;
		pl_search = GameTool.FindTheChild(gameObject, "pl_search").gameObject;
		pl_friend = GameTool.FindTheChild(gameObject, "pl_friend").gameObject;

		fr_item = GameTool.FindTheChild(pl_friend, "tg_item").gameObject;
		fr_tool = GameTool.FindTheChild(pl_friend, "fr_tool").gameObject;

		search_item = GameTool.FindTheChild(pl_search, "tg_item").gameObject;

		txt_gold = GameTool.FindTheChild(gameObject, "txt_gold").gameObject.GetComponent<Text>();
		txt_zuan = GameTool.FindTheChild(gameObject, "txt_zuan").gameObject.GetComponent<Text>();
		txt_input = GameTool.FindTheChild(gameObject, "txt_input").gameObject.GetComponent<Text>();
		txt_holder = GameTool.FindTheChild(gameObject, "Placeholder").gameObject.GetComponent<Text>();

		BindFont(true, txt_gold, txt_zuan);
		BindFont(false, txt_input, txt_holder);

		// Toolbar buttons are looked up under fr_tool and the rest under the window; BtnClieck
		// tells them apart only by object name.
		BindClick(fr_tool, "btn_ziliao", "btn_del", "btn_chat", "btn_agree", "btn_refuse");
		BindClick("btn_close", "btn_add_gold", "btn_add_zuan", "btn_search", "btn_list", "btn_apply", "btn_sear");

		UpdateCoin();
	
		// obj is declared inside the loop, so each listener captures its own toggle rather than
		// the last one. The listener fires on both on and off, and ToggleClick checks isOn.
		for (int i = 0; i < tg_group.transform.childCount; i++)
		{
			GameObject obj = tg_group.transform.GetChild(i).gameObject;
			Toggle tg = obj.GetComponent<Toggle>();
			tg.onValueChanged.AddListener(delegate (bool value)
			{
				ToggleClick(obj);
			});
		}
		IniUIData();
		// The list request is sent last, after every field that its reply redraws has been found.
		RquestFriendList();
	}

    /// <summary>
    /// The gold text shows the coin balance, and the second text shows diamond plus gold; for
    /// example, 5 diamonds and 3 gold display "8". Execute also calls this on coin_update.
    /// </summary>
    public void UpdateCoin()
    {
		txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
		txt_zuan.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();
	}

    public override void InitLauguageText()
	{
		base.InitLauguageText();

	}

	public override void IniUIData()
	{
		base.IniUIData();
		UiId = EUiId.FriendUI;

		uiType.rootType = EUIRootType.KeepAbove;
		uiType.showMode = EShowUIMode.DoNothing;
	}

	/// <summary>
	/// Switches to the friend panel at once; the rows are drawn later, when the friend_list reply
	/// reaches Execute.
	/// </summary>
	public void RquestFriendList()
    {

        pl_search.SetActive(false);
		pl_friend.SetActive(true);
		UIManager.GetInstance().SendData("{type:\"friend_list\",account_instance_id:\"" + Player.uid + "\"}");
	}
	public override void PushPara(object data)
	{
		
	}

	public override void Execute(OpCode eventCode, object message)
    {
		// Every reply is parsed as a CommObj. A parse failure is dropped without a message, and a
		// non-ok code shows its msg in a toast.
		if (eventCode==OpCode.coin_update)
        {
			UpdateCoin();
        }
		if (eventCode == OpCode.friend_list)
		{
			CommObj<List<FriendModel>> obj = null;
			if (CommTool.ReadObj<CommObj<List<FriendModel>>>(message.ToString(), out obj))
			{
				if (obj.code == (int)Rsp_Code.ok)
				{
					// Replaces the whole shared list, which FriendYQUI also reads, then redraws
					// the friend tab that cur_sel names.
					Player.list_friend = obj.data;

					InitFriendList(cur_sel);
				}
				else
				{
					UIManager.GetInstance().ShowUI(EUiId.ToastUI, obj.msg);
				}
			}
		}
		if (eventCode == OpCode.friend_find)
		{
			CommObj<List<FriendModel>> obj = null;
			if (CommTool.ReadObj<CommObj<List<FriendModel>>>(message.ToString(), out obj))
			{
				if (obj.code == (int)Rsp_Code.ok)
				{
					// Search results are not stored anywhere; they only become rows in the search
					// panel.
					InitSearchList(obj.data);
				}
				else
				{
					UIManager.GetInstance().ShowUI(EUiId.ToastUI, obj.msg);
				}
			}
		}
		if (eventCode == OpCode.friend_add)
		{
			CommObj<string> obj = null;
			if (CommTool.ReadObj<CommObj<string>>(message.ToString(), out obj))
			{
				// On success nothing changes here; Player.list_friend is only altered by the
				// friend_list, friend_list_change and friend_list_del handlers.
				if (obj.code == (int)Rsp_Code.ok)
				{
				}
				else
				{
					UIManager.GetInstance().ShowUI(EUiId.ToastUI, obj.msg);
				}
			}
		}
		if (eventCode == OpCode.friend_list_change)
		{
			CommObj<FriendModel> rtns = null;
			if (CommTool.ReadObj<CommObj<FriendModel>>(message.ToString(), out rtns))
			{
				if (rtns.code == (int)Rsp_Code.ok)
				{
					if (rtns.data != null)
					{
						// Matches by account_instance_id: a known friend only gets its state
						// updated, so a request turning into a friendship moves between tabs
						// without a duplicate entry. A change before the first list starts it.
						if (Player.list_friend == null)
						{
							Player.list_friend = new List<FriendModel>();
						}
						FriendModel f = Player.list_friend.Find(q => q.account_instance_id == rtns.data.account_instance_id);
						if (f == null)
						{
							Player.list_friend.Add(rtns.data);
						}
						else
						{
							f.friend_state = rtns.data.friend_state;
						}
						
						// Rebuilds the current friend tab; the search tab keeps its results.
						if (cur_sel != 3)
						{
							InitFriendList(cur_sel);
						}
					}
				}
				else
				{
					UIManager.GetInstance().ShowUI(EUiId.ToastUI, rtns.msg);
				}
			}
		}
		if (eventCode == OpCode.friend_list_del)
		{
			CommObj<FriendModel> rtns = null;
			if (CommTool.ReadObj<CommObj<FriendModel>>(message.ToString(), out rtns))
			{
				if (rtns.code == (int)Rsp_Code.ok)
				{
					if (rtns.data != null)
					{
						FriendModel f = Player.list_friend == null ? null : Player.list_friend.Find(q => q.account_instance_id == rtns.data.account_instance_id);
						// A delete for an id not in the list, or before the list came, still
						// redraws without error.
						if(f!=null)
                        {
							Player.list_friend.Remove(f);
                        }
						if (cur_sel != 3)
						{
							InitFriendList(cur_sel);
						}
					}
				}
				else
				{
					UIManager.GetInstance().ShowUI(EUiId.ToastUI, rtns.msg);
				}
			}
		}
		if (eventCode == OpCode.friend_argee)
		{
			CommObj<string> obj = null;
			if (CommTool.ReadObj<CommObj<string>>(message.ToString(), out obj))
			{
				// As with friend_add, only a failure shows anything here.
				if (obj.code == (int)Rsp_Code.ok)
				{
				}
				else
				{
					UIManager.GetInstance().ShowUI(EUiId.ToastUI, obj.msg);
				}
			}
		}
		if (eventCode == OpCode.friend_del)
		{
			CommObj<string> obj = null;
			if (CommTool.ReadObj<CommObj<string>>(message.ToString(), out obj))
			{
				if (obj.code == (int)Rsp_Code.ok)
				{
				}
				else
				{
					UIManager.GetInstance().ShowUI(EUiId.ToastUI, obj.msg);
				}
			}
		}
			
	}

	/// <summary>
	/// Clears earlier search rows, then clones the template once per result. Each row is named
	/// "search_" plus the id, and the btn_add handler reads that id back from the button's parent,
	/// so btn_add must stay a direct child of the row. An empty result leaves the panel without
	/// rows.
	/// </summary>
	private void InitSearchList( List<FriendModel> data)
    {
		GameTool.RemoveAllChild(search_item.transform.parent.gameObject, search_item.name);
		foreach (FriendModel fm in data)
		{
			GameObject go = UnityEngine.Object.Instantiate<GameObject>(search_item);
			go.name = "search_" + fm.account_instance_id;
			go.transform.SetParent(search_item.transform.parent);
			UIManager.GetInstance().LoadAsyncImage(fm.account_head_image, GameTool.FindTheChild(go, "img_head").GetComponent<Image>());

			Text txt = GameTool.FindTheChild(go, "txt_nick").GetComponent<Text>();
			
			txt.text = fm.account_nick_name;

			GameObject btnObj = GameTool.FindTheChild(go, "btn_add").gameObject;
			btnObj.GetComponent<Button>().onClick.AddListener(() => { BtnClieck(btnObj); });
			go.SetActive(true);
		}
	}

	/// <summary>
	/// Fills one cloned row. Its Toggle listener routes selection to ToggleClick, which parses the
	/// "fr_" name given by InitFriendList back into an id.
	/// </summary>
	private void InitFriendItem(GameObject go, FriendModel model)
    {
		UIManager.GetInstance().LoadAsyncImage(model.account_head_image, GameTool.FindTheChild(go, "img_head").GetComponent<Image>());
		Text txt = GameTool.FindTheChild(go, "txt_nick").GetComponent<Text>();
		BindFont(false, txt);
		txt.text = model.account_nick_name;

		go.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool value)
		{
			ToggleClick(go);
		});

		go.SetActive(true);
	}
	/// <summary>
	/// type is a friend_state value. ShowButtons runs first, so the tab buttons switch even when no
	/// list has arrived; in that case the panels and rows stay as they are. The toolbar is hidden
	/// because the rows it sat under are rebuilt.
	/// </summary>
	private void InitFriendList(int type)
	{
		ShowButtons();
		if (Player.list_friend == null)
			return;

		pl_friend.SetActive(true);
		pl_search.SetActive(false);
		fr_tool.SetActive(false);

		List<FriendModel> list = Player.list_friend.FindAll(q => q.friend_state == type);
		// Earlier rows under the template's parent are cleared before cloning; the template's and
		// the toolbar's names are passed too, as both sit among the rows.
		GameTool.RemoveAllChild(fr_item.transform.parent.gameObject, fr_item.name,fr_tool.name);

		foreach(FriendModel fm in list)
        {
			// In the requests tab (state 1), entries whose applyid equals the player's own uid are
			// skipped.
			if(fm.applyid==Player.uid&&type==1)
            {
				continue;
            }
			GameObject go = UnityEngine.Object.Instantiate<GameObject>(fr_item);
			go.name = "fr_" + fm.account_instance_id;
			go.transform.SetParent(fr_item.transform.parent);
			InitFriendItem(go, fm);
		}
		

	}
	/// <summary>
	/// Each tab owns two buttons, a plain one and its "_c" twin. The open tab shows only its "_c"
	/// button, and the other two tabs show their plain ones. A cur_sel outside 1 to 3 leaves all
	/// six buttons as they are.
	/// </summary>
	private void ShowButtons()
    {
        if (cur_sel==1)
        {
			btn_apply_c.SetActive(true);
			btn_list_c.SetActive(false);
			btn_search_c.SetActive(false);

			btn_apply.SetActive(false);
			btn_list.SetActive(true);
			btn_search.SetActive(true);
		}
		if (cur_sel == 2)
		{
			btn_apply_c.SetActive(false);
			btn_list_c.SetActive(true);
			btn_search_c.SetActive(false);

			btn_apply.SetActive(true);
			btn_list.SetActive(false);
			btn_search.SetActive(true);
		}

		if (cur_sel == 3)
		{
			btn_apply_c.SetActive(false);
			btn_list_c.SetActive(false);
			btn_search_c.SetActive(true);

			btn_apply.SetActive(true);
			btn_list.SetActive(true);
			btn_search.SetActive(false);
		}

	}
	/// <summary>
	/// Handles both the three tab toggles, matched by fixed names, and friend rows, matched by the
	/// "fr_" prefix. Tab toggles react only when turned on. The search tab swaps panels without
	/// redrawing or calling ShowButtons.
	/// </summary>
	private void ToggleClick(GameObject obj)
	{
		base.BtnClieck(obj);
		if (obj.GetComponent<Toggle>().isOn)
		{
			if (obj.name == "tg_list")
			{
				cur_sel = 2;
				InitFriendList(2);
			}
			if (obj.name == "tg_apply")
			{
				cur_sel = 1;
				InitFriendList(1);
			}
			if (obj.name == "tg_search")
			{
				cur_sel = 3;
				pl_friend.SetActive(false);
				pl_search.SetActive(true);
			}
		}
		if(obj.name.StartsWith("fr_"))
        {
			if(obj.GetComponent<Toggle>().isOn)
            {

				// Row names are "fr_" plus the numeric id; for example, "fr_1024" gives 1024.
				cur_instance_id = Convert.ToInt32(obj.name.Replace("fr_",string.Empty));
				int index = obj.transform.GetSiblingIndex();
                // Placing the toolbar just after the row makes it appear directly below the
                // selected row in the layout; from above the row, taking it out moves the row up one.
                fr_tool.transform.SetSiblingIndex(fr_tool.transform.GetSiblingIndex() < index ? index : index + 1);
				// Only the tool set for the open tab is shown: tool_appy in the requests tab and
				// tool_list in the friends tab.
				GameTool.FindTheChild(fr_tool, "tool_appy").gameObject.SetActive(cur_sel==1?true:false);
				GameTool.FindTheChild(fr_tool, "tool_list").gameObject.SetActive(cur_sel == 2?true:false);
				fr_tool.SetActive(true);
			}
			else
            {
				// Turning a row off hides the toolbar but keeps cur_instance_id.
				fr_tool.SetActive(false);
			}
		}

	}
	/// <summary>
	/// Every branch keys on the clicked object's name, so the same name in two places triggers the
	/// same action. Agree, refuse and delete send cur_instance_id, the row last selected.
	/// </summary>
	public override void BtnClieck(GameObject objclieck )
	{
		base.BtnClieck(objclieck);
		if (objclieck.name == "btn_ziliao")
		{
			
		}
		if (objclieck.name == "btn_close")
		{
			UIManager.GetInstance().RemoveUI(EUiId.FriendUI);
		}
		if (objclieck.name == "btn_chat")
		{
			// ChatUI receives the selected id before this window removes itself.
			UIManager.GetInstance().ShowUI(EUiId.ChatUI, cur_instance_id);
			UIManager.GetInstance().RemoveUI(EUiId.FriendUI);
		}
		if (objclieck.name == "btn_agree")
		{
			UIManager.GetInstance().SendData("{type:\"friend_argee\",account_instance_id:\"" + Player.uid + "\",friend_instance_id:\""+cur_instance_id+"\"}");
		}
		if (objclieck.name == "btn_refuse")
		{
			// Refusing a request and deleting a friend send the same friend_del request.
			UIManager.GetInstance().SendData("{type:\"friend_del\",account_instance_id:\"" + Player.uid + "\",friend_instance_id:\"" + cur_instance_id + "\"}");
		}
		if (objclieck.name == "btn_add")
		{
			// The search row's name, "search_" plus the id, gives the id to add; it is sent as
			// text and is not parsed.
			string instanceid = objclieck.transform.parent.name.Replace("search_",string.Empty);
			UIManager.GetInstance().SendData("{type:\"friend_add\",account_instance_id:\"" + Player.uid + "\",friend_instance_id:\"" + instanceid + "\"}");
		}

		if (objclieck.name == "btn_del")
		{
			UIManager.GetInstance().SendData("{type:\"friend_del\",account_instance_id:\"" + Player.uid + "\",friend_instance_id:\"" + cur_instance_id + "\"}");
		}
	

		if (objclieck.name == "btn_search")
		{
			// The id is read from the search panel's own txt_input child. An empty input shows a
			// toast and sends nothing.
			string id= GameTool.FindTheChild(pl_search, "txt_input").GetComponent<Text>().text;
			if(string.IsNullOrEmpty(id))
            {
				UIManager.GetInstance().ShowUI(EUiId.ToastUI,"请输入ID");
				return;
			}
			// Backslashes are doubled before quotes are escaped, so the backslashes added for
			// quotes are not doubled again. For example, a"b becomes a\"b and a\b becomes a\\b, so
			// the id cannot close the quoted value early.
			id = id.Replace("\\", "\\\\").Replace("\"", "\\\"");
			UIManager.GetInstance().SendData("{type:\"friend_find\",account_instance_id:\"" + Player.uid + "\",friend_instance_id:\"" + id + "\"}");
		}

		if (objclieck.name == "btn_add_gold" || objclieck.name == "btn_add_zuan")
		{
			// Both currency buttons open ChargeUI, and this window stays open.
			UIManager.GetInstance().ShowUI(EUiId.ChargeUI);
		}
		if (objclieck.name == "btn_list")
		{
			cur_sel = 2;
			InitFriendList(2);
		}

		if (objclieck.name == "btn_apply")
		{
			cur_sel = 1;
			InitFriendList(1);
		}

		if (objclieck.name == "btn_sear")
		{
			// Does the same as the search tab toggle and also updates the tab buttons; results
			// already shown are kept.
			cur_sel = 3;
			ShowButtons();
			pl_friend.SetActive(false);
			pl_search.SetActive(true);
		}
	}

}
