/*
 * Pairs a map_win result with a task instance list; the constructor creates neither.
 */
using System.Collections.Generic;

namespace BridaNo.Model
{
    public class TastModel 
    {
        public TastModel()
        { 
        }
        public map_win listitem { get; set; }
        public List<data_task_instance> list_task { get; set; }
    }
}
