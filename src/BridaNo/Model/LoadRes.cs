/*
 * Describes one resource to load by its path, name, integer type and size.
 */
namespace BridaNo.Model
{
    class LoadRes
    {
        public string path { get; set;}
        public string name { get; set; }
        public int type { get; set; }
        public int size { get; set; }
    }
}
