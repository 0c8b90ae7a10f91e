// The shop, the top-up, tasks, activities and ranks, through the host and the server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

public class ShopTests
{
    [Fact]
    public void Shop_lists_the_goods_buys_with_enough_coins_refuses_without_and_opens_the_top_up()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                int id = server.FindAccount("player01");
                // 500 coins with a good priced at 200 allow exactly two purchases: 500 to 300 to
                // 100.
                server.SetBalance(id, 500, 20, 50);
                host.Do("tap btn_mall");
                // The wait ends once the third good's price of 200 is on screen; the listing holds
                // goods shop_1 to shop_3 only.
                string shop = host.WaitFor("shop_3/txt_num \"200\"");
                Assert.Contains("item_shop(Clone)/txt_name \"提示卡\"", shop);
                Assert.Contains("item_shop(Clone)/img_icon image icon_hint", shop);
                Assert.Contains("shop_1/image_icon image coin", shop);
                Assert.Contains("shop_2/txt_num \"10\"", shop);
                Assert.Contains("shop_2/image_icon image diamond", shop);
                Assert.Contains("item_shop(Clone)/txt_guanzhu", shop);
                Assert.DoesNotContain("shop_4", shop);

                host.Do("tap shop_3");
                string screen = host.WaitFor("txt_msg \"购买成功\"");
                // A purchase updates the coin count in both the top bar and the shop.
                Assert.Contains("ComTopUI/txt_gold \"300\"", screen);
                Assert.Contains("ShopUI(Clone)/txt_gold \"300\"", screen);
                host.Do("tap toast_bg", "tap shop_3");
                host.WaitFor("ComTopUI/txt_gold \"100\"");
                // Two purchases of shop_3 leave two of item 1003 on the server.
                Assert.Equal(2, ItemCount(server, id, 1003));

                host.Do("tap toast_bg", "tap shop_3");
                // With 100 coins the third purchase is refused, and neither the coins nor the item
                // count change.
                screen = host.WaitFor("txt_msg \"金币不足\"");
                Assert.Contains("ShopUI(Clone)/txt_gold \"100\"", screen);
                Assert.Equal(2, ItemCount(server, id, 1003));

                host.Do("tap toast_bg", "tap btn_charge");
                host.WaitFor("ChargeUI(Clone)/charge_scroll/Content/charge_1/txt_charge \"X60\"");

                // The game keeps the bought count too: the skin that needs three shards sees two.
                host.Do("tap btn_close", "tap btn_close", "tap user_role", "tap tg_all", "tap role_2", "tap btn_left", "tap skin_101");
                host.WaitFor("temple-txt(Clone) \"3(消耗)/2(剩余)\"");
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Top_up_hands_the_order_to_the_phone_and_the_diamonds_rise_only_once_it_is_paid()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                int id = server.FindAccount("player01");
                host.Do("tap btn_add_zuan");
                string packs = host.WaitFor("charge_1/txt_charge \"X60\"");
                // Packs are not ordered on screen by their numbers: X1000 (charge_3) comes before
                // X300 (charge_2).
                Assert.True(packs.IndexOf("charge_3/txt_charge \"X1000\"") < packs.IndexOf("charge_2/txt_charge \"X300\""), packs);
                Assert.Contains("charge_2/img_good_icon image pack_middle", packs);
                Assert.Contains("charge_2/btn_charge/txt_charge_num \"30\"", packs);
                Assert.Contains("charge_2/btn_charge/img_icon image rmb", packs);

                // Confirming payment before the order is paid is refused, and the diamonds stay at
                // 70.
                host.Do("tap charge_1/btn_charge", "tap btn_charge_already");
                string screen = host.WaitFor("txt_msg \"还没有收到付款\"");
                Assert.Contains("ChargeUI(Clone)/txt_zuan \"70\"", screen);
                // Exactly one order exists for the account, and its id was handed to the phone's
                // WxPay call.
                string order = server.OrderIds(id).Single();
                Assert.Contains("AndroidJavaObject com.unity3d.player.UnityPlayer.currentActivity.WxPay(" + order + ")", host.Log);

