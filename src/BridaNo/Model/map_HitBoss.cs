/*
 * Tracks the live state of one boss fight: boss and player hit points, the question level range
 * and the player's win count. ReLoad restores the starting values.
 */
namespace BridaNo.Model
{
    /// <summary>
    /// boss命中反应
    /// </summary>
    public class map_HitBoss
    {
        public map_HitBoss()
        {
            player_current_hp = 3;
            player_win_clain = 0;
        }

        public template_boss template_boss { get; set; }

        public int boss_current_hp { get; set; }
        public int player_current_hp { get; set; }
        public int question_current_level { get; set; }
        public int question_max_level { get; set; }
        public int question_min_level { get; set; }
        public int player_win_clain { get; set; }

        /// <summary>
        /// Resets a fight to its opening state. template_boss must be set first, or reading
        /// boss_init_hp throws. The player always restarts on 3 hit points, matching the
        /// constructor.
        /// </summary>
        public void ReLoad()
        {
            this.boss_current_hp = template_boss.boss_init_hp;
            this.question_current_level = question_min_level;
            this.player_current_hp = 3;
            this.player_win_clain = 0;
        }
    }
}
