/*
 * Holds one friend entry: account id, nick name and head image set by the constructor, plus state,
 * online and apply values that start at zero until set, and a string-to-string message map.
 */
using System.Collections.Generic;

namespace BridaNo.Model
{
    public class FriendModel
    {
        public FriendModel(int _account_instance_id, string _account_nick_name, string _account_head_image)
        {
            account_instance_id = _account_instance_id;
            account_nick_name = _account_nick_name;
            account_head_image = _account_head_image;
            // Created empty here so entries can be added without a null check.
            dic_msg = new Dictionary<string, string>();
        }
        public int account_instance_id { get; set; }
        public string account_nick_name { get; set; }
        public string account_head_image { get; set; }
        public int friend_state { get; set; }

        public int online { get; set; }

        public int applyid { get; set; }

        public Dictionary<string, string> dic_msg { get; set; }
    }
}
