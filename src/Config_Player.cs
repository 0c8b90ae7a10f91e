/// <summary>
/// Stores the player's local settings: the saved login name and password, sound effect and music
/// switches with volumes starting at 100, and a mail instance id starting at 0.
/// </summary>
public class Config_Player
{
    public Config_Player()
    {
        username = string.Empty;
        password = string.Empty;
        effect = true;
        music = true;
        music_volume = 100;
        effect_volume = 100;
        mail_instance_id = 0;
    }

    public string username { get; set; }
    public string password { get; set; }

    public bool effect { get; set; }

    public bool music { get; set; }

    public int music_volume { get; set; }

    public int effect_volume { get; set; }

    public int mail_instance_id { get; set; }

}
