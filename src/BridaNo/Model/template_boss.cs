/*
 * Serializable boss template row with an id, a name, a head image id, a description and an initial
 * HP, each behind a plain property.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class template_boss
    {
        #region Model
        private int _boss_template_id;
        private string _boss_name;
        /// <summary>
        /// The head image is referenced by an int id, not by a path.
        /// </summary>
        private int _boss_head_image_id;
        private string _boss_desc;
        /// <summary>
        /// Only the initial HP is kept; this class holds no current HP and does not reject zero or
        /// negative values.
        /// </summary>
        private int _boss_init_hp;
        public int boss_template_id
        {
            set { _boss_template_id = value; }
            get { return _boss_template_id; }
        }
        public string boss_name
        {
            set { _boss_name = value; }
            get { return _boss_name; }
        }
        public int boss_head_image_id
        {
            set { _boss_head_image_id = value; }
            get { return _boss_head_image_id; }
        }
        public string boss_desc
        {
            set { _boss_desc = value; }
            get { return _boss_desc; }
        }
        public int boss_init_hp
        {
            set { _boss_init_hp = value; }
            get { return _boss_init_hp; }
        }
        #endregion Model
    }
}
