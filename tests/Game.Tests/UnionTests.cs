using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // 公会: the union page from the bottom bar, by taps; the player joins by creating a union (Union.create's reply).
    [Collection("game")]
    public class UnionTests : IDisposable
    {
        const string P = "Navigation/ContentPanel/PanelUnion(Clone)/", Apply = P + "ApplyUnionPanel/", Info = P + "MaintainUnionPanel/UnionInfo/",
            Members = P + "MaintainUnionPanel/UnionMember/", Welfare = P + "MaintainUnionPanel/UnionWelfare/", Act = P + "MaintainUnionPanel/UnionActivity/";
        readonly GameFixture g;
        readonly List<string> replies = new();
        public UnionTests(GameFixture g) { this.g = g; g.Home(); }

        GameObject Open()
        {
            g.Tap("Navigation/BottomBtns/BtnUnion");
            return g.Find(P.TrimEnd('/'));
        }

        // The player creates a union (and so joins it; free here, its costs are CreatesAUnion's), then opens the tab, if one is named.
        GameObject Join(string tab = null)
        {
            Reply("Union.create", "{\"_id\": 9, \"name\": \"$unionName\"}", "{\"unionInfo\": {\"name\": \"$unionName\"}}");
            var page = Open();
            g.Tap(Apply + "BtnCreateUnion");
            Type(Apply + "windowCreateUnion/InputCreateUnion", "新会");
            g.Tap(Apply + "windowCreateUnion/CreateBtn");
            if (tab != null) g.Tap(P + "NavigationBtns2/" + tab);
            return page;
        }

        void Type(string path, string text) => g.Find(path).GetComponent<UIInput>().text = text;
        void Tap(Component c, string child, int frames = 40) => g.Tap(c.transform.Find(child).gameObject, frames);
        void Confirm() => Tap(MessageBox.PopupConfirmWindow, "ConfirmBtn");
        void Reply(string service, string data, string player = null) { replies.Add(service); g.Server.SetReply(service, data, player); }
        string Label(string path) => g.Find(path).GetComponent<UILabel>().text;
        static T Find<T>() where T : Component => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault();
        static string Msg => string.Join("|", PopupInfo.Instances.Select(p => p.MsgLabel.text));
        static int Coins() => GameFixture.Held("31013");     // 公会硬币
        static string Union(string more) => "{\"_id\": 9, \"name\": \"新会\", \"presidentM\": \"玩家一\", \"memberAmount\": 2, " + more + "}";

        // The replies set back, and the player loaded again from the server (who is in no union): a fresh log-in.
        public void Dispose()
        {
            foreach (var s in replies) g.Server.SetReply(s, null);
            g.Launch();
        }

        // Without a union the page lists the unions (the one applied to marked); the player applies, reads his
        // applications and finds a union by name; the dynamic button then leads back to the list.
        [Fact]
        public void BrowsesAppliesAndSearches()
        {
            int mark = g.Server.Requests.Count;
            var apply = Open().GetComponentInChildren<PanelUnionApply>();
            Assert.Single(g.Sent(mark, "Union.getApplyRecords"));
            var rows = apply.ItemContainer.GetComponentsInChildren<ItemApplyUnion>();
            Assert.Equal(new[] { "Lv2 天下", "Lv1 风云" }, rows.Select(r => r.LabelUnionName.text));
            Assert.Equal(("12/25", "等待批准"), (rows[0].LabelMemberNum.text, rows[1].ApplyBtn.ButtonText));
            Assert.Equal("公会总数:7   第1页", apply.LabelTotalInfo.text);
            Tap(rows[0], "ApplyBtn");
            Assert.Equal(1, (int)g.Sent(mark, "Union.applyJoin").Single().Params["unionId"]);
            Assert.Equal("等待批准", rows[0].ApplyBtn.ButtonText);
            g.Tap(apply.ApplyGroupBtns.switchBtns[1].gameObject);
            var record = apply.ItemContainer.GetComponentsInChildren<ItemApplyUnion>().Single();
            Assert.Equal("Lv1 风云", record.LabelUnionName.text);
            Assert.False(record.ApplyBtn.gameObject.activeSelf);
            g.Tap(Apply + "DynamicBtn");
            Type(Apply + "windowSearchUnion/InputUnionName", "明月");
            g.Tap(Apply + "windowSearchUnion/DynamicBtn");
            Assert.Equal("明月", (string)g.Sent(mark, "Union.search").Single().Params["unionName"]);
            Assert.Equal("Lv1 明月", apply.ItemContainer.GetComponentsInChildren<ItemApplyUnion>().Single().LabelUnionName.text);
            Assert.Equal("公会列表", apply.DynamicBtn.ButtonText);
            g.Tap(Apply + "DynamicBtn");
            Assert.Equal(2, g.Sent(mark, "Union.getUnionList").Count);
            Assert.Equal("搜索公会", apply.DynamicBtn.ButtonText);
        }

        // 7 unions make two pages of 5; next asks for the second and is then disabled, previous goes back.
        [Fact]
        public void PagesThroughUnions()
        {
            var apply = Open().GetComponentInChildren<PanelUnionApply>();
            Assert.False(apply.PreBtn.isEnabled);
            int mark = g.Server.Requests.Count;
            g.Tap(Apply + "NextBtn");
            Assert.Equal(5, (int)g.Sent(mark, "Union.getUnionList").Single().Params["start"]);
            Assert.Equal("公会总数:7   第2页", apply.LabelTotalInfo.text);
            Assert.False(apply.NextBtn.isEnabled);
            g.Tap(Apply + "PreBtn");
            Assert.Equal(0, (int)g.Sent(mark, "Union.getUnionList")[1].Params["start"]);
            Assert.True(apply.NextBtn.isEnabled);
        }

        // The create window shows the costs of main/createUnionLimit, which the creation takes; the union created (its name
        // trimmed) has the player as member, and the page turns to its info.
        [Fact]
        public void CreatesAUnion()
        {
            var win = Open().GetComponentInChildren<PanelUnionApply>().windowCreateUnion;
            g.Tap(Apply + "BtnCreateUnion");
            Assert.Equal("建立公会需要花费钻石x50([fe8311]已满足[-])", win.LabelDesc1.text);
            Assert.Equal("需要花费金币x2000([fe8311]已满足[-])", win.LabelDesc2.text);
            var p = GlobalData.Player;
            (int mark, int coin, long gold) = (g.Server.Requests.Count, p.Coin, p.Gold);
            Type(Apply + "windowCreateUnion/InputCreateUnion", " 同盟 ");
            g.Tap(Apply + "windowCreateUnion/CreateBtn");
            Assert.Equal("同盟", (string)g.Sent(mark, "Union.create").Single().Params["unionName"]);
            Assert.Equal((coin - 50, gold - 2000), (p.Coin, p.Gold));
            Assert.Equal(9, GlobalData.Player.UnionId);
            Assert.Equal(9, (int)g.Sent(mark, "Union.getUnion").Single().Params["unionId"]);
            Assert.Equal("Lv2 同盟", Label(Info + "ItemSummary/LabelUnionName"));
            Assert.Equal("1500/3000", Label(Info + "ItemSummary/SliderExp/LabelExpInfo"));
        }

        // Creation is refused below level 18, and for a name over 16 characters or with a bad word.
        [Fact]
        public void CreationRules()
        {
            var win = Open().GetComponentInChildren<PanelUnionApply>().windowCreateUnion;
            int mark = g.Server.Requests.Count, level = GlobalData.Player.Level;
            GlobalData.Player.Level = 17;
            g.Tap(Apply + "BtnCreateUnion", 5);
            GlobalData.Player.Level = level;
            Assert.Equal("创建公会需18级, 请努力升级~", Msg);
            Assert.False(win.gameObject.activeSelf);
            g.Tap(Apply + "BtnCreateUnion");
            foreach (var (name, msg) in new[] { (new string('会', 17), "公会名称最长16个字符"), ("坏蛋公会", "含有非法字符: 坏蛋") })
            {
                Type(Apply + "windowCreateUnion/InputCreateUnion", name);
                g.Tap(Apply + "windowCreateUnion/CreateBtn", 5);
                Assert.Equal(msg, Msg);
            }
            Assert.Empty(g.Sent(mark, "Union.create"));
        }

        // The president edits the union's aim and notice; the union shows the texts sent.
        [Fact]
        public void EditsAimAndNotice()
        {
            Join();
            int mark = g.Server.Requests.Count;
            g.Tap(Info + "ItemAim/OperationBtn");
            var aim = Find<WindowAlterUnionAim>();
            Assert.Equal("一起变强", aim.InputAim.text);
            aim.InputAim.text = "团结";
            Tap(aim, "AlterBtn");
            Assert.Equal("团结", (string)g.Sent(mark, "Union.updateAim").Single().Params["aim"]);
            Assert.Equal("团结", Label(Info + "ItemAim/LabemUnionAim"));
            Assert.Null(Find<WindowAlterUnionAim>());
            g.Tap(Info + "ItemNotice/OperationBtn");
            var notice = Find<WindowAlterUnionNotice>();
            notice.InputNotice.text = "今晚集合";
            Tap(notice, "AlterBtn");
            Assert.Equal(9, (int)g.Sent(mark, "Union.updateNotice").Single().Params["unionId"]);
            Assert.Equal("今晚集合|团结", Label(Info + "ItemNotice/LabelNotice") + "|" + Label(Info + "ItemAim/LabemUnionAim"));
        }

        // An aim over 20 characters or with a bad word is not sent.
        [Fact]
        public void AimRules()
        {
            Join();
            g.Tap(Info + "ItemAim/OperationBtn");
            var win = Find<WindowAlterUnionAim>();
            int mark = g.Server.Requests.Count;
            foreach (var (text, msg) in new[] { (new string('志', 21), "公会宗旨最长20个字符"), ("坏蛋当道", "含有非法字符: 坏蛋") })
            {
                win.InputAim.text = text;
                Tap(win, "AlterBtn", 5);
                Assert.Equal(msg, Msg);
            }
            Assert.Empty(g.Sent(mark, "Union.updateAim"));
            Tap(win, "CloseBtn");
            Assert.Null(Find<WindowAlterUnionAim>());
        }

        // A donation from the info page: gold goes in 10 000 steps (the player's 5000 give none), diamonds in 10s
        // up to the day's quota (25: 20); the union shows its new level.
        [Fact]
        public void DonatesFromTheInfoPage()
        {
            Join();
            GlobalData.Player.Gold = 5000;
            g.Tap(Info + "ItemSummary/BtnDonate");
            var win = Find<WindowDonate>();
            Assert.Equal(("5000", "10"), (win.GoldDonate.InputAmount.text, win.CoinDonate.InputAmount.text));
            Tap(win.CoinDonate, "AddBtn");
            Tap(win.CoinDonate, "AddBtn");
            Assert.Equal("20", win.CoinDonate.InputAmount.text);
            int mark = g.Server.Requests.Count;
            Tap(win, "DonateBtn");
            var sent = g.Sent(mark, "Union.distributeExp").Single().Params;
            Assert.Equal((0, 20), ((int)sent["gold"], (int)sent["coin"]));
            Assert.Null(Find<WindowDonate>());
            Assert.Equal("Lv3 新会", Label(Info + "ItemSummary/LabelUnionName"));
        }

        // The president approves one applicant and rejects the other; closing the list reloads the members.
        [Fact]
        public void ApprovesAndRejectsApplicants()
        {
            Join("BtnMember");
            int mark = g.Server.Requests.Count;
            g.Tap(Members + "MemberSummary/ViewApplicantBtn");
            Assert.Equal(100, (int)g.Sent(mark, "Union.getPendingApproveList").Single().Params["num"]);
            var list = Find<WindowAppliedList>();
            var rows = list.gameObject.GetComponentsInChildren<ItemApplicant>();
            Assert.Equal(new[] { "Lv20 新人", "Lv17 路人" }, rows.Select(r => r.LabelApplicantName.text));
            Tap(rows[0], "ApprovedBtn");
            Assert.Equal(11, (int)g.Sent(mark, "Union.approveJoinRequest").Single().Params["requestId"]);
            Tap(rows[1], "RejectBtn");
            Assert.Equal(12, (int)g.Sent(mark, "Union.removeJoinRequest").Single().Params["requestId"]);
            Assert.Empty(list.gameObject.GetComponentsInChildren<ItemApplicant>());
            Tap(list, "BackBtn");
            Assert.Null(Find<WindowAppliedList>());
            Assert.Single(g.Sent(mark, "Union.getUnionMemberList"));
            Assert.Equal("3/25", Label(Members + "MemberSummary/LabelMemberNum"));
        }

        // The president may not dismiss while others are in; he kicks the other member, dismisses the union,
        // and the page lists unions again.
        [Fact]
        public void KicksTheLastMemberAndDismisses()
        {
            var page = Join("BtnMember");
            int mark = g.Server.Requests.Count;
            g.Tap(Members + "MemberSummary/DismissUnionBtn", 5);
            Assert.Equal("当前公会还有其他成员, 不能解散", Msg);
            g.Tap(Members + "MemberListContainer/MemberItem(Clone)#2/KickBtn");
            Assert.Equal("确定将【二当家】踢出公会吗?", MessageBox.PopupConfirmWindow.MsgLabel.text);
            Confirm();
            Assert.Equal("p6", (string)g.Sent(mark, "Union.kickUser").Single().Params["memberId"]);
            Assert.Single(page.GetComponentsInChildren<ItemMember>());
            Assert.Equal("1/25", Label(Members + "MemberSummary/LabelMemberNum"));
            g.Tap(Members + "MemberSummary/DismissUnionBtn");
            Confirm();
            Assert.Equal(9, (int)g.Sent(mark, "Union.dismiss").Single().Params["unionId"]);
            Assert.Equal(-1, GlobalData.Player.UnionId);
            Assert.NotNull(page.GetComponentInChildren<PanelUnionApply>());
        }

        // Under another president the player edits nothing, sees no applicants, and leaves the union.
        [Fact]
        public void MemberLeavesTheUnion()
        {
            Reply("Union.getUnion", Union("\"president\": \"p9\", \"exp\": 1500"));
            var page = Join();
            Assert.False(g.Find(Info + "ItemAim/OperationBtn").activeSelf);
            g.Tap(P + "NavigationBtns2/BtnMember");
            Assert.False(g.Find(Members + "MemberSummary/ViewApplicantBtn").activeSelf);
            Assert.Equal("离开公会", page.GetComponentInChildren<ItemMemberSummary>().DismissUnionBtn.ButtonText);
            int mark = g.Server.Requests.Count;
            g.Tap(Members + "MemberSummary/DismissUnionBtn");
            Confirm();
            Assert.Single(g.Sent(mark, "Union.quitUnion"));
            Assert.Equal(-1, GlobalData.Player.UnionId);
            Assert.NotNull(page.GetComponentInChildren<PanelUnionApply>());
        }

        // The members' rows: the president promotes a member to vice president and demotes him, reads his
        // donations and adds him as a friend.
        [Fact]
        public void ManagesAMember()
        {
            const string row = Members + "MemberListContainer/MemberItem(Clone)#2/";
            var rows = Join("BtnMember").GetComponentsInChildren<ItemMember>();
            Assert.Equal(new[] { "Lv30 玩家一", "Lv20 二当家" }, rows.Select(r => r.LabelMemberName.text));
            Assert.Equal("离开公会", rows[0].KickBtn.ButtonText);
            int mark = g.Server.Requests.Count;
            g.Tap(row + "PromotionBtn");
            Assert.Equal("p6", (string)g.Sent(mark, "Union.promotUser").Single().Params["memberId"]);
            Assert.Equal("降 职", rows[1].PromotionBtn.ButtonText);
            Assert.Equal("二当家", Label(Members + "MemberSummary/LabelVicePresidentName"));
            g.Tap(row + "PromotionBtn");
            Assert.Single(g.Sent(mark, "Union.demotionUser"));
            Assert.Equal("升 职", rows[1].PromotionBtn.ButtonText);
            g.Tap(row + "DonateHistoryBtn");
            Assert.Equal("p6", (string)g.Sent(mark, "Union.getDistributeExpLog").Single().Params["userId"]);
            Assert.Contains("钻石[f1d727]x10[-], 金币[f1d727]x20000[-]", Label(Members + "DonateHistory/LabelContent"));
            g.Tap(row + "AddFriendBtn");
            Assert.Equal("二当家", (string)g.Sent(mark, "FriendService.addPlayer2List").Single().Params["playerName"]);
            Assert.Equal("已是好友", rows[1].AddFriendBtn.ButtonText);
        }

        // The welfare rows show the store, tech and gem levels; a donation to the store raises it to its top level.
        [Fact]
        public void DonatesToTheStore()
        {
            Join("BtnWelfare");
            GlobalData.Player.Gold = 5000;      // gold goes in 10 000 steps: none
            const string shop = Welfare + "UnionWelfareList/ItemUnionShop/";
            Assert.Equal(("Lv2 公会商店", "600/2000"), (Label(shop + "LabelUnionShopName"), Label(shop + "SliderExp/LabelExpInfo")));
            Assert.Equal("Lv1 公会科技", Label(Welfare + "UnionWelfareList/ItemUnionTech/LabelName"));
            Assert.Equal("Lv1 公会宝石合成", Label(Welfare + "UnionWelfareList/ItemUnionRune/LabelUnionRuneName"));
            int mark = g.Server.Requests.Count;
            g.Tap(shop + "donateButton");
            Tap(Find<WindowDonate>(), "DonateBtn");
            var sent = g.Sent(mark, "Union.upgrade").Single().Params;
            Assert.Equal(("store", 9, 0, 10), ((string)sent["type"], (int)sent["unionId"], (int)sent["gold"], (int)sent["coin"]));
            Assert.Equal(("Lv3 公会商店", "已满级"), (Label(shop + "LabelUnionShopName"), Label(shop + "LabelDesc")));
            Assert.False(g.Find(shop + "SliderExp/LabelExpInfo").activeInHierarchy);
        }

        // The welfare tab fetches the union as it shows, and its own rows (no blank copies) show what came.
        [Fact]
        public void WelfareRowsShowTheFetchedUnion()
        {
            var page = Join();
            Reply("Union.getUnion", Union("\"president\": \"p1\", \"exp\": 1500, \"store\": {\"exp\": 2100}, \"tech\": {\"exp\": 600}"));
            g.Tap(P + "NavigationBtns2/BtnWelfare");
            Assert.Equal("已满级", Label(Welfare + "UnionWelfareList/ItemUnionShop/LabelDesc"));
            Assert.Equal("Lv2 公会科技", Label(Welfare + "UnionWelfareList/ItemUnionTech/LabelName"));
            Assert.Single(page.GetComponentsInChildren<UI.Union.Welfare.ItemUnionShop>(true));
        }

        // The union shop lists its items (those above the store's level locked) and sells one for union points;
        // one dearer than the player's points is refused; back returns to the welfare rows.
        [Fact]
        public void BuysInTheUnionShop()
        {
            var page = Join("BtnWelfare");
            int mark = g.Server.Requests.Count, points = GlobalData.Player.UnionGrade;
            g.Tap(Welfare + "UnionWelfareList/ItemUnionShop");
            Assert.Equal(9, (int)g.Sent(mark, "Union.getUnionStoreItems").Single().Params["unionId"]);
            var shop = page.GetComponentInChildren<UI.Union.Welfare.Shop.UnionShopMainController>();
            Assert.Equal(("Lv2", points.ToString()), (shop.LabelName.text, shop.LabelScore.text));
            var items = shop.Items;
            Assert.Equal(("30", "x5万"), (items[0].LabelPrice.text, items[1].LabelNum.text));
            Assert.True(items[4].ButtonBuy.gameObject.activeSelf);
            Assert.False(items[8].ButtonBuy.gameObject.activeSelf);
            Assert.Equal("公会商店\n3级开启", items[8].LabelLockLevel.text);
            Tap(items[0], "ButtonBuy");
            Confirm();
            Assert.Equal(1, (int)g.Sent(mark, "Union.buyStoreItems").Single().Params["itemKey"]);
            Assert.Equal((points - 30).ToString(), shop.LabelScore.text);
            Assert.False(items[0].LabelPrice.gameObject.activeInHierarchy);
            Assert.Equal(2, GlobalData.Player.BackpackItem["31001"].Num);
            Tap(items[2], "ButtonBuy", 5);
            Assert.Equal("您的公会积分不足", Msg);
            Assert.Single(g.Sent(mark, "Union.buyStoreItems"));
            int coins = Coins();
            Tap(items[1], "ButtonBuy");
            Confirm();
            Assert.Equal(coins + 50000, Coins());
            g.Tap(Welfare + "UnionWelfareContainer/BackBtn");
            Assert.True(g.Find(Welfare + "UnionWelfareList").activeSelf);
        }

        // Monster invasion (open all day here) lists the monsters; one is attacked, its fight plays and it leaves the list.
        [Fact]
        public void AttacksAnInvadingMonster()
        {
            Join("BtnActivity");
            int mark = g.Server.Requests.Count;
            g.Tap(Act + "ActivityList/BtnMonsterInvade");
            Assert.Equal(9, (int)g.Sent(mark, "Union.getUnionMonsterList").Last().Params["unionId"]); // asked again as its container opens
            Assert.False(g.Find(Act + "ActivityList").activeSelf);
            var mi = Find<UI.Union.Activity.MonsterInvadeMainController>();
            var rows = mi.MonsterTablePanel.GetComponentsInChildren<UI.Union.Activity.MonsterInvadeListItem>();
            Assert.Equal(new[] { "Lv20", "Lv22" }, rows.Select(r => r.Level.text));
            Assert.Contains("后离开|击杀全部怪物, 全会共享奖励", mi.CountDownLabel.text + "|" + mi.TopRightLabel.text);
            (int coins, long gold) = (Coins(), GlobalData.Player.Gold);
            Tap(rows[0], "AtkBtn", 10);
            Assert.Equal("m1", (string)g.Sent(mark, "Union.unioinMonsterBattle").Single().Params["npcId"]);
            Assert.Equal((coins + 2, gold + 100), (Coins(), GlobalData.Player.Gold));
            Assert.False(rows[0].gameObject.activeSelf);
            Assert.True(g.Until(() => Find<BattleResultMainController>() != null, 3000));
            Tap(Find<BattleResultMainController>(), "Grid/CloseBtn", 80);
            Tap(Find<PopupWindows.PopupRewardDialogController>(), "ConfirmBtn");
            rows = mi.MonsterTablePanel.GetComponentsInChildren<UI.Union.Activity.MonsterInvadeListItem>();   // the beaten monster has left the list
            Assert.Equal(new[] { "Lv22" }, rows.Where(r => r.gameObject.activeSelf).Select(r => r.Level.text));
        }

        // Union points buy a union coin (item 31013), a coin spins the slot machine for a prize; back leads to the list.
        [Fact]
        public void SpinsTheSlotMachine()
        {
            Join("BtnActivity");
            g.Tap(Act + "ActivityList/BtnSlotMachine");
            var slot = Find<SlotMachineCtrl>();
            Assert.Equal(16, slot.SlotContainer.GetComponentsInChildren<SlotItemCtrl>().Length);
            int mark = g.Server.Requests.Count, points = GlobalData.Player.UnionGrade, coins = Coins();
            Assert.Equal(coins > 0, slot.LaunchButton.isEnabled);
            Tap(slot, "BtnScoreExchange");
            Assert.Equal("确定用100个积分兑换1个硬币?", MessageBox.PopupConfirmWindow.MsgLabel.text);
            Confirm();
            Assert.Equal("unionGrade", (string)g.Sent(mark, "Union.exchangeUnionCoin").Single().Params["type"]);
            Assert.Equal("现有公会积分: " + (points - 100), slot.UScoreRemain.text);
            Assert.Equal("现有公会硬币: " + (coins + 1), slot.UCoinRemain.text);
            Tap(slot, "LaunchButton", 10);
            Assert.Equal("现有公会硬币: " + coins, slot.UCoinRemain.text);
            Assert.True(g.Until(() => Find<PopupWindows.PopupRewardDialogController>() != null, 400));
            Assert.Single(g.Sent(mark, "Union.startOneArmBandit"));
            Assert.Equal("现有公会硬币: " + coins, slot.UCoinRemain.text);
            Tap(Find<PopupWindows.PopupRewardDialogController>(), "ConfirmBtn");
            Assert.Equal(coins > 0, slot.LaunchButton.isEnabled);
            g.Tap(Act + "ActivityContainer/BackBtn");
            Assert.True(g.Find(Act + "ActivityList").activeSelf && g.Find(P + "NavigationBtns2").activeSelf);
        }

        // A spin left by the back button leaves the machine ready: back on it, launch is on.
        [Fact]
        public void SlotMachineLeftMidSpinCanLaunchAgain()
        {
            Join("BtnActivity");
            GlobalData.Player.BackpackItem["31013"] = new DataObj.BackpackItemObj { ItemId = 31013, Num = 1, ItemKey = "31013" };
            g.Tap(Act + "ActivityList/BtnSlotMachine");
            var slot = Find<SlotMachineCtrl>();
            Reply("Union.startOneArmBandit", "{\"rewardIndex\": 5}");   // asked for while the player is away: the reply finds no screen
            Tap(slot, "LaunchButton", 10);
            g.Tap(Act + "ActivityContainer/BackBtn", 60);
            g.Tap(Act + "ActivityList/BtnSlotMachine");
            Assert.True(slot.LaunchButton.isEnabled);
        }

        // Union tasks lead to the task page.
        [Fact]
        public void UnionTasksOpenTheTaskPage()
        {
            Join("BtnActivity");
            g.Tap(Act + "ActivityList/BtnTask");
            Assert.NotNull(g.Find("Navigation/ContentPanel/TaskMainPage(Clone)"));
        }

        // Monster invasion opens at union level 2 (main/unionMonsterOpenLvl), union tasks at player level 24.
        [Fact]
        public void ActivityGates()
        {
            Reply("Union.getUnion", Union("\"president\": \"p1\", \"exp\": 0"));
            Join("BtnActivity");
            int mark = g.Server.Requests.Count, level = GlobalData.Player.Level;
            g.Tap(Act + "ActivityList/BtnMonsterInvade", 5);
            Assert.Equal("怪物入侵公会2级开放, 请努力升级~", Find<PopupClosableInfo>().MsgLabel.text);
            Assert.Empty(g.Sent(mark, "Union.getUnionMonsterList"));
            Tap(Find<PopupClosableInfo>(), "CloseBtn");
            GlobalData.Player.Level = 23;
            g.Tap(Act + "ActivityList/BtnTask", 5);
            GlobalData.Player.Level = level;
            Assert.Equal("公会任务24级开放, 请努力升级~", Find<PopupClosableInfo>().MsgLabel.text);
            Assert.Null(g.Find("Navigation/ContentPanel/TaskMainPage(Clone)"));
        }

        // The timed-donation leaderboard, from the union summary: the donors by rank, the player's own rank and
        // diamonds; back closes it.
        [Fact]
        public void TimedDonationLeaderboard()
        {
            Join();
            int mark = g.Server.Requests.Count;
            g.Tap(Info + "ItemSummary/BtnContribution");
            var sent = g.Sent(mark, "Activity.getTimedDonationInfo").Single().Params;
            Assert.Equal((20, true), ((int)sent["top"], (bool)sent["detailRank"]));
            var board = Find<Contribution>();
            Assert.Equal(("3", "x300"), (board.MyRankCountLab.text, board.DiamondCountLab.text));
            Assert.Equal(new[] { "1 三弟 x900", "2 二当家 x500", "3 玩家一 x300" }, board.ItemsTable.GetComponentsInChildren<ItemMnanger>()
                .Select(r => r.ItemRankCountLab.text + " " + r.ItemUserNameLab.text + " " + r.ItemDiamondCountLab.text));
            Tap(board, "BackBtn");
            Assert.Null(Find<Contribution>());
        }

        // A player who is not on the board still sees every donor's row.
        [Fact]
        public void TimedDonationLeaderboardWithoutThePlayer()
        {
            Join();
            Reply("Activity.getTimedDonationInfo", "{\"currentRank\": 0, \"contribution\": 0, \"rank\": [{\"user_id\": \"p6\", \"user_m\": \"二当家\", " +
                "\"rank\": 2, \"coin_q\": 500}, {\"user_id\": \"p3\", \"user_m\": \"三弟\", \"rank\": 1, \"coin_q\": 900}]}");
            g.Tap(Info + "ItemSummary/BtnContribution");
            Assert.Equal(new[] { "三弟", "二当家" }, Find<Contribution>().ItemsTable.GetComponentsInChildren<ItemMnanger>().Select(r => r.ItemUserNameLab.text));
        }
    }
}
