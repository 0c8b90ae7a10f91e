/*
 * Holds a team room: its number, server, socket and share addresses, a tick count, the users in
 * it, a single-question record and the current question template.
 */
using System.Collections.Generic;

namespace BridaNo.Model
{
    public class TeamRoom
    {
        public TeamRoom()
        {
            // The user list and single_question are created here so a new room never has them
            // null; cur_question starts null.
            list_user = new List<RoomUser>();
            single_question = new data_arena_single_instance(0);
        }
        public string roomno { get; set; }
        public string serveraddr { get; set; }
        public string socketaddr { get; set; }
        public List<RoomUser> list_user { get; set; }
        public int ticks { get; set; }
        public string shareaddr { get; set; }
        public data_arena_single_instance single_question { get; set; }
        public template_question cur_question { get; set; }
    }
}
