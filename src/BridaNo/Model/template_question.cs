/*
 * Holds one question template row: template id, designer mark, question text, type, difficulty,
 * coin and experience reward ratios, answer and creation ticks. Six of these values sit in private
 * fields behind plain properties, and question_type, question_answer and createticks are
 * auto-properties. None of them is validated or given a default, so the ints start at 0 and the
 * strings start at null.
 */
using UnityEngine;
namespace BridaNo.Model
{
    [System.Serializable]
    public class template_question
    {
        /// <summary>
        /// 模板id
        /// </summary>
        private int _question_template_id;
        /// <summary>
        /// 设计者标签
        /// </summary>
        private string _designer_mark;
        /// <summary>
        /// 题干文本
        /// </summary>
        private string _question_text;
        //题型
        public string question_type { get; set; }
        //题干难度参数
        private int _question_difficult_param;
        //题目奖励金币比率
        private int _question_coin_bouns;
        //题目奖励经验比率
        private int _question_exp_bouns;
        //答案
        public int question_answer { get; set; }
        //题目生成时间
        public int createticks { get; set; }

        /// <summary>
        /// 模板id
        /// </summary>
        public int question_template_id
        {
            get { return _question_template_id; }
            set { _question_template_id = value; }
        }

        /// <summary>
        /// 设计者标签
        /// </summary>
        public string designer_mark
        {
            get { return _designer_mark; }
            set { _designer_mark = value; }
        }

        /// <summary>
        /// 题目文字
        /// </summary>
        public string question_text
        {
            get { return _question_text; }
            set { _question_text = value; }
        }


        /// <summary>
        /// 题干难度参数
        /// </summary>
        public int question_difficult_param
        {
            // No range is enforced here; the value is stored as given.
            get { return _question_difficult_param; }
            set { _question_difficult_param = value; }
        }

        /// <summary>
        /// 题目奖励金币比率
        /// </summary>
        public int question_coin_bouns
        {
            // Kept as a raw int. Nothing in this class scales or limits it, and the same holds for
            // the experience ratio below.
            get { return _question_coin_bouns; }
            set { _question_coin_bouns = value; }
        }

        /// <summary>
        /// 题目奖励经验比率
        /// </summary>
        public int question_exp_bouns
        {
            get { return _question_exp_bouns; }
            set { _question_exp_bouns = value; }
        }
    }

}
