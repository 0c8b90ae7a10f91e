/*
 * Serializable record that links two accounts as friends: a string record id, the applying and
 * receiving account ids, and a nullable state.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class data_friend_instance
    {
        #region Model
        private string _friend_instance_id;
        /// <summary>
        /// Applicant and receiver sit in separate fields, so the direction of a request is kept;
        /// nothing here prevents both directions from being stored as two records.
        /// </summary>
        private int? _apply_instance_id;
        private int? _receive_instance_id;
        private int? _friend_state;
        public data_friend_instance()
        { }
        public string friend_instance_id
        {
            set { _friend_instance_id = value; }
            get { return _friend_instance_id; }
        }
        public int? apply_instance_id
        {
            set { _apply_instance_id = value; }
            get { return _apply_instance_id; }
        }
        public int? receive_instance_id
        {
            set { _receive_instance_id = value; }
            get { return _receive_instance_id; }
        }
        public int? friend_state
        {
            set { _friend_state = value; }
            get { return _friend_state; }
        }
        #endregion Model
    }
}
