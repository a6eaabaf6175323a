using System.IO;
using System.Linq;
using AndroidJava;
using Common;
using UI.Guide;
using UI.Help;
using UI.SystemNotice;
using UI.TaskList;
using WebView;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class MiscTests
    {
        readonly GameFixture g;
        public MiscTests(GameFixture g) { this.g = g; g.Home(); }

        static T[] All<T>() where T : Object => Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        /// <summary>Texts of the popups on show.</summary>
        string Popups() => string.Join("|", All<PopupWindow>().Select(p => g.Texts(p.gameObject)));

        /// <summary>Taps the named button of every popup on show.</summary>
        void Press(string button = "ConfirmBtn", int frames = 40)
        {
            foreach (var p in All<PopupWindow>()) { var b = p.transform.Find(button); if (b != null) g.Tap(b.gameObject, 0); }
            g.Frames(frames);
        }

        /// <summary>From the main page, a tap on the opener at the path (a bottom bar button, else on the main page); the page it opens.</summary>
        T Open<T>(string opener) where T : Component
        {
            g.Home();
            g.Tap((opener.StartsWith("Btn") ? "Navigation/BottomBtns/" : "Navigation/ContentPanel/MainPage(Clone)/") + opener);
            return All<T>().Single();
        }

        static TaskListItem[] Rows() => TaskMainController.Instance.TaskListPanel.GetComponentsInChildren<TaskListItem>();

        static TaskListItem Row(string name) => Rows().FirstOrDefault(r => r.TaskTitleLabel.text.StartsWith(name));

        // The growth list shows the tasks; a finished one (saved when reached) is claimed for its rewards, then the next one shows; tapping an unfinished one opens it and clears its 'new' mark.
        [Fact]
        public void GrowthTaskIsClaimedForItsRewards()
        {
            Open<TaskMainController>("TaskMonitor/TaskButton");
            Assert.Contains(g.Sent(0, "TaskService.saveTask"), r => (int?)r.Params["101"]?["status"] == 2);
            var row = Row("升级酒馆");
            Assert.Equal("升级酒馆(1/1)", row.TaskTitleLabel.text);
            Assert.Null(Row("扩建大本营"));
            int mark = g.Server.Requests.Count;
            g.Tap(row.gameObject);
            Assert.Equal("101", (string)g.Sent(mark, "TaskService.completeTask").Single().Params["taskId"]);
            Assert.Contains("金币", Popups());
            Assert.Contains("x100", Popups());
            Press();
            Assert.Null(Row("升级酒馆"));
            Assert.False(TaskMainController.Instance.GrowupTaskBtnPropNumLabel.gameObject.activeInHierarchy);
            var next = Row("扩建大本营");
            Assert.Equal("扩建大本营(1/5)", next.TaskTitleLabel.text);
            Assert.True(next.IconNew.gameObject.activeSelf);
            mark = g.Server.Requests.Count;
            g.Tap(next.gameObject);
            Assert.Empty(g.Sent(mark, "TaskService.completeTask"));
            Assert.True(next.ItemSub.activeSelf);
            Assert.False(next.IconNew.gameObject.activeSelf);
            Assert.False((bool)g.Sent(mark, "TaskService.saveTask").Single().Params["102"]["isNew"]);
        }

        // The daily tab lists one daily and one union task, rewards scaled by level and order, claimed through the daily service;
        // below level 24 the tab is refused and the list stays.
        [Fact]
        public void DailyTasksAreClaimedFromLevel24()
        {
            var tasks = Open<TaskMainController>("BtnTasks");
            g.Tap(tasks.DailyTaskBtn.gameObject);
            var row = Row("每日掠夺");
            Assert.Equal("每日掠夺(3/3)", row.TaskTitleLabel.text);
            Assert.Equal(new[] { 500, 20, 5 }, new[] { row.GoldQty, row.ExpQty, row.CoinQty });
            var union = Row("公会日常");
            Assert.Equal(new[] { 10, 100, 2 }, new[] { union.GradeQty, union.ExpQty, union.CoinQty });
            Assert.Contains("500", g.Texts(row.RewardsList));
            int mark = g.Server.Requests.Count;
            g.Tap(row.gameObject);
            Assert.Equal("201", (string)g.Sent(mark, "DailyTaskService.completeTask").Single().Params["taskId"]);
            Assert.Empty(g.Sent(mark, "TaskService.completeTask"));
            Press();
            int level = GlobalData.Player.Level;
            try
            {
                GlobalData.Player.Level = 23;
                g.Tap(tasks.GrowupTaskBtn.gameObject);
                g.Tap(tasks.DailyTaskBtn.gameObject);
                Assert.Contains("日常任务24级开放", Popups());
                Assert.NotEmpty(Rows());
                Assert.Null(Row("公会日常"));
                Press("CloseBtn");
            }
            finally { GlobalData.Player.Level = level; }
        }

        static WelfareGiftItem Gift(string text) =>
            All<WelfareGiftItem>().FirstOrDefault(i => i.GiftTitle.text == text || i.GiftContent.text.Contains(text));

        const string Welfare = "Navigation/ContentPanel/WelfarePage(Clone)/";

        // The login gifts: a gift is claimed (rewards shown and put in the bag, row gone), a received one cannot be, the 7-day
        // gift is claimed once a day; the first-charge row of a player who never paid leads to the recharge page.
        [Fact]
        public void WelfareGiftsAreClaimed()
        {
            Open<WelfareGiftPage>("WelfareReminder");
            Assert.Equal((false, "领 取"), (Gift("开服礼包").FetchBtn.isEnabled, Gift("开服礼包").FetchBtn.LabelBtn.text));
            int mark = g.Server.Requests.Count, books = GameFixture.Held("2001");
            g.Tap(Gift("新手礼包").FetchBtn.gameObject);
            var fetch = g.Sent(mark, "GiftService.fetchWelfare").Single().Params;
            Assert.Equal(new[] { "g1", "sys" }, new[] { (string)fetch["giftId"], (string)fetch["type"] });
            Assert.Contains("经验书", Popups());
            Assert.Equal(books + 2, GameFixture.Held("2001"));
            Assert.Null(Gift("新手礼包"));
            Press();
            var total = Gift("累计登陆奖励");
            Assert.StartsWith("可领取经验书", total.GiftContent.text);
            g.Tap(total.FetchBtn.gameObject);
            Assert.Single(g.Sent(mark, "GiftService.receiveLoginGiftBox"));
            Assert.StartsWith("明天可领取经验书", total.GiftContent.text);
            Assert.False(total.FetchBtn.isEnabled);
            Press();
            var first = Gift("充值礼包");
            Assert.Equal("充 值", first.FetchBtn.ButtonText);
            g.Tap(first.FetchBtn.gameObject);
            Assert.Equal(Navigation.PrefabPayment, Navigation.currentPageName);
            Assert.Empty(g.Sent(mark, "PlayerService.getFirstChargeGift"));
            Open<WelfareGiftPage>("BtnWelfare");                         // the claimed gift is not offered again
            Assert.False(Gift("新手礼包").FetchBtn.isEnabled);
        }

        // Invite page: the invite code and count; a gift whose condition is unmet can't be claimed.
        [Fact]
        public void InviteGiftsNeedEnoughInvitees()
        {
            Open<WelfareGiftPage>("BtnWelfare");
            g.Tap(Welfare + "Tabs/BtnInviteGift");
            var share = All<ShareController>().Single();
            Assert.Equal("abc123", share.GameId.text);
            Assert.Contains("1", share.LabelInvited.text);
            int mark = g.Server.Requests.Count;
            Assert.False(Gift("邀请5位好友").FetchBtn.isEnabled);
            g.Tap(Gift("邀请1位好友").FetchBtn.gameObject);
            Assert.Equal("i1", (string)g.Sent(mark, "GiftService.receiveInvitGift").Single().Params["giftId"]);
            Press();
        }

        // A typed CD-key is redeemed for its rewards; an empty key is refused by the client; back leaves the page.
        [Fact]
        public void CdKeyIsRedeemedAndAnEmptyOneRefused()
        {
            Open<WelfareGiftPage>("BtnWelfare");
            g.Tap(Welfare + "Tabs/BtnInvitation");
            var cd = All<CDKeyController>().Single().transform;
            int mark = g.Server.Requests.Count;
            g.Tap(cd.Find("ConfirmBtn").gameObject, 5);
            Assert.Contains("CD-KEY 不能为空", Popups());
            Assert.Empty(g.Sent(mark));
            cd.Find("CDKeyInput").GetComponent<UIInput>().text = "GIFT2024";   // typed, as Play's type does
            g.Tap(cd.Find("ConfirmBtn").gameObject);
            Assert.Equal("GIFT2024", (string)g.Sent(mark, "Activity.getAwdByCdkey").Single().Params["cdKey"]);
            Assert.Contains("x5", Popups());
            Assert.Equal("", cd.GetComponent<CDKeyController>().CDKeyValue.text);
            Press();
            g.Tap(Welfare + "BtnBack");
            Assert.Equal(Navigation.PrefabMainPage, Navigation.currentPageName);
        }

        GameObject EnergyPopup() => g.Find("Navigation/Stretch/PopupEnergyUsage_Lua(Clone)");

        // The HUD's + refuses when energy is full; otherwise its popup buys at the price of the next purchase,
        // and the server's spending total then completes the spending achievement.
        [Fact]
        public void BuyingEnergyCompletesTheSpendingAchievement()
        {
            var p = GlobalData.Player;
            int afp = p.Afp, mark = g.Server.Requests.Count;
            g.Tap("Navigation/TopDataPanel/BtnAddEnergy", 5);
            Assert.Contains("当前体力已满", g.Texts(g.Find("Navigation/Stretch")));
            Assert.Null(EnergyPopup());
            p.Afp = 100;    // spent in battles
            g.Server.SetReply("PlayerService.buyAfp", "{\"buyAfpTimes\": 1}", "{\"totalCostCoin\": 50}");
            try
            {
                g.Tap("Navigation/TopDataPanel/BtnAddEnergy");
                g.Tap(EnergyPopup().transform.Find("BuyBtn").gameObject);
                Assert.Contains("消耗50钻石购买120点体力?", Popups());
                Press(frames: 5);
            }
            finally { p.Afp = afp; g.Server.SetReply("PlayerService.buyAfp", null); }
            Assert.Contains("购买成功", g.Texts(g.Find("Navigation/Stretch")));
            Assert.Equal(1, p.BuyAfpTimes);
            Assert.Contains(g.Sent(mark, "TaskService.saveTask"), r => (int?)r.Params["301"]?["status"] == 2);
        }

        // Music on/off is kept in the local storage; switch account logs out and restarts the app.
        [Fact]
        public void SettingsKeepMusicAndSwitchAccount()
        {
            var s = Open<SettingsContoller>("BtnSetting");
            g.Tap(s.MusicSwitcher.ButtonList[0].gameObject);
            Assert.Equal(0f, AudioListener.volume);
            Assert.Contains("\"MusicOn\":false", LocalStorage.ReadData("localConfig.dat"));
            g.Tap(s.MusicSwitcher.ButtonList[1].gameObject);
            Assert.Equal(1f, AudioListener.volume);
            Assert.Equal(true, LocalStorage.Instance.LocalConfig["MusicOn"]);
            Assert.Equal("切换账户", s.FunctionalButtons[0].GetComponentInChildren<UILabel>().text);
            Assert.False(s.SettingItems[1].activeSelf);
            int restarts = AndroidUtils.RestartCount;
            g.Tap(s.FunctionalButtons[0].gameObject);
            Assert.Equal(restarts + 1, AndroidUtils.RestartCount);
        }

        // Clearing the cache asks first (a cancel closes the prompt); confirmed, the cache folders go and the app restarts.
        [Fact]
        public void ClearCacheAsksThenClearsAndRestarts()
        {
            var clean = Open<SettingsContoller>("BtnSetting").transform.Find("CleanCacheBtn").gameObject;
            string dir = GlobalData.BundleLocalRoot.TrimEnd('/'), keep = dir + ".keep";
            int restarts = AndroidUtils.RestartCount;
            g.Tap(clean);
            Assert.Contains("缓存清除成功后将重启游戏", g.Texts(PopupSystemConfirm.Instance.gameObject));
            g.Tap(PopupSystemConfirm.Instance.transform.Find("CancelBtn").gameObject);
            Assert.Null(PopupSystemConfirm.Instance);
            Assert.True(Directory.Exists(dir));
            Assert.Equal(restarts, AndroidUtils.RestartCount);
            Copy(dir, keep);
            try
            {
                g.Tap(clean);
                g.Tap(PopupSystemConfirm.Instance.transform.Find("ConfirmBtn").gameObject);
                Assert.False(Directory.Exists(dir));
                Assert.Equal(restarts + 1, AndroidUtils.RestartCount);
            }
            finally { if (Directory.Exists(dir)) Directory.Delete(dir, true); Directory.Move(keep, dir); }
        }

        static void Copy(string from, string to)
        {
            foreach (var f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var t = Path.Combine(to, Path.GetRelativePath(from, f));
                Directory.CreateDirectory(Path.GetDirectoryName(t));
                File.Copy(f, t);
            }
        }

        // The help page lists the strategy titles; a title opens its text; back returns to the list, then to the main page.
        [Fact]
        public void HelpShowsTheStrategyGuide()
        {
            var h = Open<HelpMainController>("BtnHelp");
            var items = h.HelpTable.GetComponentsInChildren<HelpListItem>();
            Assert.Equal(new[] { "如何升级", "如何获得英雄" }, items.Select(i => i.TitleLabel.text));
            g.Tap(items[1].gameObject);
            Assert.True(h.DetailPage.activeSelf);
            Assert.Equal("在酒馆招募英雄", h.DetailLabel.text);
            g.Tap(h.BackBtnMsg.gameObject);
            Assert.False(h.DetailPage.activeSelf);
            g.Tap(h.BackBtnMsg.gameObject);
            Assert.Equal(Navigation.PrefabMainPage, Navigation.currentPageName);
        }

        // The help page's event button opens the notices, fetched once, one row each; a row opens its picture, return goes back to the list, close closes.
        [Fact]
        public void EventNoticesAreListedAndOpened()
        {
            var h = Open<HelpMainController>("BtnHelp");
            int mark = g.Server.Requests.Count;
            g.Tap(h.transform.Find("EventBtn").gameObject);
            var ev = All<EventMainController>().Single();
            Assert.Single(g.Sent(mark, "Activity.getActivityList"));
            var rows = ev.HelpTable.GetComponentsInChildren<EventListItem>();
            Assert.Equal(new[] { "双倍经验", "充值返利" }, rows.Select(r => r.noticeObj.TitleM));
            g.Tap(rows[1].gameObject);
            Assert.True(ev.DetailPage.activeSelf && ev.ReturnBtn.activeSelf);
            Assert.NotNull(ev.DetailTexture.mainTexture);          // the notice's picture, fetched from its URL
            Assert.False(ev.HelpTable.activeSelf);
            g.Tap(ev.ReturnBtn);
            Assert.True(ev.HelpTable.activeSelf);
            Assert.False(ev.DetailPage.activeSelf);
            g.Tap(ev.CloseBtn);
            Assert.True(ev == null);
        }

        // After a restart the server list shows the server's notice web page; closed, it is gone and the game is entered.
        [Fact]
        public void SystemNoticeShowsTheWebPage()
        {
            g.Restart();
            Assert.True(g.Until(() => All<WebViewObject>().Any(w => w.Visibility), 2000));
            var web = All<WebViewObject>().Single();
            Assert.Equal(GlobalData.ServerUrl + "/index.php/PublicInfo/index", web.Url);
            Assert.Contains("系统公告", web.Page);
            Assert.True(GlobalData.InStatus(GlobalData.GameStatus.InSystemNotice));
            g.Tap(All<SystemNoticeMainController>().Single().transform.Find("CloseBtn").gameObject);
            Assert.Empty(All<WebViewObject>());
            Assert.Empty(All<SystemNoticeMainController>());
            Assert.False(GlobalData.InStatus(GlobalData.GameStatus.InSystemNotice));
            g.Tap("Login/ControllerServerInfo/ButtonEnterGame");
            Assert.True(g.Until(() => MainPageController.Instance != null, 2000));
        }

        // The guide's arrow shows the hint over the lesson's target, lifted above the mask; the player taps it.
        void TapGuided(GameObject target, string hint, int frames = 40)
        {
            Assert.True(g.Until(() => UserGuide.Instance.ArrowGuide.activeInHierarchy && UserGuide.Instance.ArrowInfoLabel.text == hint));
            Assert.Equal(Constants.POPUP_USER_GUIDE_VECTOR3.z - 25f, target.transform.localPosition.z);
            g.Tap(target, frames);
        }

        // A new player (no experience) back on the main page gets lesson ZHANYI: its lines one tap at a time in guide mode,
        // then the campaign button, chapter 1, stage 1-1 and the stage popup's confirm, each where the guide points; the lesson ends there and the battle starts.
        [Fact]
        public void TutorialLessonTalksTapByTap()
        {
            var p = GlobalData.Player;
            var sb = p.StoryBattleObj;
            var saved = (p.Exp, sb.Progress, sb.DialogProgress, sb.StoryDtlObj);
            try
            {
                (p.Exp, sb.Progress, sb.DialogProgress, sb.StoryDtlObj) = (0, 0, 1, new System.Collections.Generic.Dictionary<int, DataObj.StoryBattleDtlObj>());
                Open<TaskMainController>("BtnTasks");
                g.Tap("Navigation/BottomBtns/BtnHome");
                Assert.True(GlobalData.InStatus(GlobalData.GameStatus.InGuide));
                Assert.StartsWith("欢迎您来到混沌大陆", UserGuide.Instance.DialogInfoLabel.text);
                var mask = UserGuide.Instance.transform.Find("MaskBtn").gameObject;
                g.Tap(mask, 2);
                Assert.StartsWith("就由我来当您的助手", UserGuide.Instance.DialogInfoLabel.text);
                g.Tap(mask, 2);
                TapGuided(g.Find("Navigation/BottomBtns/BtnCampaign"), "点击【战役】");
                Assert.Equal(Navigation.PrefabCampaign, Navigation.currentPageName);
                TapGuided(CampaignController.Instance.StorySltr.StoryCtrls[0].gameObject, "点击\n【阳光海岸】");
                Assert.True(CampaignController.Instance.StageSltr.gameObject.activeSelf);
                TapGuided(CampaignController.Instance.StageSltr.StageMap.GetComponentInChildren<StageController>().gameObject, "点击\n【1-1初入混沌】", 10);
                int mark = g.Server.Requests.Count;
                TapGuided(MessageBox.PopupNormalCampaignWindow.transform.Find("ConfirmButton").gameObject, "点击【挑战】");
                Assert.False(UserGuide.Instance.gameObject.activeSelf);
                Assert.False(GlobalData.InStatus(GlobalData.GameStatus.InGuide));
                Assert.Equal(1, (int)g.Sent(mark, "PVEService.storyBattle").Single().Params["id"]);
            }
            finally
            {
                (p.Exp, sb.Progress, sb.DialogProgress, sb.StoryDtlObj) = saved;
                if (UserGuide.Instance != null) Navigation.Instance.LessonMgr.CloseLesson(UserGuide.GuideType.ZHANYI);
            }
        }

        // Leaving the game schedules the reminders (daily timed ones, random ones, energy full when not full, never at night); coming back clears them.
        [Fact]
        public void RemindersAreScheduledOnPause()
        {
            int afp = GlobalData.Player.Afp;
            try
            {
                GlobalData.Player.Afp = Constants.MaxAfp;
                Host.Pause(true);
                var timed = AndroidUtils.Notifications.Where(n => n[0] == "午餐时间").ToList();
                Assert.InRange(timed.Count, 20, 21);
                Assert.All(timed, n => Assert.True(int.Parse(n[2]) > 0));
                Assert.Contains(AndroidUtils.Notifications, n => n[0] == "英雄在等你");
                Assert.DoesNotContain(AndroidUtils.Notifications, n => n[0] == "体力已满");
                GlobalData.Player.Afp = 0;
                Host.Pause(true);
                var full = AndroidUtils.Notifications.Single(n => n[0] == "体力已满");
                var at = GlobalUtils.GetServerDateTime().AddSeconds(int.Parse(full[2]));
                Assert.True(at >= GlobalUtils.GetServerDateTime().AddSeconds(Constants.MaxAfp * Constants.ENERGY_CD_TIME - 5));
                Assert.InRange(at.Hour, 9, 22);
                Host.Pause(false);
                Assert.Empty(AndroidUtils.Notifications);
            }
            finally { GlobalData.Player.Afp = afp; }
        }

        void Back() { Host.KeysDown.Add(KeyCode.Escape); g.Frames(); }

        // After a restart, at the log-in (its system notice on show) the back key asks to quit, back again closes the question;
        // in the game it returns to the main page, and on the main page it asks to quit; cancel closes the question.
        [Fact]
        public void BackKeyReturnsOrAsksToQuit()
        {
            g.Restart();
            Assert.True(g.Until(() => All<SystemNoticeMainController>().Length > 0, 2000));
            Back();
            Assert.Contains("确定要退出游戏吗?", g.Texts(PopupSystemConfirm.Instance.gameObject));
            Back();
            Assert.Null(PopupSystemConfirm.Instance);
            g.CloseNotice();
            g.Tap("Login/ControllerServerInfo/ButtonEnterGame");
            Assert.True(g.Until(() => MainPageController.Instance != null, 2000));
            g.Tap("Navigation/BottomBtns/BtnHelp");
            Back();
            Assert.Equal(Navigation.PrefabMainPage, Navigation.currentPageName);
            Back();
            Assert.Contains("确定要退出游戏吗?", g.Texts(PopupSystemConfirm.Instance.gameObject));
            g.Tap(PopupSystemConfirm.Instance.transform.Find("CancelBtn").gameObject);
            Assert.Null(PopupSystemConfirm.Instance);
            Assert.False(Host.QuitCalled);
        }
    }
}
