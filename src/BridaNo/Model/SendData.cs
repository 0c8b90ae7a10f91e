/*
 * Holds one reply packet from the server. The constructor starts msg as an empty string and code
 * at 0, and leaves type and data null until they are set.
 */
namespace BridaNo.Model {
    public class SendData {
        public SendData() {
            msg = string.Empty;
            code = 0;
        }
        /// <summary>
        /// 服务端返回的数据返回包类型，正确返回0，错误返回1
        /// </summary>
        public int code {
            get;
            set;
        }
        public string type {
            get;
            set;
        }
        public string msg {
            get;
            set;
        }
        public object data {
            get;
            set;
        }
    }
}
