/*
 * Serializable record of one stage for an account: a string id, the owner, a stage template id, a
 * star number, a creation date, today's pass count and a first pass date.
 */
using System;

namespace BridaNo.Model
{
    /// <summary>
    /// The class name keeps the date_ prefix, and map_win uses it as written for its stage fields.
    /// </summary>
    [System.Serializable]
    public class date_stage_instance
    {
        #region Model
        private string _stage_instance_id;
        private int? _account_instance_id;
        private int? _stage_template_id;
        /// <summary>
        /// The star number is stored as given, with no range check.
        /// </summary>
        private int? _stage_star_number;
        private DateTime? _stage_create_date;
        /// <summary>
        /// Today's pass count is a plain counter; this class never resets it when the day changes.
        /// </summary>
        private int? _stage_pass_times_today;
        /// <summary>
        /// Nullable, so it can stay unset while the other fields are filled in.
        /// </summary>
        private DateTime? _stage_first_pass_date;
        public date_stage_instance()
        { }
        public string stage_instance_id
        {
            set { _stage_instance_id = value; }
            get { return _stage_instance_id; }
        }
        public int? account_instance_id
        {
            set { _account_instance_id = value; }
            get { return _account_instance_id; }
        }
        public int? stage_template_id
        {
            set { _stage_template_id = value; }
            get { return _stage_template_id; }
        }
        public int? stage_star_number
        {
            set { _stage_star_number = value; }
            get { return _stage_star_number; }
        }
        public DateTime? stage_create_date
        {
            set { _stage_create_date = value; }
            get { return _stage_create_date; }
        }
        public int? stage_pass_times_today
        {
            set { _stage_pass_times_today = value; }
            get { return _stage_pass_times_today; }
        }
        public DateTime? stage_first_pass_date
        {
            set { _stage_first_pass_date = value; }
            get { return _stage_first_pass_date; }
        }
        #endregion Model
    }
}
