// The mail jobs through the host: the mailbox and a mail read, taking goods and deleting, the
// buttons that act on every mail, and the local copy of the mailbox across a restart.
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using BridaNo.Model;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Checks the mailbox through the host and compares each step with the server's own record of the
/// mails, fetched by ServerMails as "id:state" pairs. A new account starts with two mails, the
/// first carrying goods; the tests open, read, take, delete and reload them, and SendMail adds more
/// between steps. Gone and WaitForLog poll the screen or the log the way WaitFor does, since each
/// look lets the game run on and answers arrive after a server round trip. Each test stops its
/// server in a finally block.
/// </summary>
public class MailTests
{
    [Fact]
    public void Mailbox_lists_the_mails_and_opening_an_unread_one_marks_it_read_here_and_on_the_server()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host a = new Host(server))
            {
                a.LogIn(server, "player01");
                int id = server.FindAccount("player01");
                a.WaitFor("btn_mail/ske spine tips");
                a.Do("tap btn_mail");
                // Rows under content are named by mail id.
                string screen = a.WaitFor("content/1/txt_state \"未读\"");
                Assert.Contains("content/1/txt_title \"新手礼包\"", screen);
                Assert.Contains("content/2/txt_title \"答题须知\"", screen);
                Assert.Contains("content/2/txt_state \"未读\"", screen);

                a.Do("tap content/1");
                screen = a.WaitFor("MailReadUI(Clone)/txt_title \"新手礼包\"");
                Assert.Contains("content/1/txt_state \"未领取\"", screen);
                Assert.Contains("MailReadUI(Clone)/txt_content \"player01，欢迎来到书院！送你一份新手礼包，请收下附件。\"", screen);
                // Item counts are read in screen order; only three item_icon images appear for the
                // four goods.
                Assert.Equal(new[] { "200", "3", "3", "3" }, Regex.Matches(screen, "goods/com_item\\(Clone\\)/item_num \"(\\d+)\"").Select(m => m.Groups[1].Value));
                Assert.Equal(new[] { "icon_hint", "icon_revive", "icon_shard_scholar" }, Regex.Matches(screen, "item_icon image (\\w+)").Select(m => m.Groups[1].Value));
                // A mail with goods offers taking and no delete; the plain one, below, offers the
                // reverse.
                Assert.Contains("MailReadUI(Clone)/btn_get [button]", screen);
                Assert.DoesNotContain("MailReadUI(Clone)/btn_del", screen);
                // Opening moved mail 1 from state 1 to 3 on the server, while mail 2 stays at 1;
                // state 3 is the goods-not-taken state.
                Assert.Equal("1:3,2:1", ServerMails(server, id));

                a.Do("tap MailReadUI/btn_close", "tap content/2");
                screen = a.WaitFor("MailReadUI(Clone)/txt_title \"答题须知\"");
                Assert.Contains("content/2/txt_state \"已读\"", screen);
                Assert.Contains("MailReadUI(Clone)/btn_del [button]", screen);
                Assert.DoesNotContain("MailReadUI(Clone)/btn_get", screen);
                Assert.DoesNotContain("item_num", screen);
                Assert.Equal("1:3,2:2", ServerMails(server, id));
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Taking_the_goods_adds_them_and_removes_the_mail_and_deleting_removes_one_without_goods()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host a = new Host(server))
            {
                a.LogIn(server, "player01");
                int id = server.FindAccount("player01");
                a.Do("tap btn_mail");
                a.WaitFor("content/1/txt_state \"未读\"");
                a.Do("tap content/1");
                a.WaitFor("MailReadUI(Clone)/btn_get");
                // The lobby's next poll reloads the mailbox from mail_local.txt while the mail is open.
                WaitForLog(a, "jsondata={type:\"mail_get\"", 3, 40);
                a.Do("tap btn_get");
                string screen = a.WaitFor("txt_msg \"领取成功！\"");
                // The gold rises from the starting 1000 by the 200 in the goods to 1200.
                Assert.Contains("MailUI(Clone)/txt_gold \"1200\"", screen);
                Assert.DoesNotContain("content/1", screen);
                Assert.DoesNotContain("MailReadUI", screen);
                map_account_data data = server.GetAccountData(id);
                Assert.Equal(1200, data.account_instance.account_current_coin);
                // The other three goods arrive as items 1001 to 1003, three each, sorted by
                // template id for a stable string.
                Assert.Equal("1001:3,1002:3,1003:3", string.Join(",", data.item_instance_list.OrderBy(i => i.item_template_id).Select(i => i.item_template_id + ":" + i.item_stack_num)));
                // Taking removes mail 1 on the server too, while mail 2 stays read.
                Assert.Equal("2:1", ServerMails(server, id));

                a.Do("tap content/2");
                a.WaitFor("MailReadUI(Clone)/btn_del");
                a.Do("tap btn_del");
                // Gone is needed because the row disappears only after the delete's round trip.
                Gone(a, "MailReadUI");
                Assert.DoesNotContain("content/2", a.Look());
                Assert.Equal("", ServerMails(server, id));

                // Reopened with nothing left here, the mailbox asks for every mail: none comes back.
                a.Do("tap MailUI/btn_close", "tap btn_mail");
                screen = a.WaitFor("MailUI(Clone)/btn_del");
                Assert.DoesNotContain("content/", screen);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Read_all_delete_read_and_take_all_act_on_every_mail_they_concern()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host a = new Host(server))
            {
                a.LogIn(server, "player01");
                int id = server.FindAccount("player01");
                server.SendMail(id, "书院通知", "本周答题活动开始了。");
                a.Do("tap btn_mail");
                a.WaitFor("content/3/txt_state \"未读\"");

                a.Do("tap btn_read_all");
                string screen = a.WaitFor("content/1/txt_state \"未领取\"");
                Assert.Contains("content/2/txt_state \"已读\"", screen);
                Assert.Contains("content/3/txt_state \"已读\"", screen);
                // Read all sets the plain mails to state 2 and the goods mail to 3, as opening
                // them one by one does.
                Assert.Equal("1:3,2:2,3:2", ServerMails(server, id));

                // Delete on the mailbox removes every read mail without goods and keeps mail 1,
                // whose goods are still untaken.
                a.Do("tap MailUI/btn_del");
                Gone(a, "content/2");
                screen = a.Look();
                Assert.DoesNotContain("content/3", screen);
                Assert.Contains("content/1/txt_state \"未领取\"", screen);
                Assert.Equal("1:3", ServerMails(server, id));

                server.SendMail(id, "答题小贴士", "答错不扣金币。");
                a.Do("tap MailUI/btn_close", "tap btn_mail");
                // Mail ids are not reused: the new mail shows as content/4 after 2 and 3 were
                // deleted.
                a.WaitFor("content/4/txt_state \"未读\"");
                // Take all also clears the plain mail 4.
                a.Do("tap btn_get_all");
                screen = a.WaitFor("MailUI(Clone)/txt_gold \"1200\"");
                Assert.DoesNotContain("content/", screen);
                // The goods of mail 1 are paid once: three items at a stack of 3, not doubled.
                Assert.Equal(3, server.GetAccountData(id).item_instance_list.Count(i => i.item_stack_num == 3));
                Assert.Equal("", ServerMails(server, id));

                a.Do("tap MailUI/btn_close", "tap btn_mail");
                screen = a.WaitFor("MailUI(Clone)/btn_del");
                Assert.DoesNotContain("content/", screen);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Mailbox_survives_a_restart_from_its_local_copy_and_the_next_poll_asks_only_for_newer_mail()
    {
        GameServer server = Host.StartServer();
        try
        {
            string data = Host.NewDataDir();
            int id;
            // Both hosts share data, where the game keeps its local copy of the mailbox.
            using (Host a = new Host(server, data))
            {
                a.LogIn(server, "player01");
                id = server.FindAccount("player01");
                a.Do("tap btn_mail");
                a.WaitFor("content/1/txt_state \"未读\"");
                a.Do("tap content/1");
                a.WaitFor("content/1/txt_state \"未领取\"");
            }
            // Mail 3 is sent while no game is running, so only the server knows it.
            server.SendMail(id, "书院通知", "本周答题活动开始了。");
            using (Host b = new Host(server, data))
            {
                b.WaitFor("btn_login_pt");
                // Typed by hand because LogIn would ask the server to create the account again.
                b.Do("tap btn_login_pt", "type txt_account player01", "type txt_password pass1234", "tap btn_login");
                b.WaitFor("txt_nick \"player01\"");
                b.Do("tap btn_mail");
                string screen = b.WaitFor("content/3/txt_state \"未读\"");
                Assert.Contains("content/1/txt_state \"未领取\"", screen);
                Assert.Contains("content/2/txt_state \"未读\"", screen);
                // The first poll asks only for mail after id 2, the highest the local copy holds;
                // 0, which asks for every mail, is never sent.
                Assert.Contains("{type:\"mail_get\",account_instance_id:" + id + ",mail_instance_id:2}", b.Log);
                Assert.DoesNotContain("mail_instance_id:0}", b.Log);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    /// <summary>The account's mails on the server as "id:state", asked as the game asks for them.</summary>
    private static string ServerMails(GameServer server, int id)
    {
        using (HttpClient http = new HttpClient())
        {
            // mail_instance_id 0 asks for every mail, so the states of all the account's mails
            // come back.
            string body = "{type:\"mail_get\",account_instance_id:" + id + ",mail_instance_id:0}";
            string reply = http.PostAsync(server.MailUrl, new StringContent(body)).Result.Content.ReadAsStringAsync().Result;
            // Each entry of data becomes id:state, so mail 1 in state 3 and mail 2 in state 1 give
            // "1:3,2:1".
            return string.Join(",", JObject.Parse(reply)["data"].Select(m => m["mail_instance_id"] + ":" + m["mail_state"]));
        }
    }

    /// <summary>Looks until text is off the screen, within a bound.</summary>
    private static void Gone(Host a, string text)
    {
        Stopwatch watch = Stopwatch.StartNew();
        string screen = a.Look();
        // Each look lets the game run about a second, so the loop advances the game and gives up
        // after 15 seconds.
        while (screen.Contains(text) && watch.Elapsed.TotalSeconds < 15)
        {
            screen = a.Look();
        }
        Assert.DoesNotContain(text, screen);
    }

    /// <summary>Lets the game run until it has logged text count times, within a bound.</summary>
    private static void WaitForLog(Host a, string text, int count, int seconds)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // Regex.Escape makes the quotes and braces in text literal; matches are counted over the
        // whole log since the process started.
        while (Regex.Matches(a.Log, Regex.Escape(text)).Count < count && watch.Elapsed.TotalSeconds < seconds)
        {
            a.Look();
        }
        Assert.True(Regex.Matches(a.Log, Regex.Escape(text)).Count >= count, "\"" + text + "\" logged fewer than " + count + " times");
    }
}