                // Once the server marks the order paid, the phone's PayCallBack makes the client
                // check again, and the 60 diamonds arrive: 70 plus 60 is 130.
                server.MarkOrderPaid(order);
                host.Do("tap toast_bg", "send MobleBack PayCallBack");
                screen = host.WaitFor("txt_msg \"充值成功，获得60钻石\"");
                Assert.Contains("TaskUI(Clone)/tg_rch on", screen);
                Assert.Contains("ChargeUI(Clone)/txt_zuan \"130\"", screen);
                Assert.Contains("ComTopUI/txt_zuan \"130\"", screen);

                host.Do("tap toast_bg", "tap tg_kq");
                // The other tab shows an address starting with 0x and hides the packs.
                screen = host.WaitFor("pl_peacock/txt_address \"0x");
                Assert.DoesNotContain("charge_1", screen);
                string address = Regex.Match(screen, "txt_address \"(0x[0-9a-f]+)\"").Groups[1].Value;
                // The copy button passes the shown address to the phone; a receipt that the server
                // answers with code 0 ends in the failure toast.
                host.Do("tap btn_copy", "send ChargeUI ProvideContent receipt-1");
                WaitForLog(host, "recdata:{\"code\":0,\"type\":\"set_ios_order\"");
                host.WaitFor("txt_msg \"苹果支付凭证验证失败\"");
                Assert.Contains("currentActivity.CopyTo(" + address + ")", host.Log);
                Assert.Equal(110, server.GetAccountData(id).account_instance.account_current_diamond);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Tasks_show_their_progress_a_share_makes_one_claimable_and_claiming_grants_its_drop()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                int id = server.FindAccount("player01");
                // Two right answers played on the server count toward the daily task of ten, shown
                // as "2/10" and as 20 on the percentage slider.
                AnswerRight(server, id, 2);
                host.Do("tap btn_task");
                string daily = host.WaitFor("btn_share_6 [button]");
                Assert.Contains("txt_task_condition \"今天答对10道题\"", daily);
                Assert.Contains("txt_task_pass \"2/10\"", daily);
                Assert.Contains("sd_pass slider 20", daily);
                // Another daily task stands at 1 of 3, and the cumulative 50-answer task is not on
                // the daily tab.
                Assert.Contains("txt_task_pass \"1/3\"", daily);
                Assert.DoesNotContain("累计答对50道题", daily);

                // Sharing completes the share task at 1/1 and swaps its share button for a claim
                // button.
                host.Do("tap btn_share_6");
                string shared = host.WaitFor("btn_get [button]");
                Assert.Contains("txt_task_pass \"1/1\"", shared);
                Assert.DoesNotContain("btn_share_6", shared);
                Assert.Contains("ShareSDK share to WeChat", host.Log);

                // Claiming turns the button into the already-claimed one and grants one item 1003.
                host.Do("tap btn_get");
                host.WaitFor("btn_aready [button]");
                Assert.Equal(1, ItemCount(server, id, 1003));

                host.Do("tap tg_chj");
                // The growth tab counts the same two answers toward fifty and hides the daily
                // tasks.
                string growth = host.WaitFor("txt_task_condition \"累计答对50道题\"");
                Assert.Contains("txt_task_pass \"2/50\"", growth);
                Assert.Contains("txt_task_condition \"通关第1关\"", growth);
                Assert.DoesNotContain("今天答对10道题", growth);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void An_activity_tab_shows_its_description_and_tasks_and_a_claimable_task_is_claimed()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                int id = server.FindAccount("player01");
                host.Do("tap btn_activity");
                // The activity screen opens on tab 701 with its description, art and tasks.
                string screen = host.WaitFor("txt_task_condition \"分享活动给微信好友1次\"");
                Assert.Contains("tg_group/701 on", screen);
                Assert.Contains("tg_group/701/Background image act_carnival", screen);
                Assert.Contains("txt_content \"活动期间完成下面的任务即可领取奖励\"", screen);
                Assert.Contains("img_activity image act_carnival_art", screen);
                Assert.Contains("txt_task_pass \"0/20\"", screen);

