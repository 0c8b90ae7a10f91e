/*
 * Shows the player's friends (friend_state 2), taken once from Player.list_friend when the window
 * wakes. Each row gets a head image, a nickname, the img_agree mark shown, and a btn_yq button
 * routed to InviteClick. Nothing is requested from the server and Execute handles no codes, so
 * later friend changes are not reflected while the window is open. Close and return both remove
 * it.
 */
using System;
using System.Collections.Generic;
using UICore;
using UnityEngine;
using UnityEngine.UI;
using BridaNo.Model;

public class FriendYQUI : BaseUI {

	private GameObject item_obj;

	public override void InitUIOnAwake()
	{
		base.InitUIOnAwake();
		item_obj = GameTool.FindTheChild(gameObject, "pk_item").gameObject;
		BindClick(gameObject, "btn_close", "btn_return");

		IniUIData();

		InitScrollData();
	}


	public override void InitLauguageText()
	{
		base.InitLauguageText();

	}

	public override void IniUIData()
	{
		base.IniUIData();
		UiId = EUiId.FriendYQUI;

		uiType.rootType = EUIRootType.KeepAbove;
		uiType.showMode = EShowUIMode.DoNothing;

		
	}

	private void InitScrollData()
    {
		
		
		// If the shared list has not been filled yet, no rows are drawn.
		if (Player.list_friend == null)
			return;

		List<FriendModel> list = Player.list_friend.FindAll(q => q.friend_state == 2);
		GameTool.RemoveAllChild(item_obj.transform.parent.gameObject, item_obj.name);
		foreach (FriendModel fm in list)
		{
			GameObject go = UnityEngine.Object.Instantiate<GameObject>(item_obj);
			// Rows use the same "fr_" plus id naming as FriendUI's friend rows.
			go.name = "fr_" + fm.account_instance_id;
			go.transform.SetParent(item_obj.transform.parent);

			UIManager.GetInstance().LoadAsyncImage(fm.account_head_image, GameTool.FindTheChild(go, "img_head").GetComponent<Image>());
			GameTool.FindTheChild(go, "txt_nick").GetComponent<Text>().text= fm.account_nick_name;

			GameTool.FindTheChild(go, "img_agree").gameObject.SetActive(true);

			GameObject btn = GameTool.FindTheChild(go, "btn_yq").gameObject;
			// btn is a new local for each row, so each listener passes its own button.
			btn.GetComponent<Button>().onClick.AddListener(()=> { InviteClick(btn); });

			go.SetActive(true);
		}
	}
	private void InviteClick(GameObject obj)
    {
    }
	public override void PushPara(object data)
	{
		
	}

	public override void Execute(OpCode eventCode, object message)
    {
			
	}


	public override void BtnClieck(GameObject objclieck )
	{
		base.BtnClieck(objclieck);
		if (objclieck.name == "btn_close" || objclieck.name == "btn_return")
		{
			UIManager.GetInstance().RemoveUI(EUiId.FriendYQUI);
		}
	}

}
