/*
 * A simpler goods row: goods id, item template id, a money type code and a single price, all
 * reading 0 until set.
 */
namespace BridaNo.Model
{
    public class template_goodsx
    {
        public template_goodsx() { }
        public int mall_goods_template_id { get; set; }
        public int item_template_id { get; set; }
        public int money_type { get; set; }
        public int goods_price { get; set; }
    }
}
