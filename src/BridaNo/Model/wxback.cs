/*
 * Declares message shapes for client-server traffic: a user profile reply with an error code, a
 * generic envelope that carries typed data, and the answer result returned after each question.
 */
using System;
using System.Collections.Generic;

namespace BridaNo.Model
{
    /// <summary>
    /// Profile reply: code and errormsg report the outcome, and the other fields hold the user's
    /// public profile, such as nickname, location and avatar address.
    /// </summary>
    public class wxback
    {
        public wxback() { }
        public string type { get; set; }
        public int code { get; set; }

        public string errormsg { get; set; }

        public List<string> privilege { get; set; }
        public Int32 sex { get; set; }

        public string nickname { get; set; }

        public string unionid { get; set; }

        public string language { get; set; }

        public string city { get; set; }

        public string province { get; set; }

        public string headimgurl { get; set; }

        public string country { get; set; }

        public string openid { get; set; }

    }

    //通信结构体
    public class CommObj<T>
    {
        public CommObj() { }

        public Int32 code { get; set; }

        public string type { get; set; }

        public string msg { get; set; }

        /// <summary>
        /// data is typed by T, so one envelope class serves every reply. type names the command,
        /// which CommTool.GetCommand reads, and code and msg report the result.
        /// </summary>
        public T data { get; set; }
    }

    //通信结构体
    public class AnswerNext
    {
        public AnswerNext() { }
        /// <summary>
        /// 当前答题
        /// </summary>
        public AnswerRep curAnswer { get; set; }

        /// <summary>
        /// 下一题
        /// </summary>
        public object nextjson { get; set; }
    }

    /// <summary>
    /// Per-answer result: the answer given, a right flag, both sides' hit points after it, the win
    /// count, and the account's coin, experience and level.
    /// </summary>
    public class AnswerRep
    {
        public AnswerRep() { }

        public int answer { get; set; }
        public int right { get; set; }
        public int boss_current_hp { get; set; }
        public int player_current_hp { get; set; }
        public int player_win_clain { get; set; }
        public int account_current_coin { get; set; }
        public int account_current_exp { get; set; }
        public int account_level { get; set; }
        public int stage_current_exp { get; set; }
        public int uid { get; set; }
    }
}
