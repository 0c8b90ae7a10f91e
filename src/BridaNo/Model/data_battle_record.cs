/*
 * Serializable per-account battle history record with a string id and three nullable history
 * values: max clain, top grade and top ranking. The properties only store and return these values.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class data_battle_record
    {
        #region Model
        private string _battle_record_id;
        private int? _account_instance_id;
        /// <summary>
        /// The class keeps whatever value is set and never compares a new value with the stored
        /// one, so keeping these values as highs depends on whoever writes them.
        /// </summary>
        private int? _history_max_clain;
        private int? _history_top_grade;
        private int? _history_top_ranking;
        public data_battle_record()
        { }
        public string battle_record_id
        {
            set { _battle_record_id = value; }
            get { return _battle_record_id; }
        }
        public int? account_instance_id
        {
            set { _account_instance_id = value; }
            get { return _account_instance_id; }
        }
        public int? history_max_clain
        {
            set { _history_max_clain = value; }
            get { return _history_max_clain; }
        }
        public int? history_top_grade
        {
            set { _history_top_grade = value; }
            get { return _history_top_grade; }
        }
        public int? history_top_ranking
        {
            set { _history_top_ranking = value; }
            get { return _history_top_ranking; }
        }
        #endregion Model

    }
}
