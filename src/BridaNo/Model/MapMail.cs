/*
 * Describes one mail: title, content, state, template id and type, send parameters, send time,
 * receiver id, and the goods attached to it.
 */
using System.Collections.Generic;

namespace BridaNo.Model
{
    public class MapMail
    {
        public MapMail()
        {
            // Starts with an empty goods list so goods can be added at once; every other field
            // keeps its default of zero or null.
            list_goods = new List<MailGoods>();
        }
        public int mail_instance_id { get; set; }
        public string mail_title { get; set; }
        public string mail_content { get; set; }
        public int mail_state { get; set; }
        public int mail_template_id { get; set; }
        public int mail_template_type { get; set; }
        public string mail_send_param_group { get; set; }
        public int mail_send_time { get; set; }
        public int mail_receive_id { get; set; }
        public List<MailGoods> list_goods { get; set; }
    }
}
