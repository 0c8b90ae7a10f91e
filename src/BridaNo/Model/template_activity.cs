/*
 * Activity template row: id, name and description with their icon ids, a type, a start date, a
 * duration, a refresh cycle, a task group id and a completion type.
 */
using System;

namespace BridaNo.Model
{
    public class template_activity
    {
        public template_activity() { }
        public int activity_template_id { get; set; }
        public int activity_template_name_icon { get; set; }
        public string activity_template_name { get; set; }
        public int activity_template_describe_icon { get; set; }
        public string activity_template_describe { get; set; }
        public int activity_type { get; set; }
        /// <summary>
        /// Non-nullable, so an unset start date reads DateTime.MinValue.
        /// </summary>
        public DateTime activity_start_date { get; set; }
        public int activity_continued_time { get; set; }
        public int activity_refresh_cycle { get; set; }
        /// <summary>
        /// Holds the same kind of group id as task_activity_group_id in template_activity_task.
        /// </summary>
        public int task_activity_group_id { get; set; }
        public int activity_complete_type { get; set; }
    }
}
