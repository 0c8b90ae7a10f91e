/*
 * Bundles one stage attempt for a battle: the player's stage record, the live boss state and the
 * stage template, all set once by the constructor.
 */
using BridaNo.Model;

public class BattlePara
{
    public BattlePara(date_stage_instance _stage_instance, map_HitBoss _mapboss, template_stage _template_stage)
    {
        stage_instance = _stage_instance;
        mapboss = _mapboss;
        stage_template = _template_stage;
    }
    public date_stage_instance stage_instance { get; set; }

    public map_HitBoss mapboss { get; set; }

    public template_stage stage_template { get; set; }
}
