/*
 * Holds one player's single-queue arena progress: which account, map and question template it
 * uses, the current and maximum question level, and a win count.
 */
namespace BridaNo.Model
{
    /// <summary>
    /// 竞技场玩家单排数据
    /// </summary>
    public class data_arena_single_instance
    {
        public data_arena_single_instance(int _account_instance_id)
        {
            account_instance_id = _account_instance_id;
            // A new record starts with a maximum question level of 10, and every other number
            // starts at zero.
            arena_question_max_level = 10;
        }
        public string arena_single_instance_id { get; set; }
        public int account_instance_id { get; set; }

        public int stage_map_id { get; set; }

        public int arena_question_current_level { get; set; }

        public int arena_question_max_level { get; set; }

        public int question_template_id { get; set; }

        public int win_clain_num { get; set; }
    }
}
