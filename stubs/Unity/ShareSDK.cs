// Stand-in for ShareSDK (cn.sharesdk.unity3d), a sign-in and share service: GetUserInfo answers
// Success with this device's account, and a share answers Success after logging what was shared.
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChat = 22,
        WeChatMoments = 23,
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3,
    }

    public class ShareContent
    {
        private readonly Hashtable fields = new Hashtable();

        public void SetText(string text) { fields["text"] = text; }
        public void SetImagePath(string imagePath) { fields["imagePath"] = imagePath; }
        public void SetImageUrl(string imageUrl) { fields["imageUrl"] = imageUrl; }
        public void SetTitle(string title) { fields["title"] = title; }
        public void SetUrl(string url) { fields["url"] = url; }
        public void SetShareType(int shareType) { fields["shareType"] = shareType; }

        internal Hashtable Fields
        {
            get { return fields; }
        }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler showUserHandler;
        public EventHandler shareHandler;
        private int requests;

        public void CancelAuthorize(PlatformType platform)
        {
        }

        public int GetUserInfo(PlatformType platform)
        {
            Hashtable user = new Hashtable
            {
                ["unionid"] = SystemInfo.deviceUniqueIdentifier,
                ["openid"] = SystemInfo.deviceUniqueIdentifier,
                ["nickname"] = Environment.UserName,
                ["headimgurl"] = "",
                ["sex"] = 0,
            };
            int id = ++requests;
            // The handler runs before GetUserInfo returns, so it runs before the caller has the
            // id. The real ShareSDK answers later, from the platform's callback.
            showUserHandler?.Invoke(id, ResponseState.Success, platform, user);
            return id;
        }

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            Debug.Log("ShareSDK share to " + platform + ": " + MiniJSON.jsonEncode(content.Fields));
            int id = ++requests;
            shareHandler?.Invoke(id, ResponseState.Success, platform, new Hashtable());
            return id;
        }
    }

    public class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return JsonConvert.SerializeObject(json);
        }

        public static object jsonDecode(string json)
        {
            return JsonConvert.DeserializeObject(json);
        }
    }
}
