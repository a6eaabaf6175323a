using System;
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // 公会 (J44-J49): the union page through Navigation.DisplayUnionPage, the server stand-in's Union.* replies.
    [Collection("game")]
    public class UnionTests : IDisposable
    {
        readonly GameFixture g;
        readonly int level = GlobalData.Player.Level;
        public UnionTests(GameFixture g) { this.g = g; }

        // The page opens at level 16; the player's level and union are this test's own and put back after.
        GameObject Open(int unionId = 0, int level = 16)
        {
            GlobalData.Player.Level = level;
            GlobalData.Player.UnionId = unionId;
            Navigation.Instance.DisplayMainPage();
            Find<TopDataPanel>().RefreshExp();
            g.Frames(10);
            ClearPopups(); // the level-up popup the raised level brings
            Navigation.Instance.DisplayUnionPage();
            g.Frames();
            return g.Find("Navigation").GetComponentInChildren<UnionMainPage>()?.gameObject;
        }

        // The members tab, as its tab button (wired to PanelUnionMaintain) opens it.
        CategoryUnionMember Members(GameObject page)
        {
            g.Call(page.GetComponentInChildren<PanelUnionMaintain>().gameObject, "DisplayUnionMembers");
            return page.GetComponentInChildren<CategoryUnionMember>();
        }

        // The welfare tab, as its tab button opens it.
        UI.Union.Welfare.UnionWelfareMainController Welfare(GameObject page)
        {
            g.Call(page.GetComponentInChildren<PanelUnionMaintain>().gameObject, "DisplayUnionWelfare");
            return page.GetComponentInChildren<UI.Union.Welfare.UnionWelfareMainController>();
        }

        // The activities tab, as its tab button opens it.
        UI.Union.Activity.UnionActivityMainController Activity(GameObject page)
        {
            g.Call(page.GetComponentInChildren<PanelUnionMaintain>().gameObject, "DisplayUnionActivity");
            return page.GetComponentInChildren<UI.Union.Activity.UnionActivityMainController>();
        }

        static T Find<T>() where T : Component => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault();
        static string Msg => string.Join("|", PopupInfo.Instances.Select(p => p.MsgLabel.text));
        void Confirm() => g.Call(MessageBox.PopupConfirmWindow.gameObject, "ConfirmButtonClicked");

        // Popups still open (a queued one would never show) are closed, as leaving the page does.
        void ClearPopups()
        {
            foreach (PopupWindow p in UnityEngine.Object.FindObjectsOfType(typeof(PopupWindow)))
                if (p is UI.SystemNotice.SystemNoticeMainController) p.Close(MessageBox.ButtonType.Cancel);
                else UnityEngine.Object.Destroy(p.gameObject);
            g.Frames(10);
        }

        public void Dispose()
        {
            ClearPopups();
            GlobalData.Player.Level = level;
            GlobalData.Player.UnionId = 0;
            GlobalData.Player.Union = null;
            Navigation.Instance.DisplayMainPage();
            g.Frames();
        }

        // J44: without a union the page lists unions (the applied one marked), and a union is applied for.
        [Fact]
        public void BrowseAndApply()
        {
            int mark = g.Server.Requests.Count;
            var page = Open();
            Assert.NotNull(page);
            Assert.Single(g.Sent(mark, "Union.getApplyRecords"));
            var list = g.Sent(mark, "Union.getUnionList").Single().Params;
            Assert.Equal(5, (int)list["num"]);
            Assert.Equal(0, (int)list["start"]);
            var rows = page.GetComponentsInChildren<ItemApplyUnion>().Where(r => r.UnionInfo != null).ToList();
            Assert.Equal(new[] { "Lv2 天下", "Lv1 风云" }, rows.Select(r => r.LabelUnionName.text));
            Assert.Equal("12/25", rows[0].LabelMemberNum.text);
            Assert.Equal("等待批准", rows[1].ApplyBtn.ButtonText);
            Assert.Contains("公会总数:7", g.Texts(page));
            g.Call(rows[0].gameObject, "OnApplyBtnClick");
            Assert.Equal(1, (int)g.Sent(mark, "Union.applyJoin").Single().Params["unionId"]);
            Assert.Equal("等待批准", rows[0].ApplyBtn.ButtonText);
            var apply = page.GetComponentInChildren<PanelUnionApply>();
            g.Call(apply.gameObject, "DisplayUnionAppliedRecord");
            var records = apply.ItemContainer.GetComponentsInChildren<ItemApplyUnion>();
            Assert.Equal("Lv1 风云", records.Single().LabelUnionName.text);
            Assert.True(records[0].LabelAlreadyApply.gameObject.activeSelf && !records[0].ApplyBtn.gameObject.activeSelf);
        }

        // J44: the page refuses below level 16.
        [Fact]
        public void PageOpensAtLevel16()
        {
            Assert.Null(Open(level: 15));
            Assert.Contains("公会16级开放", string.Join("|", UnityEngine.Object.FindObjectsOfType(typeof(PopupClosableInfo)).Cast<PopupClosableInfo>().Select(p => p.MsgLabel.text)));
        }

        // J44: a search by name shows the found union alone; the button then leads back to the list.
        [Fact]
        public void SearchShowsTheFoundUnion()
        {
            var apply = Open().GetComponentInChildren<PanelUnionApply>();
            g.Call(apply.gameObject, "OnDynamicBtnClick");
            Assert.True(apply.windowSearchUnion.gameObject.activeSelf);
            int mark = g.Server.Requests.Count;
            apply.windowSearchUnion.InputUnionName.text = "明月";
            g.Call(apply.windowSearchUnion.gameObject, "OnSearchBtnClick");
            Assert.Equal("明月", (string)g.Sent(mark, "Union.search").Single().Params["unionName"]);
            Assert.False(apply.windowSearchUnion.gameObject.activeSelf);
            Assert.Equal(new[] { "Lv1 明月" }, apply.gameObject.GetComponentsInChildren<ItemApplyUnion>().Select(r => r.LabelUnionName.text));
            Assert.Equal("公会列表", apply.DynamicBtn.ButtonText);
            g.Call(apply.gameObject, "OnDynamicBtnClick");
            Assert.Single(g.Sent(mark, "Union.getUnionList"));
            Assert.Equal("搜索公会", apply.DynamicBtn.ButtonText);
        }

        // J44: 7 unions make two pages of 5; paging stops at either end.
        [Fact]
        public void PagesThroughUnions()
        {
            var apply = Open().GetComponentInChildren<PanelUnionApply>();
            Assert.False(apply.PreBtn.isEnabled);
            int mark = g.Server.Requests.Count;
            g.Call(apply.gameObject, "OnPrePageBtnClick", 5);
            Assert.Equal("已经到了最上页", Msg);
            g.Call(apply.gameObject, "OnNextPageBtnClick");
            Assert.Equal(5, (int)g.Sent(mark, "Union.getUnionList").Single().Params["start"]);
            Assert.Contains("第2页", apply.LabelTotalInfo.text);
            Assert.False(apply.NextBtn.isEnabled);
            g.Call(apply.gameObject, "OnNextPageBtnClick", 5);
            Assert.Equal("已经到了最后一页", Msg);
            Assert.Single(g.Sent(mark, "Union.getUnionList"));
        }

        // J44: creating a union (level, gold and diamonds per main/createUnionLimit) makes the player its member.
        [Fact]
        public void CreatesAUnion()
        {
            var apply = Open(level: 18).GetComponentInChildren<PanelUnionApply>();
            var win = apply.windowCreateUnion;
            g.Call(apply.gameObject, "OnCreateUnionBtnClick");
            Assert.Contains("钻石x50", win.LabelDesc1.text);
            Assert.Contains("金币x2000", win.LabelDesc2.text);
            int mark = g.Server.Requests.Count;
            win.InputCreateUnion.text = " 新会 ";
            g.Call(win.gameObject, "OnCreateBtnClick");
            Assert.Equal("新会", (string)g.Sent(mark, "Union.create").Single().Params["unionName"]);
            Assert.Equal(9, GlobalData.Player.UnionId);
            Assert.Single(g.Sent(mark, "Union.getUnion"));
            Assert.Equal("Lv2 新会", g.Find("Navigation").GetComponentInChildren<ItemUnionSummary>().LabelUnionName.text);
        }

        // J44: creation is refused below the level, without the gold, with a name over 16 characters or a bad word.
        [Fact]
        public void CreationRules()
        {
            var apply = Open().GetComponentInChildren<PanelUnionApply>();
            var win = apply.windowCreateUnion;
            g.Call(apply.gameObject, "OnCreateUnionBtnClick", 5);
            Assert.Equal("创建公会需18级, 请努力升级~", Msg);
            Assert.False(win.gameObject.activeSelf);
            GlobalData.Player.Level = 18;
            g.Call(apply.gameObject, "OnCreateUnionBtnClick");
            int mark = g.Server.Requests.Count;
            var gold = GlobalData.Player.Gold;
            GlobalData.Player.Gold = 1999;
            win.InputCreateUnion.text = "新会";
            g.Call(win.gameObject, "OnCreateBtnClick", 5);
            Assert.Equal("金币不足", Msg);
            GlobalData.Player.Gold = gold;
            win.InputCreateUnion.text = new string('会', 17);
            g.Call(win.gameObject, "OnCreateBtnClick", 5);
            Assert.Equal("公会名称最长16个字符", Msg);
            win.InputCreateUnion.text = "坏蛋公会";
            g.Call(win.gameObject, "OnCreateBtnClick", 5);
            Assert.Equal("含有非法字符: 坏蛋", Msg);
            Assert.Empty(g.Sent(mark, "Union.create"));
        }

        // J45: a member sees the union's summary, aim and notice; the president edits aim and notice.
        [Fact]
        public void UnionInfoAimAndNotice()
        {
            int mark = g.Server.Requests.Count;
            var page = Open(9);
            Assert.Equal(9, (int)g.Sent(mark, "Union.getUnion").Single().Params["unionId"]);
            var summary = page.GetComponentInChildren<ItemUnionSummary>();
            Assert.Equal("Lv2 新会", summary.LabelUnionName.text);
            Assert.Equal("2/25", summary.LabelMemberNum.text);
            Assert.Equal("1500/3000", summary.LabelExpInfo.text);
            var aim = page.GetComponentInChildren<ItemUnionAim>();
            Assert.Equal("一起变强", aim.LabemUnionAim.text);
            Assert.True(aim.OperationBtn.gameObject.activeSelf);
            g.Call(aim.gameObject, "OnBtnClick");
            var win = Find<WindowAlterUnionAim>();
            Assert.Equal("一起变强", win.InputAim.text);
            win.InputAim.text = "团结";
            g.Call(win.gameObject, "OnAlterBtnClick");
            Assert.Equal("团结", (string)g.Sent(mark, "Union.updateAim").Single().Params["aim"]);
            Assert.Equal("团结", aim.LabemUnionAim.text);
            Assert.Null(Find<WindowAlterUnionAim>());
            var notice = page.GetComponentInChildren<ItemUnionNotice>();
            Assert.Equal("周末打怪", notice.LabelNotice.text);
            g.Call(notice.gameObject, "OnBtnClick");
            Find<WindowAlterUnionNotice>().InputNotice.text = "今晚集合";
            g.Call(Find<WindowAlterUnionNotice>().gameObject, "OnAlterBtnClick");
            Assert.Equal(9, (int)g.Sent(mark, "Union.updateNotice").Single().Params["unionId"]);
            Assert.Equal("今晚集合", notice.LabelNotice.text);
        }

        // J45: an aim over 20 characters or with a bad word is not sent; a plain member cannot edit.
        [Fact]
        public void AimRules()
        {
            var aim = Open(9).GetComponentInChildren<ItemUnionAim>();
            g.Call(aim.gameObject, "OnBtnClick");
            var win = Find<WindowAlterUnionAim>();
            int mark = g.Server.Requests.Count;
            win.InputAim.text = new string('强', 21);
            g.Call(win.gameObject, "OnAlterBtnClick", 5);
            Assert.Equal("公会宗旨最长20个字符", Msg);
            win.InputAim.text = "坏蛋";
            g.Call(win.gameObject, "OnAlterBtnClick", 5);
            Assert.Equal("含有非法字符: 坏蛋", Msg);
            Assert.Empty(g.Sent(mark, "Union.updateAim"));
            g.Call(win.gameObject, "OnCloseBtnClick");
            GlobalData.Player.Union.PresidentId = "p9";
            aim.UnionInfo = GlobalData.Player.Union;
            Assert.False(aim.OperationBtn.gameObject.activeSelf);
        }

        // J45: gold is donated in steps of 10 000 and diamonds in 10s; the union's new exp shows.
        [Fact]
        public void DonatesGoldAndDiamonds()
        {
            var gold = GlobalData.Player.Gold;
            GlobalData.Player.Gold = 25000;
            try
            {
                var summary = Open(9).GetComponentInChildren<ItemUnionSummary>();
                g.Call(summary.gameObject, "OnBtnClick");
                var win = Find<WindowDonate>();
                Assert.Equal("10000", win.GoldDonate.InputAmount.text);
                Assert.Equal("10", win.CoinDonate.InputAmount.text);
                Assert.Equal(30000, win.GoldDonate.MaxValue);
                Assert.Equal(20, win.CoinDonate.MaxValue);
                int mark = g.Server.Requests.Count;
                win.GoldDonate.InputAmount.text = "25000";
                g.Call(win.gameObject, "OnDonateBtnClick");
                var sent = g.Sent(mark, "Union.distributeExp").Single().Params;
                Assert.Equal(20000, (int)sent["gold"]);
                Assert.Equal(10, (int)sent["coin"]);
                Assert.Null(Find<WindowDonate>());
                Assert.Equal("Lv3 新会", summary.LabelUnionName.text);
            }
            finally { GlobalData.Player.Gold = gold; }
        }

        // J45: no window once the day's quota is used up, nor without 10 000 gold or 10 diamonds; an empty donation is refused.
        [Fact]
        public void DonationQuotaRules()
        {
            var summary = Open(9).GetComponentInChildren<ItemUnionSummary>();
            var quota = GlobalData.Player.Union.DonationQuota;
            GlobalData.Player.Union.DonationQuota = new System.Collections.Hashtable { { "gold", 0 }, { "coin", 5 } };
            g.Call(summary.gameObject, "OnBtnClick", 5);
            Assert.Equal("今天捐献额度已满", Msg);
            Assert.Null(Find<WindowDonate>());
            GlobalData.Player.Union.DonationQuota = quota;
            g.Call(summary.gameObject, "OnBtnClick");
            var win = Find<WindowDonate>();
            int mark = g.Server.Requests.Count;
            win.GoldDonate.InputAmount.text = "9999";
            win.CoinDonate.InputAmount.text = "";
            g.Call(win.gameObject, "OnDonateBtnClick", 5);
            Assert.Equal("捐献金额无效, 请查看捐献说明", Msg);
            Assert.Empty(g.Sent(mark, "Union.distributeExp"));
            g.Call(win.gameObject, "OnCloseBtnClick");
        }

        // J45: the president approves one applicant and rejects the other; closing the list reloads the members.
        [Fact]
        public void ApprovesAndRejectsApplicants()
        {
            var members = Members(Open(9));
            int mark = g.Server.Requests.Count;
            g.Call(members.MemberSummary.gameObject, "OnApplyListBtnClick");
            var list = g.Sent(mark, "Union.getPendingApproveList").Single().Params;
            Assert.Equal(100, (int)list["num"]);
            var rows = Find<WindowAppliedList>().gameObject.GetComponentsInChildren<ItemApplicant>();
            Assert.Equal(new[] { "Lv20 新人", "Lv17 路人" }, rows.Select(r => r.LabelApplicantName.text));
            g.Call(rows[0].gameObject, "OnApprovedBtnClick");
            Assert.Equal(11, (int)g.Sent(mark, "Union.approveJoinRequest").Single().Params["requestId"]);
            Assert.Equal(3, GlobalData.Player.Union.MemberAmount);
            g.Call(rows[1].gameObject, "OnRejectBtnClick");
            Assert.Equal(12, (int)g.Sent(mark, "Union.removeJoinRequest").Single().Params["requestId"]);
            Assert.Empty(Find<WindowAppliedList>().gameObject.GetComponentsInChildren<ItemApplicant>());
            g.Call(Find<WindowAppliedList>().gameObject, "OnBackBtnClick");
            Assert.Null(Find<WindowAppliedList>());
            Assert.Single(g.Sent(mark, "Union.getUnionMemberList"));
            Assert.Equal("3/25", members.MemberSummary.LabelMemberNum.text);
        }

        // J45: the president may dismiss only an empty union; then the page shows the union list again.
        [Fact]
        public void DismissesAnEmptyUnion()
        {
            var page = Open(9);
            var summary = Members(page).MemberSummary;
            Assert.Equal("解散公会", summary.DismissUnionBtn.ButtonText);
            int mark = g.Server.Requests.Count;
            g.Call(summary.gameObject, "OnDismissBtnClick", 5);
            Assert.Equal("当前公会还有其他成员, 不能解散", Msg);
            GlobalData.Player.Union.MemberAmount = 1;
            g.Call(summary.gameObject, "OnDismissBtnClick");
            Confirm();
            Assert.Equal(9, (int)g.Sent(mark, "Union.dismiss").Single().Params["unionId"]);
            Assert.Equal(-1, GlobalData.Player.UnionId);
            Assert.Null(GlobalData.Player.Union);
            Assert.True(page.GetComponentInChildren<PanelUnionApply>() != null);
            Assert.Single(g.Sent(mark, "Union.getUnionList"));
        }

        // J45: a member who is not the president leaves the union.
        [Fact]
        public void MemberLeavesTheUnion()
        {
            var page = Open(9);
            GlobalData.Player.Union.PresidentId = "p9";
            var summary = Members(page).MemberSummary;
            Assert.Equal("离开公会", summary.DismissUnionBtn.ButtonText);
            Assert.False(summary.ViewApplicantBtn.gameObject.activeSelf);
            int mark = g.Server.Requests.Count;
            g.Call(summary.gameObject, "OnDismissBtnClick");
            Confirm();
            Assert.Single(g.Sent(mark, "Union.quitUnion"));
            Assert.Equal(-1, GlobalData.Player.UnionId);
            Assert.True(page.GetComponentInChildren<PanelUnionApply>() != null);
        }

        // J46: the member list; the president promotes a member to vice president and demotes him again.
        [Fact]
        public void PromotesAndDemotesAMember()
        {
            int mark = g.Server.Requests.Count;
            var members = Members(Open(9));
            var list = g.Sent(mark, "Union.getUnionMemberList").Single().Params;
            Assert.Equal(9, (int)list["unionId"]);
            var rows = members.gameObject.GetComponentsInChildren<ItemMember>();
            Assert.Equal(new[] { "Lv16 玩家一", "Lv20 二当家" }, rows.Select(r => r.LabelMemberName.text));
            Assert.Equal("离开公会", rows[0].KickBtn.ButtonText);
            Assert.False(rows[0].KickBtn.isEnabled);
            Assert.Equal("升 职", rows[1].PromotionBtn.ButtonText);
            g.Call(rows[1].gameObject, "OnPromotionBtnClick");
            Assert.Equal("p2", (string)g.Sent(mark, "Union.promotUser").Single().Params["memberId"]);
            Assert.Equal("p2", GlobalData.Player.Union.VicePresidentId);
            Assert.Equal("降 职", rows[1].PromotionBtn.ButtonText);
            Assert.Equal("二当家", members.MemberSummary.LabelVicePresidentName.text);
            g.Call(rows[1].gameObject, "OnPromotionBtnClick");
            Assert.Single(g.Sent(mark, "Union.demotionUser"));
            Assert.Equal("升 职", rows[1].PromotionBtn.ButtonText);
        }

        // J46: kick a member, add one as friend, read one's donation history.
        [Fact]
        public void KicksBefriendsAndReadsDonations()
        {
            var members = Members(Open(9));
            var rows = members.gameObject.GetComponentsInChildren<ItemMember>();
            int mark = g.Server.Requests.Count;
            g.Call(rows[1].gameObject, "OnDonateHistoryBtnClick");
            Assert.Equal("p2", (string)g.Sent(mark, "Union.getDistributeExpLog").Single().Params["userId"]);
            Assert.Contains("钻石[f1d727]x10[-], 金币[f1d727]x20000[-]", members.DonateHistory.LabelContent.text);
            int friends = GlobalData.Player.FriendList.Count;
            g.Call(rows[1].gameObject, "OnAddFriendBtnClick");
            Assert.Equal("二当家", (string)g.Sent(mark, "FriendService.addPlayer2List").Single().Params["playerName"]);
            while (GlobalData.Player.FriendList.Count > friends) GlobalData.Player.FriendList.RemoveAt(friends);
            g.Call(rows[1].gameObject, "OnDismissBtnClick");
            Confirm();
            Assert.Equal("p2", (string)g.Sent(mark, "Union.kickUser").Single().Params["memberId"]);
            Assert.Single(members.gameObject.GetComponentsInChildren<ItemMember>());
            Assert.Equal("1/25", members.MemberSummary.LabelMemberNum.text);
        }

        // J47: the welfare tab shows store, tech and gem levels; a donation upgrades the store to its top level.
        [Fact]
        public void DonatesToUpgradeTheStore()
        {
            var gold = GlobalData.Player.Gold;
            GlobalData.Player.Gold = 25000;
            try
            {
                var page = Open(9);
                int mark = g.Server.Requests.Count;
                var welfare = Welfare(page);
                Assert.NotEmpty(g.Sent(mark, "Union.getUnion"));
                int back = g.Server.Requests.Count; Welfare(page); Assert.Single(g.Sent(back, "Union.getUnion"));   // each time the tab shows, not only at its Awake
                Assert.Equal("Lv2 公会商店", welfare.ItemUnionShop.LabelUnionShopName.text);
                Assert.Equal("600/2000", welfare.ItemUnionShop.LabelExpInfo.text);
                Assert.Equal("Lv1 公会科技", welfare.ItemUnionTech.LabelName.text);
                Assert.Equal("Lv1 公会宝石合成", welfare.ItemUnionRune.LabelUnionRuneName.text);
                g.Call(welfare.ItemUnionShop.gameObject, "OnBtnClick");
                g.Call(Find<WindowDonate>().gameObject, "OnDonateBtnClick");
                var sent = g.Sent(mark, "Union.upgrade").Single().Params;
                Assert.Equal("store", (string)sent["type"]);
                Assert.Equal(9, (int)sent["unionId"]);
                Assert.Equal(10000, (int)sent["gold"]);
                Assert.Equal(10, (int)sent["coin"]);
                Assert.Equal("Lv3 公会商店", welfare.ItemUnionShop.LabelUnionShopName.text);
                Assert.Equal("已满级", welfare.ItemUnionShop.LabelDesc.text);
                Assert.False(welfare.ItemUnionShop.donateButton.isEnabled);
                g.Call(welfare.ItemUnionRune.gameObject, "OnBtnClick");
                g.Call(Find<WindowDonate>().gameObject, "OnDonateBtnClick");
                Assert.Equal("rune", (string)g.Sent(mark, "Union.upgrade")[1].Params["type"]);
                Assert.Equal("Lv2 公会宝石合成", welfare.ItemUnionRune.LabelUnionRuneName.text);
            }
            finally { GlobalData.Player.Gold = gold; }
        }

        // J47: the union shop lists its items (locked above the store's level) and sells one for union points.
        [Fact]
        public void BuysInTheUnionShop()
        {
            GlobalData.Player.UnionGrade = 100;
            var welfare = Welfare(Open(9));
            int mark = g.Server.Requests.Count;
            g.Call(welfare.gameObject, "ShowUnionShop");
            Assert.Equal(9, (int)g.Sent(mark, "Union.getUnionStoreItems").Single().Params["unionId"]);
            var shop = welfare.UnionWelfareDetail.GetComponentInChildren<UI.Union.Welfare.Shop.UnionShopMainController>();
            Assert.False(welfare.UnionWelfareList.activeSelf);
            Assert.Equal("Lv2", shop.LabelName.text);
            Assert.Equal("100", shop.LabelScore.text);
            var items = shop.Items;
            Assert.Equal("30", items[0].LabelPrice.text);
            Assert.Equal("x5万", items[1].LabelNum.text);
            Assert.True(items[4].ButtonBuy.gameObject.activeSelf);
            Assert.False(items[8].ButtonBuy.gameObject.activeSelf);
            Assert.Equal("公会商店\n3级开启", items[8].LabelLockLevel.text);
            g.Call(items[0].gameObject, "OnBuyBtnClick");
            Confirm();
            Assert.Equal(1, (int)g.Sent(mark, "Union.buyStoreItems").Single().Params["itemKey"]);
            Assert.Equal(70, GlobalData.Player.UnionGrade);
            Assert.Equal("70", shop.LabelScore.text);
            Assert.Equal(2, GlobalData.Player.BackpackItem["31001"].Num);
            Assert.False(items[0].ButtonBuy.isEnabled);
            GlobalData.Player.UnionGrade = 20;
            g.Call(items[2].gameObject, "OnBuyBtnClick", 5);
            Assert.Equal("您的公会积分不足", Msg);
            Assert.Single(g.Sent(mark, "Union.buyStoreItems"));
            GlobalData.Player.UnionGrade = 0;
            GlobalData.Player.BackpackItem.Remove("31001");
        }

        // J48: monster invasion (open all day here) lists the monsters; one is fought and its rewards shown.
        [Fact]
        public void FightsAnInvadingMonster()
        {
            var act = Activity(Open(9));
            int mark = g.Server.Requests.Count;
            g.Call(act.gameObject, "GoToMonsterInvade");
            var mi = act.ActivityDetail.GetComponentInChildren<UI.Union.Activity.MonsterInvadeMainController>();
            Assert.False(act.ActivityList.activeSelf);
            Assert.Equal(9, (int)g.Sent(mark, "Union.getUnionMonsterList").Single().Params["unionId"]);
            var rows = mi.MonsterTablePanel.GetComponentsInChildren<UI.Union.Activity.MonsterInvadeListItem>();
            Assert.Equal(new[] { "Lv20", "Lv22" }, rows.Select(r => r.Level.text));
            Assert.Contains("后怪物逃跑", mi.CountDownLabel.text);
            Assert.Equal("30分钟内全部击杀，下次怪物升级", mi.BottomDescLabel.text);
            g.Call(rows[0].gameObject, "AtkBtnClick", 10);
            Assert.Equal("m1", (string)g.Sent(mark, "Union.unioinMonsterBattle").Single().Params["npcId"]);
            Assert.False(rows[0].gameObject.activeSelf);
            Assert.True(g.Until(() => Find<BattleResultMainController>() != null, 3000));
            g.Call(Find<BattleResultMainController>().gameObject, "OnCloseClicked", 80);
            var reward = Find<PopupWindows.PopupRewardDialogController>();
            Assert.Contains("公会硬币", g.Texts(reward.gameObject));
            g.Call(reward.gameObject, "ConfirmButtonClicked");
            GlobalData.Player.BackpackItem.Remove("31013");
        }

        // J48: monster invasion needs union level 2 (main/unionMonsterOpenLvl); union tasks need player level 24.
        [Fact]
        public void ActivityGates()
        {
            var act = Activity(Open(9));
            GlobalData.Player.Union.Level = 1;
            int mark = g.Server.Requests.Count;
            g.Call(act.gameObject, "GoToMonsterInvade", 5);
            Assert.Equal("怪物入侵公会2级开放, 请努力升级~", Find<PopupClosableInfo>().MsgLabel.text);
            Assert.True(act.ActivityList.activeSelf);
            Assert.Empty(g.Sent(mark, "Union.getUnionMonsterList"));
            ClearPopups();
            g.Call(act.gameObject, "GoToTask", 5);
            Assert.Equal("公会任务24级开放, 请努力升级~", Find<PopupClosableInfo>().MsgLabel.text);
            ClearPopups();
            GlobalData.Player.Level = 24;
            GlobalData.Player.JoinUnionTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            g.Call(act.gameObject, "GoToTask", 5);
            Assert.Equal("公会任务明天开放~", Find<PopupClosableInfo>().MsgLabel.text);
            GlobalData.Player.JoinUnionTime = 0;
        }

        // J48: the slot machine spends a union coin (item 31013) and shows the prize; points are exchanged for coins.
        [Fact]
        public void SpinsTheSlotMachine()
        {
            GlobalData.Player.BackpackItem["31013"] = new DataObj.BackpackItemObj { ItemId = 31013, Num = 2, ItemKey = "31013" };
            GlobalData.Player.UnionGrade = 150;
            try
            {
                var act = Activity(Open(9));
                g.Call(act.gameObject, "GoToSlotMachine");
                var slot = act.ActivityDetail.GetComponentInChildren<SlotMachineCtrl>();
                Assert.Equal("现有公会硬币: 2", slot.UCoinRemain.text);
                Assert.Equal("现有公会积分: 150", slot.UScoreRemain.text);
                Assert.Equal(16, slot.SlotContainer.GetComponentsInChildren<SlotItemCtrl>().Length);
                int mark = g.Server.Requests.Count;
                g.Call(slot.gameObject, "OnLaunchClicked", 10);
                Assert.False(slot.LaunchButton.isEnabled);
                Assert.Equal("现有公会硬币: 1", slot.UCoinRemain.text);
                Assert.True(g.Until(() => Find<PopupWindows.PopupRewardDialogController>() != null, 400));
                Assert.Single(g.Sent(mark, "Union.startOneArmBandit"));
                Assert.Equal(1, GlobalData.Player.BackpackItem["31013"].Num);
                g.Call(Find<PopupWindows.PopupRewardDialogController>().gameObject, "ConfirmButtonClicked");
                Assert.True(slot.LaunchButton.isEnabled);
                g.Call(slot.gameObject, "OnScoreExhangeClicked");
                Assert.Equal("确定用100个积分兑换1个硬币?", MessageBox.PopupConfirmWindow.MsgLabel.text);
                Confirm();
                Assert.Equal("unionGrade", (string)g.Sent(mark, "Union.exchangeUnionCoin").Single().Params["type"]);
                Assert.Equal("现有公会积分: 20", slot.UScoreRemain.text);
                Assert.Equal("现有公会硬币: 3", slot.UCoinRemain.text);
                GlobalData.Player.UnionGrade = 20;
                g.Call(slot.gameObject, "OnScoreExhangeClicked", 5);
                Assert.Equal("积分不足, 无法完成兑换.", Msg);
                var coin = GlobalData.Player.Coin;
                GlobalData.Player.Coin = 9 - GlobalData.Player.BoundCoin;
                g.Call(slot.gameObject, "OnCoinExchangeClicked", 5);
                GlobalData.Player.Coin = coin;
                Assert.Equal("钻石不足, 无法完成兑换.", Msg);
                Assert.Single(g.Sent(mark, "Union.exchangeUnionCoin"));
            }
            finally
            {
                GlobalData.Player.BackpackItem.Remove("31013");
                GlobalData.Player.UnionGrade = 0;
            }
        }

        // J49: the timed donation leaderboard (no C# opener: shown as a queued popup, its service call made in Lua)
        // lists the donors by rank and the player's own rank and diamonds; back closes it.
        [Fact]
        public void TimedDonationLeaderboard()
        {
            ClearPopups();
            int mark = g.Server.Requests.Count;
            var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/Union/PopupContribution"));
            var board = go.GetComponent<Contribution>();
            MessageBox.ShowPopupWindow(board);
            g.Frames();
            var sent = g.Sent(mark, "Activity.getTimedDonationInfo").Single().Params;
            Assert.Equal(20, (int)sent["top"]);
            Assert.True((bool)sent["detailRank"]);
            Assert.Equal("3", board.MyRankCountLab.text);
            Assert.Equal("x300", board.DiamondCountLab.text);
            var rows = board.ItemsTable.GetComponentsInChildren<ItemMnanger>();
            Assert.Equal(new[] { "1 三弟 x900", "2 二当家 x500", "3 玩家一 x300" },
                rows.Select(r => r.ItemRankCountLab.text + " " + r.ItemUserNameLab.text + " " + r.ItemDiamondCountLab.text));
            g.Call(go, "OnBackClicked");
            Assert.Null(Find<Contribution>());
        }
    }
}
