/*
 * Serializable record of one role owned by an account: a string id, the owner, a role template id,
 * a state, and creation and unlock dates, each a plain nullable property.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class data_role_instance
    {
        #region Model
        private string _role_instance_id;
        private int? _account_instance_id;
        private int? _role_template_id;
        /// <summary>
        /// State is an int code with no values defined here.
        /// </summary>
        private int? _role_state;
        private DateTime? _role_create_date;
        /// <summary>
        /// The field and its property keep the tole_ spelling; any serializer or mapper that
        /// matches by name must use it as written.
        /// </summary>
        private DateTime? _tole_unlock_date;
        /// <summary>
        /// Leaves every field null until it is set.
        /// </summary>
        public data_role_instance()
        { }
        public string role_instance_id
        {
            set { _role_instance_id = value; }
            get { return _role_instance_id; }
        }
        public int? account_instance_id
        {
            set { _account_instance_id = value; }
            get { return _account_instance_id; }
        }
        public int? role_template_id
        {
            set { _role_template_id = value; }
            get { return _role_template_id; }
        }
        public int? role_state
        {
            set { _role_state = value; }
            get { return _role_state; }
        }
        public DateTime? role_create_date
        {
            set { _role_create_date = value; }
            get { return _role_create_date; }
        }
        public DateTime? tole_unlock_date
        {
            set { _tole_unlock_date = value; }
            get { return _tole_unlock_date; }
        }
        #endregion Model
    }
}
