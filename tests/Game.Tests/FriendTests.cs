// Friends and chat through the host, two players on one server: a request found by id, refused
// then agreed; a search without a match; chat live and while away, apart from another friend's; the
// tools of a row and a friend deleted; and the chat socket opened again and logged in again when
// the chat server comes back.
using System;
using System.Diagnostics;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using GameServerStandIn;
using Xunit;

public class FriendTests
{
    [Fact]
    public void A_request_found_by_id_is_refused_then_agreed_on_both_lists()
    {
        Pair((server, a, b, idA, idB) =>
        {
            string rowA = "fr_" + idA + "/txt_nick \"player01\"", rowB = "fr_" + idB + "/txt_nick \"player02\"";
            a.Do("tap btn_friend", "tap btn_sear", "type input_search " + idB, "tap btn_search");
            a.WaitFor("search_" + idB + "/txt_nick \"player02\"");
            b.Do("tap btn_friend", "tap btn_apply");
            a.Do("tap btn_add");
            b.WaitFor(rowA);
            b.Do("tap fr_" + idA, "tap btn_refuse");
            Assert.DoesNotContain(rowA, b.Look());

            // Refused on A's side too: the same request can be sent again.
            a.Do("tap btn_list", "tap btn_sear", "tap btn_add", "tap btn_list");
            Assert.DoesNotContain("txt_msg", a.Look());
            b.WaitFor(rowA);
            b.Do("tap fr_" + idA, "tap btn_agree");
            a.WaitFor(rowB);
            Assert.DoesNotContain(rowA, b.Look());
            b.Do("tap btn_list");
            b.WaitFor(rowA);
        });
    }

    [Fact]
    public void A_search_without_a_match_shows_the_server_message()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host a = new Host(server))
            {
                a.LogIn(server, "player01");
                a.Do("tap btn_friend", "tap btn_sear", "tap btn_search");
                a.WaitFor("txt_msg \"请输入ID\"");
                a.Do("tap toast_bg", "type input_search nobody", "tap btn_search");
                a.WaitFor("txt_msg \"没有找到玩家 nobody\"");
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void A_message_reaches_the_open_chat_and_else_the_next_friend_list()
    {
        Pair((server, a, b, idA, idB) =>
        {
            server.MakeFriends(idA, idB);
            OpenChat(a, idB);
            OpenChat(b, idA);
            a.Do("type input_msg hello", "tap btn_send");
            a.WaitFor("right/txt_msg \"hello\"");
            b.WaitFor("left/txt_msg \"hello\"");

            // Another friend's message stays out of this chat.
            int idC = server.CreateAccount("player03", "pass1234");
            server.MakeFriends(idA, idC);
            Say(server, idC, idA, "from player03");
            WaitUntil(a, () => a.Log.Contains("from player03"));
            a.Do("wait 1");
            Assert.DoesNotContain("\"from player03\"", a.Look());

            b.Do("tap btn_close", "tap btn_close");
            Assert.DoesNotContain("ChatUI", b.Look());
            a.Do("type input_msg see you", "tap btn_send");
            a.WaitFor("right/txt_msg \"see you\"");
            OpenChat(b, idA);
            string screen = b.WaitFor("left/txt_msg \"see you\"");
            // "hello" was read in the open chat: it comes back from this login's messages only.
            Assert.Equal(2, screen.Split("left/txt_msg \"hello\"").Length);
        });
    }

    [Fact]
    public void The_tools_come_under_the_row_chosen_and_a_deleted_friend_leaves_both_lists()
    {
        Pair((server, a, b, idA, idB) =>
        {
            server.MakeFriends(idA, idB);
            server.MakeFriends(idA, server.CreateAccount("player03", "pass1234"));
            b.Do("tap btn_friend");
            b.WaitFor("fr_" + idA + "/txt_nick");
            a.Do("tap btn_friend");
            a.WaitFor("\"player03\"");
            a.Do("tap fr_" + idB);
            Assert.Matches("fr_" + idB + "/txt_nick \"player02\"\r?\n[^\n]*/fr_tool/", a.Look());
            a.Do("tap btn_del");
            Assert.DoesNotContain("fr_" + idB, a.Look());
            WaitUntil(b, () => !b.Look().Contains("fr_" + idA));
        });
    }

    [Fact]
    public void After_the_chat_server_comes_back_the_heartbeat_reconnects_and_logs_in_again()
    {
        Pair((server, a, b, idA, idB) =>
        {
            server.MakeFriends(idA, idB);
            OpenChat(a, idB);
            OpenChat(b, idA);
            server.Stop();
            a.Do("wait 2");
            a.Look();
            server.Start();
            WaitUntil(a, () => a.Log.Contains("chatserver open"));
            WaitUntil(b, () => b.Log.Contains("chatserver open"));
            b.Do("type input_msg again", "tap btn_send");
            a.WaitFor("left/txt_msg \"again\"");
        });
    }

    /// <summary>Two players logged in on one server, player01 on a and player02 on b.</summary>
    private static void Pair(Action<GameServer, Host, Host, int, int> job)
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host a = new Host(server))
            using (Host b = new Host(server))
            {
                a.LogIn(server, "player01");
                b.LogIn(server, "player02");
                job(server, a, b, server.FindAccount("player01"), server.FindAccount("player02"));
            }
        }
        finally
        {
            server.Stop();
        }
    }

    /// <summary>From the lobby: friends, the friend's row, btn_chat.</summary>
    private static void OpenChat(Host h, int friend)
    {
        h.Do("tap btn_friend");
        h.WaitFor("fr_" + friend + "/txt_nick");
        h.Do("tap fr_" + friend, "tap btn_chat");
        h.WaitFor("btn_send");
    }

    /// <summary>A chat message from one player to another over the chat socket, as the sender's game sends it.</summary>
    private static void Say(GameServer server, int from, int to, string text)
    {
        using (ClientWebSocket ws = new ClientWebSocket())
        {
            ws.ConnectAsync(new Uri(server.ChatUrl), CancellationToken.None).Wait();
            string message = "{type:\"friend_chat\",account_instance_id:" + from + ",friend_instance_id:" + to + ",chat_msg:\"" + text + "\"}";
            ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            // The reply comes once the server has pushed the message.
            Assert.True(ws.ReceiveAsync(new ArraySegment<byte>(new byte[4096]), CancellationToken.None).Wait(10000));
        }
    }

    private static void WaitUntil(Host h, Func<bool> done, int seconds = 30)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.Elapsed.TotalSeconds < seconds)
        {
            h.Do("wait 1");
            h.Look();
        }
        Assert.True(done(), "not done in " + seconds + " s\n" + h.Log);
    }
}
