/*
 * Serializable chat template row: a template id, a group id, a head image id, a name, the text and
 * a type.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class template_chat
    {
        #region Model
        private int _chat_template_id;
        /// <summary>
        /// Many rows can share one group id; this class has no field for order within a group.
        /// </summary>
        private int _chat_group_id;
        private int _chat_head_image_id;
        private string _chat_name;
        private string _chat_text;
        /// <summary>
        /// Type is an int code whose values are not defined here.
        /// </summary>
        private int _chat_type;
        /// <summary>
        /// This property and those below store and return their fields unchanged.
        /// </summary>
        public int chat_template_id
        {
            set { _chat_template_id = value; }
            get { return _chat_template_id; }
        }
        public int chat_group_id
        {
            set { _chat_group_id = value; }
            get { return _chat_group_id; }
        }
        public int chat_head_image_id
        {
            set { _chat_head_image_id = value; }
            get { return _chat_head_image_id; }
        }
        public string chat_name
        {
            set { _chat_name = value; }
            get { return _chat_name; }
        }
        public string chat_text
        {
            set { _chat_text = value; }
            get { return _chat_text; }
        }
        public int chat_type
        {
            set { _chat_type = value; }
            get { return _chat_type; }
        }
        #endregion Model

    }
}
