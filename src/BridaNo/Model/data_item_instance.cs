/*
 * Serializable record of one item stack owned by an account: a string id, the owner, an item
 * template id, a stack count and a creation date, each in a nullable field.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class data_item_instance
    {
        #region Model
        private string _item_instance_id;
        private int? _account_instance_id;
        private int? _item_template_id;
        /// <summary>
        /// The stack count is a nullable int stored as given; zero, negative and null values are
        /// not rejected.
        /// </summary>
        private int? _item_stack_num;
        /// <summary>
        /// No time zone or kind rule applies here; the field holds whatever DateTime the writer
        /// supplies.
        /// </summary>
        private DateTime? _item_create_date;
        public data_item_instance()
        { }
        public string item_instance_id
        {
            set { _item_instance_id = value; }
            get { return _item_instance_id; }
        }
        public int? account_instance_id
        {
            set { _account_instance_id = value; }
            get { return _account_instance_id; }
        }
        public int? item_template_id
        {
            set { _item_template_id = value; }
            get { return _item_template_id; }
        }
        public int? item_stack_num
        {
            set { _item_stack_num = value; }
            get { return _item_stack_num; }
        }
        public DateTime? item_create_date
        {
            set { _item_create_date = value; }
            get { return _item_create_date; }
        }
        #endregion Model
    }
}
