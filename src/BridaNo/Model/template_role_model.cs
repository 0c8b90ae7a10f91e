namespace BridaNo.Model {
    /// <summary>
    /// 角色模型模板类
    /// </summary>
    public class template_role_model {
        /// <summary>
        /// 本地表的模板ID
        /// </summary>
        public int role_model_template_id { get; set; }
        /// <summary>
        /// 模型文件的相对路径
        /// </summary>
        public string role_model_file_path { get; set; }
        /// <summary>
        /// 模型文件的名称
        /// </summary>
        public string role_model_file_name { get; set; }
        /// <summary>
        /// 模型缩放比例X
        /// </summary>
        public double role_model_zoom_x { get; set; }
        /// <summary>
        /// 模型缩放比例Y
        /// </summary>
        public double role_model_zoom_y { get; set; }

    }
}
