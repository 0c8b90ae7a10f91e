/*
 * Serializable account record holding login data, creation and login dates, freeze and silent
 * settings, coin, gold and diamond balances, total recharge, personal details, level, experience
 * and online time counters. Each public property reads and writes one private field with no
 * checks, so any value, null included, passes through unchanged. Apart from the id, every field is
 * nullable or a string, so a new instance reports null for them until they are set.
 */
using System;

namespace BridaNo.Model
{
    /// <summary>
    /// The attribute lets runtime serializers copy the private fields below, so their names and
    /// types become part of the serialized form.
    /// </summary>
    [Serializable]
    public class data_account_instance
    {
        #region Model
        /// <summary>
        /// The only field that is neither nullable nor a string, so a fresh instance reports 0 here
        /// rather than null.
        /// </summary>
        private int _account_instance_id;
        private int? _account_type;
        private string _account_login_name;
        private string _account_login_password;
        private string _account_sdk;
        private DateTime? _account_create_date;
        private string _account_create_ip;
        /// <summary>
        /// Freeze date and freeze time are kept apart; nothing in this class combines them or
        /// checks one against the other.
        /// </summary>
        private DateTime? _account_freeze_date;
        private int? _account_freeze_time;
        /// <summary>
        /// Silent date and silent time are split the same way as the freeze pair, and no end point
        /// is derived from them.
        /// </summary>
        private DateTime? _account_silent_date;
        private int? _account_silent_time;
        /// <summary>
        /// Balances are nullable ints with no bounds: adding to a null balance gives null, and
        /// values may go below zero.
        /// </summary>
        private int? _account_current_coin;
        private int? _account_current_gold;
        private int? _account_current_diamond;
        /// <summary>
        /// A running total held as a nullable int, so its only limit is int.MaxValue,
        /// 2,147,483,647.
        /// </summary>
        private int? _account_total_recharge;
        private DateTime? _account_last_login_date;
        /// <summary>
        /// Held as text, so an eleven-digit number or one with leading zeros is kept as given.
        /// </summary>
        private string _account_mobile_number;
        private string _account_user_name;
        private string _account_user_id;
        /// <summary>
        /// Sex is an int code whose values are not defined here.
        /// </summary>
        private int? _account_sex;
        private string _account_nick_name;
        private string _account_head_image;
        /// <summary>
        /// Level and experience are stored independently; the class does not raise the level when
        /// experience grows.
        /// </summary>
        private int? _account_level;
        private int? _account_current_exp;
        private int? _account_online_time_total;
        /// <summary>
        /// A daily online counter; nothing in this class resets it when a day ends.
        /// </summary>
        private int? _account_online_time_today;
        /// <summary>
        /// Leaves each field at its default.
        /// </summary>
        public data_account_instance()
        { }
        /// <summary>
        /// Like every property below, this passes straight through to its backing field with no
        /// validation.
        /// </summary>
        public int account_instance_id
        {
            set { _account_instance_id = value; }
            get { return _account_instance_id; }
        }
        public int? account_type
        {
            set { _account_type = value; }
            get { return _account_type; }
        }
        public string account_login_name
        {
            set { _account_login_name = value; }
            get { return _account_login_name; }
        }
        /// <summary>
        /// Returned exactly as it was set; the class neither encodes nor checks it.
        /// </summary>
        public string account_login_password
        {
            set { _account_login_password = value; }
            get { return _account_login_password; }
        }
        public string account_sdk
        {
            set { _account_sdk = value; }
            get { return _account_sdk; }
        }
        public DateTime? account_create_date
        {
            set { _account_create_date = value; }
            get { return _account_create_date; }
        }
        public string account_create_ip
        {
            set { _account_create_ip = value; }
            get { return _account_create_ip; }
        }
        public DateTime? account_freeze_date
        {
            set { _account_freeze_date = value; }
            get { return _account_freeze_date; }
        }
        public int? account_freeze_time
        {
            set { _account_freeze_time = value; }
            get { return _account_freeze_time; }
        }
        public DateTime? account_silent_date
        {
            set { _account_silent_date = value; }
            get { return _account_silent_date; }
        }
        public int? account_silent_time
        {
            set { _account_silent_time = value; }
            get { return _account_silent_time; }
        }
        public int? account_current_coin
        {
            set { _account_current_coin = value; }
            get { return _account_current_coin; }
        }
        public int? account_current_gold
        {
            set { _account_current_gold = value; }
            get { return _account_current_gold; }
        }
        public int? account_current_diamond
        {
            set { _account_current_diamond = value; }
            get { return _account_current_diamond; }
        }
        public int? account_total_recharge
        {
            set { _account_total_recharge = value; }
            get { return _account_total_recharge; }
        }
        public DateTime? account_last_login_date
        {
            set { _account_last_login_date = value; }
            get { return _account_last_login_date; }
        }
        public string account_mobile_number
        {
            set { _account_mobile_number = value; }
            get { return _account_mobile_number; }
        }
        public string account_user_name
        {
            set { _account_user_name = value; }
            get { return _account_user_name; }
        }
        public string account_user_id
        {
            set { _account_user_id = value; }
            get { return _account_user_id; }
        }
        public int? account_sex
        {
            set { _account_sex = value; }
            get { return _account_sex; }
        }
        public string account_nick_name
        {
            set { _account_nick_name = value; }
            get { return _account_nick_name; }
        }
        public string account_head_image
        {
            set { _account_head_image = value; }
            get { return _account_head_image; }
        }
        public int? account_level
        {
            set { _account_level = value; }
            get { return _account_level; }
        }
        public int? account_current_exp
        {
            set { _account_current_exp = value; }
            get { return _account_current_exp; }
        }
        public int? account_online_time_total
        {
            set { _account_online_time_total = value; }
            get { return _account_online_time_total; }
        }
        public int? account_online_time_today
        {
            set { _account_online_time_today = value; }
            get { return _account_online_time_today; }
        }
        #endregion Model

    }
}
