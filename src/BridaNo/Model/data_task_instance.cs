/*
 * Serializable record of one task for an account: a task type, a string id, the owner, a task
 * template id, a task variable, a state and a creation date.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class data_task_instance
    {
        #region Model
        /// <summary>
        /// An auto-property placed among the backing fields; as a non-nullable int it reads 0 until
        /// set.
        /// </summary>
        public int task_type { get; set; }
        private string _task_instance_id;
        private int? _account_instance_id;
        /// <summary>
        /// Template id, variable and state start at 0 rather than null, so a new instance reads 0
        /// for them while the owner and the creation date read null.
        /// </summary>
        private int? _task_template_id=0;
        private int? _task_variable=0;
        private int? _task_state=0;
        private DateTime? _task_create_date;
        /// <summary>
        /// Adds nothing; the starting values come from the field initializers above.
        /// </summary>
        public data_task_instance()
        { }
        public string task_instance_id
        {
            set { _task_instance_id = value; }
            get { return _task_instance_id; }
        }
        public int? account_instance_id
        {
            set { _account_instance_id = value; }
            get { return _account_instance_id; }
        }
        public int? task_template_id
        {
            set { _task_template_id = value; }
            get { return _task_template_id; }
        }
        public int? task_variable
        {
            set { _task_variable = value; }
            get { return _task_variable; }
        }
        public int? task_state
        {
            set { _task_state = value; }
            get { return _task_state; }
        }
        public DateTime? task_create_date
        {
            set { _task_create_date = value; }
            get { return _task_create_date; }
        }
        #endregion Model
    }
}
