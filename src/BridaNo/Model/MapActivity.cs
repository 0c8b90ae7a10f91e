/*
 * Groups activity records with task instances; both lists stay null until a caller assigns them.
 */
using System.Collections.Generic;

namespace BridaNo.Model
{
    public class MapActivity
    {
        public MapActivity()
        {
        }
        public List<data_activity_instance_record> list_activity { get; set; }
        public List<data_task_instance> list_task { get; set; }
    }
}
