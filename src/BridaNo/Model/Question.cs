/*
 * Pairs a question template id with its text; the constructor sets both at once, and both stay
 * settable afterwards.
 */
namespace BridaNo.Model {
    public class Question {
        public Question( int _question_template_id,string _question_txt) {
            this.question_template_id = _question_template_id;
            this.question_txt = _question_txt;
        }
        public int question_template_id {
            get;
            set;
        }
        public string question_txt {
            get;
            set;
        }
    }
}
