/*
 * Result of a role change: the updated role and skin lists, with the resulting coin and diamond
 * totals.
 */
using System.Collections.Generic;

namespace BridaNo.Model
{
    public class map_change_role
    {
        public map_change_role()
        {

        }
        public List<data_role_instance> list_role { get; set; }

        public List<data_skin_instance> list_skin { get; set; }

        public int coin { get; set; }

        public int diamond { get; set; }
    }
}
