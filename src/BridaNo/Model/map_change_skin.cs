/*
 * Result of a skin change: the updated skin list together with the new coin and diamond counts.
 */
using System.Collections.Generic;

namespace BridaNo.Model
{
    public class map_change_skin
    {
        public map_change_skin()
        {

        }

        public List<data_skin_instance> list_skin { get; set; }

        public int coin { get; set; }

        public int diamond { get; set; }
    }
}
