/*
 * Serializable item template row: an id, a name, an icon id, a description, a type, a maximum
 * stack and a change template id.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class template_item
    {
        #region Model
        private int _item_template_id;
        private string _item_name;
        private int _item_icon_id;
        private string _item_desc;
        /// <summary>
        /// Type is an int code whose values are not defined in this class.
        /// </summary>
        private int _item_type;
        /// <summary>
        /// Stacks in data_item_instance are not limited by this value.
        /// </summary>
        private int _item_stack_max;

        /// <summary>
        /// An auto-property mixed in among the field-backed ones; as a non-nullable int it reads 0
        /// until set.
        /// </summary>
        public int change_template_id { get; set;}
        /// <summary>
        /// Each field-backed property from here on stores and returns its value unchanged.
        /// </summary>
        public int item_template_id
        {
            set { _item_template_id = value; }
            get { return _item_template_id; }
        }
        public string item_name
        {
            set { _item_name = value; }
            get { return _item_name; }
        }
        public int item_icon_id
        {
            set { _item_icon_id = value; }
            get { return _item_icon_id; }
        }
        public string item_desc
        {
            set { _item_desc = value; }
            get { return _item_desc; }
        }
        public int item_type
        {
            set { _item_type = value; }
            get { return _item_type; }
        }
        public int item_stack_max
        {
            set { _item_stack_max = value; }
            get { return _item_stack_max; }
        }
        #endregion Model
    }
}
