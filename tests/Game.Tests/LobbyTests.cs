// Register, log in and the lobby, through the host and the server stand-in.
using System;
using GameServerStandIn;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void Register_then_log_in_fills_the_lobby_and_the_next_start_remembers_the_login_until_one_without_saving()
    {
        GameServer server = Host.StartServer();
        // One data folder is shared by both hosts below, so the second start reads what the first
        // left behind.
        string data = Host.NewDataDir();
        try
        {
            // Disposing quits this process before the second host starts on the same folder.
            using (Host host = new Host(server, data))
            {
                host.WaitFor("btn_login_pt");
                host.Do("tap btn_login_pt", "tap btn_reg", "type input_reg_account player01", "type txt_pwd pass1234", "type txt_cfpwd pass1234", "tap btn_confirm");
                host.WaitFor("Panel_Login/btn_login");
                // tg_pwd is tapped only in this login; the second start's login leaves it as it
                // opens.
                host.Do("type txt_account player01", "type txt_password pass1234", "tap tg_pwd", "tap btn_login");
                string lobby = host.WaitFor("txt_nick \"player01\"");
                BridaNo.Model.data_account_instance account = server.GetAccountData(server.FindAccount("player01")).account_instance;
                Assert.Contains("txt_level \"LV.1\"", lobby);
                Assert.Contains("txt_gold \"" + account.account_current_coin + "\"", lobby);
                // txt_zuan shows diamond plus gold, while txt_gold shows account_current_coin:
                // with 5 diamond and 3 gold the label reads "8".
                Assert.Contains("txt_zuan \"" + (account.account_current_diamond + account.account_current_gold) + "\"", lobby);
                Assert.Contains("txt_role_name \"书生\"", lobby);
            }
            using (Host host = new Host(server, data))
            {
                host.WaitFor("btn_login_pt");
                host.Do("tap btn_login_pt");
                string panel = host.Look();
                Assert.Contains("txt_account input \"player01\"", panel);
                Assert.Contains("txt_password input \"pass1234\"", panel);

                // A login with the save toggle off forgets the saved password.
                host.Do("tap btn_login");
                host.WaitFor("txt_nick \"player01\"");
                // btn_exit in the settings returns to the login screen within the same process, so
                // the panel read next reflects the login just made.
                host.Do("tap btn_set", "tap btn_exit");
                host.WaitFor("btn_login_pt");
                host.Do("tap btn_login_pt");
                panel = host.Look();
                Assert.Contains("txt_account input \"player01\"", panel);
                Assert.Contains("txt_password input \"\"", panel);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void A_wrong_password_and_a_taken_name_show_the_servers_message()
    {
        GameServer server = Host.StartServer();
        try
        {
            // The account exists before the host starts, so both the login and the registration
            // below meet it.
            server.CreateAccount("player01", "pass1234");
            using (Host host = new Host(server))
            {
                host.WaitFor("btn_login_pt");
                host.Do("tap btn_login_pt", "type txt_account player01", "type txt_password wrong1234", "tap btn_login");
                string screen = host.WaitFor("txt_msg \"账号或密码错误\"");
                Assert.Contains("Panel_Sdk_Wx/btn_login_wx", screen);
                host.Do("tap toast_bg", "tap btn_login_pt", "tap btn_reg", "type input_reg_account player01", "type txt_pwd pass1234", "type txt_cfpwd pass1234", "tap btn_confirm");
                host.WaitFor("txt_msg \"账号 player01 已被注册\"");
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void WeChat_login_enters_the_lobby_as_the_devices_account()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.WaitFor("btn_login_wx");
                host.Do("tap btn_login_wx");
                // The WeChat login uses the process user's name as the account name, and the
                // server has created that account by the time the lobby shows.
                host.WaitFor("txt_nick \"" + Environment.UserName + "\"");
                Assert.True(server.FindAccount(Environment.UserName) > 0);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void The_role_buttons_switch_the_active_role_only_when_two_are_owned()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                // With one role owned, tapping right changes nothing and sends no get_role_change
                // request, which the log would show.
                host.Do("tap btn_role_right");
                Assert.Contains("txt_role_name \"书生\"", host.Look());
                Assert.DoesNotContain("get_role_change", host.Log);
            }
            // The second role is granted on the server between runs; the next host sees it only
            // after logging in again.
            server.GrantRole(server.FindAccount("player01"), 2);
            using (Host host = new Host(server))
            {
                host.WaitFor("btn_login_pt");
                // Typed by hand because LogIn would ask the server to create the account again.
                host.Do("tap btn_login_pt", "type txt_account player01", "type txt_password pass1234", "tap btn_login");
                host.WaitFor("txt_role_name \"书生\"");
                host.Do("tap btn_role_right");
                host.WaitFor("txt_role_name \"侠女\"");
                host.Do("tap btn_role_left");
                host.WaitFor("txt_role_name \"书生\"");
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void The_lobby_shows_the_notice_the_unread_mail_and_its_music_and_follows_the_network()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                // btn_mail/ske spine tips appears once the mailbox holds unread mail, which a new
                // account has.
                string lobby = host.WaitFor("btn_mail/ske spine tips");
                Assert.Matches("txt_notice \"[^\"]*player01", lobby);
                Assert.Contains("UIManager plays bgm1", lobby);

                host.Do("net off");
                host.WaitFor("txt_msg \"网络已断开\"");
                // After dismissing the message and a further second offline, the message does not
                // come back on its own.
                host.Do("tap toast_bg", "wait 1");
                Assert.DoesNotContain("网络已断开", host.Look());
                // Reconnecting and dropping again shows the message a second time.
                host.Do("net on", "net off");
                host.WaitFor("txt_msg \"网络已断开\"");
                host.Do("net on");
                Assert.DoesNotContain("网络已断开", host.Look());
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void The_mode_buttons_step_through_the_modes_and_wrap_around()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                Assert.Contains("btn_mode image md_single", host.LogIn(server, "player01"));
                host.Do("tap btn_next");
                Assert.Contains("btn_mode image md_hy", host.Look());
                // Two steps back from md_hy pass md_single and wrap to the last mode in the list.
                host.Do("tap btn_previous", "tap btn_previous");
                string last = host.Look();
                Assert.DoesNotContain("btn_mode image md_single", last);
                Assert.Contains("btn_mode image md_", last);
                host.Do("tap btn_next");
                Assert.Contains("btn_mode image md_single", host.Look());
            }
        }
        finally
        {
            server.Stop();
        }
    }
}
