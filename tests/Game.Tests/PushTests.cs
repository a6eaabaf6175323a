using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AndroidJava;
using BaiduPushNotification;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class PushTests
    {
        readonly GameFixture g;
        public PushTests(GameFixture g) { this.g = g; g.Home(); }

        static BaiduPushNotificationApi Push => BaiduPushNotificationApi.Instance;

        // What the engine logs (its stderr) while the action and a frame run.
        string Logged(Action act, int frames = 1)
        {
            var was = Console.Error;
            var w = new StringWriter();
            Console.SetError(w);
            try { act(); g.Frames(frames); } finally { Console.SetError(was); }
            return w.ToString();
        }

        // Java's answer to the push receiver, as the SDK sends it.
        static void Answer(string method, string message) => UnityPlayer.UnitySendMessage(BaiduPushJava.Receiver, method, message);

        // InitSdk answers the ids; the game's start (GlobalData.GameInit) kept them.
        [Fact]
        public void InitSdkAnswersChannelAndUser()
        {
            Assert.Equal(BaiduPushJava.UserId, GlobalData.BaiduPushNotificationUserId);
            Assert.Equal(BaiduPushJava.ChannelId, GlobalData.BaiduPushNotificationChanelId);
        }

        // The log-in set the channel and server tags; set, delete and list agree.
        [Fact]
        public void TagsSetDeleteList()
        {
            string[] tags = null;
            Push.ListTags(r => tags = r.Tags);
            g.Frames(1);
            Assert.Contains("一服", tags);
            var done = new List<int>();
            Push.SetTags(new[] { "vip", "guild" }, r => done.Add(r.ErrorCode));
            g.Frames(1);
            Push.DeleteTags(new[] { "vip" }, r => done.Add(r.ErrorCode));
            g.Frames(1);
            Push.ListTags(r => tags = r.Tags);
            g.Frames(1);
            Assert.Equal(new[] { 0, 0 }, done);
            Assert.Contains("guild", tags);
            Assert.DoesNotContain("vip", tags);
        }

        // A pushed message and a pushed notification reach their events.
        [Fact]
        public void PushedMessageAndNotificationFireEvents()
        {
            BaiduPushNotificationApi.MessageEventArgs msg = null;
            BaiduPushNotificationApi.NotificationEventArgs note = null;
            EventHandler<BaiduPushNotificationApi.MessageEventArgs> onMsg = (s, e) => msg = e;
            EventHandler<BaiduPushNotificationApi.NotificationEventArgs> onNote = (s, e) => note = e;
            Push.MessageReceiveEvent += onMsg;
            Push.NotificationReceiveEvent += onNote;
            try
            {
                BaiduPushJava.Push("体力已满", "{\"k\":1}");
                BaiduPushJava.Push("活动开始", "", "新活动");
                g.Frames(1);
            }
            finally { Push.MessageReceiveEvent -= onMsg; Push.NotificationReceiveEvent -= onNote; }
            Assert.Equal(("体力已满", "{\"k\":1}"), (msg.Message, msg.CustomContent));
            Assert.Equal(("活动开始", "", "新活动"), (note.Message, note.CustomContent, note.Title));
        }

        // Parsing of "#|#" answers (each sent ahead of a call's own answer): a missing key or an odd
        // count throws and the callback waits for the next answer; a repeated key keeps its last value.
        [Fact]
        public void AnswerParsingRules()
        {
            var got = new List<BaiduPushNotificationApi.BaseResult>();
            Action delete = () => Push.DeleteTags(new[] { "none" }, r => got.Add(r));
            Assert.Contains("KeyNotFoundException", Logged(() => { Answer("OnDeleteTagsFinished", "errorCode#|#0"); delete(); }));
            Assert.StartsWith("req-", got.Single().RequestId);
            Assert.Contains("Param is invalide", Logged(() => { Answer("OnDeleteTagsFinished", "errorCode#|#0#|#requestId"); delete(); }));
            Assert.Equal(2, got.Count);
            Answer("OnDeleteTagsFinished", "errorCode#|#3#|#requestId#|#a#|#requestId#|#b");
            delete();
            g.Frames(1);
            Assert.Equal(3, got.Count);
            Assert.Equal((3, "b"), (got[2].ErrorCode, got[2].RequestId));
        }

        // AndroidUtil: an alert answers its one button; a confirm the button the user presses.
        [Fact]
        public void DialogsAnswerTheirCallbacks()
        {
            var pressed = new List<string>();
            AndroidUtil.Instance.ShowAlertDialog("提示", "网络断开", onClickCallback: () => pressed.Add("ok"));
            g.Frames(1);
            Assert.Equal(new[] { "提示", "网络断开", "确定", null }, AndroidUtils.LastDialog);
            AndroidUtils.PressConfirm = false;
            try
            {
                AndroidUtil.Instance.ShowConfirmDialog("更新", "现在更新?", "好", "不", () => pressed.Add("yes"), () => pressed.Add("no"));
                g.Frames(1);
            }
            finally { AndroidUtils.PressConfirm = true; }
            Assert.Equal(new[] { "ok", "no" }, pressed);
        }

        // The game restarts the app when the server forces it off line (here as the daily fountain opens) and the player confirms.
        [Fact]
        public void ForcedOffLineRestartsTheApp()
        {
            int restarts = AndroidUtils.RestartCount;
            g.Server.SetReply("Activity.loadDailySpring", "{}", null, -5);
            try { g.OpenActivity("DailyFountainBtn"); }
            finally { g.Server.SetReply("Activity.loadDailySpring", null); }
            Assert.Equal("您已被强制下线，请重新进入游戏", MessageBox.PopupConfirmWindow.MsgLabel.text);
            g.Tap(MessageBox.PopupConfirmWindow.transform.Find("ConfirmBtn").gameObject, 10);
            Assert.Equal(restarts + 1, AndroidUtils.RestartCount);
        }

        // Local notifications added are saved together (a time not in the future is dropped), then removed.
        [Fact]
        public void LocalNotificationsAddSaveRemove()
        {
            var ln = AndroidUtil.Instance.LocalNotification;
            ln.RemoveAll();
            ln.Add("午餐", "体力已送达", 60).Add("过期", "x", 0).Add("晚餐", "来战", DateTime.Now.AddSeconds(90.5)).Save();
            Assert.Equal(new[] { "午餐|体力已送达|60", "晚餐|来战|90" }, AndroidUtils.Notifications.Select(n => string.Join("|", n)));
            ln.RemoveAll();
            Assert.Empty(AndroidUtils.Notifications);
        }

        // Server data read through IDictionaryExtention: numbers convert, a missing key or a null gives
        // the default, a value that does not convert gives the default and logs why.
        [Fact]
        public void ServerDataReadsWithDefaults()
        {
            var d = (IDictionary)fastJSON.JSON.Instance.Parse("{\"n\": 3, \"s\": \"5\", \"z\": null, \"t\": \"x\"}");
            Assert.Equal((3, 5, 0, 0, 7), (d.GetValue<int>("n"), d.GetValue<int>("s"), d.GetValue<int>("z"), d.GetValue<int>("none"), d.GetValueWithDefault("none", 7)));
            Assert.Null(((IDictionary)null).GetValue<string>("n"));
            Assert.Contains("FormatException", Logged(() => Assert.Equal(0, d.GetValue<int>("t")), 0));
        }
    }
}
