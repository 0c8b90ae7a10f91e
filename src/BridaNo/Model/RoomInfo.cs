/*
 * Holds a room number together with socket, server and share address strings.
 */
namespace BridaNo.Model
{
    public class RoomInfo
    {
        /// <summary>
        /// Socket comes before server in the argument list; each argument is assigned to its
        /// same-named property, so the order of the statements below has no effect.
        /// </summary>
        public RoomInfo(string _roomno, string _socket_addr,string _server_addr,string _share_addr)
        {
            roomno = _roomno;
            socket_addr = _socket_addr;
            share_addr = _share_addr;
            server_addr = _server_addr;
        }
        public string roomno { get; set; }
        public string socket_addr { get; set; }
        public string server_addr { get; set; }
        public string share_addr { get; set; }
       
    }
}
