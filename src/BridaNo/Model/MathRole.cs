/*
 * Pairs a role model id with an account nick, both taken from the constructor's arguments.
 */
namespace BridaNo.Model
{
    public class MathRole
    {
        public MathRole(int _role_modle_id, string _account_nick) 
        {
            role_modle_id = _role_modle_id;
            account_nick = _account_nick;
        }
        public string account_nick {get;set;}
        public int role_modle_id { get; set; }
    }
}
