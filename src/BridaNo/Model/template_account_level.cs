/*
 * Serializable level table row: a template id, a level, the experience needed for the next level,
 * and a total experience value.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class template_account_level
    {
        #region Model
        private int _account_level_template_id;
        private int _account_level;
        /// <summary>
        /// Next-level and total experience are stored independently; nothing here checks that a
        /// total equals the sum of the earlier steps.
        /// </summary>
        private int _exp_to_next_level;
        private int _exp_total;
        public int account_level_template_id
        {
            set { _account_level_template_id = value; }
            get { return _account_level_template_id; }
        }
        public int account_level
        {
            set { _account_level = value; }
            get { return _account_level; }
        }
        public int exp_to_next_level
        {
            set { _exp_to_next_level = value; }
            get { return _exp_to_next_level; }
        }
        public int exp_total
        {
            set { _exp_total = value; }
            get { return _exp_total; }
        }
        #endregion Model

    }
}
