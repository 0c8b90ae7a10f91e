namespace BridaNo.Model {
    /// <summary>
    /// 声音的模板类
    /// </summary>
    public class template_sound {
        /// <summary>
        /// 声音模板ID
        /// </summary>
        public int sound_template_id { get; set; }
        /// <summary>
        /// 声音文件相对路径
        /// </summary>
        public string sound_file_path { get; set; }
        /// <summary>
        /// 声音文件名
        /// </summary>
        public string sound_file_name { get; set; }
        /// <summary>
        /// 声音使用分类类型，1为背景声音，2为UI声音，3为技能声音，4语音
        /// </summary>
        public int sound_use_type { get; set; }
        /// <summary>
        /// 声音等级
        /// </summary>
        public int sound_voice_power { get; set; }
        /// <summary>
        /// 1为播放一次 2循环播放
        /// </summary>
        public int sound_circle_type { get; set; }
    }
}
