/*
 * Global static settings: a flag, HTTP and WebSocket endpoint strings, and an integer. All are
 * public and assignable, so any code can change them at runtime.
 */
namespace UICore
{
    public class GameDefine
    {
        public static bool ibdebug = false;

        public static string http_login = "http://203.0.113.10:8011/api.aspx";
        public static string ws_addr_chat = "ws://203.0.113.10:9001";
        public static string http_share = "http://share.example/Games_Share/";
        public static string http_share_img = "http://203.0.113.10:8033/assets/img/slogo.png";
        public static string http_mail = "http://203.0.113.10:8066/api.aspx";
        public static string http_logic = "";
        public static string ws_room = "ws://203.0.113.10:9002";

        public static int vcode = 1;
    }
}
