// The quiz modes through the host, as a player plays them: the stage campaign with its music, the
// single match and survival. The right answers come from the server's question bank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Plays the three quiz modes through the host and judges each question from questions.csv, loaded
/// once into Bank. Answer reads the question text off the screen, looks up its row and taps the
/// right or the wrong button, returning the row so a test can check the coin and exp paid. The
/// stage test also sets tries, open stages and boss hp on the server to reach the daily limit and
/// the last stage without playing them. Where a result screen follows an answer, WaitFor's bound is
/// raised to 40 seconds.
/// </summary>
public class QuizTests
{
    // question text -> [answer (1 true, 2 false), coin, exp]
    private static readonly Dictionary<string, int[]> Bank = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "questions.csv"))
        .Skip(1)
        .Select(l => l.Split(','))
        .ToDictionary(c => c[1].Trim(), c => new[] { int.Parse(c[2]), int.Parse(c[3]), int.Parse(c[4]) });

    /// <summary>Waits for the choices, taps the right or the wrong one; returns the question's row.</summary>
    private static int[] Answer(Host host, bool right)
    {
        // Waiting for btn_ok as a button means the choices are up and tappable.
        string screen = host.WaitFor("btn_choose/btn_ok [button]");
        // A question missing from the bank throws KeyNotFoundException here.
        int[] row = Bank[Regex.Match(screen, "txt_question \"([^\"]*)\"").Groups[1].Value];
        // The tap is btn_ok when the truth matches the wish: a false question (row[0] 2) answered
        // right taps btn_wrong.
        host.Do("tap " + ((row[0] == 1) == right ? "btn_ok" : "btn_wrong"));
        return row;
    }

    [Fact]
    public void Stage_map_battle_win_next_stage_lose_retry_and_leave_with_the_music_of_each_within_the_daily_tries_up_to_the_last_stage()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.LogIn(server, "stage01");
                // btn_previous from the single mode wraps to the last mode, which opens the stage
                // map.
                host.Do("tap btn_previous", "tap btn_start");
                // Only the first stage is on the map, with no stars and the map's bgm2.
                string screen = host.WaitFor("item_stage_0/pass/pass_no \"1\"");
                Assert.Contains("item_stage_0/pass/tg_xno1 off", screen);
                Assert.DoesNotContain("item_stage_1/pass", screen);
                Assert.Contains("plays bgm2", screen);

                host.Do("tap item_stage_0/pass");
                screen = host.Look();
                Assert.Contains("lable_stage_name \"初入书院\"", screen);
                Assert.Contains("lable_stage_desc \"书院门口的书虫拦住了去路 答对题目赶走它\"", screen);
                Assert.Contains("txt_less \"5\"", screen);
                Assert.Contains("item_list(Clone)/item_num \"X2\"", screen);
                Assert.Contains("item_list(Clone)/item_name \"提示卡\"", screen);

                host.Do("tap btn_start");
                Assert.Contains("plays bgm3", host.WaitFor("txt_boss \"站住！想进书院先答我的题\""));
                host.WaitFor("less_time image time_less_");
                // Boss hp 6, 2 a right answer.
                for (int i = 0; i < 3; i++)
                {
                    Answer(host, true);
                }
                // Three right answers win with three stars, pay the shard reward and open stage 2
                // on the map.
                screen = host.WaitFor("btn_account_next [button]", 40);
                Assert.Contains("account_node/star_obj spine x3", screen);
                Assert.Contains("account_node/txt_stage \"初入书院\"", screen);
                Assert.Contains("item_list(Clone)/item_num \"+2\"", screen);
                Assert.Contains("item_list(Clone)/item_name \"书生碎片\"", screen);
                Assert.Contains("item_stage_0/pass/tg_xno3 on", screen);
                Assert.Contains("item_stage_1/pass/pass_no \"2\"", screen);

                host.Do("tap btn_account_next");
                host.WaitFor("txt_boss \"墨池是我的地盘 答不出就别走\"");
                // Player hp 3: two wrong answers, then the countdown runs out (answer 0).
                Answer(host, false);
                // No third answer is tapped; the result waits on the countdown, hence the
                // 40-second bound on the next line.
                Answer(host, false);
                // A lost stage offers continue but no next stage.
                screen = host.WaitFor("btn_account_continue [button]", 40);
                Assert.Contains("account_node/txt_stage \"墨池夜话\"", screen);
                Assert.DoesNotContain("btn_account_next", screen);

                host.Do("tap btn_account_continue");
                host.WaitFor("btn_choose/btn_ok [button]");
                host.Do("tap btn_exit");
                Assert.Contains("ExitConfirmUI/btn_exit_confirm [button]", host.Look());
                // Leaving the battle returns to the map and its bgm2; closing the map returns to
                // the lobby and bgm1.
                host.Do("tap btn_exit_confirm");
                screen = host.Look();
                Assert.DoesNotContain("AnswerUI", screen);
                Assert.Contains("plays bgm2", screen);
                host.Do("tap btn_close");
                screen = host.Look();
                Assert.DoesNotContain("StageUI", screen);
                Assert.Contains("plays bgm1", screen);

                // Today's tries of the first stage are used up: the game itself refuses the entry.
                int id = server.FindAccount("stage01");
                // Recording 5 tries of stage 1 takes the 5 shown before to 0; stages up to the
                // third are opened.
                server.SetStageTries(id, 1, 5);
                server.OpenStage(id, 3);
                host.Do("tap btn_start");
                host.WaitFor("item_stage_2/pass/pass_no");
                host.Do("tap item_stage_0/pass");
                Assert.Contains("txt_less \"0\"", host.Look());
                host.Do("tap btn_start");
                host.WaitFor("txt_msg \"关卡进入次数已达上限\"");

                // The last stage, won, has no next stage to go on to.
                host.Do("tap toast_bg", "tap item_stage_2/pass", "tap btn_start");
                host.WaitFor("btn_choose/btn_ok [button]");
                // Boss hp 2 lets one right answer win the last stage.
                server.SetBossHp(id, 2);
                Answer(host, true);
                host.WaitFor("btn_account_next [button]", 40);
                host.Do("tap btn_account_next");
                // Next from the last stage shows an error message instead of a battle.
                host.WaitFor("txt_msg \"关卡数据错误\"");
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Single_match_pays_a_right_answer_ends_on_a_wrong_one_and_starts_again()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.LogIn(server, "match01");
                // The lobby starts on the single mode, so start opens the single match.
                host.Do("tap btn_start");
                // The ready-go intro is gone once the first question is up.
                Assert.DoesNotContain("readygo", host.WaitFor("btn_choose/btn_ok [button]"));
                int[] row = Answer(host, true);
                string screen = host.WaitFor("MatchOnUI(Clone)/txt_clain \"1\"", 40);
                // Gold is the starting 1000 plus the row's coin, so a coin of 10 shows "1010"; exp
                // shows the row's exp.
                Assert.Contains("MatchOnUI(Clone)/txt_gold \"" + (1000 + row[1]) + "\"", screen);
                Assert.Contains("MatchOnUI(Clone)/txt_exp \"" + row[2] + "\"", screen);
                // Right answers in a row, each to a new question: the one the server judges next.
                for (int i = 2; i <= 10; i++)
                {
                    int[] last = row;
                    row = Answer(host, true);
                    // Each row is its own array, so NotSame means the question differs from the
                    // last one.
                    Assert.NotSame(last, row);
                    host.WaitFor("MatchOnUI(Clone)/txt_clain \"" + i + "\"", 40);
                }

                Answer(host, false);
                host.WaitFor("account_node/txt_stage \"10连对\"", 40);
                Assert.DoesNotContain("ArgumentOutOfRangeException", host.Log);
                // Continue starts a new match with the streak back at 0 and the result gone.
                host.Do("tap btn_account_continue");
                screen = host.WaitFor("btn_choose/btn_ok [button]");
                Assert.Contains("MatchOnUI(Clone)/txt_clain \"0\"", screen);
                Assert.DoesNotContain("account_node", screen);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Survival_moves_the_player_to_the_chosen_side_goes_on_when_right_and_ends_when_wrong()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.LogIn(server, "survive01");
                // Two steps from the single mode reach survival.
                host.Do("tap btn_next", "tap btn_next");
                Assert.Contains("btn_mode image md_suv", host.Look());
                host.Do("tap btn_start");
                string screen = host.WaitFor("btn_choose/btn_ok [button]");
                // The answer is read straight from the bank, not through Answer, because the
                // buttons are tapped here in a fixed order.
                int answer = Bank[Regex.Match(screen, "txt_question \"([^\"]*)\"").Groups[1].Value][0];
                // The wrong side first, then the right one: the last choice is the answer sent.
                string[] buttons = answer == 1 ? new[] { "btn_wrong", "btn_ok" } : new[] { "btn_ok", "btn_wrong" };
                foreach (string button in buttons)
                {
                    host.Do("tap " + button);
                    // btn_ok moves the player to player_left, btn_wrong to player_right.
                    string side = button == "btn_ok" ? "player_left" : "player_right";
                    Assert.Matches(side + "/role_\\d+/txt_nick \"survive01\"", host.Look());
                }
                host.WaitFor("SurvivalUI(Clone)/txt_clain \"1\"", 40);

                Answer(host, false);
                host.WaitFor("account_node/txt_stage \"1连对\"", 40);
                // Exit leaves survival for the lobby and bgm1.
                host.Do("tap btn_account_exit");
                screen = host.Look();
                Assert.DoesNotContain("SurvivalUI", screen);
                Assert.Contains("plays bgm1", screen);
            }
        }
        finally
        {
            server.Stop();
        }
    }
}
