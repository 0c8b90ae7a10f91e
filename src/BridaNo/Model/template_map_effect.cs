namespace BridaNo.Model {
    /// <summary>
    /// 地图特效模板
    /// </summary>
    public class template_map_effect {
        /// <summary>
        /// 地图表现配置ID
        /// </summary>
        public int map_effect_configure_id { get; set; }
        /// <summary>
        /// 配置组ID
        /// </summary>
        public int effect_group_id { get; set; }
        /// <summary>
        /// 地图表现配置的模板ID
        /// </summary>
        public int effect_template_id { get; set; }
        /// <summary>
        /// 出现的几率
        /// </summary>
        public int effect_get_chance { get; set; }
    }

}
