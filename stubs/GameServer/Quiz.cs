// Server stand-in, logic server part: the quiz modes against the server. The stage fight against a
// boss (StageUI, AnswerUI), the single match (MatchOnUI) and survival (SurvivalUI); questions come
// from questions.csv and each answer is judged against the question last given to that player.
using System;
using System.Linq;
using BridaNo.Model;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>Boss hp a right answer takes (one boss blood icon).</summary>
        const int Hit = 2;

        /// <summary>A random question other than the one before; its answer stays on the server.</summary>
        template_question Pick(int lastId)
        {
            var pool = questions.Where(q => q.question_template_id != lastId).ToList();
            if (pool.Count == 0)
            {
                pool = questions;
            }
            if (pool.Count == 0)
            {
                throw new Refusal(0, "题库是空的");
            }
            return pool[rnd.Next(pool.Count)];
        }

        /// <summary>The question as the client sees it: no answer.</summary>
        static template_question Shown(template_question q)
        {
            return new template_question { question_template_id = q.question_template_id, question_text = q.question_text, question_coin_bouns = q.question_coin_bouns, question_exp_bouns = q.question_exp_bouns, question_type = "判断" };
        }

        template_question Ask(Account a)
        {
            a.Question = Pick(a.LastAsked);
            a.LastAsked = a.Question.question_template_id;
            return Shown(a.Question);
        }

        /// <summary>A right answer: the question's coins and exp, one more in the streak.</summary>
        void Reward(Account a, template_question q)
        {
            a.Coin += q.question_coin_bouns;
            a.Info.account_current_exp = (a.Info.account_current_exp ?? 0) + q.question_exp_bouns;
            a.Info.account_level = 1 + a.Info.account_current_exp / 100;
            a.Streak++;
            Best(a);
            Advance(a, 1, 2, 1);
        }

        /// <summary>
        /// Judges an answer (1 true, 2 false, 0 none) against the player's open question. right is 1
        /// when correct, else 2; answer is the correct one; the streak is the one reached.
        /// </summary>
        AnswerRep Judge(Account a, int answer)
        {
            template_question q = a.Question;
            if (q == null)
            {
                throw new Refusal(0, "没有待回答的题目");
            }
            a.Question = null;
            bool right = answer == q.question_answer;
            if (right)
            {
                Reward(a, q);
            }
            var rep = Rep(a, q, right);
            rep.answer = q.question_answer;
            rep.right = right ? 1 : 2;
            if (!right)
            {
                a.Streak = 0;
            }
            return rep;
        }

        static AnswerRep Rep(Account a, template_question q, bool right)
        {
            return new AnswerRep
            {
                uid = a.Id,
                player_win_clain = a.Streak,
                account_current_coin = a.Coin,
                account_current_exp = a.Info.account_current_exp ?? 0,
                account_level = a.Level,
                stage_current_exp = right ? q.question_exp_bouns : 0,
            };
        }

        // ---- Stage fight ----

        Reply GetStageData(JObject req)
        {
            return Ok(Acc(req).Stages);
        }

        /// <summary>enter_normal_stage and enter_normal_stage_x: a try of the stage, a fresh fight.</summary>
        Reply EnterNormalStage(JObject req)
        {
            Account a = Acc(req);
            date_stage_instance s = a.Stages.Find(x => x.stage_instance_id == Str(req, "stage_instance_id"));
            template_stage t = s == null ? null : stageTable.Find(x => x.stage_template_id == s.stage_template_id);
            if (t == null)
            {
                throw new Refusal(0, "关卡还没有开启");
            }
            if (t.stage_enter_times_max > 0 && (s.stage_pass_times_today ?? 0) >= t.stage_enter_times_max)
            {
                throw new Refusal(0, "今天的挑战次数已用完");
            }
            s.stage_pass_times_today = (s.stage_pass_times_today ?? 0) + 1;
            template_boss boss = bossTable.Find(b => b.boss_template_id == t.stage_boss_template_id);
            a.Battle = new Battle { Stage = s.stage_instance_id, BossHp = boss != null && boss.boss_init_hp > 0 ? boss.boss_init_hp : 6, PlayerHp = 3 };
            a.Question = null;
            a.Streak = 0;
            Advance(a, 2, 0, 0);
            return Ok(new map_HitBoss
            {
                template_boss = boss,
                boss_current_hp = a.Battle.BossHp,
                player_current_hp = a.Battle.PlayerHp,
                question_min_level = t.stage_question_min_level,
                question_max_level = t.stage_question_max_level,
                question_current_level = t.stage_question_min_level,
            });
        }

        /// <summary>The player's fight in the stage the request names, refused when there is none.</summary>
        Battle Fight(Account a, JObject req)
        {
            if (a.Battle == null || a.Battle.Stage != Str(req, "stage_instance_id"))
            {
                throw new Refusal(0, "没有进行中的关卡");
            }
            return a.Battle;
        }

        Reply GetNormalQuestion(JObject req)
        {
            Account a = Acc(req);
            Battle b = Fight(a, req);
            if (b.BossHp == 0 || b.PlayerHp == 0)
            {
                throw new Refusal(0, "这场战斗已经结束");
            }
            return Ok(Ask(a));
        }

        /// <summary>A right answer takes boss hp, a wrong one (or none) one player hp; both stop at 0.</summary>
        Reply AnswerNormalQuestion(JObject req)
        {
            Account a = Acc(req);
            Battle b = Fight(a, req);
            AnswerRep rep = Judge(a, Int(req, "answer"));
            if (rep.right == 1)
            {
                b.BossHp = Math.Max(0, b.BossHp - Hit);
            }
            else
            {
                b.PlayerHp = Math.Max(0, b.PlayerHp - 1);
            }
            rep.boss_current_hp = b.BossHp;
            rep.player_current_hp = b.PlayerHp;
            return Ok(rep);
        }

        /// <summary>Stars by the hp left, the first-clear or normal drop, the next stage opened.</summary>
        Reply WinNomalStage(JObject req)
        {
            Account a = Acc(req);
            Battle b = Fight(a, req);
            if (b.BossHp > 0)
            {
                throw new Refusal(0, "还没有打败守关者");
            }
            date_stage_instance s = a.Stages.Find(x => x.stage_instance_id == b.Stage);
            template_stage t = stageTable.Find(x => x.stage_template_id == s.stage_template_id);
            bool first = (s.stage_star_number ?? 0) == 0;
            var win = new map_win { startnum = b.PlayerHp, stage_cur = s };
            s.stage_star_number = Math.Max(s.stage_star_number ?? 0, b.PlayerHp);
            if (s.stage_first_pass_date == null)
            {
                s.stage_first_pass_date = DateTime.Now;
                Advance(a, 0, 1, 0);
            }
            Drop(a, first ? t.stage_bouns_first_id : t.stage_bouns_normal_id, win);
            if (stageTable.Any(x => x.stage_template_id == t.stage_unlock_next_id))
            {
                win.stage_new = OpenStage(a, t.stage_unlock_next_id);
            }
            a.Battle = null;
            win.account_instance = Pub(a);
            return Ok(win, "挑战成功");
        }

        /// <summary>The fight ends; data = the tries left today.</summary>
        Reply LoseNomalStage(JObject req)
        {
            Account a = Acc(req);
            Battle b = Fight(a, req);
            date_stage_instance s = a.Stages.Find(x => x.stage_instance_id == b.Stage);
            template_stage t = stageTable.Find(x => x.stage_template_id == s.stage_template_id);
            a.Battle = null;
            a.Streak = 0;
            return Ok(Math.Max(0, t.stage_enter_times_max - (s.stage_pass_times_today ?? 0)), "挑战失败");
        }

        // ---- Single match and survival: a run of questions until the first wrong answer ----

        /// <summary>enter_single_stage and enter_single_stagex: a new run; data = this week's best streak.</summary>
        Reply EnterSingle(JObject req)
        {
            Account a = Acc(req);
            a.Streak = 0;
            a.Question = null;
            Advance(a, 2, 0, 0);
            Best(a);
            return Ok(a.BestWeek);
        }

        Reply GetSingleQuestion(JObject req)
        {
            return Ok(Ask(Acc(req)));
        }

        /// <summary>nextjson: the next question when right, else the streak reached (the run ends).</summary>
        Reply AnswerSingle(JObject req, string questionType)
        {
            Account a = Acc(req);
            AnswerRep rep = Judge(a, Int(req, "answer"));
            object next;
            if (rep.right == 1)
            {
                next = new CommObj<template_question> { code = 1, type = questionType, msg = "", data = Ask(a) };
            }
            else
            {
                next = new CommObj<int> { code = 1, type = Str(req, "type"), msg = "本轮结束", data = rep.player_win_clain };
            }
            return Ok(new AnswerNext { curAnswer = rep, nextjson = next });
        }
    }
}
