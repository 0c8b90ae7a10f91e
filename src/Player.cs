using System.Collections.Generic;
using BridaNo.Model;

/// <summary>
/// The logged-in player and the caches of this login.
/// </summary>
public static class Player
{
    public static int uid;
    public static map_account_data account_data;
    public static List<MapMail> mail_local;
    public static List<FriendModel> list_friend;
    public static RoomInfo room_info;
    public static List<RoomUser> user_info;
    public static template_map template_map_instance;
    public static MapActivity acitivity;
    public static Dictionary<string, object> dic_dataonline = new Dictionary<string, object>();
    public static List<MsgClient> listMsg = new List<MsgClient>();

    /// <summary>Kept across logins: a room link can arrive before the player logs in.</summary>
    public static string roomno;

    public static int platfrom;
    public static int vcode;
    public static string imei;
    public static string location;

    /// <summary>Forgets the player for the next login; the room number stays.</summary>
    public static void Clear()
    {
        uid = 0;
        account_data = null;
        mail_local = null;
        list_friend = null;
        room_info = null;
        user_info = null;
        template_map_instance = null;
        acitivity = null;
        dic_dataonline = new Dictionary<string, object>();
        listMsg = new List<MsgClient>();
    }
}
