/*
 * Serializable mall goods template row: goods id, page id, item template id and item count, buy
 * type, daily buy times, base price, a discount value and a discount window. The properties are
 * plain pass-throughs with no checks.
 */
using System;

namespace BridaNo.Model
{
    [System.Serializable]
    public class template_goods
    {
        #region Model
        private int _mall_goods_template_id;
        private int _mall_signing_page_id;
        private int _item_template_id;
        private int _item_num;
        private int _goods_buy_type;
        /// <summary>
        /// An int with no range rule here; the class does not define what 0 means for it.
        /// </summary>
        private int _daily_buy_times;
        private int _goods_base_price;
        /// <summary>
        /// The discount is a bare int; this class defines no formula that applies it to the base
        /// price.
        /// </summary>
        private int _goods_discount;
        /// <summary>
        /// The discount start and end are strings, not DateTime, so this class neither parses nor
        /// validates them; an empty or unparsable value is stored as given.
        /// </summary>
        private string _goods_discount_start_date;
        private string _goods_discount_over_date;
        public int mall_goods_template_id
        {
            set { _mall_goods_template_id = value; }
            get { return _mall_goods_template_id; }
        }
        public int mall_signing_page_id
        {
            set { _mall_signing_page_id = value; }
            get { return _mall_signing_page_id; }
        }
        public int item_template_id
        {
            set { _item_template_id = value; }
            get { return _item_template_id; }
        }
        public int item_num
        {
            set { _item_num = value; }
            get { return _item_num; }
        }
        public int goods_buy_type
        {
            set { _goods_buy_type = value; }
            get { return _goods_buy_type; }
        }
        public int daily_buy_times
        {
            set { _daily_buy_times = value; }
            get { return _daily_buy_times; }
        }
        public int goods_base_price
        {
            set { _goods_base_price = value; }
            get { return _goods_base_price; }
        }
        public int goods_discount
        {
            set { _goods_discount = value; }
            get { return _goods_discount; }
        }
        public string goods_discount_start_date
        {
            set { _goods_discount_start_date = value; }
            get { return _goods_discount_start_date; }
        }
        public string goods_discount_over_date
        {
            set { _goods_discount_over_date = value; }
            get { return _goods_discount_over_date; }
        }
        #endregion Model

    }
}
