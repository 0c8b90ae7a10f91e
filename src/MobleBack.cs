/*
 * Two callback handlers: one opens TaskUI and asks the logic HTTP channel for the player's paid
 * diamonds, the other stores a room number and asks the login channel for that room's info.
 */
using UnityEngine;
using BridaNo.Model;


public class MobleBack : MonoBehaviour
{
    void PayCallBack() {
         UICore.UIManager.GetInstance().ShowUI(UICore.EUiId.TaskUI, "充值返回");
        UICore.UIManager.GetInstance().PostMessage(UICore.GameDefine.http_logic, "{type:\"get_pay_diamond\",account_instance_id:\"" + Player.uid + "\"}");
    }
    void JoinRoomCallBack(string roomno)
    {
        Player.roomno = roomno;
         // A uid of zero or less sends no request, but the room number is still stored.
         if (Player.uid > 0)
         {
            UICore.UIManager.GetInstance().PostMessage(UICore.GameDefine.http_login, "{type:\"find_roominfo\",roomno:\""  + Player.roomno + "\"}");
         }
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}//class end