                // The share is made from the activity screen, which is then closed and reopened so
                // that its tasks are shown again with the share counted.
                host.Do("tap btn_share_6", "tap btn_close", "tap btn_activity");
                screen = host.WaitFor("btn_get [button]");
                Assert.Contains("txt_task_pass \"1/1\"", screen);
                host.Do("tap btn_get");
                host.WaitFor("btn_aready [button]");
                // Claiming this task grants three of item 1001.
                Assert.Equal(3, ItemCount(server, id, 1001));
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void The_week_and_month_ranks_list_the_players_by_their_best_streak()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                // player02 gets a streak of 2 before player01 logs in; player01 has none yet.
                AnswerRight(server, server.CreateAccount("player02", "pass1234"), 2);
                host.LogIn(server, "player01");
                host.Do("tap btn_rank");
                string week = host.WaitFor("item_rank(Clone)/txt_name \"player01\"");
                // The week list puts player02 first with 2 and player01 second with 0.
                Assert.Equal(new[] { "player02 2", "player01 0" }, Rows(week));
                Assert.Contains("item_rank(Clone)/img_rank image rank2", week);
                Assert.Contains("item_rank(Clone)/txt_level \"1\"", week);

                // player01's streak of 3 is played after the week list was shown; the month tab
                // then puts player01 above player02.
                AnswerRight(server, server.FindAccount("player01"), 3);
                host.Do("tap tg_month");
                string month = host.WaitFor("txt_ls \"3\"");
                Assert.Equal(new[] { "player01 3", "player02 2" }, Rows(month));
            }
        }
        finally
        {
            server.Stop();
        }
    }

    /// <summary>The rank rows on the screen, top first: name and streak.</summary>
    private static string[] Rows(string screen)
    {
        // Names and streaks are matched separately and paired by position; Zip stops at the
        // shorter list.
        string[] names = Regex.Matches(screen, "item_rank\\(Clone\\)/txt_name \"(.*)\"").Select(m => m.Groups[1].Value).ToArray();
        string[] streaks = Regex.Matches(screen, "item_rank\\(Clone\\)/txt_ls \"(.*)\"").Select(m => m.Groups[1].Value).ToArray();
        return names.Zip(streaks, (n, s) => n + " " + s).ToArray();
    }

    private static int ItemCount(GameServer server, int id, int itemTemplateId)
    {
        // Sums the stack counts of every instance of the template, counting a missing stack number
        // as 0; with no instance at all the sum is 0.
        return server.GetAccountData(id).item_instance_list.Where(i => i.item_template_id == itemTemplateId).Sum(i => i.item_stack_num ?? 0);
    }

    private static void WaitForLog(Host host, string text)
    {
        // Polls the log through up to ten Looks; the final assertion then fails with the log shown
        // if the text never came.
        for (int i = 0; i < 10 && !host.Log.Contains(text); i++)
        {
            host.Look();
        }
        Assert.Contains(text, host.Log);
    }

    /// <summary>
    /// A survival run of the account on another phone, straight against the server: n right answers
    /// in a row, each looked up in the server's question bank.
    /// </summary>
    private static void AnswerRight(GameServer server, int id, int n)
    {
        // Maps each question's text to its right answer from the bank file, skipping lines with
        // fewer than three cells; a repeated text keeps the last answer.
        Dictionary<string, string> bank = new Dictionary<string, string>();
        foreach (string[] cell in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "questions.csv")).Select(l => l.Split(',')).Where(c => c.Length > 2))
        {
            bank[cell[1].Trim()] = cell[2].Trim();
        }
        using (HttpClient http = new HttpClient())
        {
            // Each post blocks on Result and parses the reply body as JSON.
            Func<string, JObject> post = body => JObject.Parse(http.PostAsync(server.LogicUrl, new StringContent(body)).Result.Content.ReadAsStringAsync().Result);
            // The stage is entered before the first question is fetched.
            post("{type:\"enter_single_stagex\",account_instance_id:" + id + "}");
            JObject question = post("{type:\"get_single_questionx\",account_instance_id:" + id + "}");
            for (int i = 0; i < n; i++)
            {
                // A question whose text is not in the bank throws here.
                string answer = bank[(string)question["data"]["question_text"]];
                // Each answer's reply carries the next question under data.nextjson, so n answers
                // need only the one initial fetch.
                question = (JObject)post("{type:\"answer_single_questionx\",account_instance_id:" + id + ",answer:\"" + answer + "\"}")["data"]["nextjson"];
            }
        }
    }
}
