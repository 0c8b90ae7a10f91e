/*
 * Icon template row that pairs an icon id with a file path and a file name.
 */
namespace BridaNo.Model
{
    public class template_icon
    {
        public template_icon() { }
        public int icon_template_id { get; set; }
        public string icon_file_path { get; set; }
        public string icon_file_name { get; set; }
    }
}
