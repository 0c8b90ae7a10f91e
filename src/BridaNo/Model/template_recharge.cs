using UnityEngine;

namespace BridaNo.Model {
    /// <summary>
    /// Unlike most tables here it is not marked Serializable. One row trades a count of one coin
    /// type for a count of another, tagged with a platform code.
    /// </summary>
    public class template_recharge {
        /// <summary>
        /// 充值ID
        /// </summary>
        public int recharge_template_id { get; set; }
        /// <summary>
        /// 充值表的图标
        /// </summary>
        public int recharge_icon_id { get; set; }
        /// <summary>
        /// 充值消耗的类型
        /// </summary>
        public int recharge_consume_coin_type { get; set; }
        /// <summary>
        /// 充值消耗的数量
        /// </summary>
        public int recharge_consume_coin_number { get; set; }

        /// <summary>
        /// 充值获取道具类型
        /// </summary>
        public int recharge_get_coin_type { get; set; }
        /// <summary>
        /// 充值获取道具的数量
        /// </summary>
        public int recharge_get_coin_number { get; set; }
        /// <summary>
        /// 对应的平台
        /// </summary>
        public int recharge_platform { get; set; }
    }
}
