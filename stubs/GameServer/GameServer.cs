// Stand-in for the game's login, logic, mail, chat and room servers, which are not on this machine.
// One HttpListener on 127.0.0.1 answers the game's messages from the game's own config tables and
// from state kept in memory. This file: the listener, the dispatch, the state, the config tables and
// the calls a test uses to set up or settle state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using BridaNo.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>A reply's code, message and data; its type is the request's.</summary>
        class Reply
        {
            public int code = 1;
            public string msg = "";
            public object data;
        }

        /// <summary>A refused request: the reply carries this code and message.</summary>
        class Refusal : Exception
        {
            public int Code;
            public object Payload;

            public Refusal(int code, string msg, object data = null) : base(msg)
            {
                Code = code;
                Payload = data;
            }
        }

        /// <summary>One open WebSocket; frames go out in order through its outbox.</summary>
        class Conn
        {
            public WebSocket Ws;
            public int Account;
            readonly Channel<string> outbox = Channel.CreateUnbounded<string>();

            public void Send(string text)
            {
                outbox.Writer.TryWrite(text);
            }

            public void Close()
            {
                outbox.Writer.TryComplete();
            }

            public async Task Pump()
            {
                await foreach (string text in outbox.Reader.ReadAllAsync())
                {
                    try
                    {
                        await Ws.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
                    }
                    catch
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>A player's account with everything the servers keep for it.</summary>
        class Account
        {
            public data_account_instance Info;
            public List<data_role_instance> Roles = new List<data_role_instance>();
            public List<data_skin_instance> Skins = new List<data_skin_instance>();
            public List<date_stage_instance> Stages = new List<date_stage_instance>();
            public List<data_item_instance> Items = new List<data_item_instance>();
            public List<data_task_instance> Tasks = new List<data_task_instance>();
            public List<data_activity_instance_record> Activities = new List<data_activity_instance_record>();
            public List<data_task_instance> ActivityTasks = new List<data_task_instance>();
            public List<MapMail> Mails = new List<MapMail>();
            public template_question Question;   // the question last given, judged by the next answer
            public int LastAsked;                 // its id, kept after the answer so it is not asked twice
            public int Streak;                    // right answers in a row in the current run
            public Battle Battle;                 // the stage fight under way
            public int BestWeek, BestMonth;
            public string WeekKey, MonthKey;
            public DateTime Day;

            public int Id { get { return Info.account_instance_id; } }
            public int Coin { get { return Info.account_current_coin ?? 0; } set { Info.account_current_coin = value; } }
            public int Diamond { get { return Info.account_current_diamond ?? 0; } set { Info.account_current_diamond = value; } }
            public int Level { get { return Info.account_level ?? 1; } }
        }

        /// <summary>A stage fight: the stage instance and both sides' hp.</summary>
        class Battle
        {
            public string Stage;
            public int BossHp, PlayerHp;
        }

        /// <summary>A top-up order; only a test's MarkOrderPaid pays it.</summary>
        class Order
        {
            public string Id;
            public int Account;
            public template_recharge Pack;
            public bool Paid, Credited;
        }

        readonly object gate = new object();
        readonly Random rnd = new Random();
        readonly Dictionary<string, Func<JObject, Reply>> http;
        readonly HashSet<Conn> conns = new HashSet<Conn>();
        HttpListener listener;
        int port;

        // Config tables, read from the game's StreamingAssets.
        readonly List<template_stage> stageTable;
        readonly List<template_boss> bossTable;
        readonly List<template_item_drop> dropTable;
        readonly List<template_item_drop_group> dropGroupTable;
        readonly List<template_item> itemTable;
        readonly List<template_role> roleTable;
        readonly List<template_condition> conditionTable;
        readonly List<template_skin> skinTable;
        readonly List<template_skin_composition> compositionTable;
        readonly List<template_goodsx> goodsTable;
        readonly List<template_task> taskTable;
        readonly List<template_grow_task> growTable;
        readonly List<template_daily_task> dailyTable;
        readonly List<template_recharge> rechargeTable;
        readonly List<template_activity> activityTable;
        readonly List<template_activity_task> activityTaskTable;
        readonly List<template_question> questions;

        // State.
        readonly Dictionary<int, Account> accounts = new Dictionary<int, Account>();
        readonly List<Order> orders = new List<Order>();
        int nextAccountId = 10000001, nextInstanceId = 100001, nextMailId = 1, nextMsgNo = 1, nextOrderNo = 1;

        public int Port { get { return port; } }
        public string BaseAddress { get { return "http://127.0.0.1:" + port + "/"; } }
        public string LoginUrl { get { return BaseAddress + "login/api.aspx"; } }
        public string LogicUrl { get { return BaseAddress + "logic/api.aspx"; } }
        public string MailUrl { get { return BaseAddress + "mail/api.aspx"; } }
        public string ChatUrl { get { return "ws://127.0.0.1:" + port + "/chat"; } }
        public string RoomUrl { get { return "ws://127.0.0.1:" + port + "/room"; } }

        /// <summary>Seconds a friend-room round waits for answers before it is judged.</summary>
        public int RoundSeconds { get; set; } = 12;

        public GameServer(string streamingAssetsDir, int port = 0)
        {
            this.port = port;
            string csv = Path.Combine(streamingAssetsDir, "download", "first", "csv");
            stageTable = Table(csv, "template_stage", c => new template_stage { stage_template_id = I(c[0]), stage_name = c[1], stage_desc = c[2], stage_boss_template_id = I(c[9]), stage_unlock_next_id = I(c[10]), stage_enter_times_max = I(c[12]), stage_bouns_first_id = I(c[13]), stage_bouns_normal_id = I(c[14]), stage_question_min_level = I(c[7]), stage_question_max_level = I(c[8]) });
            bossTable = Table(csv, "template_boss", c => new template_boss { boss_template_id = I(c[0]), boss_name = c[1], boss_head_image_id = I(c[2]), boss_desc = c[3], boss_init_hp = I(c[4]) });
            dropTable = Table(csv, "template_item_drop", c => new template_item_drop { item_drop_template_id = I(c[0]), item_drop_type = I(c[1]), item_drop_group_id = I(c[2]) });
            dropGroupTable = Table(csv, "template_item_drop_group", c => new template_item_drop_group { item_drop_group_template_id = I(c[0]), item_drop_group_id = I(c[1]), item_template_id = I(c[2]), item_num = I(c[3]), item_get_chance = I(c[4]) });
            itemTable = Table(csv, "template_item", c => new template_item { item_template_id = I(c[0]), item_name = c[1], item_icon_id = I(c[2]), item_desc = c[3], item_type = I(c[4]), item_stack_max = I(c[5]), change_template_id = I(c[6]) });
            roleTable = Table(csv, "template_role", c => new template_role { role_template_id = I(c[0]), role_name = c[1], role_init_model_id = I(c[2]), role_unlock_condition_id = I(c[5]), role_head_image_id = I(c[6]) });
            conditionTable = Table(csv, "template_condition", c => new template_condition { condition_template_id = I(c[0]), condition_group_id = I(c[1]), condition_type = I(c[2]), condition_param1 = I(c[3]), condition_param2 = I(c[4]) });
            skinTable = Table(csv, "template_skin", c => new template_skin { skin_template_id = I(c[0]), skin_init_name = c[1], skin_init_model_id = I(c[2]), skin_use_time = I(c[7]), role_template_id = I(c[8]) });
            compositionTable = Table(csv, "template_skin_composition", c => new template_skin_composition { skin_composition_template_id = I(c[0]), skin_template_id = I(c[1]), skin_composition_type = I(c[2]), skin_composition_condition_group_id = I(c[3]) });
            goodsTable = Table(csv, "template_goods", c => new template_goodsx { mall_goods_template_id = I(c[0]), item_template_id = I(c[1]), money_type = I(c[2]), goods_price = I(c[3]) });
            taskTable = Table(csv, "template_task", c => new template_task { task_template_id = I(c[0]), task_type = I(c[1]), task_type_template_id = I(c[2]) });
            growTable = Table(csv, "template_grow_task", c => new template_grow_task { task_grow_template_id = I(c[0]), task_grow_type = I(c[6]), task_grow_param_one = I(c[7]), item_drop_group_id = I(c[9]) });
            dailyTable = Table(csv, "template_daily_task", c => new template_daily_task { task_daily_template_id = I(c[0]), task_daily_type = I(c[4]), task_daily_param_one = I(c[5]), item_drop_group_id = I(c[7]) });
            rechargeTable = Table(csv, "template_recharge", c => new template_recharge { recharge_template_id = I(c[0]), recharge_consume_coin_type = I(c[2]), recharge_consume_coin_number = I(c[3]), recharge_get_coin_type = I(c[4]), recharge_get_coin_number = I(c[5]), recharge_platform = I(c[6]) });
            activityTable = Table(csv, "template_activity", c => new template_activity { activity_template_id = I(c[0]), activity_start_date = Convert.ToDateTime(c[6], CultureInfo.InvariantCulture), activity_continued_time = I(c[7]), activity_refresh_cycle = I(c[8]), task_activity_group_id = I(c[9].Trim()) });
            activityTaskTable = Table(csv, "template_activity_task", c => new template_activity_task { task_activity_template_id = I(c[0]), task_activity_group_id = I(c[1].Trim()), task_activity_type = I(c[6]), task_activity_param_one = I(c[7]), item_drop_group_id = I(c[9]) });
            string bank = Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location), "questions.csv");
            questions = Table(bank, null, c => new template_question { question_template_id = I(c[0]), question_text = c[1].Trim(), question_answer = I(c[2]), question_coin_bouns = I(c[3]), question_exp_bouns = I(c[4]) });

            http = new Dictionary<string, Func<JObject, Reply>>
            {
                ["login/create_account_main"] = CreateAccountMain,
                ["login/login_game_main"] = LoginGameMain,
                ["login/find_roominfo"] = FindRoomInfo,
                ["logic/login_game_logic"] = LoginGameLogic,
                ["logic/out_game_logic"] = OutGameLogic,
                ["logic/get_role_change"] = GetRoleChange,
                ["logic/get_role_unlock"] = GetRoleUnlock,
                ["logic/get_skin_change"] = GetSkinChange,
                ["logic/get_skin_cancle"] = GetSkinCancle,
                ["logic/get_skin_compose"] = GetSkinCompose,
                ["logic/get_shop_buy"] = GetShopBuy,
                ["logic/get_pay_wallet"] = GetPayWallet,
                ["logic/get_wxpay_order"] = GetWxpayOrder,
                ["logic/get_pay_diamond"] = GetPayDiamond,
                ["logic/set_ios_order"] = SetIosOrder,
                ["logic/get_task_list"] = GetTaskList,
                ["logic/get_task_earn"] = GetTaskEarn,
                ["logic/share_back"] = ShareBack,
                ["logic/get_activity"] = GetActivity,
                ["logic/get_activity_item"] = GetActivityItem,
                ["logic/rank_week"] = r => Rank(r, true),
                ["logic/rank_month"] = r => Rank(r, false),
                ["logic/mail_item_get"] = MailItemGet,
                ["logic/mail_item_get_all"] = MailItemGetAll,
                ["logic/room_create"] = RoomCreate,
                ["logic/room_join"] = RoomJoin,
                ["logic/get_stage_data"] = GetStageData,
                ["logic/enter_normal_stage"] = EnterNormalStage,
                ["logic/enter_normal_stage_x"] = EnterNormalStage,
                ["logic/get_normal_question"] = GetNormalQuestion,
                ["logic/answer_normal_question"] = AnswerNormalQuestion,
                ["logic/win_nomal_stage"] = WinNomalStage,
                ["logic/lose_nomal_stage"] = LoseNomalStage,
                ["logic/enter_single_stage"] = EnterSingle,
                ["logic/enter_single_stagex"] = EnterSingle,
                ["logic/get_single_question"] = GetSingleQuestion,
                ["logic/get_single_questionx"] = GetSingleQuestion,
                ["logic/answer_single_question"] = r => AnswerSingle(r, "get_single_question"),
                ["logic/answer_single_questionx"] = r => AnswerSingle(r, "get_single_questionx"),
                ["mail/mail_get"] = MailGet,
                ["mail/mail_read"] = MailRead,
                ["mail/mail_del"] = MailDel,
                ["mail/mail_del_all"] = MailDelAll,
                ["mail/mail_item_read_all"] = MailItemReadAll,
                ["mail/notice_get"] = NoticeGet,
            };
        }

        /// <summary>
        /// Reads a CSV table (a header row, then rows split on commas, as DataController reads them);
        /// a row that fails to parse is skipped. name null: path is the file itself.
        /// </summary>
        static List<T> Table<T>(string path, string name, Func<string[], T> make)
        {
            var list = new List<T>();
            string file = name == null ? path : Path.Combine(path, name + ".assetbundle");
            if (!File.Exists(file))
            {
                return list;
            }
            foreach (string line in File.ReadAllText(file).Split('\n'))
            {
                string[] cell = line.Split(',');
                if (cell.Length > 1)
                {
                    try
                    {
                        list.Add(make(cell));
                    }
                    catch
                    {
                    }
                }
            }
            return list;
        }

        static int I(string cell)
        {
            return Convert.ToInt32(cell);
        }

        public void Start()
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            try
            {
                listener?.Close();
            }
            catch
            {
            }
            lock (gate)
            {
                foreach (Conn c in conns)
                {
                    c.Ws.Abort();
                    c.Close();
                }
                foreach (Room room in rooms.Values)
                {
                    room.Timer?.Dispose();
                }
            }
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await listener.GetContextAsync();
                }
                catch
                {
                    return;
                }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        async Task Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath.Trim('/');
                if (ctx.Request.IsWebSocketRequest && (path == "chat" || path == "room"))
                {
                    HttpListenerWebSocketContext ws = await ctx.AcceptWebSocketAsync(null);
                    await RunSocket(ws.WebSocket, path == "room");
                    return;
                }
                string area = path.EndsWith("/api.aspx") ? path.Substring(0, path.Length - 9) : "";
                if (ctx.Request.HttpMethod != "POST" || (area != "login" && area != "logic" && area != "mail"))
                {
                    ctx.Response.StatusCode = 404;
                    ctx.Response.Close();
                    return;
                }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = await reader.ReadToEndAsync();
                }
                byte[] bytes = Encoding.UTF8.GetBytes(Http(area, body));
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                await ctx.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e.Message);
            }
        }

        /// <summary>Answers one POST: the handler for the area and type, under the state lock.</summary>
        string Http(string area, string body)
        {
            string type = Regex.Match(body, "type\\s*:\\s*\"(\\w+)\"").Groups[1].Value;
            try
            {
                JObject req = JObject.Parse(body);
                type = Str(req, "type");
                Func<JObject, Reply> handler;
                if (!http.TryGetValue(area + "/" + type, out handler))
                {
                    return Json(type, 0, "未知的请求 " + type, null);
                }
                lock (gate)
                {
                    Reply r = handler(req);
                    return Json(type, r.code, r.msg, r.data);
                }
            }
            catch (Refusal e)
            {
                return Json(type, e.Code, e.Message, e.Payload);
            }
            catch (Exception e)
            {
                return Json(type, 0, e is JsonException ? "请求格式错误" : "请求无法处理: " + e.Message, null);
            }
        }

        async Task RunSocket(WebSocket ws, bool room)
        {
            var c = new Conn { Ws = ws };
            lock (gate)
            {
                conns.Add(c);
            }
            Task pump = c.Pump();
            var buffer = new byte[8192];
            var frame = new MemoryStream();
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }
                    frame.Write(buffer, 0, r.Count);
                    if (r.EndOfMessage)
                    {
                        string text = Encoding.UTF8.GetString(frame.ToArray());
                        frame.SetLength(0);
                        Socket(c, room, text);
                    }
                }
            }
            catch
            {
            }
            lock (gate)
            {
                conns.Remove(c);
                Unbind(c);
            }
            c.Close();
            await pump;
            try
            {
                await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
            }
            catch
            {
            }
        }

        /// <summary>Answers one socket frame; replies and pushes go out through the connections.</summary>
        void Socket(Conn c, bool room, string text)
        {
            string type = "";
            try
            {
                JObject req = JObject.Parse(text);
                type = Str(req, "type");
                lock (gate)
                {
                    if (room)
                    {
                        RoomMessage(c, type, req);
                    }
                    else
                    {
                        ChatMessage(c, type, req);
                    }
                }
            }
            catch (Refusal e)
            {
                c.Send(Json(type, e.Code, e.Message, e.Payload));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e.Message);
            }
        }

        static string Json(string type, int code, string msg, object data)
        {
            return JsonConvert.SerializeObject(new CommObj<object> { type = type, code = code, msg = msg, data = data });
        }

        static Reply Ok(object data, string msg = "")
        {
            return new Reply { data = data, msg = msg };
        }

        /// <summary>An int field, sent bare or quoted; 0 when missing.</summary>
        static int Int(JObject o, string key)
        {
            int v;
            JToken t = o[key];
            return t != null && int.TryParse(t.ToString().Trim(), out v) ? v : 0;
        }

        static string Str(JObject o, string key)
        {
            JToken t = o[key];
            return t == null || t.Type == JTokenType.Null ? "" : t.ToString();
        }

        string NextId()
        {
            return (nextInstanceId++).ToString();
        }

        /// <summary>The account the request names, with its day rolled over; refused when unknown.</summary>
        Account Acc(JObject req)
        {
            Account a;
            if (!accounts.TryGetValue(Int(req, "account_instance_id"), out a))
            {
                throw new Refusal(0, "账号不存在，请重新登录");
            }
            if (a.Day != DateTime.Today)
            {
                a.Day = DateTime.Today;
                a.Stages.ForEach(s => s.stage_pass_times_today = 0);
                foreach (data_task_instance t in a.Tasks.Where(t => t.task_type == 2))
                {
                    t.task_variable = 0;
                    t.task_state = 1;
                }
            }
            OpenActivities(a);
            return a;
        }

        /// <summary>A copy of the account instance without its password, for replies.</summary>
        static data_account_instance Pub(Account a)
        {
            data_account_instance copy = JsonConvert.DeserializeObject<data_account_instance>(JsonConvert.SerializeObject(a.Info));
            copy.account_login_password = null;
            return copy;
        }

        map_account_data AccountData(Account a)
        {
            return new map_account_data
            {
                account_instance_id = a.Id,
                account_instance = Pub(a),
                role_instance_list = a.Roles,
                skin_instance_list = a.Skins,
                stage_instance_list = a.Stages,
                item_instance_list = a.Items,
                task_instance_list = a.Tasks,
                serveaddr = LogicUrl,
            };
        }

        // ---- Calls for tests: set up state, and settle what only the outside world settles. ----

        /// <summary>Registers an account as create_account_main does; returns its id.</summary>
        public int CreateAccount(string name, string password)
        {
            lock (gate)
            {
                Account a = NewAccount(name, name, "");
                a.Info.account_login_password = password;
                return a.Id;
            }
        }

        /// <summary>The id of the account with this login name or nick, 0 if none.</summary>
        public int FindAccount(string nameOrNick)
        {
            lock (gate)
            {
                Account a = accounts.Values.FirstOrDefault(x => x.Info.account_login_name == nameOrNick || x.Info.account_nick_name == nameOrNick);
                return a == null ? 0 : a.Id;
            }
        }

        /// <summary>A copy of the account's data as login_game_logic gives it, plus nothing else.</summary>
        public map_account_data GetAccountData(int accountId)
        {
            lock (gate)
            {
                return JsonConvert.DeserializeObject<map_account_data>(JsonConvert.SerializeObject(AccountData(accounts[accountId])));
            }
        }

        public void GrantRole(int accountId, int roleTemplateId)
        {
            lock (gate)
            {
                Account a = accounts[accountId];
                if (!a.Roles.Any(r => r.role_template_id == roleTemplateId))
                {
                    a.Roles.Add(NewRole(a, roleTemplateId, 2));
                }
            }
        }

        public void GrantSkin(int accountId, int skinTemplateId)
        {
            lock (gate)
            {
                Account a = accounts[accountId];
                if (!a.Skins.Any(s => s.skin_template_id == skinTemplateId))
                {
                    a.Skins.Add(NewSkin(a, skinTemplateId));
                }
            }
        }

        public void GrantItem(int accountId, int itemTemplateId, int number)
        {
            lock (gate)
            {
                Grant(accounts[accountId], itemTemplateId, number, new map_win());
            }
        }

        public void SetBalance(int accountId, int coin, int gold, int diamond)
        {
            lock (gate)
            {
                Account a = accounts[accountId];
                a.Coin = coin;
                a.Info.account_current_gold = gold;
                a.Diamond = diamond;
            }
        }

        /// <summary>Opens a stage for the account (as if the stage before it had been won).</summary>
        public void OpenStage(int accountId, int stageTemplateId)
        {
            lock (gate)
            {
                OpenStage(accounts[accountId], stageTemplateId);
            }
        }

        /// <summary>Sets how many tries of a stage the account has used today.</summary>
        public void SetStageTries(int accountId, int stageTemplateId, int times)
        {
            lock (gate)
            {
                accounts[accountId].Stages.Find(s => s.stage_template_id == stageTemplateId).stage_pass_times_today = times;
            }
        }

        /// <summary>Sets the boss hp of the account's stage fight under way.</summary>
        public void SetBossHp(int accountId, int hp)
        {
            lock (gate)
            {
                accounts[accountId].Battle.BossHp = hp;
            }
        }

        /// <summary>The account's top-up orders, oldest first.</summary>
        public List<string> OrderIds(int accountId)
        {
            lock (gate)
            {
                return orders.Where(o => o.Account == accountId).Select(o => o.Id).ToList();
            }
        }

        /// <summary>Marks an order paid, as the payment provider would; false if no such order.</summary>
        public bool MarkOrderPaid(string orderId)
        {
            lock (gate)
            {
                Order o = orders.Find(x => x.Id == orderId);
                if (o != null)
                {
                    o.Paid = true;
                }
                return o != null;
            }
        }
    }
}
