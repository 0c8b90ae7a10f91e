// Roles, skins, settings and the profile, through the host and the server stand-in: RoleUI, SkinUI,
// SetUI and UserInfoUI as the player uses them from the lobby.
using System;
using System.IO;
using BridaNo.Model;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

public class RoleTests
{
    [Fact]
    public void The_role_list_shows_owned_or_all_roles_plays_the_voice_and_opens_the_skins()
    {
        GameServer server = Host.StartServer();
        try
        {
            // The host is disposed at the end of the using block, before the finally stops the
            // server it talks to.
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                host.Do("tap user_role");
                // WaitFor returns the screen once it contains the text; "1/2" counts owned roles
                // over all roles, and a later test sees "2/2" once a second role is granted.
                string own = host.WaitFor("txt_own_num \"1/2\"");
                Assert.Contains("role_1 on", own);
                Assert.Contains("role_1/img_head image role1", own);
                Assert.Contains("role_1/role_name image role1_1", own);
                // Opening the list plays the voice of the role shown first, which here is the only
                // owned one.
                Assert.Contains("plays voice_role1", own);
                // The list opens on the owned tab, so the unowned role has no row.
                Assert.DoesNotContain("role_2", own);
                // Tapping a role's row opens its skin screen, titled with the role's name.
                host.Do("tap role_1");
                host.WaitFor("txt_skin_name \"书生\"");
                host.Do("tap btn_close");

                // On the all tab an unowned role shows its head image with the _0 suffix; the
                // unlock test sees it switch to the plain image once the role is bought.
                host.Do("tap tg_all");
                string all = host.Look();
                Assert.Contains("role_2/img_head image role2_0", all);
                Assert.Contains("role_2/role_name image role2_2", all);
                host.Do("tap tg_own");
                // Switching back to the owned tab removes the unowned row again.
                Assert.DoesNotContain("role_2", host.Look());

                // Do runs its commands in the order given, so the tab is switched before the row
                // is tapped.
                host.Do("tap tg_all", "tap role_2");
                string skins = host.WaitFor("txt_skin_name \"侠女\"");
                Assert.Contains("plays voice_role2", skins);
                // Opening a role's skins also plays its voice and loads its stand model under
                // auto_model.
                Assert.Contains("auto_model/role_instance spine stand skeleton model_role2", skins);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Skins_step_through_the_roles_and_a_locked_role_unlocks_only_when_its_conditions_hold()
    {
        GameServer server = Host.StartServer();
        try
        {
            int id = server.CreateAccount("player01", "pass1234");
            // The first balance argument is the coin count: the unlock later takes a balance of
            // 1000 down to 500.
            server.SetBalance(id, 100, 20, 50);
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                host.Do("tap user_role", "tap tg_all", "tap role_2");
                string locked = host.WaitFor("txt_skin_name \"侠女\"");
                // A role not yet owned offers the unlock button in place of the save button, with
                // its 500-coin price shown beside it.
                Assert.Contains("btn_change_torole [button]", locked);
                Assert.DoesNotContain("btn_save", locked);
                Assert.Contains("temple-icon(Clone) image coin", locked);
                Assert.Contains("temple-txt(Clone) \"500(消耗)\"", locked);
                // The role's skin row is listed too, marked as not obtained.
                Assert.Contains("skin_102/txt_name \"红衣侠女\"", locked);
                Assert.Contains("skin_102/txt_state \"未获得\"", locked);

                // With 100 coins the unlock is refused, and the server still holds only the first
                // role.
                host.Do("tap btn_change_torole");
                host.WaitFor("txt_msg \"金币不足500\"");
                Assert.Single(server.GetAccountData(id).role_instance_list);

                // The toast must be dismissed before the next tap. With two roles, btn_right from
                // the second role wraps to the first, and btn_left does the reverse.
                host.Do("tap toast_bg", "tap btn_right");
                string scholar = host.WaitFor("txt_skin_name \"书生\"");
                // An owned role gets the save button and no unlock button.
                Assert.Contains("btn_save [button]", scholar);
                Assert.DoesNotContain("btn_change_torole", scholar);
                Assert.Contains("skin_101/txt_state \"未获得\"", scholar);
                host.Do("tap btn_right");
                host.WaitFor("txt_skin_name \"侠女\"");
                host.Do("tap btn_left");
                host.WaitFor("txt_skin_name \"书生\"");

                // The balance is raised on the server while the skin screen is open; the unlock is
                // judged against this new balance, not against the coins the screen showed.
                server.SetBalance(id, 1000, 20, 50);
                host.Do("tap btn_left", "tap btn_change_torole");
                string unlocked = host.WaitFor("txt_msg \"解锁成功！\"");
                // The screen's coin count drops from 1000 to 500 right after the unlock.
                Assert.Contains("SkinUI(Clone)/txt_gold \"500\"", unlocked);
                Assert.Contains("btn_save [button]", unlocked);
                Assert.DoesNotContain("btn_change_torole", unlocked);
                Assert.Contains("role_2/img_head image role2", unlocked);
                // "role2" is also a prefix of "role2_0", so this check is the one that shows the
                // head moved to the owned image.
                Assert.DoesNotContain("role_2/img_head image role2_0", unlocked);
                Assert.Equal(500, server.GetAccountData(id).account_instance.account_current_coin);
                Assert.Contains(server.GetAccountData(id).role_instance_list, r => r.role_template_id == 2);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void A_skin_is_composed_from_its_items_worn_with_the_lobby_showing_it_and_taken_off()
    {
        GameServer server = Host.StartServer();
        try
        {
            int id = server.CreateAccount("player01", "pass1234");
            // Three of item 1003 are exactly what skin 101 needs, shown as 3 used over 3 held.
            server.GrantItem(id, 1003, 3);
            // A skin of the other role is in the list the compose reply brings.
            server.GrantSkin(id, 102);
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                // From the second role, btn_left wraps to the first role, whose skin 101 is then
                // picked.
                host.Do("tap user_role", "tap tg_all", "tap role_2", "tap btn_left", "tap skin_101");
                string chosen = host.WaitFor("txt_skin_name \"状元书生\"");
                Assert.Contains("plays voice_skin101", chosen);
                Assert.Contains("auto_model/model_skin101(Clone) spine stand skeleton model_skin101", chosen);
                Assert.Contains("temple-icon(Clone) image stack", chosen);
                // The cost line reads needed over held; the shop test sees 3 over 2 after buying
                // two.
                Assert.Contains("temple-txt(Clone) \"3(消耗)/3(剩余)\"", chosen);

                // Composing uses up all three items, so the server holds none of 1003, and the
                // skin becomes owned but not worn.
                host.Do("tap btn_change_add");
                host.WaitFor("skin_101/txt_state \"未穿戴\"");
                Assert.DoesNotContain(server.GetAccountData(id).item_instance_list, i => i.item_template_id == 1003);
                // A second compose of a skin already owned is refused with a toast.
                host.Do("tap btn_change_add");
                host.WaitFor("txt_msg \"已经拥有这个皮肤\"");

                // Wearing the skin closes the role screens, and the lobby shows the skin's name
                // and model in place of the role's.
                host.Do("tap toast_bg", "tap skin_101", "tap btn_skin_load");
                string worn = host.WaitFor("skin_101/txt_state \"已穿戴\"");
                Assert.Contains("HallUI(Clone)/txt_role_name \"状元书生\"", worn);
                Assert.Contains("user_role/role_instance spine stand skeleton model_skin101", worn);
                Assert.DoesNotContain("RoleUI", worn);

                // Taking the skin off brings back the role's own name and model; a second unload,
                // with nothing worn, is refused.
                host.Do("tap btn_skin_unload");
                string off = host.WaitFor("skin_101/txt_state \"未穿戴\"");
                Assert.Contains("HallUI(Clone)/txt_role_name \"书生\"", off);
                Assert.Contains("user_role/role_instance spine stand skeleton model_role1", off);
                host.Do("tap btn_skin_unload");
                host.WaitFor("txt_msg \"没有穿戴这个皮肤\"");
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Save_wears_the_chosen_skin_and_makes_its_role_the_active_one_and_switching_the_role_drops_the_choice()
    {
        GameServer server = Host.StartServer();
        try
        {
            int id = server.CreateAccount("player01", "pass1234");
            // With the second role and its skin granted, both roles are owned, hence "2/2".
            server.GrantRole(id, 2);
            server.GrantSkin(id, 102);
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                // A skin chosen for one role is not saved with the next.
                host.Do("tap user_role");
                host.WaitFor("txt_own_num \"2/2\"");
                // Skin 102 is picked on the second role, then btn_left moves to the first role
                // before saving, so the save covers the first role alone.
                host.Do("tap role_2", "tap skin_102", "tap btn_left", "tap btn_save");
                string screen = host.Look();
                // WaitFor waits for text to appear, so the skin screen's closing is polled
                // instead, with up to 15 Looks.
                for (int i = 0; i < 15 && screen.Contains("SkinUI"); i++)
                {
                    screen = host.Look();
                }
                Assert.Contains("HallUI(Clone)/txt_role_name \"书生\"", screen);
                // Skin 102 keeps state 2, the value it held after being granted; the save did not
                // take it along.
                Assert.Equal(2, server.GetAccountData(id).skin_instance_list.Find(s => s.skin_template_id == 102).skin_state);

                host.Do("tap user_role");
                host.WaitFor("txt_own_num \"2/2\"");
                // Picking the skin on its own role and saving wears it and makes that role the one
                // shown in the lobby.
                host.Do("tap role_2", "tap skin_102", "tap btn_save");
                string lobby = host.WaitFor("txt_role_name \"红衣侠女\"");
                Assert.Contains("user_role/role_instance spine stand skeleton model_skin102", lobby);
                Assert.DoesNotContain("SkinUI", lobby);
                Assert.DoesNotContain("RoleUI", lobby);
                map_account_data data = server.GetAccountData(id);
                // After this save both the role and the skin are at state 1.
                Assert.Equal(1, data.role_instance_list.Find(r => r.role_template_id == 2).role_state);
                Assert.Equal(1, data.skin_instance_list.Find(s => s.skin_template_id == 102).skin_state);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Settings_change_the_config_and_the_music_at_once_and_logout_leads_to_a_new_login()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                host.Do("tap btn_set");
                // A fresh settings screen shows music at 100.
                host.WaitFor("volume_music slider 100");
                host.Do("slide volume_music 40", "slide volume_effect 30");
                // The slider takes effect at once: 40 on the slider plays the background music at
                // volume 0.4.
                Assert.Contains("UIManager plays bgm1 volume 0.4", host.Look());
                // Config reads the file back from disk, so these checks show the values were
                // already written.
                JObject config = Config(host);
                Assert.Equal(40, (int)config["music_volume"]);
                Assert.Equal(30, (int)config["effect_volume"]);

                host.Do("tap tg_miuse", "tap tg_effect");
                string off = host.Look();
                Assert.Contains("tg_miuse off", off);
                // The line end is part of the check so that "volume 0" cannot match "volume 0.4"
                // or "volume 0.6".
                Assert.Contains("UIManager plays bgm1 volume 0" + Environment.NewLine, off);
                config = Config(host);
                Assert.False((bool)config["music"]);
                Assert.False((bool)config["effect"]);
                // With music off, a slider change is still saved to the config, but the music
                // stays at 0.
                host.Do("slide volume_music 60");
                Assert.Contains("UIManager plays bgm1 volume 0" + Environment.NewLine, host.Look());
                Assert.Equal(60, (int)Config(host)["music_volume"]);

                host.Do("tap btn_close", "tap user_role");
                string quiet = host.WaitFor("txt_own_num");
                // With effects off, neither the button sound nor the role voice plays when the
                // role list opens.
                Assert.DoesNotContain("plays anniu", quiet);
                Assert.DoesNotContain("plays voice_role1", quiet);

                host.Do("tap btn_close", "tap btn_set");
                // Reopening settings shows the saved 60 and both toggles still off.
                string again = host.WaitFor("volume_music slider 60");
                Assert.Contains("tg_miuse off", again);
                Assert.Contains("tg_effect off", again);
                Assert.Contains("UIManager plays bgm1 volume 0" + Environment.NewLine, again);

                // Logging out returns to the login screen with the lobby, the settings and the
                // music gone.
                host.Do("tap btn_exit");
                string login = host.WaitFor("btn_login_wx");
                Assert.DoesNotContain("HallUI", login);
                Assert.DoesNotContain("SetUI", login);
                Assert.DoesNotContain("plays bgm1", login);
                // The log must show the logout reply with code 1 and no notice that its handler
                // was missing.
                Assert.Contains("recdata:{\"code\":1,\"type\":\"out_game_logic\"", host.Log);
                Assert.DoesNotContain("'out_game_logic' was not found", host.Log);

                // Logging back in keeps the music muted, because the saved config is read again.
                host.Do("tap btn_login_pt", "type txt_password pass1234", "tap btn_login");
                string lobby = host.WaitFor("txt_nick \"player01\"");
                Assert.Contains("UIManager plays bgm1 volume 0" + Environment.NewLine, lobby);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void The_profile_shows_the_player_and_opens_the_top_up()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                // The profile shows the server's account id behind an "ID:" prefix.
                int id = server.FindAccount("player01");
                host.Do("tap head_fr");
                string profile = host.WaitFor("UserInfoUI(Clone)/txt_nick \"player01\"");
                Assert.Contains("UserInfoUI(Clone)/txt_id \"ID:" + id + "\"", profile);
                Assert.Contains("UserInfoUI(Clone)/txt_level \"LV.1\"", profile);
                // With no balance set beforehand, the account shows 1000 coins and 70 diamonds,
                // the same 70 the top-up test starts from.
                Assert.Contains("UserInfoUI(Clone)/txt_coin \"1000\"", profile);
                Assert.Contains("UserInfoUI(Clone)/txt_diamond \"70\"", profile);
                Assert.Contains("UserInfoUI(Clone)/img_head image head", profile);
                host.Do("tap btn_charge");
                host.WaitFor("ChargeUI(Clone)/");
            }
        }
        finally
        {
            server.Stop();
        }
    }

    /// <summary>
    /// Parses the config file in the host's data folder anew on each call, so it reflects the
    /// latest write; JObject.Parse throws if the text is not JSON.
    /// </summary>
    private static JObject Config(Host host)
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(host.DataDir, "config_player.txt")));
    }
}
