/*
 * Carries one goods entry attached to a mail: a template id, a display name and a count.
 */
namespace BridaNo.Model
{
    public class MailGoods
    {
        public MailGoods()
        {
        }
        /// <summary>
        /// The arguments come as id, number, name, which differs from the order the properties are
        /// declared in.
        /// </summary>
        public MailGoods(int _goods_template_id,int _goods_number,string _goods_name) 
        {
            goods_template_id = _goods_template_id;
            goods_name = _goods_name;
            goods_number = _goods_number;
        }
        public int goods_template_id { get; set; }
        public string goods_name { get; set; }
        public int goods_number { get; set; }
    }
}
