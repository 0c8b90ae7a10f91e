/*
 * Holds one entry of the random-name table: a template id, a name type and the name text, each
 * behind a property over its own private field.
 */
using UnityEngine;

namespace BridaNo.Model {
    [System.Serializable]
    public class template_random_name {
        /// <summary>
        /// 本地文件中的模板Id
        /// </summary>
        private int _random_name_template_id;
        /// <summary>
        /// 名称类型：1姓，2名
        /// </summary>
        private int _name_type;
        /// <summary>
        /// 名称文本
        /// </summary>
        private string _name_text;

        /// <summary>
        /// 本地文件中的模板Id
        /// </summary>
        public int random_name_template_id {
            get { return _random_name_template_id; }
            set { _random_name_template_id = value; }
        }

        /// <summary>
        /// 名称类型：1姓，2名
        /// </summary>
        public int name_type {
            // The setter accepts any int. Nothing here limits it to the 1 or 2 that the comment
            // above lists.
            get { return _name_type; }
            set { _name_type = value; }
        }

        /// <summary>
        /// 名称文本
        /// </summary>
        public string name_text {
            get { return _name_text; }
            set { _name_text = value; }
        }
    }
}
