/*
 * Serializable record of one skin owned by an account: a string id, the owner, a skin template id,
 * a state, a creation date and an activation date, each passing straight through to a nullable
 * field.
 */
using System;
namespace BridaNo.Model
{
    [System.Serializable]
    public class data_skin_instance
    {
        #region Model
        private string _skin_instance_id;
        private int? _account_instance_id;
        private int? _skin_template_id;
        /// <summary>
        /// State is an int code; the class defines no values for it.
        /// </summary>
        private int? _skin_state;
        private DateTime? _skin_create_date;
        /// <summary>
        /// The active date is separate from the create date; nothing here requires it to be set or
        /// to come after the creation date.
        /// </summary>
        private DateTime? _skin_active_date;
        /// <summary>
        /// Leaves every field null until it is set.
        /// </summary>
        public data_skin_instance()
        { }
        public string skin_instance_id
        {
            set { _skin_instance_id = value; }
            get { return _skin_instance_id; }
        }
        public int? account_instance_id
        {
            set { _account_instance_id = value; }
            get { return _account_instance_id; }
        }
        public int? skin_template_id
        {
            set { _skin_template_id = value; }
            get { return _skin_template_id; }
        }
        public int? skin_state
        {
            set { _skin_state = value; }
            get { return _skin_state; }
        }
        public DateTime? skin_create_date
        {
            set { _skin_create_date = value; }
            get { return _skin_create_date; }
        }
        public DateTime? skin_active_date
        {
            set { _skin_active_date = value; }
            get { return _skin_active_date; }
        }
        #endregion Model

    }
}
