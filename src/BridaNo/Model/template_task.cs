namespace BridaNo.Model {
    /// <summary>
    /// 任务模板类
    /// </summary>
    public class template_task {
        /// <summary>
        /// 任务模板ID
        /// </summary>
        public int task_template_id { get; set; }
        /// <summary>
        /// 任务类型：1表示每日任务，2表示每周任务，3表示成就任务
        /// </summary>
        public int task_type { get; set; }
        /// <summary>
        /// 任务类型指向，分别是
        ///      [1表示直接完成题目数量]:完成指定数量的题目的数量（直接）
        ///      [2表示通过关卡数量]:完成通过指定数量的关卡的通关（直接）
        ///      [3表示通过指定关卡]:通过特定id的关卡（间接）
        ///      [4表示击败boss数量]:击败指定数量的boss（直接）
        ///      [5表示击败特定boss]:击败特定id的boss（间接
        ///      [6表示通过指定章节]:通过特定主题的关卡（间接）
        ///      [7表示任务完整度]:只包括任务和成就，等价于任务的完成进度，与任务的模板id无关（直接）
        ///      [8表示废弃*]
        ///      [9表示完成特定类型的题目数量]:完成指定数量的特定类型的题目的数量（直接）
        ///      [10表示通过指定类型的关卡数量]:完成通过指定数量的关卡的通关（直接）
        ///      [11表示废弃*]
        ///      [12表示废弃*]
        /// </summary>
        public int task_type_template_id { get; set; }
    }
}
