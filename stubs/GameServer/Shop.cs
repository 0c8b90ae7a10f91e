// Server stand-in, logic server part: the shop, top-up orders and payment, tasks and activities with
// their progress and rewards, the week and month ranks, and granting items and drops.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BridaNo.Model;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>Adds items (or coins, for the coin goods) and notes them in the map_win.</summary>
        void Grant(Account a, int itemTemplateId, int number, map_win win)
        {
            template_item t = itemTable.Find(i => i.item_template_id == itemTemplateId);
            if (itemTemplateId == CoinGoods)
            {
                a.Coin += number;
            }
            else
            {
                data_item_instance item = a.Items.Find(i => i.item_template_id == itemTemplateId);
                if (item == null)
                {
                    item = new data_item_instance { item_instance_id = NextId(), account_instance_id = a.Id, item_template_id = itemTemplateId, item_stack_num = 0, item_create_date = DateTime.Now };
                    a.Items.Add(item);
                }
                item.item_stack_num += number;
                if (!win.list_sitem.Contains(item))
                {
                    win.list_sitem.Add(item);
                }
            }
            win.list_item.Add(new template_item { item_template_id = itemTemplateId, item_name = t == null ? "金币" : t.item_name, item_icon_id = t == null ? 0 : t.item_icon_id, item_type = t == null ? 0 : t.item_type, item_stack_max = number });
        }

        /// <summary>A drop (template_item_drop id): type 1 gives every row of its group, others one row by chance.</summary>
        void Drop(Account a, int dropId, map_win win)
        {
            template_item_drop drop = dropTable.Find(d => d.item_drop_template_id == dropId);
            if (drop == null)
            {
                return;
            }
            var rows = dropGroupTable.FindAll(g => g.item_drop_group_id == drop.item_drop_group_id);
            if (drop.item_drop_type != 1 && rows.Count > 0)
            {
                int roll = rnd.Next(Math.Max(1, rows.Sum(r => r.item_get_chance)));
                rows = new List<template_item_drop_group> { rows.FirstOrDefault(r => (roll -= r.item_get_chance) < 0) ?? rows[0] };
            }
            rows.ForEach(r => Grant(a, r.item_template_id, r.item_num, win));
        }

        Reply GetShopBuy(JObject req)
        {
            Account a = Acc(req);
            template_goodsx g = goodsTable.Find(x => x.mall_goods_template_id == Int(req, "mall_goods_template_id"));
            if (g == null || g.money_type == 3)
            {
                throw new Refusal(0, g == null ? "没有这件商品" : "关注公众号即可领取");
            }
            bool coin = g.money_type == 1;
            if ((coin ? a.Coin : a.Diamond) < g.goods_price)
            {
                throw new Refusal(0, coin ? "金币不足" : "钻石不足");
            }
            if (coin)
            {
                a.Coin -= g.goods_price;
            }
            else
            {
                a.Diamond -= g.goods_price;
            }
            var win = new map_win();
            Grant(a, g.item_template_id, 1, win);
            win.account_instance = Pub(a);
            return Ok(win, "购买成功");
        }

        /// <summary>The account's own wallet address, derived from its id.</summary>
        Reply GetPayWallet(JObject req)
        {
            Account a = Acc(req);
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("wallet:" + a.Id));
            return Ok("0x" + Convert.ToHexString(hash).Substring(0, 40).ToLowerInvariant());
        }

        Reply GetWxpayOrder(JObject req)
        {
            Account a = Acc(req);
            template_recharge pack = rechargeTable.Find(r => r.recharge_template_id == Int(req, "recharge_template_id"));
            if (pack == null)
            {
                throw new Refusal(2, "没有这个充值档位");
            }
            var order = new Order { Id = "WX" + DateTime.Now.ToString("yyyyMMdd") + (nextOrderNo++).ToString("D6"), Account = a.Id, Pack = pack };
            orders.Add(order);
            return Ok(order.Id, "订单已创建");
        }

        /// <summary>Credits the paid orders not yet credited; data = the diamonds.</summary>
        Reply GetPayDiamond(JObject req)
        {
            Account a = Acc(req);
            var paid = orders.Where(o => o.Account == a.Id && o.Paid && !o.Credited).ToList();
            if (paid.Count == 0)
            {
                throw new Refusal(2, "还没有收到付款", a.Diamond);
            }
            int got = 0;
            foreach (Order o in paid)
            {
                o.Credited = true;
                got += o.Pack.recharge_get_coin_number;
                a.Info.account_total_recharge = (a.Info.account_total_recharge ?? 0) + o.Pack.recharge_consume_coin_number;
            }
            a.Diamond += got;
            return Ok(a.Diamond, "充值成功，获得" + got + "钻石");
        }

        Reply SetIosOrder(JObject req)
        {
            Acc(req);
            throw new Refusal(0, "苹果支付凭证验证失败");
        }

        // ---- Tasks and activities ----

        Reply GetTaskList(JObject req)
        {
            return Ok(Acc(req).Tasks);
        }

        /// <summary>The goal and the drop of a task (or activity task) instance; goal 0 when it does not take this kind.</summary>
        void Goal(data_task_instance i, bool activity, int kind, out int goal, out int drop)
        {
            goal = drop = 0;
            if (activity)
            {
                template_activity_task at = activityTaskTable.Find(x => x.task_activity_template_id == i.task_template_id);
                if (at != null && (kind < 0 || at.task_activity_type == kind))
                {
                    goal = at.task_activity_param_one;
                    drop = at.item_drop_group_id;
                }
                return;
            }
            template_task t = taskTable.Find(x => x.task_template_id == i.task_template_id);
            template_daily_task d = t == null || t.task_type != 2 ? null : dailyTable.Find(x => x.task_daily_template_id == t.task_type_template_id);
            template_grow_task g = t == null || t.task_type != 1 ? null : growTable.Find(x => x.task_grow_template_id == t.task_type_template_id);
            if (d != null && (kind < 0 || d.task_daily_type == kind))
            {
                goal = d.task_daily_param_one;
                drop = d.item_drop_group_id;
            }
            if (g != null && (kind < 0 || g.task_grow_type == kind))
            {
                goal = g.task_grow_param_one;
                drop = g.item_drop_group_id;
            }
        }

        /// <summary>
        /// One step of progress for the running tasks of these types (0 none): daily, growth and
        /// activity types. A right answer is (1, 2, 1), entering a quiz (2, 0, 0), a first stage
        /// clear (0, 1, 0), a share 6 or 7 in all three.
        /// </summary>
        void Advance(Account a, int daily, int grow, int activity)
        {
            foreach (data_task_instance i in a.Tasks.Concat(a.ActivityTasks).Where(i => i.task_state == 1))
            {
                bool act = a.ActivityTasks.Contains(i);
                int kind = act ? activity : i.task_type == 2 ? daily : grow;
                int goal, drop;
                Goal(i, act, kind, out goal, out drop);
                if (kind != 0 && goal > 0)
                {
                    i.task_variable = (i.task_variable ?? 0) + 1;
                    if (i.task_variable >= goal)
                    {
                        i.task_state = 2;
                    }
                }
            }
        }

        /// <summary>Claims a claimable task: its drop is granted and it is marked claimed.</summary>
        TastModel Earn(Account a, JObject req, List<data_task_instance> list, bool activity)
        {
            data_task_instance i = list.Find(x => x.task_instance_id == Str(req, "task_instance_id"));
            if (i == null || i.task_state != 2)
            {
                throw new Refusal(2, i == null ? "没有这个任务" : i.task_state == 3 ? "奖励已经领取过了" : "任务还没有完成");
            }
            int goal, drop;
            Goal(i, activity, -1, out goal, out drop);
            var win = new map_win();
            Drop(a, drop, win);
            i.task_state = 3;
            win.account_instance = Pub(a);
            return new TastModel { listitem = win, list_task = list };
        }

        Reply GetTaskEarn(JObject req)
        {
            Account a = Acc(req);
            return Ok(Earn(a, req, a.Tasks, false), "领取成功");
        }

        Reply ShareBack(JObject req)
        {
            Account a = Acc(req);
            int kind = Str(req, "share_type") == "2" ? 7 : 6;
            Advance(a, kind, kind, kind);
            return Ok("", "分享成功");
        }

        /// <summary>A record and the task instances of every activity that has started and not ended.</summary>
        void OpenActivities(Account a)
        {
            foreach (template_activity t in activityTable)
            {
                bool on = t.activity_start_date <= DateTime.Now && (t.activity_continued_time <= 0 || t.activity_start_date.AddSeconds(t.activity_continued_time) > DateTime.Now);
                if (!on || a.Activities.Any(r => r.activity_template_id == t.activity_template_id))
                {
                    continue;
                }
                a.Activities.Add(new data_activity_instance_record { activity_instance_record_id = NextId(), activity_template_id = t.activity_template_id, activity_state = 1, activity_start_date = t.activity_start_date, activity_continued_time = t.activity_continued_time, activity_refresh_cycle = t.activity_refresh_cycle, account_instance_id = a.Id });
                foreach (template_activity_task at in activityTaskTable.Where(x => x.task_activity_group_id == t.task_activity_group_id))
                {
                    if (!a.ActivityTasks.Any(x => x.task_template_id == at.task_activity_template_id))
                    {
                        a.ActivityTasks.Add(NewTask(a, at.task_activity_template_id, at.task_activity_type));
                    }
                }
            }
        }

        Reply GetActivity(JObject req)
        {
            Account a = Acc(req);
            return Ok(new MapActivity { list_activity = a.Activities, list_task = a.ActivityTasks });
        }

        Reply GetActivityItem(JObject req)
        {
            Account a = Acc(req);
            return Ok(Earn(a, req, a.ActivityTasks, true), "领取成功");
        }

        // ---- Ranks: the best streak of the week and of the month ----

        static string WeekKey()
        {
            return ISOWeek.GetYear(DateTime.Today) + "W" + ISOWeek.GetWeekOfYear(DateTime.Today);
        }

        static string MonthKey()
        {
            return DateTime.Today.ToString("yyyy-MM");
        }

        void Best(Account a)
        {
            a.BestWeek = BestOf(a, true);
            a.BestMonth = BestOf(a, false);
            a.WeekKey = WeekKey();
            a.MonthKey = MonthKey();
            a.BestWeek = Math.Max(a.BestWeek, a.Streak);
            a.BestMonth = Math.Max(a.BestMonth, a.Streak);
        }

        static int BestOf(Account a, bool week)
        {
            return week ? (a.WeekKey == WeekKey() ? a.BestWeek : 0) : (a.MonthKey == MonthKey() ? a.BestMonth : 0);
        }

        Reply Rank(JObject req, bool week)
        {
            Acc(req);
            return Ok(accounts.Values
                .Select(x => new map_rank { account_instance_id = x.Id, account_nick_name = x.Info.account_nick_name ?? "", account_head_image = x.Info.account_head_image ?? "", account_level = x.Level, win_clain_top = BestOf(x, week), star_total_num = x.Stages.Sum(s => s.stage_star_number ?? 0) })
                .OrderByDescending(r => r.win_clain_top).ThenBy(r => r.account_instance_id).ToList());
        }
    }
}
