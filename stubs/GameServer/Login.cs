// Server stand-in, login server part: registration, password and WeChat login, the logic server's
// login and logout, finding a room's server, and the start of a new account.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNo.Model;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>Goods id that stands for coins in mail goods (no item row has it).</summary>
        const int CoinGoods = 0;

        /// <summary>
        /// Registers accounts, logs in by password or by a non-empty account_sdk value, finds a
        /// room's server and logs out, all against the in-memory accounts and rooms dictionaries,
        /// and a failed check throws a Refusal carrying a code and a message. Login by account_sdk
        /// makes a new account the first time that value is seen, while password login needs an
        /// exact match of name and password. NewAccount takes the next account id, sets the
        /// starting coins, gold and diamonds, adds the first role, opens the first stage and adds
        /// one task per task template. It then stores the account and sends two mails, the first
        /// holding 200 coins (goods id 0) and 3 of each of the first three items.
        /// </summary>
        Reply CreateAccountMain(JObject req)
        {
            string name = Str(req, "account_login_name"), password = Str(req, "account_login_password");
            if (!Regex.IsMatch(name, "^[A-Za-z0-9]{6,25}$") || !Regex.IsMatch(password, "^[A-Za-z0-9]{8,25}$"))
            {
                throw new Refusal(2, "账号要6-25位字母或数字，密码要8-25位字母或数字");
            }
            if (accounts.Values.Any(a => a.Info.account_login_name == name))
            {
                throw new Refusal(2, "账号 " + name + " 已被注册");
            }
            Account acc = NewAccount(name, name, "");
            acc.Info.account_login_password = password;
            acc.Info.account_create_ip = Str(req, "account_create_ip");
            return Ok(acc.Id.ToString(), "注册成功");
        }

        /// <summary>Success: code = the account id, data = the logic server's address.</summary>
        Reply LoginGameMain(JObject req)
        {
            Account acc;
            if (Str(req, "login_type") == "1")
            {
                string unionid = Str(req, "account_sdk");
                if (unionid == "")
                {
                    throw new Refusal(-1, "微信授权失败");
                }
                acc = accounts.Values.FirstOrDefault(a => a.Info.account_sdk == unionid);
                if (acc == null)
                {
                    string nick = Str(req, "account_nick_name");
                    acc = NewAccount(null, nick == "" ? "书生" + nextAccountId % 10000 : nick, Str(req, "account_head_image"));
                    acc.Info.account_sdk = unionid;
                    acc.Info.account_sex = Int(req, "account_sex");
                }
            }
            else
            {
                string name = Str(req, "account_login_name");
                acc = accounts.Values.FirstOrDefault(a => name != "" && a.Info.account_login_name == name);
                if (acc == null || acc.Info.account_login_password != Str(req, "account_login_password"))
                {
                    throw new Refusal(-1, "账号或密码错误");
                }
            }
            acc.Info.account_last_login_date = DateTime.Now;
            return new Reply { code = acc.Id, msg = "登录成功", data = LogicUrl };
        }

        Reply FindRoomInfo(JObject req)
        {
            if (!rooms.ContainsKey(Str(req, "roomno")))
            {
                throw new Refusal(2, "房间 " + Str(req, "roomno") + " 不存在或已解散");
            }
            return Ok(LogicUrl);
        }

        Reply LoginGameLogic(JObject req)
        {
            return Ok(AccountData(Acc(req)));
        }

        /// <summary>Logout: the runs under way end and the player leaves any room.</summary>
        Reply OutGameLogic(JObject req)
        {
            Account a = Acc(req);
            a.Question = null;
            a.Battle = null;
            a.Streak = 0;
            Leave(a.Id);
            return Ok(a.Id, "已退出登录");
        }

        /// <summary>
        /// A new account: level 1, some coins, gold and diamonds, the first role active, the first stage
        /// open, every task, and two mails (one with goods).
        /// </summary>
        Account NewAccount(string name, string nick, string head)
        {
            var a = new Account();
            a.Info = new data_account_instance
            {
                account_instance_id = nextAccountId++,
                account_type = 1,
                account_login_name = name,
                account_create_date = DateTime.Now,
                account_current_coin = 1000,
                account_current_gold = 20,
                account_current_diamond = 50,
                account_total_recharge = 0,
                account_sex = 0,
                account_nick_name = nick,
                account_head_image = head ?? "",
                account_level = 1,
                account_current_exp = 0,
            };
            a.Day = DateTime.Today;
            if (roleTable.Count > 0)
            {
                a.Roles.Add(NewRole(a, roleTable[0].role_template_id, 1));
            }
            if (stageTable.Count > 0)
            {
                OpenStage(a, stageTable[0].stage_template_id);
            }
            foreach (template_task t in taskTable)
            {
                a.Tasks.Add(NewTask(a, t.task_template_id, t.task_type));
            }
            accounts[a.Id] = a;
            var gift = new List<MailGoods> { new MailGoods(CoinGoods, 200, "金币") };
            foreach (template_item item in itemTable.Take(3))
            {
                gift.Add(new MailGoods(item.item_template_id, 3, item.item_name));
            }
            SendMail(a, "新手礼包", nick + "，欢迎来到书院！送你一份新手礼包，请收下附件。", gift);
            SendMail(a, "答题须知", "每道题判断对错，答对得金币和经验，连对越多排名越高。", new List<MailGoods>());
            return a;
        }

        data_role_instance NewRole(Account a, int roleTemplateId, int state)
        {
            return new data_role_instance { role_instance_id = NextId(), account_instance_id = a.Id, role_template_id = roleTemplateId, role_state = state, role_create_date = DateTime.Now, tole_unlock_date = DateTime.Now };
        }

        data_skin_instance NewSkin(Account a, int skinTemplateId)
        {
            return new data_skin_instance { skin_instance_id = NextId(), account_instance_id = a.Id, skin_template_id = skinTemplateId, skin_state = 2, skin_create_date = DateTime.Now, skin_active_date = DateTime.Now };
        }

        data_task_instance NewTask(Account a, int taskTemplateId, int taskType)
        {
            return new data_task_instance { task_instance_id = NextId(), account_instance_id = a.Id, task_template_id = taskTemplateId, task_type = taskType, task_variable = 0, task_state = 1, task_create_date = DateTime.Now };
        }

        /// <summary>The account's instance of a stage, made (open, no stars) when it has none.</summary>
        date_stage_instance OpenStage(Account a, int stageTemplateId)
        {
            date_stage_instance s = a.Stages.Find(x => x.stage_template_id == stageTemplateId);
            if (s == null)
            {
                s = new date_stage_instance { stage_instance_id = NextId(), account_instance_id = a.Id, stage_template_id = stageTemplateId, stage_star_number = 0, stage_create_date = DateTime.Now, stage_pass_times_today = 0 };
                a.Stages.Add(s);
            }
            return s;
        }
    }
}
