/*
 * Result of a change that touches both skins and items: both updated lists, plus the coin and
 * diamond totals afterwards.
 */
using System.Collections.Generic;

namespace BridaNo.Model
{
    public class map_change_skin_item
    {
        public map_change_skin_item()
        {

        }

        public List<data_skin_instance> list_skin { get; set; }

        public List<data_item_instance> list_item { get; set; }

        public int coin { get; set; }

        public int diamond { get; set; }
    }
}
