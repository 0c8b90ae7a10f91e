/*
 * One ranking entry: account id, nick, head image and level, plus win clain top and star total
 * values; the numbers are non-nullable, so unset ones read 0.
 */
namespace BridaNo.Model
{
    public class map_rank
    {
        public map_rank() 
        {
        
        }
        public int account_instance_id { get; set; }
        public string account_nick_name { get; set; }
        public string account_head_image { get; set; }
        public int account_level { get; set; }
        public int win_clain_top { get; set; }
        public int star_total_num { get; set; }
        
    }
}
