/*
 * Describes one user in a room: id, nick and head image from the constructor, then a session id, a
 * model id and the int fields redly, answer, death and creat, which read zero until set.
 */
namespace BridaNo.Model
{
    public class RoomUser
    {
        public RoomUser(int _uid,string _nick,string _headimg) 
        {
            uid = _uid;
            nick = _nick;
            headimg = _headimg;
        }
        public int uid { get; set; }
        public string nick { get; set; }
        public string headimg { get; set; }
        public int redly { get; set; }
        public string sessionid { get; set; }
        public int modleid { get; set; }
        public int answer { get; set; }
        public int death { get; set; }
        public int creat { get; set; }
     }
}
