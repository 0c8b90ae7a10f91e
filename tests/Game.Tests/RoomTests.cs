// The friend room with two players (two hosts on one server): making a room and inviting, joining
// by the link, ready, start and the PK rounds, leaving, and a link that comes before the login.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameServerStandIn;
using Xunit;

public class RoomTests
{
    [Fact]
    public void A_room_made_in_the_lobby_lists_its_creator_not_ready_and_the_invite_shares_its_address()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host a = new Host(server))
            {
                a.LogIn(server, "player01");
                MakeRoom(a);
                string screen = a.Look();
                string row = "FriendPKUI(Clone)/pk_list/pk_" + server.FindAccount("player01");
                Assert.Contains(row + "/txt_nick \"player01\"", screen);
                Assert.Contains(row + "/txt_ready \"未准备\"", screen);
                Assert.Single(Regex.Matches(screen, "/txt_ready "));
                Assert.Contains("FriendPKUI(Clone)/btn_ready [button]", screen);
                Assert.DoesNotContain("FriendPKUI(Clone)/btn_start", screen);
                string shareAddr = Regex.Match(a.Log, "\"type\":\"room_create\".*\"share_addr\":\"([^\"]+)\"").Groups[1].Value;
                Assert.StartsWith("http://127.0.0.1:" + server.Port + "/", shareAddr);
                Assert.Contains("ShareSDK share to WeChat", a.Log);
                Assert.Contains("\"url\":\"" + shareAddr + "\"", a.Log);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void A_friend_joins_by_the_link_both_get_ready_and_play_and_the_next_question_follows_for_the_right_one()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host a = new Host(server))
            using (Host b = new Host(server))
            {
                string question = Play(server, a, b);
                string[] first = Row(question);
                a.Do(Tap(first, true));
                b.Do(Tap(first, false));

                // The one still in gets the next question, and its right answer makes two in a row.
                string screen = a.Look();
                for (int i = 0; i < 15 && (Question(screen) == question || Question(screen) == ""); i++)
                {
                    screen = a.Look();
                }
                string[] second = Row(Question(screen));
                Assert.NotEqual(question, second[1]);
                a.Do(Tap(second, true));
                screen = a.WaitFor("GamePKUI(Clone)/txt_clain \"2\"");
                Assert.Contains("GamePKUI(Clone)/txt_gold \"" + (1000 + int.Parse(first[3]) + int.Parse(second[3])) + "\"", screen);
                Assert.DoesNotContain("account_node", screen);
                // A lets the third question's time run out, playing on meanwhile.
                a.Do("wait 15");

                // The wrong one sees the fail panel with the streak, and no coins.
                screen = b.WaitFor("account_node/txt_stage \"0连对\"");
                Assert.Contains("GamePKUI(Clone)/txt_gold \"1000\"", screen);
                // Its countdown ended with the round, taking its image and the buttons along.
                b.Do("wait 3");
                screen = b.Look();
                Assert.DoesNotContain("less_time", screen);
                Assert.DoesNotContain("btn_choose", screen);
                Assert.DoesNotContain("NullReferenceException", b.Log);

                // The side A's avatar stands on was A's answer to the third question.
                Regex judged = new Regex("\"answer\":(\\d),\"right\":\\d,[^}]*\"uid\":" + server.FindAccount("player01") + "}");
                for (int i = 0; i < 20 && judged.Matches(a.Log).Count < 3; i++)
                {
                    a.Look();
                }
                Assert.Equal(second[2], judged.Matches(a.Log)[2].Groups[1].Value);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Leaving_a_game_takes_that_player_back_to_the_lobby_and_the_other_stays()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host a = new Host(server))
            using (Host b = new Host(server))
            {
                Play(server, a, b);
                b.Do("tap btn_exit");
                Assert.Contains("ExitConfirmUI/btn_exit_confirm [button]", b.Look());
                b.Do("tap btn_exit_confirm");
                string screen = b.Look();
                for (int i = 0; i < 15 && screen.Contains("GamePKUI"); i++)
                {
                    screen = b.Look();
                }
                Assert.DoesNotContain("GamePKUI", screen);
                Assert.Contains("HallUI(Clone)/btn_start [button]", screen);
                Assert.Contains("GamePKUI(Clone)/btn_exit [button]", a.Look());
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void A_link_before_login_is_kept_and_the_lobby_joins_that_room_once_the_player_is_in_and_its_row_goes_when_it_leaves()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host a = new Host(server))
            using (Host b = new Host(server))
            {
                a.LogIn(server, "player01");
                string no = MakeRoom(a);
                b.WaitFor("btn_login_pt");
                b.Do("send MobleBack JoinRoomCallBack " + no);
                b.Look();
                Assert.DoesNotContain("find_roominfo", b.Log);
                b.LogIn(server, "player02");
                string rowA = "pk_list/pk_" + server.FindAccount("player01");
                string rowB = "pk_list/pk_" + server.FindAccount("player02");
                string screen = b.WaitFor(rowB + "/txt_nick \"player02\"");
                Assert.Contains(rowA + "/txt_nick \"player01\"", screen);
                a.WaitFor(rowB + "/txt_nick \"player02\"");

                // B leaves for a room of its own.
                b.Do("tap btn_close");
                MakeRoom(b);
                screen = a.Look();
                for (int i = 0; i < 15 && screen.Contains(rowB); i++)
                {
                    screen = a.Look();
                }
                Assert.DoesNotContain(rowB, screen);
                Assert.Contains(rowA + "/txt_nick \"player01\"", screen);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    /// <summary>A makes a friend room in the lobby (mode md_hy) and invites; the room number from the shared link.</summary>
    private static string MakeRoom(Host a)
    {
        a.Do("tap btn_next");
        Assert.Contains("btn_mode image md_hy", a.Look());
        a.Do("tap btn_start");
        a.WaitFor("FriendPKUI(Clone)/pk_list/pk_");
        a.Do("tap btn_yq");
        Match shared = Match.Empty;
        for (int i = 0; i < 10 && !shared.Success; i++)
        {
            a.Look();
            shared = Regex.Match(a.Log, "\"url\":\"[^\"]*roomno=(\\d+)\"");
        }
        Assert.True(shared.Success, "nothing shared\n" + a.Log);
        return shared.Groups[1].Value;
    }

    /// <summary>
    /// Both log in, A makes a room, B joins it by A's link (a wrong number first), both get ready and
    /// A starts: both are in the game with the same question, which is returned.
    /// </summary>
    private static string Play(GameServer server, Host a, Host b)
    {
        a.LogIn(server, "player01");
        b.LogIn(server, "player02");
        string no = MakeRoom(a);
        string rowA = "FriendPKUI(Clone)/pk_list/pk_" + server.FindAccount("player01");
        string rowB = "FriendPKUI(Clone)/pk_list/pk_" + server.FindAccount("player02");

        b.Do("send MobleBack JoinRoomCallBack 1" + no);
        b.WaitFor("txt_msg \"房间 1" + no + " 不存在或已解散\"");
        b.Do("tap toast_bg", "send MobleBack JoinRoomCallBack " + no);
        string screen = b.WaitFor(rowB + "/txt_ready \"未准备\"");
        Assert.Contains(rowA + "/txt_ready \"未准备\"", screen);
        screen = a.WaitFor(rowB + "/txt_ready \"未准备\"");
        Assert.Contains(rowA + "/txt_nick \"player01\"", screen);

        a.Do("tap btn_ready");
        b.Do("tap btn_ready");
        screen = a.WaitFor("FriendPKUI(Clone)/btn_start [button]");
        Assert.Contains(rowA + "/txt_ready \"已准备\"", screen);
        Assert.Contains(rowB + "/txt_ready \"已准备\"", screen);
        Assert.DoesNotContain("FriendPKUI(Clone)/btn_ready", screen);
        screen = b.Look();
        Assert.DoesNotContain("FriendPKUI(Clone)/btn_start", screen);
        Assert.Contains("FriendPKUI(Clone)/btn_ready [button]", screen);

        a.Do("tap FriendPKUI/btn_start");
        string question = Question(a.WaitFor("GamePKUI(Clone)/boss_ask/txt_question"));
        Assert.Equal(question, Question(b.WaitFor("GamePKUI(Clone)/boss_ask/txt_question")));
        return question;
    }

    /// <summary>The question's row in the server's bank: id, text, right answer (1 true, 2 false), coin, exp.</summary>
    private static string[] Row(string question)
    {
        return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "questions.csv"))
            .Select(l => l.Split(',')).First(c => c[1].Trim() == question);
    }

    /// <summary>The tap that answers the question right, or wrong.</summary>
    private static string Tap(string[] row, bool right)
    {
        return (row[2] == "1") == right ? "tap btn_ok" : "tap btn_wrong";
    }

    private static string Question(string screen)
    {
        return Regex.Match(screen, "txt_question \"(.*)\"").Groups[1].Value;
    }
}
