/*
 * Daily task template row with an id, a name, a description, an icon id, a task type with two int
 * parameters, and an item drop group id; unset ints read 0.
 */
namespace BridaNo.Model
{
    public class template_daily_task
    {
        public template_daily_task() { }
        public int task_daily_template_id { get; set; }
        public string task_daily_template_name { get; set; }
        public string task_daily_template_describe { get; set; }
        public int task_daily_template_icon_id { get; set; }
        public int task_daily_type { get; set; }
        public int task_daily_param_one { get; set; }
        public int task_daily_param_two { get; set; }
        public int item_drop_group_id { get; set; }
    }
}
