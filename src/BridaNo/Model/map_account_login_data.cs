/*
 * Carries one account's login name, password and sdk string alongside its instance id. The
 * constructor sets nothing.
 */
namespace BridaNo.Model
{
    public class map_account_login_data
    {
        public map_account_login_data()
        {

        }

        public int account_instance_id { get; set; }
        public string account_login_name { get; set; }
        public string account_login_password { get; set; }
        public string account_sdk { get; set; }
    }
}
