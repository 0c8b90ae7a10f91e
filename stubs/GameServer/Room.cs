// Server stand-in, room server part: friend rooms made and joined over the logic server, then played
// over the /room socket (enter, ready, start, answer rounds, leave). A round is judged when every
// player still in the game has answered or when RoundSeconds have passed.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNo.Model;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>
        /// Friend rooms are kept by a random six-digit number, drawn again until it is unused, and
        /// take at most RoomSize members, none joining once play has started. Socket messages drive
        /// the game: enter binds the connection, ready sets redly, and start, allowed for the
        /// creator when everyone is ready, resets streaks and calls Next. Next picks a question
        /// unlike the previous one, clears the answers and arms a RoundSeconds timer, which judges
        /// under the gate lock only if the round number is still the same. Judge runs once every
        /// player still in has answered, or when the timer fires. It rewards right answers, puts
        /// wrong players out and sends show_answer. It then asks again or, with nobody left, ends
        /// play and clears ready. Leave closes an empty room, otherwise gives the creator role to
        /// the first remaining user and may judge the round.
        /// </summary>
        class Room
        {
            public string No;
            public List<RoomUser> Users = new List<RoomUser>();          // answer: this round's last answer; death 1: out
            public Dictionary<int, Conn> Conns = new Dictionary<int, Conn>();
            public bool Playing;
            public template_question Question;
            public int Round;
            public Timer Timer;
        }

        const int RoomSize = 6;
        readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

        RoomInfo Info(Room room)
        {
            return new RoomInfo(room.No, RoomUrl, LogicUrl, BaseAddress + "share/?roomno=" + room.No);
        }

        RoomUser Member(Account a, int creat)
        {
            return new RoomUser(a.Id, a.Info.account_nick_name ?? "", a.Info.account_head_image ?? "") { creat = creat, modleid = ModelOf(a) };
        }

        Reply RoomCreate(JObject req)
        {
            Account a = Acc(req);
            Leave(a.Id);
            string no;
            do
            {
                no = rnd.Next(100000, 1000000).ToString();
            }
            while (rooms.ContainsKey(no));
            var room = new Room { No = no };
            room.Users.Add(Member(a, 1));
            rooms[no] = room;
            return Ok(Info(room), "房间已创建");
        }

        Reply RoomJoin(JObject req)
        {
            Account a = Acc(req);
            Room room = Join(a, Str(req, "roomno"));
            return Ok(Info(room), "已加入房间");
        }

        /// <summary>The room with the account in it (added when not yet a member).</summary>
        Room Join(Account a, string roomno)
        {
            Room room;
            if (!rooms.TryGetValue(roomno, out room))
            {
                throw new Refusal(2, "房间 " + roomno + " 不存在或已解散");
            }
            if (!room.Users.Any(u => u.uid == a.Id))
            {
                if (room.Playing)
                {
                    throw new Refusal(2, "这个房间的比赛已经开始了");
                }
                if (room.Users.Count >= RoomSize)
                {
                    throw new Refusal(2, "房间已满");
                }
                Leave(a.Id);
                room.Users.Add(Member(a, 0));
            }
            return room;
        }

        void RoomMessage(Conn c, string type, JObject req)
        {
            if (type == "heart")
            {
                c.Send(Json("heart", 1, "", null));
                return;
            }
            if (type != "enter_single_stage_one" && type != "redly_single_stage_one" && type != "start_single_stage_one"
                && type != "answer_single_question_one" && type != "room_cancle")
            {
                return;
            }
            Account a = Acc(req);
            if (type == "room_cancle")
            {
                Leave(a.Id);
                c.Send(Json(type, 1, "已离开房间", Str(req, "roomno")));
                return;
            }
            Room room = Join(a, Str(req, "roomno"));
            RoomUser me = room.Users.Find(u => u.uid == a.Id);
            if (type == "enter_single_stage_one")
            {
                c.Account = a.Id;
                room.Conns[a.Id] = c;
                me.modleid = ModelOf(a);
                c.Send(Json(type, 1, "已进入房间", room.No));
                Broadcast(room, "show_userinfo", room.Users);
            }
            else if (type == "redly_single_stage_one")
            {
                me.redly = 1;
                c.Send(Json(type, 1, "已准备", room.No));
                Broadcast(room, "show_userinfo", room.Users);
            }
            else if (type == "start_single_stage_one")
            {
                if (me.creat != 1)
                {
                    throw new Refusal(2, "只有房主可以开始");
                }
                if (room.Playing)
                {
                    throw new Refusal(2, "比赛已经开始了");
                }
                if (room.Users.Any(u => u.redly != 1))
                {
                    throw new Refusal(2, "还有玩家没有准备");
                }
                room.Playing = true;
                foreach (RoomUser u in room.Users)
                {
                    u.death = 0;
                    accounts[u.uid].Streak = 0;
                    Advance(accounts[u.uid], 2, 0, 0);
                }
                c.Send(Json(type, 1, "比赛开始", room.No));
                Next(room);
            }
            else if (room.Playing && me.death == 0)
            {
                me.answer = Int(req, "answer");
                if (room.Users.Where(u => u.death == 0).All(u => u.answer > 0))
                {
                    Judge(room);
                }
            }
        }

        void Broadcast(Room room, string type, object data)
        {
            string json = Json(type, 1, "", data);
            foreach (Conn c in room.Conns.Values)
            {
                c.Send(json);
            }
        }

        /// <summary>Pushes the next question to the room and starts the round's clock.</summary>
        void Next(Room room)
        {
            room.Question = Pick(room.Question == null ? 0 : room.Question.question_template_id);
            room.Round++;
            room.Users.ForEach(u => u.answer = 0);
            int round = room.Round;
            room.Timer?.Dispose();
            room.Timer = new Timer(_ =>
            {
                lock (gate)
                {
                    if (room.Playing && room.Round == round && rooms.ContainsKey(room.No))
                    {
                        Judge(room);
                    }
                }
            }, null, RoundSeconds * 1000, Timeout.Infinite);
            Broadcast(room, "show_question", Shown(room.Question));
        }

        /// <summary>
        /// Judges the round: right answers are rewarded, wrong ones (or none) put the player out.
        /// show_answer goes to the players of the round; then the next question, or the game ends
        /// when nobody is left.
        /// </summary>
        void Judge(Room room)
        {
            room.Timer?.Dispose();
            room.Timer = null;
            template_question q = room.Question;
            var players = room.Users.Where(u => u.death == 0).ToList();
            var reps = new List<AnswerRep>();
            foreach (RoomUser u in players)
            {
                Account a = accounts[u.uid];
                bool right = u.answer == q.question_answer;
                if (right)
                {
                    Reward(a, q);
                }
                else
                {
                    u.death = 1;
                }
                AnswerRep rep = Rep(a, q, right);
                rep.answer = u.answer;
                rep.right = q.question_answer;
                reps.Add(rep);
            }
            string json = Json("show_answer", 1, "", reps);
            foreach (RoomUser u in players)
            {
                Conn c;
                if (room.Conns.TryGetValue(u.uid, out c))
                {
                    c.Send(json);
                }
            }
            if (room.Users.Any(u => u.death == 0))
            {
                Next(room);
            }
            else
            {
                room.Playing = false;
                room.Users.ForEach(u => u.redly = 0);
            }
        }

        /// <summary>Takes the account out of its room; an empty room closes, a new creator is named.</summary>
        void Leave(int accountId)
        {
            foreach (Room room in rooms.Values.Where(r => r.Users.Any(u => u.uid == accountId)).ToList())
            {
                RoomUser me = room.Users.Find(u => u.uid == accountId);
                room.Users.Remove(me);
                room.Conns.Remove(accountId);
                if (room.Users.Count == 0)
                {
                    room.Timer?.Dispose();
                    rooms.Remove(room.No);
                    continue;
                }
                if (me.creat == 1)
                {
                    room.Users[0].creat = 1;
                }
                Broadcast(room, "show_userinfo", room.Users);
                if (room.Playing && room.Users.Where(u => u.death == 0).All(u => u.answer > 0))
                {
                    Judge(room);
                }
            }
        }
    }
}
