// Stand-in of the Baidu push SDK's Java class for running the game's scripts outside Unity (not the SDK's code): answers through UnitySendMessage with "#|#"-joined key/value pairs.
using System.Collections.Generic;
using UnityEngine;

namespace AndroidJava
{
    [JavaClass("com.eldavio.baidu.pushnotification.BaiduPushNotificationApi")]
    public static class BaiduPushJava
    {
        public static string Receiver = "_baiduPushNotification";
        public static string UserId = "test-user", ChannelId = "test-channel";
        public static readonly List<string> Tags = new List<string>();
        static int _requestId;

        static void Answer(string method, params string[] kv)
        {
            UnityPlayer.UnitySendMessage(Receiver, method, string.Join("#|#", kv));
        }
        static string NextId() { return "req-" + ++_requestId; }
        static string[] Split(string tags) { return tags.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries); }

        public static void setReceiveGameobject(string name) { Receiver = name; }
        public static void initSdk(string apiKey)
        {
            Answer("OnInitFinished", "errorCode", "0", "appId", "test-app", "userId", UserId, "channelId", ChannelId, "requestId", NextId());
        }
        public static void setTags(string tags)
        {
            foreach (var t in Split(tags)) if (!Tags.Contains(t)) Tags.Add(t);
            Answer("OnSetTagsFinished", "errorCode", "0", "requestId", NextId());
        }
        public static void deleteTags(string tags)
        {
            foreach (var t in Split(tags)) Tags.Remove(t);
            Answer("OnDeleteTagsFinished", "errorCode", "0", "requestId", NextId());
        }
        public static void listTags() { Answer("OnListTagsFinished", "errorCode", "0", "requestId", NextId(), "tags", string.Join(",", Tags)); }
        public static void openRichMediaList() { }

        // for a test: the server pushes a message (title null) or a notification
        public static void Push(string message, string customContent = "", string title = null)
        {
            if (title == null) Answer("OnMessageReceived", "message", message, "customContent", customContent);
            else Answer("OnNotificationReceived", "message", message, "customContent", customContent, "title", title);
        }
    }
}
