/*
 * Serializable record of one activity run for an account: a string record id, an activity template
 * id, a state, a start date, a duration, a refresh cycle and the owning account id. Every property
 * passes straight through to a nullable private field, so unset values read as null.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class data_activity_instance_record
    {
        #region Model
        /// <summary>
        /// This id is a string, unlike the int ids elsewhere in this record.
        /// </summary>
        private string _activity_instance_record_id;
        private int? _activity_template_id;
        private int? _activity_state;
        private DateTime? _activity_start_date;
        /// <summary>
        /// Duration and refresh cycle are stored as given; nothing here derives an end date from
        /// the start date plus the duration.
        /// </summary>
        private int? _activity_continued_time;
        private int? _activity_refresh_cycle;
        /// <summary>
        /// Nullable, so a record can exist with no owning account set.
        /// </summary>
        private int? _account_instance_id;
        public data_activity_instance_record()
        { }
        public string activity_instance_record_id
        {
            set { _activity_instance_record_id = value; }
            get { return _activity_instance_record_id; }
        }
        public int? activity_template_id
        {
            set { _activity_template_id = value; }
            get { return _activity_template_id; }
        }
        public int? activity_state
        {
            set { _activity_state = value; }
            get { return _activity_state; }
        }
        public DateTime? activity_start_date
        {
            set { _activity_start_date = value; }
            get { return _activity_start_date; }
        }
        public int? activity_continued_time
        {
            set { _activity_continued_time = value; }
            get { return _activity_continued_time; }
        }
        public int? activity_refresh_cycle
        {
            set { _activity_refresh_cycle = value; }
            get { return _activity_refresh_cycle; }
        }
        public int? account_instance_id
        {
            set { _account_instance_id = value; }
            get { return _account_instance_id; }
        }
        #endregion Model

    }
}
