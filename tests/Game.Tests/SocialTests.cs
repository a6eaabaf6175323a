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

        const string Content = "Navigation/ContentPanel/", Arena = Content + "ActivityMainPage(Clone)/ActivityDetail/ArenaMainPage(Clone)/",
            Rob = Content + "RobMainPage(Clone)/", Friends = Content + "FriendsMainPage(Clone)/", Chat = Content + "ChatMainPage(Clone)/",
            Report = Content + "MainPage(Clone)/BattleReportIcon/ReportButton";

        // A one-round fight, enough for the battle replay to start.
        const string Fight = "\"battleData\": {\"battler2Name\": \"对手\", \"battler1\": [{\"heroId\": 124, \"level\": 1, \"hp\": 300}], \"battler2\": [{\"heroId\": 125, \"level\": 1, \"hp\": 200}]}, "
            + "\"battleLog\": [[[{\"playerId\": \"battler1\", \"skillId\": -1, \"damage\": [-120]}]]]";

        static string Info() => PopupInfo.Instances.Count > 0 ? PopupInfo.Instances.Last().MsgLabel.text : null;

        string ReplyFile(string name) => System.IO.File.ReadAllText(System.IO.Path.Combine(g.Server.DataPath, "replies", name + ".json"));

        /// <summary>A tap on the child at path of the component's object.</summary>
        void TapIn(Component c, string path, int frames = 40) => g.Tap(c.transform.Find(path).gameObject, frames);

        /// <summary>The confirm box on show: its text, then answered by a tap (yes or no).</summary>
        string Answer(bool yes, int frames = 40)
        {
            var box = MessageBox.PopupConfirmWindow;
            Assert.True(box != null && box.gameObject.activeInHierarchy);
            string text = box.MsgLabel.text;
            TapIn(box, yes ? "ConfirmBtn" : "CancelBtn", frames);
            return text;
        }

        static T Page<T>() where T : Component
        {
            var all = Object.FindObjectsOfType(typeof(T));
            return all.Length == 0 ? null : (T)all[all.Length - 1];
        }

        static T[] Rows<T>(string table) where T : Component =>
            Host.Find(table).GetComponentsInChildren<T>().Where(r => r.gameObject.activeInHierarchy).ToArray();

        static string[] Names() => Rows<FriendsListItem>(Friends + "FriendsListPanel").Select(r => r.TitleLabel.text).ToArray();

        #region 竞技场

        /// <summary>The hub's arena, the ranking answered from its reply file (the day's counters the kept player's), or with the counters dr if given.</summary>
        ArenaMainController OpenArena(string dr = null)
        {
            var list = ReplyFile("PVPService.getClimbList");
            g.Server.SetReply("PVPService.getClimbList", dr == null ? list : list.Replace("\"@arena/dr\"", "{" + dr + "}"));
            g.OpenActivity("ArenaBtn");
            return Page<ArenaMainController>();
        }

        // The hub opens the ranking; challenging a listed player sends arenaBattle, and a loss starts the cooldown.
        [Fact]
        public void ArenaChallengeLossStartsTheCooldown()
        {
            int end = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 170;
            g.Server.SetReply("PVPService.arenaBattle", "{\"result\": false, " + Fight + ", \"arenaDr\": {\"challengeTimes\": 2, \"success\": 2, \"freezeEndTime\": " + end + "}}");
            int mark = g.Server.Requests.Count;
            var arena = OpenArena("\"challengeTimes\": 1");
            Assert.Single(g.Sent(mark, "PVPService.getClimbList"));
            Assert.Equal(3, Rows<ArenaListItem>(Arena + "ListTable").Length);
            Assert.Equal("挑战|第14名|Lv6|[FFFFCC]对手十四[-]|总战力: 800", g.Texts(g.Find(Arena + "ListTable/ArenaListItem(Clone)#2")));
            Assert.Equal("当前排名: 15|[FFFFCC]今日还可挑战: 9", arena.TopRank.text + "|" + arena.TopAtkTimes.text);

            mark = g.Server.Requests.Count;
            g.Tap(Arena + "ListTable/ArenaListItem(Clone)#2/AtkBtn");
            Assert.Equal("a14", (string)g.Sent(mark, "PVPService.arenaBattle").Single().Params["enemyId"]);
            Assert.StartsWith("[FFFFCC]冷却时间: 02:", arena.TopAtkTimes.text);
            Assert.Equal("[FFFFCC]今日已挑战: 2", arena.TopAtkDoneTimes.text);
        }

        // During the cooldown (as the ranking reports it) a challenge asks for a diamond per started minute; declining sends nothing.
        [Fact]
        public void ArenaCooldownAsksForDiamonds()
        {
            OpenArena("\"challengeTimes\": 1, \"freezeEndTime\": " + ((int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 130));
            int mark = g.Server.Requests.Count;
            g.Tap(Arena + "ListTable/ArenaListItem(Clone)#2/AtkBtn");
            Assert.Equal("挑战冷却中，确认花费3钻石消除冷却吗？", Answer(false));
            Assert.Empty(g.Sent(mark, "PVPService.arenaBattle"));
        }

        // A win may change ranks, so the ranking is fetched again; it counts the fight.
        [Fact]
        public void ArenaWinReloadsTheRanking()
        {
            g.Server.SetReply("PVPService.arenaBattle", null);     // the reply file's win
            var arena = OpenArena();
            int mark = g.Server.Requests.Count, done = int.Parse(arena.TopAtkDoneTimes.text.Split(' ')[1]);
            g.Tap(Arena + "ListTable/ArenaListItem(Clone)#2/AtkBtn");
            Assert.Single(g.Sent(mark, "PVPService.arenaBattle"));
            Assert.Single(g.Sent(mark, "PVPService.getClimbList"));
            Assert.Equal("[FFFFCC]今日已挑战: " + (done + 1), arena.TopAtkDoneTimes.text);
        }

        // Ranked 12th or worse, the player may only view a top-10 lineup (no challenge), hero by hero; the own row has no button.
        [Fact]
        public void ArenaTopTenShowsTheLineupOnly()
        {
            OpenArena();
            var rows = Rows<ArenaListItem>(Arena + "ListTable");
            Assert.Equal("阵容", rows[0].AtkBtnLabel.text);
            Assert.False(rows[2].AtkBtn.gameObject.activeSelf);
            Assert.Equal("第15名|Lv30|[FFFFCC]玩家一[-]|总战力: 343", g.Texts(rows[2].gameObject));     // the kept player's own row
            int mark = g.Server.Requests.Count;
            g.Tap(rows[0].AtkBtn.gameObject);
            Assert.Empty(g.Sent(mark));
            var view = Page<HeroArrViewController>();
            Assert.True(view.transform.parent == GlobalUtils.GetStretchGameObject().transform);
            Assert.Equal("总战力: 9000|Lv20 法师", view.LabelTotalBattlePower.text + "|" + view.LabelName.text);
            TapIn(view, "Heros/Hero1");
            Assert.Equal("Lv18 剑士", view.LabelName.text);
            TapIn(view, "BackBtn");
            Assert.True(Page<HeroArrViewController>() == null);
        }

        // The top-10 lineup shows each hero's skills, not the add-skill icon.
        [Fact]
        public void ArenaLineupShowsTheHeroSkills()
        {
            g.Server.SetReply("PVPService.getClimbList", ReplyFile("PVPService.getClimbList").Replace("\"skills\": []", "\"skills\": [{\"skillId\": 1, \"lvl\": 2}]"));
            try { g.OpenActivity("ArenaBtn"); g.Tap(Rows<ArenaListItem>(Arena + "ListTable")[0].AtkBtn.gameObject); }
            finally { g.Server.SetReply("PVPService.getClimbList", null); }
            var skill = Page<HeroArrViewController>().Skills[0];
            Assert.Equal("Lv2", skill.LabelSkillLevel.text);
            Assert.False(skill.IconAddSkill.gameObject.activeSelf);
        }

        // Out of attempts, a challenge offers to buy one at 2 diamonds times the day's purchase number, capped at 20.
        [Fact]
        public void ArenaBuysAttemptsAtRisingPrice()
        {
            g.Server.SetReply("PVPService.buyArenaBattleQuota", "{\"arena\": {\"dr\": {\"challengeTimes\": 10, \"extra\": 1, \"buyTimes\": 3}}}");
            var arena = OpenArena("\"challengeTimes\": 10, \"buyTimes\": 2");   // VIP5: 10 a day
            Assert.Equal("[FFFFCC]今日还可挑战: 0", arena.TopAtkTimes.text);
            int mark = g.Server.Requests.Count;
            g.Tap(Arena + "ListTable/ArenaListItem(Clone)#2/AtkBtn");
            Assert.Equal("确认花费6钻石购买挑战次数?", Answer(true, 5));
            Assert.Equal("购买挑战次数成功!", Info());
            Assert.Single(g.Sent(mark, "PVPService.buyArenaBattleQuota"));
            Assert.Empty(g.Sent(mark, "PVPService.arenaBattle"));
            Assert.Equal("[FFFFCC]今日还可挑战: 1", arena.TopAtkTimes.text);

            OpenArena("\"challengeTimes\": 10, \"buyTimes\": 11");
            g.Tap(Arena + "ListTable/ArenaListItem(Clone)#2/AtkBtn");
            Assert.Equal("确认花费20钻石购买挑战次数?", Answer(false));
        }

        // The bottom line names the next daily win tier still ahead (config arenaBattleWinReward), until all are won;
        // the reward detail shows the configured text.
        [Fact]
        public void ArenaDailyWinRewards()
        {
            var arena = OpenArena("\"success\": 3");
            Assert.Equal("本日再胜[00FF00]2[-]场可获得：[00FF00]钻石x10[-]", arena.BottomRankItemReward.text);
            Assert.Equal("本日累积胜利[00FF00]10[-]场可获得：[00FF00]钻石x50[-]", arena.BottomRankItemReward2.text);
            arena = OpenArena("\"success\": 10");
            Assert.Equal("已全部获得本日累积胜利奖励", arena.BottomRankItemReward.text);

            g.Tap(Arena + "RewardDetailBtn");
            var detail = Page<ArenaRewardDetailController>();
            Assert.Equal("每日累积胜利3/5/10场可获得奖励", detail.RewardDetailLabel.text);
            TapIn(detail, "CloseBtn");
            Assert.True(Page<ArenaRewardDetailController>() == null);
        }

        #endregion

        #region 掠夺

        RobMainController OpenRob()
        {
            g.Tap("Navigation/BottomBtns/BtnRob");
            return Page<RobMainController>();
        }

        // The rob list shows targets and the gold an attack costs at the player's level; the first refresh of the day is free,
        // the next costs diamonds (refused when short); attacking a target sends ReaveBattle, and a win takes it off the list.
        [Fact]
        public void RobListRefreshAndAttack()
        {
            int mark = g.Server.Requests.Count;
            var rob = OpenRob();
            Assert.Single(g.Sent(mark, "PVPService.getReaveList"));
            Assert.Equal("Lv21|[FFFFCC]路人甲[-]|总战力: 1500|攻击消耗金币: 3000", g.Texts(Rows<RobListItem>(Rob + "RobListGo/RobTablePanel")[0].gameObject));
            Assert.Equal("本日第1次|0", rob.RefreshLabel.text + "|" + rob.RefreshConsume.text);

            g.Tap(Rob + "RefreshBtn");
            Assert.Equal("确认刷新掠夺列表吗？", Answer(true));
            Assert.Single(g.Sent(mark, "PVPService.refreshReaveList"));
            Assert.Equal("[FFFFCC]路人丙[-]", Rows<RobListItem>(Rob + "RobListGo/RobTablePanel").Single().PlayerName.text);
            Assert.Equal("本日第2次|10", rob.RefreshLabel.text + "|" + rob.RefreshConsume.text);
            g.Tap(Rob + "RefreshBtn");
            Assert.Equal("确认消耗10钻石刷新掠夺列表吗？", Answer(false));
            int coin = GlobalData.Player.Coin;
            GlobalData.Player.Coin = 9 - GlobalData.Player.BoundCoin;
            g.Tap(Rob + "RefreshBtn", 0);
            GlobalData.Player.Coin = coin;
            Assert.Equal("钻石不足, 现在去充值?", Answer(false));
            Assert.Single(g.Sent(mark, "PVPService.refreshReaveList"));

            g.Server.SetReply("PVPService.ReaveBattle", "{\"result\": true, " + Fight + "}");
            mark = g.Server.Requests.Count;
            var row = Rows<RobListItem>(Rob + "RobListGo/RobTablePanel").Single();
            g.Tap(row.AtkBtn.gameObject);
            Assert.Equal("r3", (string)g.Sent(mark, "PVPService.ReaveBattle").Single().Params["robeeId"]);
            Assert.False(row.gameObject.activeSelf);
        }

        // Below level 22 rob stays shut (the refusal, at a level lowered for the check and put back).
        [Fact]
        public void RobOpensAtLevel22()
        {
            int level = GlobalData.Player.Level;
            GlobalData.Player.Level = 21;
            g.Tap("Navigation/BottomBtns/BtnRob", 0);
            GlobalData.Player.Level = level;
            g.Frames();
            var info = Page<PopupClosableInfo>();
            Assert.Equal("掠夺22级开放, 请努力升级~", info.MsgLabel.text);
            Assert.Equal(Navigation.PrefabMainPage, Navigation.currentPageName);
            TapIn(info, "CloseBtn");
        }

        // At VIP5 the search sends the typed name at the day's diamond price and lists what it finds.
        [Fact]
        public void RobSearchByName()
        {
            var rob = OpenRob();
            g.Tap(Rob + "SearchBtn");
            rob.SearchWindowInput.text = "目标丁";    // typed, as Play's type does
            int mark = g.Server.Requests.Count;
            g.Tap(Rob + "SearchWindowGo/SearchConfirmBtn");
            Assert.Equal("确认消耗20钻石进行搜索吗？\n搜索失败将不消耗钻石", Answer(true));
            Assert.Equal("目标丁", (string)g.Sent(mark, "PVPService.searchReavePlayer").Single().Params["playerName"]);
            Assert.Equal("[FFFFCC]目标丁[-]", Rows<RobListItem>(Rob + "SearchListGo/SearchResultTablePanel").Single().PlayerName.text);
            Assert.Equal("本日第2次|40", rob.SearchLabel.text + "|" + rob.SearchConsume.text);
        }

        #endregion

        #region 战报

        /// <summary>The main page's icon once its poll has fetched this one report (null: the reply file's), then no more reports.</summary>
        BattleReportIcon IconWithReport(string report = null)
        {
            if (report != null) g.Server.SetReply("BattleReportService.getBattleReport", "{\"battleReport\": {" + report + "}}");
            g.Tap("Navigation/BottomBtns/BtnHome");
            var icon = Page<BattleReportIcon>();
            Assert.True(g.Until(() => icon.PromptNumLabel.text == "1", 400));
            g.Server.SetReply("BattleReportService.getBattleReport", "{}");
            return icon;
        }

        // The icon polls for reports; the rob report pops up when tapped, is marked read (the next poll no longer brings it),
        // and revenge attacks the robber.
        [Fact]
        public void BattleReportPopsUpAndRevenges()
        {
            var icon = IconWithReport();
            int mark = g.Server.Requests.Count;
            g.Tap(Report);
            var popup = Page<BattleReportPopup>();
            Assert.EndsWith("仇人乙掠夺了你300金币", popup.MsgLabel.text);
            Assert.True(popup.RobBtns.activeSelf && !popup.ArenaBtns.activeSelf);
            Assert.Equal(1, (int)g.Sent(mark, "BattleReportService.readBattleReport").Single().Params["reportKey"]);
            Assert.Equal("0", icon.PromptNumLabel.text);
            g.Server.SetReply("BattleReportService.getBattleReport", null);
            Assert.True(g.Until(() => g.Sent(mark, "BattleReportService.getBattleReport").Count > 0));
            g.Frames(2);
            Assert.Equal("0", icon.PromptNumLabel.text);

            g.Server.SetReply("PVPService.ReaveBattle", "{\"result\": false, " + Fight + "}");
            TapIn(popup, "RobBtns/RevengeBtn");
            Assert.Equal("p3", (string)g.Sent(mark, "PVPService.ReaveBattle").Single().Params["robeeId"]);
        }

        // An arena report offers the way to the arena; a rob report offers the enemy list; closing chooses nothing,
        // and with no report left the button hides.
        [Fact]
        public void BattleReportLeadsToArenaOrEnemies()
        {
            IconWithReport("\"8\": {\"playerName\": \"榜首\", \"type\": \"arena\", \"rank\": 20, \"dt\": 1700000000}");
            g.Tap(Report);
            var popup = Page<BattleReportPopup>();
            Assert.EndsWith("榜首在竞技场挑战了你, 你的排名变为第20名", popup.MsgLabel.text);
            TapIn(popup, "ArenaBtns");
            Assert.Equal(Navigation.PrefabActivity, Navigation.currentPageName);

            IconWithReport("\"9\": {\"playerId\": \"p3\", \"playerName\": \"仇人乙\", \"gold\": 50, \"dt\": 1700000000}");
            g.Tap(Report);
            int mark = g.Server.Requests.Count;
            TapIn(Page<BattleReportPopup>(), "CloseBtn");
            Assert.True(Page<BattleReportPopup>() == null);
            Assert.Empty(g.Sent(mark, "PVPService.ReaveBattle"));
            Assert.False(g.Find(Report).activeSelf);

            IconWithReport("\"10\": {\"playerId\": \"p3\", \"playerName\": \"仇人乙\", \"gold\": 50, \"dt\": 1700000000}");
            g.Server.SetReply("BattleReportService.getBattleReport", null);
            g.Tap(Report);
            TapIn(Page<BattleReportPopup>(), "RobBtns/EnemyListBtn");
            Assert.Equal(FriendsMainController.FriendsType.Enemy, Page<FriendsMainController>().CurrType);
            Assert.Contains("仇人乙", Names());
        }

        #endregion

        #region 好友

        /// <summary>The friends page with this name typed and added.</summary>
        void AddFriend(string name)
        {
            g.Tap("Navigation/BottomBtns/BtnFriends");
            g.Find(Friends + "FriendNameInput").GetComponent<UIInput>().text = name;
            g.Tap(Friends + "AddFriendBtn", 5);
        }

        /// <summary>The row of this name, tapped open when it is a friend's (its buttons show under ItemSub).</summary>
        FriendsListItem Row(string name, bool open = true)
        {
            var row = Rows<FriendsListItem>(Friends + "FriendsListPanel").First(r => r.TitleLabel.text == name);
            if (open) g.Tap(row.gameObject);
            return row;
        }

        // The friends page lists the player's friends; a name typed is added with addPlayer2List type 1 and deleted again;
        // a friend's row spars (qiecuoBattle) with that player.
        [Fact]
        public void FriendsAddAndDelete()
        {
            int mark = g.Server.Requests.Count;
            AddFriend("新朋友");
            var sent = g.Sent(mark, "FriendService.addPlayer2List").Single().Params;
            Assert.Equal("新朋友|1", (string)sent["playerName"] + "|" + (string)sent["type"]);
            Assert.Equal("添加好友成功", Info());
            g.Frames();
            Assert.Contains("好友甲", Names());
            Assert.Contains("新朋友", Names());
            Assert.Equal("", g.Find(Friends + "FriendNameInput").GetComponent<UIInput>().text);

            mark = g.Server.Requests.Count;
            TapIn(Row("新朋友"), "ItemSub/DelFriendBtn", 5);
            sent = g.Sent(mark, "FriendService.delPlayerFromList").Single().Params;
            Assert.Equal("新朋友|1", (string)sent["playerName"] + "|" + (string)sent["type"]);
            Assert.Equal("删除好友成功", Info());
            Assert.DoesNotContain("新朋友", Names());

            TapIn(Row("好友甲"), "ItemSub/AtkBtn");
            Assert.Equal("p2", (string)g.Sent(mark, "PVPService.qiecuoBattle").Single().Params["playerId"]);
        }

        // An empty name (or one of symbols only) is refused before any request; back leads home.
        [Fact]
        public void FriendsRefuseAnEmptyName()
        {
            int mark = g.Server.Requests.Count;
            AddFriend("[ff0000][-]");
            Assert.Equal("请输入好友名字", Info());
            Assert.Empty(g.Sent(mark, "FriendService.addPlayer2List"));
            g.Tap(Friends + "BackBtn");
            Assert.Equal(Navigation.PrefabMainPage, Navigation.currentPageName);
        }

        // Blacklisting a friend moves them to the blacklist tab (type 3), where they can be removed.
        [Fact]
        public void FriendsBlacklistAndRemove()
        {
            AddFriend("路人戊");
            int mark = g.Server.Requests.Count;
            TapIn(Row("路人戊"), "ItemSub/BlackBtn", 5);
            Assert.Equal("3", (string)g.Sent(mark, "FriendService.addPlayer2List").Single().Params["type"]);
            Assert.Equal("添加黑名单成功", Info());
            Assert.Equal(FriendsMainController.FriendsType.Black, Page<FriendsMainController>().CurrType);
            Assert.DoesNotContain(GlobalData.Player.FriendList, f => f.Name == "路人戊");
            var row = Row("路人戊", false);
            Assert.True(row.DelBlackBtn.gameObject.activeSelf && !row.OpBtn.gameObject.activeSelf);

            TapIn(row, "DelBlackBtn", 5);
            Assert.Equal("3", (string)g.Sent(mark, "FriendService.delPlayerFromList").Single().Params["type"]);
            Assert.Equal("删除黑名单成功", Info());
            Assert.DoesNotContain("路人戊", Names());
        }

        // The tabs show each list; an enemy can be deleted (type 2) or avenged (ReaveBattle).
        [Fact]
        public void FriendsTabsAndEnemies()
        {
            g.Tap("Navigation/BottomBtns/BtnFriends");
            g.Tap(Friends + "TabGroup/Black2");
            Assert.Equal(new[] { "黑名单丙" }, Names());
            g.Tap(Friends + "TabGroup/Friend0");
            Assert.Contains("好友甲", Names());
            g.Tap(Friends + "TabGroup/Enemy1");
            var enemy = Row("仇人丁", false);
            Assert.True(enemy.AvengeBtn.gameObject.activeSelf && enemy.DelEnemyBtn.gameObject.activeSelf);
            int mark = g.Server.Requests.Count;
            TapIn(enemy, "DelEnemyBtn", 5);
            var sent = g.Sent(mark, "FriendService.delPlayerFromList").Single().Params;
            Assert.Equal("仇人丁|2", (string)sent["playerName"] + "|" + (string)sent["type"]);
            Assert.Equal("删除敌人成功", Info());
            Assert.Equal(new[] { "仇人乙" }, Names());

            g.Server.SetReply("PVPService.ReaveBattle", "{\"result\": false, " + Fight + "}");
            TapIn(Row("仇人乙", false), "AvengeBtn");
            Assert.Equal("p3", (string)g.Sent(mark, "PVPService.ReaveBattle").Single().Params["robeeId"]);
        }

        #endregion

        #region 聊天

        /// <summary>A message typed and sent.</summary>
        void Send(string text, int frames = 40)
        {
            g.Find(Chat + "Bottom/InputMsg").GetComponent<UIInput>().text = text;
            g.Tap(Chat + "Bottom/SendBtn", frames);
        }

        // The main page's chat line opens the world chat; a message sent (sendMsg) comes back from getMsg2 and shows;
        // an empty one is refused; back leads home.
        [Fact]
        public void ChatSendsAndShowsTheWorldMessage()
        {
            g.Tap(Content + "MainPage(Clone)/LabelChat");
            var chat = Page<ChatMainController>();
            int mark = g.Server.Requests.Count;
            Send("大家好");
            var sent = g.Sent(mark, "ChatService.sendMsg").Single().Params;
            Assert.Equal("0|大家好", (int)sent["type"] + "|" + (string)sent["content"]);
            Assert.EndsWith("[65bb2c][世界][-][f0ce87][我][-][ffffff]:大家好", chat.LabelMessages.text);
            Assert.Equal("", chat.InputMsg.text);

            mark = g.Server.Requests.Count;
            Send(" ", 5);
            Assert.Equal("请输入聊天内容", Info());
            Assert.Empty(g.Sent(mark, "ChatService.sendMsg"));
            g.Tap(Chat + "BackBtn");
            Assert.Equal(Navigation.PrefabMainPage, Navigation.currentPageName);
        }

        // A friend's private chat opens the chat on that player, shows what they sent and sends to them (type 1);
        // the world tab hides private lines, and a private message needs a target.
        [Fact]
        public void PrivateChatFromAFriend()
        {
            g.Tap("Navigation/BottomBtns/BtnFriends");
            g.Server.SetReply("ChatService.getMsg2", "[{\"from\": \"p2\", \"fromM\": \"好友甲\", \"to\": \"p1\", \"type\": 1, \"content\": \"你好\"}]");
            TapIn(Row("好友甲"), "ItemSub/ChatBtn");
            g.Server.SetReply("ChatService.getMsg2", null);
            var chat = Page<ChatMainController>();
            Assert.Equal("好友甲", chat.InputTarget.text);
            Assert.Contains("[0c82f5][私聊][-][f0ce87][好友甲][-]对[f0ce87][我][-]说[-][ffffff]:你好", chat.LabelMessages.text);

            int mark = g.Server.Requests.Count;
            Send("在吗");
            var sent = g.Sent(mark, "ChatService.sendMsg").Single().Params;
            Assert.Equal("好友甲|1|在吗", (string)sent["to"] + "|" + (int)sent["type"] + "|" + (string)sent["content"]);
            Assert.EndsWith("说[-][ffffff]:在吗", chat.LabelMessages.text);
            g.Tap(Chat + "NavigationBtns/WorldBtn");
            Assert.DoesNotContain("在吗", chat.LabelMessages.text);

            g.Tap(Chat + "NavigationBtns/PrivateBtn");
            chat.InputTarget.text = "";
            mark = g.Server.Requests.Count;
            Send("喂", 5);
            Assert.Equal("请输入私聊对象", Info());
            Assert.Empty(g.Sent(mark, "ChatService.sendMsg"));
        }

        #endregion
    }
}
