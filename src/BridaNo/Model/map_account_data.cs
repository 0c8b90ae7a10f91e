/*
 * Gathers everything loaded for one account: the account record, lists of its roles, skins,
 * stages, items and tasks, a server address string and an ibdel number. The constructor leaves
 * every list null, so callers must assign them before use.
 */
using System.Collections.Generic;




namespace BridaNo.Model
{
    public class map_account_data
    {
        public map_account_data()
        {

        }

        public int account_instance_id { get; set; }
        public data_account_instance account_instance { get; set; }

        public List<data_role_instance> role_instance_list { get; set; }

        public List<data_skin_instance> skin_instance_list { get; set; }

        public List<date_stage_instance> stage_instance_list { get; set; }

        public List<data_item_instance> item_instance_list { get; set; }
    
        public List<data_task_instance> task_instance_list { get; set; }

        public string serveaddr { get; set; }

        public int ibdel { get; set; }
    }
}
