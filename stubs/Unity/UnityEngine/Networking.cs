// Stand-in for the Unity engine (UnityEngine.UnityWebRequestModule): a GET done for real on a worker
// thread.
using System.Net.Http;
using System.Threading.Tasks;
using UnityStandIn;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest
    {
        private readonly string url;
        private Task<byte[]> task;

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public bool isNetworkError
        {
            get { return task != null && task.IsFaulted && !(task.Exception.InnerException is HttpRequestException h && h.StatusCode != null); }
        }

        public long responseCode
        {
            get
            {
                if (task == null || !task.IsCompleted)
                {
                    return 0;
                }
                // Any success reports 200 here, unlike Unity, which reports the status code the
                // server actually sent.
                if (task.IsCompletedSuccessfully)
                {
                    return 200;
                }
                return task.Exception.InnerException is HttpRequestException h && h.StatusCode != null ? (long)h.StatusCode : 0;
            }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = Web.Get(url);
            downloadHandler.data = new byte[0];
            Task done = task.ContinueWith(t => { if (t.IsCompletedSuccessfully) { downloadHandler.data = t.Result; } });
            return new UnityWebRequestAsyncOperation { task = done };
        }
    }
}
