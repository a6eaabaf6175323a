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

        /// <summary>Presses a button of every popup on show (ConfirmButtonClicked, CancelButtonClicked, CloseButtonClicked).</summary>
        void Press(string handler = "CloseButtonClicked", int frames = 40)
        {
            foreach (var p in All<PopupWindow>()) p.gameObject.SendMessage(handler, null, SendMessageOptions.DontRequireReceiver);
            g.Frames(frames);
        }

        void CloseAll()
        {
            foreach (var p in All<PopupWindow>()) p.Close(MessageBox.ButtonType.Cancel);
            g.Frames();
        }

        /// <summary>Opens a page afresh through its Navigation opener (from the main page), then the tab handler if given.</summary>
        T OpenPage<T>(System.Action open, string tab = null) where T : Component
        {
            CloseAll();
            Navigation.Instance.DisplayMainPage();
            g.Frames(5);
            open();
            g.Frames();
            var page = All<T>().Single();
            if (tab != null) g.Call(page.gameObject, tab);
            return page;
        }

        TaskListItem[] OpenTasks(string tab = null) { OpenPage<TaskMainController>(Navigation.Instance.DisplayTasks, tab); return Rows(); }

        static TaskListItem[] Rows() => TaskMainController.Instance.TaskListPanel.GetComponentsInChildren<TaskListItem>();

        static TaskListItem Row(string name) => Rows().FirstOrDefault(r => r.TaskTitleLabel.text.StartsWith(name));

        // J50: the growth list shows the tasks; a finished one (saved when reached) is claimed for its rewards, then the next one shows; tapping an unfinished one opens it and clears its 'new' mark.
        [Fact]
        public void GrowthTaskIsClaimedForItsRewards()
        {
            OpenTasks();
            Assert.Contains(g.Sent(0, "TaskService.saveTask"), r => (int?)r.Params["101"]?["status"] == 2);
            var row = Row("升级酒馆");
            Assert.Equal("升级酒馆(1/1)", row.TaskTitleLabel.text);
            Assert.Null(Row("扩建大本营"));
            int mark = g.Server.Requests.Count;
            g.Tap(row.gameObject);
            Assert.Equal("101", (string)g.Sent(mark, "TaskService.completeTask").Single().Params["taskId"]);
            Assert.Contains("金币", Popups());
            Assert.Contains("x100", Popups());
            Press("ConfirmButtonClicked");
            Assert.Null(Row("升级酒馆"));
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

        // J50: a message fired from the server's player update (diamonds spent) completes the achievement, which is saved and claimed.
        [Fact]
        public void SpendingCompletesTheAchievement()
        {
            OpenTasks("OnShowAchieveTaskBtnClick");
            Assert.Equal("累计消费(0/50)", Row("累计消费").TaskTitleLabel.text);
            int mark = g.Server.Requests.Count;
            g.Server.SetReply("PlayerService.buyAfp", "{}", "{\"totalCostCoin\": 60}");
            RemoteClient.Instance.BuyAfp(r => { });
            g.Frames();
            RestoreReply("PlayerService.buyAfp");
            var save = g.Sent(mark, "TaskService.saveTask").Single().Params["301"];
            Assert.Equal(2, (int)save["status"]);
            Assert.Equal("3", (string)save["TaskType"]);
            OpenTasks("OnShowAchieveTaskBtnClick");
            var row = Row("累计消费");
            Assert.Equal("累计消费(50/50)", row.TaskTitleLabel.text);
            g.Call(row.gameObject, "OnItemClick");
            Assert.Equal("301", (string)g.Sent(mark, "TaskService.completeTask").Single().Params["taskId"]);
            Assert.Contains("钻石", Popups());
            Press("ConfirmButtonClicked");
        }

        void RestoreReply(string name)
        {
            string Read(string f) => File.Exists(f) ? File.ReadAllText(f) : null;
            var path = Path.Combine(g.Server.DataPath, "replies", name);
            g.Server.SetReply(name, Read(path + ".json"), Read(path + ".player.json"));
        }

        // J50: daily tasks open at level 24; the listed daily and union tasks get rewards scaled by level and order, claimed through the daily service.
        [Fact]
        public void DailyTasksOpenAtLevel24()
        {
            OpenTasks("OnShowDailyTaskBtnClick");
            Assert.Contains("日常任务24级开放", Popups());
            Assert.DoesNotContain(Rows(), r => r.TaskTitleLabel.text.StartsWith("每日掠夺"));
            Press();
            int level = GlobalData.Player.Level;
            try
            {
                GlobalData.Player.Level = 24;
                OpenTasks("OnShowDailyTaskBtnClick");
                var row = Row("每日掠夺");
                Assert.Equal(new[] { 500, 20, 5 }, new[] { row.GoldQty, row.ExpQty, row.CoinQty });
                var union = Row("公会日常");
                Assert.Equal(new[] { 10, 100, 2 }, new[] { union.GradeQty, union.ExpQty, union.CoinQty });
                Assert.Contains("500", g.Texts(row.RewardsList));
                int mark = g.Server.Requests.Count;
                g.Call(row.gameObject, "OnItemClick");
                Assert.Equal("201", (string)g.Sent(mark, "DailyTaskService.completeTask").Single().Params["taskId"]);
                Assert.Empty(g.Sent(mark, "TaskService.completeTask"));
                Press("ConfirmButtonClicked");
            }
            finally { GlobalData.Player.Level = level; }
        }

        void OpenWelfare(string tab = null) => OpenPage<WelfareGiftPage>(Navigation.Instance.DisplayWelfare, tab);

        static WelfareGiftItem Gift(string text) =>
            All<WelfareGiftItem>().FirstOrDefault(i => i.GiftTitle.text == text || i.GiftContent.text.Contains(text));

        // J51: the login gifts: a gift is claimed (rewards shown, row gone), a received one cannot be, the 7-day gift is claimed once a day.
        [Fact]
        public void WelfareGiftsAreClaimed()
        {
            OpenWelfare();
            Assert.False(Gift("开服礼包").FetchBtn.isEnabled);
            int mark = g.Server.Requests.Count;
            g.Tap(Gift("新手礼包").FetchBtn.gameObject);
            var fetch = g.Sent(mark, "GiftService.fetchWelfare").Single().Params;
            Assert.Equal(new[] { "g1", "sys" }, new[] { (string)fetch["giftId"], (string)fetch["type"] });
            Assert.Contains("经验书", Popups());
            Assert.Null(Gift("新手礼包"));
            Press("ConfirmButtonClicked");
            var total = Gift("累计登陆奖励");
            Assert.StartsWith("可领取经验书", total.GiftContent.text);
            g.Tap(total.FetchBtn.gameObject);
            Assert.Single(g.Sent(mark, "GiftService.receiveLoginGiftBox"));
            Assert.StartsWith("明天可领取经验书", total.GiftContent.text);
            Assert.False(total.FetchBtn.isEnabled);
            Press("ConfirmButtonClicked");
        }

        // J51: invite page: the invite code and count; a gift whose condition is unmet is refused without a request.
        [Fact]
        public void InviteGiftsNeedEnoughInvitees()
        {
            OpenWelfare("OnInviteGiftBtnClick");
            var share = All<ShareController>().Single();
            Assert.Equal("abc123", share.GameId.text);
            Assert.Contains("1", share.LabelInvited.text);
            int mark = g.Server.Requests.Count;
            g.Tap(Gift("邀请5位好友").FetchBtn.gameObject, 5);
            Assert.Contains("不满足领取条件", Popups());
            Assert.Empty(g.Sent(mark));
            g.Tap(Gift("邀请1位好友").FetchBtn.gameObject);
            Assert.Equal("i1", (string)g.Sent(mark, "GiftService.receiveInvitGift").Single().Params["giftId"]);
            Press("ConfirmButtonClicked");
        }

        // J51: a CD-key is redeemed for its rewards; an empty key is refused by the client.
        [Fact]
        public void CdKeyIsRedeemedAndAnEmptyOneRefused()
        {
            OpenWelfare("OnInvitationBtnClick");
            var cd = All<CDKeyController>().Single();
            int mark = g.Server.Requests.Count;
            g.Call(cd.gameObject, "OnConfirmBtnClicked", 5);
            Assert.Contains("CD-KEY 不能为空", Popups());
            Assert.Empty(g.Sent(mark));
            cd.CDKeyValue.text = "GIFT2024";
            g.Call(cd.gameObject, "OnConfirmBtnClicked");
            Assert.Equal("GIFT2024", (string)g.Sent(mark, "Activity.getAwdByCdkey").Single().Params["cdKey"]);
            Assert.Contains("x5", Popups());
            Assert.Equal("", cd.CDKeyValue.text);
            Press("ConfirmButtonClicked");
        }

        // J52: the top bar's "+" opens the energy popup, unless energy is full.
        [Fact]
        public void EnergyPlusOpensTheEnergyPopup()
        {
            CloseAll();
            int afp = GlobalData.Player.Afp;
            try
            {
                GlobalData.Player.Afp = 120;
                g.Call(g.Find("Navigation/TopDataPanel"), "OnAddEnergyBtnClick", 5);
                Assert.Contains("当前体力已满", Popups());
                GlobalData.Player.Afp = 100;
                g.Call(g.Find("Navigation/TopDataPanel"), "OnAddEnergyBtnClick");
                Assert.NotNull(GlobalUtils.GetStretchGameObject().transform.Find("PopupEnergyUsage_Lua(Clone)"));
            }
            finally { GlobalData.Player.Afp = afp; }
        }

        /// <summary>Runs the energy purchase dialog with this many purchases made and these diamonds; the player's own values come back after.</summary>
        void BuyEnergy(int bought, int diamonds, System.Action run)
        {
            CloseAll();
            var p = GlobalData.Player;
            int times = p.BuyAfpTimes, coin = p.Coin, bound = p.BoundCoin;
            p.BuyAfpTimes = bought; p.Coin = diamonds; p.BoundCoin = 0;
            try { MessageBox.PopupNoEnergyDialog(); g.Frames(); run(); }
            finally { p.BuyAfpTimes = times; p.Coin = coin; p.BoundCoin = bound; CloseAll(); }
        }

        // J52: buying energy asks at the price of the next purchase (payable with exactly that many diamonds) and sends PlayerService.buyAfp; the server's count is kept.
        [Fact]
        public void BuyingEnergySendsBuyAfp() => BuyEnergy(0, 50, () =>
        {
            Assert.Contains("消耗50钻石购买120点体力?", Popups());
            int mark = g.Server.Requests.Count;
            Press("ConfirmButtonClicked", 5);
            Assert.Single(g.Sent(mark, "PlayerService.buyAfp"));
            Assert.Contains("购买成功", Popups());
            Assert.Equal(1, GlobalData.Player.BuyAfpTimes);
        });

        // J52, J54: past the last price row the top price holds; one diamond short: no purchase, the recharge page opens instead (payment stays unpaid).
        [Fact]
        public void TooFewDiamondsLeadToTheRechargePage() => BuyEnergy(9, 199, () =>
        {
            Assert.Contains("消耗200钻石", Popups());
            int mark = g.Server.Requests.Count;
            Press("ConfirmButtonClicked");
            Assert.Empty(g.Sent(mark));
            Assert.Contains("钻石不足", Popups());
            Press("ConfirmButtonClicked");
            Assert.Equal(Navigation.PrefabPayment, Navigation.currentPageName);
            Assert.Equal(199, GlobalData.Player.CoinAll);
            Assert.Empty(g.Sent(mark));
        });

        // J55: music on/off is kept in the local storage; switch account logs out and restarts the app.
        [Fact]
        public void SettingsKeepMusicAndSwitchAccount()
        {
            var s = OpenPage<SettingsContoller>(Navigation.Instance.DisplaySetting);
            g.Tap(s.MusicSwitcher.ButtonList[0].gameObject);
            Assert.Equal(0f, AudioListener.volume);
            Assert.Contains("\"MusicOn\":false", LocalStorage.ReadData("localConfig.dat"));
            g.Tap(s.MusicSwitcher.ButtonList[1].gameObject);
            Assert.Equal(1f, AudioListener.volume);
            Assert.Equal(true, LocalStorage.Instance.LocalConfig["MusicOn"]);
            Assert.Equal("切换账户", s.FunctionalButtons[0].GetComponentInChildren<UILabel>().text);
            int restarts = AndroidUtils.RestartCount;
            g.Call(s.gameObject, "OnFunctional0Clicked");
            Assert.Equal(restarts + 1, AndroidUtils.RestartCount);
        }

        // J55: clearing the cache asks first; confirmed, the cache folders go and the app restarts.
        [Fact]
        public void ClearCacheAsksThenClearsAndRestarts()
        {
            var s = OpenPage<SettingsContoller>(Navigation.Instance.DisplaySetting);
            string dir = GlobalData.BundleLocalRoot.TrimEnd('/'), keep = dir + ".keep";
            int restarts = AndroidUtils.RestartCount;
            g.Call(s.gameObject, "OnCleanCacheClick");
            Assert.Contains("缓存清除成功后将重启游戏", g.Texts(PopupSystemConfirm.Instance.gameObject));
            g.Call(PopupSystemConfirm.Instance.gameObject, "CancelButtonClicked");
            Assert.True(Directory.Exists(dir));
            Assert.Equal(restarts, AndroidUtils.RestartCount);
            Copy(dir, keep);
            try
            {
                g.Call(s.gameObject, "OnCleanCacheClick");
                g.Call(PopupSystemConfirm.Instance.gameObject, "ConfirmButtonClicked");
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

        // J56: the help page lists the strategy titles; a title opens its text; back returns to the list, then to the main page.
        [Fact]
        public void HelpShowsTheStrategyGuide()
        {
            var h = OpenPage<HelpMainController>(Navigation.Instance.DisplayHelp);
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

        // J57: the event notice popup fetches the notices, lists one row each and opens a notice with its picture.
        [Fact]
        public void EventNoticesAreListedAndOpened()
        {
            CloseAll();
            GlobalData.ActivityNoticeList.Clear();
            int mark = g.Server.Requests.Count;
            var ev = ((GameObject)Object.Instantiate(Resources.Load("Prefab/Help/EventMainPage"))).GetComponent<EventMainController>();
            MessageBox.ShowPopupWindow(ev);
            g.Frames();
            Assert.Single(g.Sent(mark, "Activity.getActivityList"));
            var rows = ev.HelpTable.GetComponentsInChildren<EventListItem>();
            Assert.Equal(new[] { "双倍经验", "充值返利" }, rows.Select(r => r.noticeObj.TitleM));
            rows[1].GoToDetail();
            g.Frames();
            Assert.True(ev.DetailPage.activeSelf && ev.ReturnBtn.activeSelf);
            Assert.NotNull(ev.DetailTexture.mainTexture);          // the notice's picture, fetched from its URL
            Assert.False(ev.HelpTable.activeSelf);
            g.Call(ev.gameObject, "OnCloseBtnClick");
            Assert.True(ev == null);
        }

        // J58: the system notice shows the server's notice web page and clears its state when closed.
        [Fact]
        public void SystemNoticeShowsTheWebPage()
        {
            CloseAll();
            MessageBox.PopupSystemNoticeDialog("公告");
            g.Frames();
            var web = All<WebViewObject>().Single();
            Assert.Equal(GlobalData.ServerUrl + "/index.php/PublicInfo/index", web.Url);
            Assert.Contains("系统公告", web.Page);
            Assert.True(web.Visibility);
            Assert.True(GlobalData.InStatus(GlobalData.GameStatus.InSystemNotice));
            var notice = All<SystemNoticeMainController>().Single();
            Assert.Equal("公告", notice.NoticeLabel.text);
            g.Call(notice.gameObject, "OnCloseBtnClick");
            Assert.Empty(All<WebViewObject>());
            Assert.False(GlobalData.InStatus(GlobalData.GameStatus.InSystemNotice));
        }

        // The guide's arrow shows the hint over the lesson's target, lifted above the mask; the player taps it.
        void TapGuided(GameObject target, string hint, int frames = 40)
        {
            Assert.True(g.Until(() => UserGuide.Instance.ArrowGuide.activeInHierarchy && UserGuide.Instance.ArrowInfoLabel.text == hint));
            Assert.Equal(Constants.POPUP_USER_GUIDE_VECTOR3.z - 25f, target.transform.localPosition.z);
            g.Tap(target, frames);
        }

        // J59: a new player (no experience) back on the main page gets lesson ZHANYI: its lines one tap at a time in guide mode,
        // then the campaign button, chapter 1, stage 1-1 (after its story dialogue) and the stage popup's confirm, each where the guide points;
        // the lesson ends there and the battle is fought.
        [Fact]
        public void TutorialLessonTalksTapByTap()
        {
            var p = GlobalData.Player;
            var sb = p.StoryBattleObj;
            var saved = (p.Exp, sb.Progress, sb.DialogProgress, sb.StoryDtlObj);
            try
            {
                (p.Exp, sb.Progress, sb.DialogProgress, sb.StoryDtlObj) = (0, 0, 0, new System.Collections.Generic.Dictionary<int, DataObj.StoryBattleDtlObj>());
                OpenPage<TaskMainController>(Navigation.Instance.DisplayTasks);
                g.Tap(Navigation.Instance.ButtonsArr[0].gameObject);
                Assert.True(GlobalData.InStatus(GlobalData.GameStatus.InGuide));
                Assert.StartsWith("欢迎您来到混沌大陆", UserGuide.Instance.DialogInfoLabel.text);
                var mask = UserGuide.Instance.transform.Find("MaskBtn").gameObject;
                g.Tap(mask, 2);
                Assert.StartsWith("就由我来当您的助手", UserGuide.Instance.DialogInfoLabel.text);
                g.Tap(mask, 2);
                TapGuided(Navigation.Instance.ButtonsArr[3].gameObject, "点击【战役】");
                Assert.Equal(Navigation.PrefabCampaign, Navigation.currentPageName);
                TapGuided(CampaignController.Instance.StorySltr.StoryCtrls[0].gameObject, "点击\n【阳光海岸】");
                Assert.True(CampaignController.Instance.StageSltr.gameObject.activeSelf);
                TapGuided(CampaignController.Instance.StageSltr.StageMap.GetComponentInChildren<StageController>().gameObject, "点击\n【1-1初入混沌】", 10);
                Assert.False(UserGuide.Instance.gameObject.activeSelf);
                var dlg = CampaignController.Instance.DialogueCtrl;
                for (int i = 0; i < 9 && dlg.gameObject.activeSelf; i++) g.Call(dlg.gameObject, "OnContinueClicked");
                int mark = g.Server.Requests.Count;
                TapGuided(MessageBox.PopupNormalCampaignWindow.transform.Find("ConfirmButton").gameObject, "点击【挑战】");
                Assert.False(UserGuide.Instance.gameObject.activeSelf);
                Assert.False(GlobalData.InStatus(GlobalData.GameStatus.InGuide));
                Assert.Equal(1, (int)g.Sent(mark, "PVEService.storyBattle").Single().Params["id"]);
                Assert.True(g.Until(() => All<BattleResultMainController>().Length > 0, 3000));
                g.Call(All<BattleResultMainController>()[0].gameObject, "OnCloseClicked", 80);
                g.Call(All<PopupWindows.PopupRewardDialogController>()[0].gameObject, "ConfirmButtonClicked");
            }
            finally
            {
                (p.Exp, sb.Progress, sb.DialogProgress, sb.StoryDtlObj) = saved;
                if (UserGuide.Instance != null) Navigation.Instance.LessonMgr.CloseLesson(UserGuide.GuideType.ZHANYI);
            }
        }

        // J60: leaving the game schedules the reminders (daily timed ones, random ones, energy full when not full, never at night); coming back clears them.
        [Fact]
        public void RemindersAreScheduledOnPause()
        {
            int afp = GlobalData.Player.Afp;
            try
            {
                GlobalData.Player.Afp = 120;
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
                Assert.True(at >= GlobalUtils.GetServerDateTime().AddSeconds(120 * Constants.ENERGY_CD_TIME - 5));
                Assert.InRange(at.Hour, 9, 22);
                Host.Pause(false);
                Assert.Empty(AndroidUtils.Notifications);
            }
            finally { GlobalData.Player.Afp = afp; }
        }

        void Back() { Host.KeysDown.Add(KeyCode.Escape); g.Frames(); }

        // J61: the back key returns to the main page, but asks to quit while a notice blocks the game; on the main page it asks to quit; back again closes the question.
        [Fact]
        public void BackKeyReturnsOrAsksToQuit()
        {
            OpenPage<HelpMainController>(Navigation.Instance.DisplayHelp);
            MessageBox.PopupSystemNoticeDialog("公告");
            g.Frames();
            Back();
            Assert.Equal(Navigation.PrefabHelp, Navigation.currentPageName);
            Assert.Contains("确定要退出游戏吗?", g.Texts(PopupSystemConfirm.Instance.gameObject));
            Back();
            Assert.Null(PopupSystemConfirm.Instance);
            g.Call(All<SystemNoticeMainController>().Single().gameObject, "OnCloseBtnClick");
            Back();
            Assert.Equal(Navigation.PrefabMainPage, Navigation.currentPageName);
            Back();
            Assert.Contains("确定要退出游戏吗?", g.Texts(PopupSystemConfirm.Instance.gameObject));
            g.Call(PopupSystemConfirm.Instance.gameObject, "CancelButtonClicked");
            Assert.Null(PopupSystemConfirm.Instance);
            Assert.False(Host.QuitCalled);
        }
    }
}
