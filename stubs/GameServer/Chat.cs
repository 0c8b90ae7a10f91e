// Server stand-in, chat server part: the /chat socket. Connections are bound to accounts (by
// login_chat_server or any message's account_instance_id); friends, friend requests and chat
// messages, with pushes to both players and unread messages kept until msg_read.
using System.Collections.Generic;
using System.Linq;
using BridaNo.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        class Friendship
        {
            public int Apply, Receive, State;   // State 1 requested, 2 friends
        }

        readonly Dictionary<int, List<Conn>> chatConns = new Dictionary<int, List<Conn>>();
        readonly List<Friendship> friendships = new List<Friendship>();
        readonly List<MsgModel> unread = new List<MsgModel>();

        void ChatMessage(Conn c, string type, JObject req)
        {
            if (type == "heart")
            {
                c.Send(Json("heart", 1, "", null));
                return;
            }
            Account me = Acc(req);
            Bind(c, me.Id);
            int other = Int(req, "friend_instance_id");
            Friendship f = Relation(me.Id, other);
            Account them;
            accounts.TryGetValue(other, out them);
            switch (type)
            {
                case "friend_list":
                    c.Send(Json(type, 1, "", friendships.Where(x => x.Apply == me.Id || x.Receive == me.Id)
                        .Select(x => Card(me.Id, accounts[x.Apply == me.Id ? x.Receive : x.Apply], x)).ToList()));
                    break;
                case "friend_find":
                    string text = Str(req, "friend_instance_id").Trim();
                    var found = accounts.Values.Where(x => x.Id != me.Id && text != ""
                        && (x.Id.ToString() == text || (x.Info.account_nick_name ?? "").Contains(text))).ToList();
                    if (found.Count == 0)
                    {
                        throw new Refusal(2, "没有找到玩家 " + text);
                    }
                    c.Send(Json(type, 1, "", found.Select(x => Card(me.Id, x, Relation(me.Id, x.Id))).ToList()));
                    break;
                case "friend_add":
                    if (them == null || them == me)
                    {
                        throw new Refusal(2, them == null ? "玩家不存在" : "不能添加自己为好友");
                    }
                    if (f != null && (f.State == 2 || f.Apply == me.Id))
                    {
                        throw new Refusal(2, f.State == 2 ? "你们已经是好友了" : "已经发送过好友请求");
                    }
                    if (f == null)
                    {
                        f = new Friendship { Apply = me.Id, Receive = other, State = 1 };
                        friendships.Add(f);
                    }
                    else
                    {
                        f.State = 2;   // they had asked already: now friends
                    }
                    c.Send(Json(type, 1, "好友请求已发送", ""));
                    Changed(me, them, f, "friend_list_change");
                    break;
                case "friend_argee":
                    if (f == null || f.State != 1 || f.Receive != me.Id)
                    {
                        throw new Refusal(2, "没有这条好友请求");
                    }
                    f.State = 2;
                    c.Send(Json(type, 1, "已添加好友", ""));
                    Changed(me, them, f, "friend_list_change");
                    break;
                case "friend_del":
                    if (f == null)
                    {
                        throw new Refusal(2, "你们不是好友");
                    }
                    friendships.Remove(f);
                    c.Send(Json(type, 1, f.State == 1 ? "已拒绝" : "已删除好友", ""));
                    Changed(me, them, null, "friend_list_del");
                    break;
                case "friend_chat":
                    if (f == null || f.State != 2)
                    {
                        throw new Refusal(2, "对方还不是你的好友");
                    }
                    string said = Str(req, "chat_msg");
                    if (said.Trim() == "")
                    {
                        throw new Refusal(2, "消息不能为空");
                    }
                    var msg = new MsgModel { type = "msg_push", account_instance_id = other, friend_instance_id = me.Id, chat_msg = said, chat_msgno = (nextMsgNo++).ToString() };
                    unread.Add(msg);
                    c.Send(Json(type, 1, "已发送", msg.chat_msgno));
                    Push(other, JsonConvert.SerializeObject(msg));
                    break;
                case "msg_read":
                    unread.RemoveAll(x => x.account_instance_id == me.Id && x.chat_msgno == Str(req, "chat_msgno"));
                    break;
            }
        }

        /// <summary>Makes two accounts that are not related yet friends, as a request and its agreement would.</summary>
        public void MakeFriends(int a, int b)
        {
            lock (gate)
            {
                friendships.Add(new Friendship { Apply = a, Receive = b, State = 2 });
            }
        }

        Friendship Relation(int a, int b)
        {
            return friendships.Find(x => (x.Apply == a && x.Receive == b) || (x.Apply == b && x.Receive == a));
        }

        /// <summary>The other player as a friend row for me, with their unread messages to me.</summary>
        FriendModel Card(int me, Account other, Friendship f)
        {
            var card = new FriendModel(other.Id, other.Info.account_nick_name ?? "", other.Info.account_head_image ?? "")
            {
                friend_state = f == null ? 0 : f.State,
                applyid = f == null ? 0 : f.Apply,
                online = chatConns.ContainsKey(other.Id) ? 1 : 0,
            };
            foreach (MsgModel m in unread.Where(m => m.friend_instance_id == other.Id && m.account_instance_id == me))
            {
                card.dic_msg[m.chat_msgno] = JsonConvert.SerializeObject(m);
            }
            return card;
        }

        /// <summary>Pushes a change of the friendship to both players, each getting the other's row.</summary>
        void Changed(Account me, Account them, Friendship f, string type)
        {
            Push(me.Id, Json(type, 1, "", Card(me.Id, them, f)));
            Push(them.Id, Json(type, 1, "", Card(them.Id, me, f)));
        }

        void Push(int accountId, string json)
        {
            List<Conn> list;
            if (chatConns.TryGetValue(accountId, out list))
            {
                list.ForEach(c => c.Send(json));
            }
        }

        void Bind(Conn c, int accountId)
        {
            if (c.Account == accountId && chatConns.ContainsKey(accountId))
            {
                return;
            }
            Unbind(c);
            c.Account = accountId;
            List<Conn> list;
            if (!chatConns.TryGetValue(accountId, out list))
            {
                chatConns[accountId] = list = new List<Conn>();
            }
            list.Add(c);
        }

        /// <summary>Forgets a connection: its chat binding and its room seat.</summary>
        void Unbind(Conn c)
        {
            List<Conn> list;
            if (chatConns.TryGetValue(c.Account, out list) && list.Remove(c) && list.Count == 0)
            {
                chatConns.Remove(c.Account);
            }
            foreach (Room room in rooms.Values)
            {
                Conn seat;
                if (room.Conns.TryGetValue(c.Account, out seat) && seat == c)
                {
                    room.Conns.Remove(c.Account);
                }
            }
        }
    }
}
