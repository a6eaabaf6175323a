using System.Linq;
using Common;
using UI.Activity;
using UI.BattleReport;
using UI.Chat;
using UI.Friends;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class SocialTests
    {
        readonly GameFixture g;
        public SocialTests(GameFixture g) { this.g = g; g.Home(); }

        // A one-round fight, enough for the battle replay to start and end.
        const string Fight = "\"battleData\": {\"battler2Name\": \"对手\", \"battler1\": [{\"heroId\": 124, \"level\": 1, \"hp\": 300}], \"battler2\": [{\"heroId\": 125, \"level\": 1, \"hp\": 200}]}, "
            + "\"battleLog\": [[[{\"playerId\": \"battler1\", \"skillId\": -1, \"damage\": [-120]}]]]";

        static string Info() => PopupInfo.Instances.Count > 0 ? PopupInfo.Instances.Last().MsgLabel.text : null;

        /// <summary>The confirm box on show: its text, then answered (yes or no).</summary>
        string Answer(bool yes, int frames = 40)
        {
            var box = MessageBox.PopupConfirmWindow;
            Assert.True(box != null && box.gameObject.activeInHierarchy);
            string text = box.MsgLabel.text;
            g.Call(box.gameObject, yes ? "ConfirmButtonClicked" : "CancelButtonClicked", frames);
            return text;
        }

        /// <summary>Lets the battle replay run and closes its result, as the player does, back to the screen.</summary>
        void EndBattle()
        {
            g.Until(() => Page<BattleResultMainController>() != null || !GlobalData.InStatus(GlobalData.GameStatus.InBattle), 3000);
            Close<BattleResultMainController>("OnCloseClicked");
            g.Until(() => !GlobalData.InStatus(GlobalData.GameStatus.InBattle), 3000);
            Close<PopupWindows.PopupRewardDialogController>("ConfirmButtonClicked");
        }

        void Close<T>(string handler) where T : Component
        {
            if (Page<T>() != null) g.Call(Page<T>().gameObject, handler);
        }

        static T Page<T>() where T : Component
        {
            var all = Object.FindObjectsOfType(typeof(T));
            return all.Length == 0 ? null : (T)all[all.Length - 1];
        }

        static T[] Rows<T>(GameObject table) where T : Component =>
            table.GetComponentsInChildren<T>().Where(r => r.gameObject.activeInHierarchy).ToArray();

        #region J35 竞技场

        /// <summary>The hub's arena, the ranking answered from its reply file, with the day's counters replaced by dr if given.</summary>
        ArenaMainController OpenArena(string dr = null)
        {
            var list = System.IO.File.ReadAllText(System.IO.Path.Combine(g.Server.DataPath, "replies/PVPService.getClimbList.json"));
            g.Server.SetReply("PVPService.getClimbList", dr == null ? list : System.Text.RegularExpressions.Regex.Replace(list, "\"dr\": {.*}", "\"dr\": {" + dr + "}"));
            Navigation.Instance.DisplayActivity();
            g.Until(() => ActivityMainController.Instance != null);
            g.Call(ActivityMainController.Instance.gameObject, "OnArenaBtnClick");
            return ActivityMainController.Instance.ActivityDetail.GetComponentInChildren<ArenaMainController>();
        }

        // J35: the hub opens the ranking; challenging a listed player sends arenaBattle, a loss starts the cooldown,
        // and a second challenge during it asks for diamonds.
        [Fact]
        public void ArenaChallengeLossStartsTheCooldown()
        {
            int end = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 170;
            g.Server.SetReply("PVPService.arenaBattle", "{\"result\": false, " + Fight + ", \"arenaDr\": {\"challengeTimes\": 2, \"success\": 2, \"freezeEndTime\": " + end + "}}");
            int mark = g.Server.Requests.Count;
            var arena = OpenArena();
            Assert.Single(g.Sent(mark, "PVPService.getClimbList"));
            var rows = Rows<ArenaListItem>(arena.ListTable);
            Assert.Equal(3, rows.Length);
            Assert.Equal("挑战|第14名|Lv6|[FFFFCC]对手十四[-]|总战力: 800", g.Texts(rows[1].gameObject));
            Assert.Equal("当前排名: 15", arena.TopRank.text);
            Assert.Equal("[FFFFCC]今日还可挑战: 4", arena.TopAtkTimes.text);

            mark = g.Server.Requests.Count;
            g.Call(rows[1].gameObject, "AtkBtnClick");
            Assert.Equal("a14", (string)g.Sent(mark, "PVPService.arenaBattle").Single().Params["enemyId"]);
            Assert.StartsWith("[FFFFCC]冷却时间: 02:", arena.TopAtkTimes.text);
            Assert.Equal("[FFFFCC]今日已挑战: 2", arena.TopAtkDoneTimes.text);
            EndBattle();

            mark = g.Server.Requests.Count;
            g.Call(rows[1].gameObject, "AtkBtnClick");
            Assert.Equal("挑战冷却中，确认花费3钻石消除冷却吗？", Answer(false));
            Assert.Empty(g.Sent(mark, "PVPService.arenaBattle"));
        }

        // J35: a win may change ranks, so the ranking is fetched again and rebuilt.
        [Fact]
        public void ArenaWinReloadsTheRanking()
        {
            g.Server.SetReply("PVPService.arenaBattle", "{\"result\": true, " + Fight + ", \"arenaDr\": {\"challengeTimes\": 2, \"success\": 3}}");
            var arena = OpenArena();
            int mark = g.Server.Requests.Count;
            g.Call(Rows<ArenaListItem>(arena.ListTable)[1].gameObject, "AtkBtnClick");
            Assert.Single(g.Sent(mark, "PVPService.getClimbList"));
            EndBattle();
            Assert.Equal(3, Rows<ArenaListItem>(arena.ListTable).Length);
        }

        // J35: ranked 12th or worse, the player may only view a top-10 lineup (no challenge); the own row has no button.
        [Fact]
        public void ArenaTopTenShowsTheLineupOnly()
        {
            var rows = Rows<ArenaListItem>(OpenArena().ListTable);
            Assert.Equal("阵容", rows[0].AtkBtnLabel.text);
            Assert.False(rows[2].AtkBtn.gameObject.activeSelf);
            int mark = g.Server.Requests.Count;
            g.Call(rows[0].gameObject, "AtkBtnClick");
            Assert.Empty(g.Sent(mark));
            var view = Page<HeroArrViewController>();
            Assert.True(view.transform.parent == GlobalUtils.GetStretchGameObject().transform);
            Assert.Equal("总战力: 9000", view.LabelTotalBattlePower.text);
            Assert.Equal("Lv20 法师", view.LabelName.text);
            g.Call(view.gameObject, "OnBackBtnClick");
            Assert.True(Page<HeroArrViewController>() == null);
        }

        // J35: out of attempts, a challenge offers to buy one at 2 diamonds times the day's purchase number, capped at 20.
        [Fact]
        public void ArenaBuysAttemptsAtRisingPrice()
        {
            g.Server.SetReply("PVPService.buyArenaBattleQuota", "{\"arena\": {\"dr\": {\"challengeTimes\": 5, \"extra\": 1, \"buyTimes\": 3}}}");
            var arena = OpenArena("\"challengeTimes\": 5, \"buyTimes\": 2");
            Assert.Equal("[FFFFCC]今日还可挑战: 0", arena.TopAtkTimes.text);
            int mark = g.Server.Requests.Count;
            g.Call(Rows<ArenaListItem>(arena.ListTable)[1].gameObject, "AtkBtnClick");
            Assert.Equal("确认花费6钻石购买挑战次数?", Answer(true, 5));
            Assert.Equal("购买挑战次数成功!", Info());
            Assert.Single(g.Sent(mark, "PVPService.buyArenaBattleQuota"));
            Assert.Empty(g.Sent(mark, "PVPService.arenaBattle"));
            Assert.Equal("[FFFFCC]今日还可挑战: 1", arena.TopAtkTimes.text);

            arena = OpenArena("\"challengeTimes\": 5, \"buyTimes\": 11");
            g.Call(Rows<ArenaListItem>(arena.ListTable)[1].gameObject, "AtkBtnClick");
            Assert.Equal("确认花费20钻石购买挑战次数?", Answer(false));
        }

        // J35: the bottom line names the next daily win tier still ahead (config arenaBattleWinReward), until all are won;
        // the reward detail shows the configured text.
        [Fact]
        public void ArenaDailyWinRewards()
        {
            var arena = OpenArena("\"success\": 3");
            Assert.Equal("本日再胜[00FF00]2[-]场可获得：[00FF00]钻石x10[-]", arena.BottomRankItemReward.text);
            Assert.Equal("本日累积胜利[00FF00]10[-]场可获得：[00FF00]钻石x50[-]", arena.BottomRankItemReward2.text);
            arena = OpenArena("\"success\": 10");
            Assert.Equal("已全部获得本日累积胜利奖励", arena.BottomRankItemReward.text);

            g.Call(arena.gameObject, "ShowRewardDetail");
            var detail = Page<ArenaRewardDetailController>();
            Assert.Equal("每日累积胜利3/5/10场可获得奖励", detail.RewardDetailLabel.text);
            g.Call(detail.gameObject, "CloseButtonClicked");
            Assert.True(Page<ArenaRewardDetailController>() == null);
        }

        #endregion

        #region J36 掠夺

        /// <summary>Rob opens at level 22: the player passes the gate at that level, then is put back (no level-up shown).</summary>
        RobMainController OpenRob()
        {
            Navigation.Instance.DisplayMainPage();
            g.Frames();
            int level = GlobalData.Player.Level;
            GlobalData.Player.Level = 22;
            Navigation.Instance.DisplayRob();
            GlobalData.Player.Level = level;
            g.Frames();
            return Page<RobMainController>();
        }

        // J36: the rob list shows targets and the gold an attack costs; the first refresh of the day is free, the next costs diamonds
        // (refused when short); attacking a target sends ReaveBattle.
        [Fact]
        public void RobListRefreshAndAttack()
        {
            int mark = g.Server.Requests.Count;
            var rob = OpenRob();
            Assert.Single(g.Sent(mark, "PVPService.getReaveList"));
            var rows = Rows<RobListItem>(rob.RobTablePanel);
            Assert.Equal("Lv21|[FFFFCC]路人甲[-]|总战力: 1500|攻击消耗金币: 500", g.Texts(rows[0].gameObject));
            Assert.Equal("本日第1次|0", rob.RefreshLabel.text + "|" + rob.RefreshConsume.text);

            g.Call(rob.gameObject, "DoRefresh");
            Assert.Equal("确认刷新掠夺列表吗？", Answer(true));
            Assert.Single(g.Sent(mark, "PVPService.refreshReaveList"));
            Assert.Equal("[FFFFCC]路人丙[-]", Rows<RobListItem>(rob.RobTablePanel).Single().PlayerName.text);
            Assert.Equal("本日第2次|10", rob.RefreshLabel.text + "|" + rob.RefreshConsume.text);
            g.Call(rob.gameObject, "DoRefresh");
            Assert.Equal("确认消耗10钻石刷新掠夺列表吗？", Answer(false));
            int coin = GlobalData.Player.Coin;
            GlobalData.Player.Coin = 9 - GlobalData.Player.BoundCoin;
            g.Call(rob.gameObject, "DoRefresh", 0);
            GlobalData.Player.Coin = coin;
            Assert.Equal("钻石不足, 现在去充值?", Answer(false));
            Assert.Single(g.Sent(mark, "PVPService.refreshReaveList"));

            g.Server.SetReply("PVPService.ReaveBattle", "{\"result\": true, " + Fight + "}");
            mark = g.Server.Requests.Count;
            var row = Rows<RobListItem>(rob.RobTablePanel).Single();
            g.Call(row.gameObject, "AtkBtnClick");
            Assert.Equal("r3", (string)g.Sent(mark, "PVPService.ReaveBattle").Single().Params["robeeId"]);
            EndBattle();
            Assert.False(row.gameObject.activeSelf);
        }

        // J36: below level 22 rob stays shut.
        [Fact]
        public void RobOpensAtLevel22()
        {
            Navigation.Instance.DisplayMainPage();
            g.Frames();
            Navigation.Instance.DisplayRob();
            g.Frames();
            var info = Page<PopupClosableInfo>();
            Assert.Equal("掠夺22级开放, 请努力升级~", info.MsgLabel.text);
            Assert.Equal(Navigation.PrefabMainPage, Navigation.currentPageName);
            g.Call(info.gameObject, "CloseButtonClicked");
        }

        // J36: search by name opens at VIP5, refuses an empty name, costs diamonds by the day's count and lists what it finds.
        [Fact]
        public void RobSearchByName()
        {
            var rob = OpenRob();
            g.Call(rob.gameObject, "ShowSearchWindow");
            var info = Page<PopupClosableInfo>();
            Assert.Equal("搜索功能VIP5级开启", info.MsgLabel.text);
            g.Call(info.gameObject, "CloseButtonClicked");
            Assert.False(rob.SearchWindowGo.activeSelf);

            int vip = GlobalData.Player.Vip;
            GlobalData.Player.Vip = 5;
            g.Call(rob.gameObject, "ShowSearchWindow", 0);
            GlobalData.Player.Vip = vip;
            Assert.True(rob.SearchWindowGo.activeSelf);
            int mark = g.Server.Requests.Count;
            g.Call(rob.gameObject, "SearchRobByName");
            info = Page<PopupClosableInfo>();
            Assert.Equal("请输入玩家昵称", info.MsgLabel.text);
            g.Call(info.gameObject, "CloseButtonClicked");

            rob.SearchWindowInput.text = "目标丁";
            g.Call(rob.gameObject, "SearchRobByName");
            Assert.Equal("确认消耗20钻石进行搜索吗？\n搜索失败将不消耗钻石", Answer(true));
            Assert.Equal("目标丁", (string)g.Sent(mark, "PVPService.searchReavePlayer").Single().Params["playerName"]);
            Assert.Equal("搜索列表", rob.MainTitleLabel.text);
            Assert.Equal("[FFFFCC]目标丁[-]", Rows<RobListItem>(rob.SearchResultTablePanel).Single().PlayerName.text);
            Assert.Equal("本日第2次|40", rob.SearchLabel.text + "|" + rob.SearchConsume.text);
        }

        #endregion

        #region J37 战报

        // J37: the icon polls for reports; a new rob report pops up when tapped, is marked read, and revenge attacks the robber.
        [Fact]
        public void BattleReportPopsUpAndRevenges()
        {
            Navigation.Instance.DisplayMainPage();
            g.Frames();
            var icon = Page<BattleReportIcon>();
            int dt = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            g.Server.SetReply("BattleReportService.getBattleReport", "{\"battleReport\": {\"7\": {\"playerId\": \"p3\", \"playerName\": \"仇人乙\", \"gold\": 300, \"dt\": " + dt + ", \"type\": \"rob\"}}}");
            Assert.True(g.Until(() => icon.PromptNumLabel.text == "1", 400));
            g.Server.SetReply("BattleReportService.getBattleReport", "{}");

            int mark = g.Server.Requests.Count;
            g.Call(icon.gameObject, "OnBattleReportClick");
            var popup = Page<BattleReportPopup>();
            Assert.EndsWith("仇人乙掠夺了你300金币", popup.MsgLabel.text);
            Assert.True(popup.RobBtns.activeSelf && !popup.ArenaBtns.activeSelf);
            Assert.Equal(7, (int)g.Sent(mark, "BattleReportService.readBattleReport").Single().Params["reportKey"]);
            Assert.Equal("0", icon.PromptNumLabel.text);

            g.Server.SetReply("PVPService.ReaveBattle", "{\"result\": false, " + Fight + "}");
            g.Call(popup.gameObject, "OnRevengeBtnClick");
            Assert.Equal("p3", (string)g.Sent(mark, "PVPService.ReaveBattle").Single().Params["robeeId"]);
            EndBattle();
        }

        /// <summary>The main page's icon once its poll has fetched this one report.</summary>
        BattleReportIcon IconWithReport(string report)
        {
            Navigation.Instance.DisplayMainPage();
            g.Frames();
            var icon = Page<BattleReportIcon>();
            g.Server.SetReply("BattleReportService.getBattleReport", "{\"battleReport\": {" + report + "}}");
            Assert.True(g.Until(() => icon.PromptNumLabel.text == "1", 400));
            g.Server.SetReply("BattleReportService.getBattleReport", "{}");
            return icon;
        }

        // J37: an arena report offers the way to the arena; a rob report offers the enemy list; with none left the icon says so.
        [Fact]
        public void BattleReportLeadsToArenaOrEnemies()
        {
            var icon = IconWithReport("\"8\": {\"playerName\": \"榜首\", \"type\": \"arena\", \"rank\": 20, \"dt\": 1700000000}");
            g.Call(icon.gameObject, "OnBattleReportClick");
            var popup = Page<BattleReportPopup>();
            Assert.EndsWith("榜首在竞技场挑战了你, 你的排名变为第20名", popup.MsgLabel.text);
            g.Call(popup.gameObject, "OnArenaBtnClick");
            Assert.Equal(Navigation.PrefabActivity, Navigation.currentPageName);

            icon = IconWithReport("\"9\": {\"playerId\": \"p3\", \"playerName\": \"仇人乙\", \"gold\": 50, \"dt\": 1700000000}");
            g.Call(icon.gameObject, "OnBattleReportClick");
            g.Call(Page<BattleReportPopup>().gameObject, "OnEnemyListBtnClick");
            var friends = Page<FriendsMainController>();
            Assert.Equal(FriendsMainController.FriendsType.Enemy, friends.CurrType);
            Assert.Contains("仇人乙", Rows<FriendsListItem>(friends.FriendsListPanel).Select(r => r.TitleLabel.text));

            Navigation.Instance.DisplayMainPage();
            g.Frames();
            g.Call(Page<BattleReportIcon>().gameObject, "OnBattleReportClick", 5);
            Assert.Equal("无战报", Info());
        }

        #endregion

        #region J38 好友

        FriendsMainController OpenFriends()
        {
            Navigation.Instance.DisplayMainPage();
            g.Frames();
            Navigation.Instance.DisplayFriends();
            g.Frames();
            return Page<FriendsMainController>();
        }

        // J38: the friends page lists the player's friends; a name typed is added with addPlayer2List type 1.
        [Fact]
        public void FriendsAddByName()
        {
            var page = OpenFriends();
            Assert.Contains("好友甲", Rows<FriendsListItem>(page.FriendsListPanel).Select(r => r.TitleLabel.text));
            g.Server.SetReply("FriendService.addPlayer2List", "{\"player\": {\"_id\": \"p8\", \"name\": \"新朋友\", \"level\": 9}}");
            page.FriendNameInput.text = "新朋友";
            int mark = g.Server.Requests.Count;
            g.Call(page.gameObject, "OnAddFriendBtnClick", 5);
            var sent = g.Sent(mark, "FriendService.addPlayer2List").Single().Params;
            Assert.Equal("新朋友|1", (string)sent["playerName"] + "|" + (string)sent["type"]);
            Assert.Equal("添加好友成功", Info());
            g.Frames();
            Assert.Contains("新朋友", Rows<FriendsListItem>(page.FriendsListPanel).Select(r => r.TitleLabel.text));
            Assert.Equal("", page.FriendNameInput.text);

            mark = g.Server.Requests.Count;
            g.Call(Rows<FriendsListItem>(page.FriendsListPanel).First(r => r.TitleLabel.text == "新朋友").gameObject, "OnDelFriendBtnClick", 5);
            sent = g.Sent(mark, "FriendService.delPlayerFromList").Single().Params;
            Assert.Equal("新朋友|1", (string)sent["playerName"] + "|" + (string)sent["type"]);
            Assert.Equal("删除好友成功", Info());
            Assert.DoesNotContain("新朋友", Rows<FriendsListItem>(page.FriendsListPanel).Select(r => r.TitleLabel.text));
        }

        // J38: an empty name (or one of symbols only) is refused before any request.
        [Fact]
        public void FriendsRefuseAnEmptyName()
        {
            var page = OpenFriends();
            page.FriendNameInput.text = "[ff0000][-]";
            int mark = g.Server.Requests.Count;
            g.Call(page.gameObject, "OnAddFriendBtnClick", 5);
            Assert.Equal("请输入好友名字", Info());
            Assert.Empty(g.Sent(mark));
        }

        // J38: blacklisting a friend moves them to the blacklist tab (type 3), where they can be removed.
        [Fact]
        public void FriendsBlacklistAndRemove()
        {
            var page = OpenFriends();
            g.Server.SetReply("FriendService.addPlayer2List", "{\"player\": {\"_id\": \"p9\", \"name\": \"路人戊\", \"level\": 7}}");
            page.FriendNameInput.text = "路人戊";
            g.Call(page.gameObject, "OnAddFriendBtnClick");
            int mark = g.Server.Requests.Count;
            g.Call(Rows<FriendsListItem>(page.FriendsListPanel).First(r => r.TitleLabel.text == "路人戊").gameObject, "OnBlackBtnClick", 5);
            Assert.Equal("3", (string)g.Sent(mark, "FriendService.addPlayer2List").Single().Params["type"]);
            Assert.Equal("添加黑名单成功", Info());
            Assert.Equal(FriendsMainController.FriendsType.Black, page.CurrType);
            Assert.DoesNotContain(GlobalData.Player.FriendList, f => f.Name == "路人戊");
            var row = Rows<FriendsListItem>(page.FriendsListPanel).First(r => r.TitleLabel.text == "路人戊");
            Assert.True(row.DelBlackBtn.gameObject.activeSelf && !row.OpBtn.gameObject.activeSelf);

            g.Call(row.gameObject, "OnDelBlackBtnClick", 5);
            Assert.Equal("3", (string)g.Sent(mark, "FriendService.delPlayerFromList").Single().Params["type"]);
            Assert.Equal("删除黑名单成功", Info());
            Assert.DoesNotContain("路人戊", Rows<FriendsListItem>(page.FriendsListPanel).Select(r => r.TitleLabel.text));
        }

        // J38: a friend can be sparred with (qiecuoBattle); an enemy, on the enemy tab, can be avenged (ReaveBattle).
        [Fact]
        public void FriendsSparAndRevenge()
        {
            var page = OpenFriends();
            g.Server.SetReply("PVPService.qiecuoBattle", "{\"result\": true, " + Fight + "}");
            int mark = g.Server.Requests.Count;
            g.Call(Rows<FriendsListItem>(page.FriendsListPanel).First(r => r.TitleLabel.text == "好友甲").gameObject, "OnAtkBtnClick");
            Assert.Equal("p2", (string)g.Sent(mark, "PVPService.qiecuoBattle").Single().Params["playerId"]);
            EndBattle();

            g.Call(page.gameObject, "OnShowEnymyBtnClick");
            var enemy = Rows<FriendsListItem>(page.FriendsListPanel).First(r => r.TitleLabel.text == "仇人乙");
            Assert.True(enemy.AvengeBtn.gameObject.activeSelf && enemy.DelEnemyBtn.gameObject.activeSelf);
            g.Server.SetReply("PVPService.ReaveBattle", "{\"result\": false, " + Fight + "}");
            g.Call(enemy.gameObject, "OnAvengeBtnClick");
            Assert.Equal("p3", (string)g.Sent(mark, "PVPService.ReaveBattle").Single().Params["robeeId"]);
            EndBattle();
        }

        #endregion

        #region J53 聊天

        // J53: a friend's private chat opens the chat on that player; messages come from getMsg2 and are sent with sendMsg.
        [Fact]
        public void PrivateChatFromAFriend()
        {
            var page = OpenFriends();
            var friend = Rows<FriendsListItem>(page.FriendsListPanel).First(r => r.TitleLabel.text == "好友甲");
            g.Server.SetReply("ChatService.getMsg2", "[{\"from\": \"p2\", \"fromM\": \"好友甲\", \"to\": \"p1\", \"type\": 1, \"content\": \"你好\"}]");
            int mark = g.Server.Requests.Count;
            g.Call(friend.gameObject, "OnChatBtnClick");
            g.Server.SetReply("ChatService.getMsg2", "[]");
            var chat = Page<ChatMainController>();
            Assert.Equal("好友甲", chat.InputTarget.text);
            Assert.NotEmpty(g.Sent(mark, "ChatService.getMsg2"));
            Assert.Contains("[0c82f5][私聊][-][f0ce87][好友甲][-]对[f0ce87][我][-]说[-][ffffff]:你好", chat.LabelMessages.text);

            chat.InputMsg.text = "在吗";
            g.Call(chat.gameObject, "OnSendBtnClick");
            var sent = g.Sent(mark, "ChatService.sendMsg").Single().Params;
            Assert.Equal("好友甲|1|在吗", (string)sent["to"] + "|" + (int)sent["type"] + "|" + (string)sent["content"]);
            Assert.Equal("", chat.InputMsg.text);

            mark = g.Server.Requests.Count;
            g.Call(chat.gameObject, "OnSendBtnClick", 5);
            Assert.Equal("请输入聊天内容", Info());
            Assert.Empty(g.Sent(mark, "ChatService.sendMsg"));
        }

        #endregion
    }
}
