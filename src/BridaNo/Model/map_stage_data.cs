/*
 * Ties a stage id to its running boss state and its static stage template.
 */
namespace BridaNo.Model
{
    public class map_stage_data
    {
        public map_stage_data()
        {

        }

        public string stage_id { get; set; }

        public map_HitBoss boss_instance { get; set; }

        public template_stage template_stage { get; set; }
    }
}
