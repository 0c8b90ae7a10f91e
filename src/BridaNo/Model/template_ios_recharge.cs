/*
 * Recharge template row: an id, an icon id, and two pairs, consume and get, each made of a coin
 * type code and a number.
 */
namespace BridaNo.Model
{
    public class template_ios_recharge
    {

        public template_ios_recharge() { }
        public int ios_recharge_template_id { get; set; }
        public int recharge_icon_id { get; set; }
        public int recharge_consume_coin_type { get; set; }
        public int recharge_consume_coin_number { get; set; }
        public int recharge_get_coin_type { get; set; }
        public int recharge_get_coin_number { get; set; }
    }
}
