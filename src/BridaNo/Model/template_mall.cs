/*
 * Holds one row of the mall table as plain settable values: a template id, a page name, a page
 * line and a refresh time. Each property reads and writes its own private field.
 */
using UnityEngine;

namespace BridaNo.Model {
    [System.Serializable]
    public class template_mall {
        /// <summary>
        /// 本地表的模板ID
        /// </summary>
        private int _mall_template_id;
        /// <summary>
        /// 标签对应的页码
        /// </summary>
        private string _mall_signing_page_name;
        /// <summary>
        /// 标签所在的页面
        /// </summary>
        private int _mall_signing_page_line;
        /// <summary>
        /// 刷新的时间
        /// </summary>
        private int _mall_refresh_time;

        /// <summary>
        /// 本地表的模板ID
        /// </summary>
        public int mall_template_id {
            // No check is made here, so any int is stored as given, including 0 or a negative
            // value.
            get { return _mall_template_id; }
            set { _mall_template_id = value; }
        }

        /// <summary>
        /// 标签对应的页码
        /// </summary>
        public string mall_signing_page_name {
            // No default is assigned, so this stays null until it is set.
            get { return _mall_signing_page_name; }
            set { _mall_signing_page_name = value; }
        }

        /// <summary>
        /// 标签所在的页面
        /// </summary>
        public int mall_signing_page_line {
            get { return _mall_signing_page_line; }
            set { _mall_signing_page_line = value; }
        }

        /// <summary>
        /// 刷新的时间
        /// </summary>
        public int mall_refresh_time {
            get { return _mall_refresh_time; }
            set { _mall_refresh_time = value; }
        }
    }
}
