using UnityEngine;

namespace BridaNo.Model {
    /// <summary>
    /// A role points at its model, voice, unlock condition and head image by id, with no check here
    /// that they exist. With Newtonsoft.Json, a column missing from the data leaves its id at the
    /// int default of 0.
    /// </summary>
    [System.Serializable]
    public class template_role {
        /// <summary>
        /// 职业模板ID
        /// </summary>
        private int _role_template_id;
        /// <summary>
        /// 职业名称
        /// </summary>
        private string _role_name;
        /// <summary>
        /// 模型展示ID
        /// </summary>
        private int _role_init_model_id;
        /// <summary>
        /// 初始音效ID
        /// </summary>
        private int _role_init_voice_id;
        /// <summary>
        /// 解锁条件ID
        /// </summary>
        private int _role_unlock_condition_id;
        /// <summary>
        /// 头像展示id
        /// </summary>
        private int _role_head_image_id;
        /// <summary>
        /// 普通攻击音效
        /// </summary>
        public int role_special_voice_id { get; set; }


        /// <summary>
        /// 职业模板ID
        /// </summary>
        public int role_template_id {
            get { return _role_template_id; }
            set { _role_template_id = value; }
        }

        /// <summary>
        /// 职业名称
        /// </summary>
        public string role_name {
            get { return _role_name; }
            set { _role_name = value; }
        }

        /// <summary>
        /// 模型展示ID
        /// </summary>
        public int role_init_model_id {
            get { return _role_init_model_id; }
            set { _role_init_model_id = value; }
        }

        /// <summary>
        /// 初始音效ID
        /// </summary>
        public int role_init_voice_id {
            get { return _role_init_voice_id; }
            set { _role_init_voice_id = value; }
        }

        /// <summary>
        /// 解锁条件ID
        /// </summary>
        public int role_unlock_condition_id {
            // Only an id. The rule it names is kept elsewhere, so this class cannot say whether a
            // role is locked.
            get { return _role_unlock_condition_id; }
            set { _role_unlock_condition_id = value; }
        }

        /// <summary>
        /// 头像展示id
        /// </summary>
        public int role_head_image_id {
            get { return _role_head_image_id; }
            set { _role_head_image_id = value; }
        }
    }
}
