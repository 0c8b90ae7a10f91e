/*
 * Growth task template row with an id, a name, a description, an icon id, a front task id and an
 * unlock task id, a type, two parameters and an item drop group id, all ints reading 0 until set.
 */
namespace BridaNo.Model
{
    public class template_grow_task
    {
        public template_grow_task() { }
        public int task_grow_template_id { get; set; }
        public string task_grow_template_name { get; set; }
        public string task_grow_template_describe { get; set; }
        public int task_grow_template_icon_id { get; set; }
        public int task_infront_id { get; set; }
        public int unlock_task_template_id { get; set; }
        public int task_grow_type { get; set; }
        public int task_grow_param_one { get; set; }
        public int task_grow_param_two { get; set; }
        public int item_drop_group_id { get; set; }
    }
}
