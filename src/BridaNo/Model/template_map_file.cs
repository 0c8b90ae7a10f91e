namespace BridaNo.Model {
    /// <summary>
    /// 断浪地图文件模板
    /// </summary>
    public class template_map_file {
        /// <summary>
        /// 文件模板ID
        /// </summary>
        public int map_file_template_id { get; set; }
        /// <summary>
        /// 地图组合ID
        /// </summary>
        public int map_group_id { get; set; }
        /// <summary>
        /// 文件下载路径
        /// </summary>
        public string map_file_path { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string map_file_name { get; set; }
    }
}
