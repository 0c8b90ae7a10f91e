/*
 * Serializable account template row giving a template id, an account type, and starting coin, gold
 * and diamond amounts. The fields are non-nullable ints, so unset values read 0, and the
 * properties store and return them unchanged.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class template_account
    {
        #region Model
        private int _account_template_id;
        private int _account_type;
        /// <summary>
        /// These starting amounts are plain ints, while data_account_instance holds its balances as
        /// int?; copying across is an implicit widening.
        /// </summary>
        private int _account_init_coin;
        private int _account_init_gold;
        private int _account_init_diamond;
        public int account_template_id
        {
            set { _account_template_id = value; }
            get { return _account_template_id; }
        }
        public int account_type
        {
            set { _account_type = value; }
            get { return _account_type; }
        }
        public int account_init_coin
        {
            set { _account_init_coin = value; }
            get { return _account_init_coin; }
        }
        public int account_init_gold
        {
            set { _account_init_gold = value; }
            get { return _account_init_gold; }
        }
        public int account_init_diamond
        {
            set { _account_init_diamond = value; }
            get { return _account_init_diamond; }
        }
        #endregion Model

    }
}
