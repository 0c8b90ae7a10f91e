/*
 * Effect template row giving an id, a file path and a file name, an effect type and a lock type.
 */
namespace BridaNo.Model
{
    public class template_effect 
    {
        public template_effect() { }
        public int effect_template_id { get; set; }
        public string effect_file_path { get; set; }
        public string effect_file_name { get; set; }
        public int effect_type { get; set; }
        public int effect_lock_type { get; set; }
    }
}
