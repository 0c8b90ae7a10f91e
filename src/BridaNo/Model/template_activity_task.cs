/*
 * Activity task template row: its id, its activity group, a name and description, a condition type
 * and parameter, a task type with two parameters, and an item drop group id.
 */
namespace BridaNo.Model
{
    public class template_activity_task
    {
        public template_activity_task() { }
        public int task_activity_template_id { get; set; }
        public int task_activity_group_id { get; set; }
        public string task_activity_template_name { get; set; }
        public string task_activity_template_describe { get; set; }
        public int task_activity_condition_type { get; set; }
        public int task_activity_condition_param { get; set; }
        public int task_activity_type { get; set; }
        public int task_activity_param_one { get; set; }
        public int task_activity_param_two { get; set; }
        /// <summary>
        /// The same kind of value that template_item_drop holds in item_drop_group_id.
        /// </summary>
        public int item_drop_group_id { get; set; }
    }
}
