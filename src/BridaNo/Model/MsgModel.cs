/*
 * Defines two chat message shapes: MsgModel carries a type, sender and friend ids, text and a
 * message number, while MsgClient keeps only the friend id, the text and an is_me flag.
 */
namespace BridaNo.Model
{
    public class MsgModel
    {
        public MsgModel()
        {

        }
        public string type { get; set; }
        public int account_instance_id { get; set; }
        public int friend_instance_id { get; set; }
        public string chat_msg { get; set; }
        public string chat_msgno { get; set; }

    }

    public class MsgClient
    {
        public MsgClient()
        {
        }
        public int friend_instance_id { get; set; }
        public string chat_msg { get; set; }
        public bool is_me { get; set; }
    }
}
