/*
 * Serializable drop row with its own id, a drop type and a drop group id.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class template_item_drop
    {
        #region Model
        private int _item_drop_template_id;
        private int _item_drop_type;
        /// <summary>
        /// Shares its name with the item_drop_group_id field on the task templates; several drop
        /// rows can hold the same group value.
        /// </summary>
        private int _item_drop_group_id;
        public int item_drop_template_id
        {
            set { _item_drop_template_id = value; }
            get { return _item_drop_template_id; }
        }
        public int item_drop_type
        {
            set { _item_drop_type = value; }
            get { return _item_drop_type; }
        }
        public int item_drop_group_id
        {
            set { _item_drop_group_id = value; }
            get { return _item_drop_group_id; }
        }
        #endregion Model

    }
}
