/*
 * Serializable condition template row: an id, a group id, a condition type and two generic int
 * parameters.
 */
using System;
namespace BridaNo.Model
{
    [System.Serializable]
    public class template_condition
    {
        #region Model
        private int _condition_template_id;
        /// <summary>
        /// Several rows can share a group id; the class itself does not say how the conditions in a
        /// group are combined.
        /// </summary>
        private int _condition_group_id;
        private int _condition_type;
        /// <summary>
        /// Both parameters are plain ints that read 0 when unset, so 0 cannot be told apart from a
        /// missing value.
        /// </summary>
        private int _condition_param1;
        private int _condition_param2;
        public int condition_template_id
        {
            set { _condition_template_id = value; }
            get { return _condition_template_id; }
        }
        public int condition_group_id
        {
            set { _condition_group_id = value; }
            get { return _condition_group_id; }
        }
        public int condition_type
        {
            set { _condition_type = value; }
            get { return _condition_type; }
        }
        public int condition_param1
        {
            set { _condition_param1 = value; }
            get { return _condition_param1; }
        }
        public int condition_param2
        {
            set { _condition_param2 = value; }
            get { return _condition_param2; }
        }
        #endregion Model

    }
}
