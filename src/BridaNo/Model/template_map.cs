namespace BridaNo.Model
{
    /// <summary>
    /// 地图模板类
    /// </summary>
    public class template_map
    {
        /// <summary>
        /// 地图模板ID
        /// </summary>
        public int map_template_id { get; set; }
        /// <summary>
        /// 地图组合ID
        /// </summary>
        public int map_group_id { get; set; }
        /// <summary>
        /// 地图表现组合ID
        /// </summary>
        public int effect_group_id { get; set; }
    }
}
