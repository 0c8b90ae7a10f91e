// Server stand-in, mail server part: mails after a cursor, read, delete, read all, the notice, and
// (on the logic server) taking a mail's goods. States: 1 unread, 2 read, 3 read with goods not
// taken, 4 goods taken, 5 deleted. The game drops a mail from its copy of the mailbox once its goods
// are taken, and every mail below state 4 on taking all; mail_get cannot remove a mail from that
// copy, so those mails are deleted here too (else a poll from a lower cursor brings them back), and
// no mail stays in state 4.
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNo.Model;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        void SendMail(Account a, string title, string content, List<MailGoods> goods)
        {
            a.Mails.Add(new MapMail
            {
                mail_instance_id = nextMailId++,
                mail_title = title,
                mail_content = content,
                mail_state = 1,
                mail_template_type = goods.Count > 0 ? 2 : 1,
                mail_send_param_group = "",
                mail_send_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                mail_receive_id = a.Id,
                list_goods = goods,
            });
        }

        /// <summary>For tests: sends the account a mail without goods.</summary>
        public void SendMail(int accountId, string title, string content)
        {
            lock (gate)
            {
                SendMail(accounts[accountId], title, content, new List<MailGoods>());
            }
        }

        static List<MapMail> Kept(Account a)
        {
            return a.Mails.Where(m => m.mail_state != 5).ToList();
        }

        static MapMail MailOf(Account a, JObject req)
        {
            MapMail m = a.Mails.Find(x => x.mail_instance_id == Int(req, "mail_instance_id") && x.mail_state != 5);
            if (m == null)
            {
                throw new Refusal(2, "邮件不存在");
            }
            return m;
        }

        static void Read(MapMail m)
        {
            if (m.mail_state == 1)
            {
                m.mail_state = m.list_goods.Count > 0 ? 3 : 2;
            }
        }

        Reply MailGet(JObject req)
        {
            int cursor = Int(req, "mail_instance_id");
            return Ok(Kept(Acc(req)).Where(m => m.mail_instance_id > cursor).ToList());
        }

        Reply MailRead(JObject req)
        {
            MapMail m = MailOf(Acc(req), req);
            Read(m);
            return Ok(m.mail_state);
        }

        Reply MailDel(JObject req)
        {
            MapMail m = MailOf(Acc(req), req);
            if (m.list_goods.Count > 0 && m.mail_state != 4)
            {
                throw new Refusal(2, "请先领取附件");
            }
            m.mail_state = 5;
            return Ok(m.mail_instance_id, "已删除");
        }

        /// <summary>Deletes the read mails (states 2 and 4); data = the mails left.</summary>
        Reply MailDelAll(JObject req)
        {
            Account a = Acc(req);
            a.Mails.Where(m => m.mail_state == 2 || m.mail_state == 4).ToList().ForEach(m => m.mail_state = 5);
            return Ok(Kept(a), "已删除已读邮件");
        }

        Reply MailItemReadAll(JObject req)
        {
            Account a = Acc(req);
            a.Mails.ForEach(Read);
            return Ok(Kept(a));
        }

        Reply NoticeGet(JObject req)
        {
            Account a = Acc(req);
            int waiting = a.Mails.Count(m => m.mail_state == 1);
            Account top = accounts.Values.OrderByDescending(x => BestOf(x, true)).FirstOrDefault();
            string notice = "欢迎来到答题书院，" + a.Info.account_nick_name + "！在线书生" + chatConns.Count + "位";
            if (top != null && BestOf(top, true) > 0)
            {
                notice += "，本周连对第一：" + top.Info.account_nick_name + " " + BestOf(top, true) + "连对";
            }
            return Ok(notice + (waiting > 0 ? "，你有" + waiting + "封未读邮件。" : "。"));
        }

        /// <summary>Grants a mail's goods to the account (items, and coins for the coin goods) and deletes the mail.</summary>
        map_win Claim(Account a, MapMail m)
        {
            var win = new map_win();
            foreach (MailGoods g in m.list_goods)
            {
                Grant(a, g.goods_template_id, g.goods_number, win);
            }
            m.mail_state = 5;
            win.account_instance = Pub(a);
            return win;
        }

        Reply MailItemGet(JObject req)
        {
            Account a = Acc(req);
            MapMail m = MailOf(a, req);
            if (m.list_goods.Count == 0 || m.mail_state == 4)
            {
                throw new Refusal(2, "没有可领取的附件");
            }
            return Ok(Claim(a, m), "领取成功");
        }

        /// <summary>Takes the goods of every mail below state 4; the others of them are deleted too, as the game drops them.</summary>
        Reply MailItemGetAll(JObject req)
        {
            Account a = Acc(req);
            var open = a.Mails.Where(m => m.mail_state < 4).ToList();
            if (!open.Any(m => m.list_goods.Count > 0))
            {
                throw new Refusal(2, "没有可领取的附件");
            }
            var wins = open.Where(m => m.list_goods.Count > 0).Select(m => Claim(a, m)).ToList();
            open.ForEach(m => m.mail_state = 5);
            return Ok(wins, "领取成功");
        }
    }
}
