using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class TownTests : System.IDisposable
    {
        readonly GameFixture g;
        readonly System.Action _restore;

        // What these tests set up in the shared player is put back after each test.
        public TownTests(GameFixture g)
        {
            this.g = g;
            g.Home();
            var p = GlobalData.Player;
            var souls = p.BackpackItem["31005"];
            var h1 = p.HeroInfo.HeroDic["h1"];
            var heroes = p.HeroInfo.HeroDic.Keys.ToList();
            var t = p.Territory;
            int n = souls.Num, lv = h1.Level, exp = h1.Exp, tech = p.UnionTechDict["104"].Level, grade = p.UnionGrade, union = p.UnionId;
            int coin = p.Coin, bound = p.BoundCoin, scale = t.Scale, status = t.Status;
            long gold = p.Gold;
            _restore = () =>
            {
                p.BackpackItem["31005"] = souls; souls.Num = n; h1.Level = lv; h1.Exp = exp;
                p.UnionTechDict["104"].Level = tech; p.UnionGrade = grade; p.UnionId = union; p.Union = null;
                p.Coin = coin; p.BoundCoin = bound; p.Gold = gold; t.Scale = scale; t.Status = status;
                foreach (var k in p.HeroInfo.HeroDic.Keys.Where(k => k.StartsWith("cap")).ToList()) p.HeroInfo.HeroDic.Remove(k);
            };
        }

        public void Dispose() => _restore();

        GameObject MainPage()
        {
            Navigation.Instance.DisplayMainPage();
            g.Until(() => MainPageController.Instance != null && Navigation.currentPageName == Navigation.PrefabMainPage);
            g.Call(MainPageController.Instance.gameObject, "RefreshAllCons", 2); // redrawn from the player as it is now
            return MainPageController.Instance.gameObject;
        }

        // Opens a building from the main page, as its tap does, and returns its screen.
        GameObject Open<T>(string handler) where T : Component
        {
            g.Call(MainPage(), handler);
            var c = Object.FindObjectsOfType(typeof(T)).FirstOrDefault() as Component;
            Assert.NotNull(c);
            return c.gameObject;
        }

        static string Msg => string.Join("|", PopupInfo.Instances.Select(p => p.MsgLabel.text));

        void Confirm() => g.Call(MessageBox.PopupConfirmWindow.gameObject, "ConfirmButtonClicked", 10);
        void Cancel() => g.Call(MessageBox.PopupConfirmWindow.gameObject, "CancelButtonClicked");
        static string Asked => MessageBox.PopupConfirmWindow.MsgLabel.text;

        // Waits for the battle's result screen, closes it as the player does and returns the message that follows.
        string CloseBattle()
        {
            Assert.True(g.Until(() => Object.FindObjectsOfType(typeof(BattleResultMainController)).Length > 0, 3000));
            g.Frames(10);
            g.Call(((Component)Object.FindObjectsOfType(typeof(BattleResultMainController))[0]).gameObject, "OnCloseClicked", 0);
            Assert.True(g.Until(() => Msg.Contains("战斗")));
            return Msg;
        }

        static void Coins(int coin) { GlobalData.Player.Coin = coin; GlobalData.Player.BoundCoin = 0; }

        // J10: free refresh fills the slots, hire one adds the hero, hire all takes the rest.
        [Fact]
        public void InnRefreshesAndHires()
        {
            GlobalData.Player.HeroInfo.LastRefreshHeroDict.Clear();
            var inn = Open<UI.Inn.InnController>("OnInnClick");
            var normal = inn.GetComponentInChildren<PanelNormalInn>();
            Assert.Equal("可招募2-4星英雄", inn.GetComponentInChildren<AllowHireInfoHandler>().HireInfo1.text);
            int mark = g.Server.Requests.Count;
            g.Call(normal.gameObject, "OnFreeRefreshBtnClick");
            Assert.Equal("free", (string)g.Sent(mark, "HeroService.refreshHero1").Single().Params["type"]);
            Assert.Equal(125, normal.HeroItems[0].Hero.HeroId);
            Assert.Equal("15", inn.GetComponent<UI.Inn.InnController>().LabelHeroSoulNum.text);

            int heroes = GlobalData.Player.HeroInfo.HeroDic.Count;
            g.Call(normal.HeroItems[0].gameObject, "OnHireBtnClick");
            Assert.Equal(1, (int)g.Sent(mark, "HeroService.recruitHero1").Single().Params["index"]);
            Assert.Null(normal.HeroItems[0].Hero);
            Assert.Equal(heroes + 1, GlobalData.Player.HeroInfo.HeroDic.Count);
            Assert.StartsWith((heroes + 1) + "/", inn.GetComponent<UI.Inn.InnController>().LabelHeroNum.text);

            g.Call(normal.gameObject, "OnOnkeyHireClick");
            Assert.Single(g.Sent(mark, "HeroService.recruitHeroOneKey"));
            Assert.Empty(GlobalData.Player.HeroInfo.LastRefreshHeroDict);
            Assert.Equal(heroes + 2, GlobalData.Player.HeroInfo.HeroDic.Count);
        }

        // J8: the town hall's upgrade arrow on the main page upgrades it and plays the upgrade effect.
        [Fact]
        public void TownUpgradesABuilding()
        {
            GlobalData.Player.BuildingInfo.TownHall.Level = 1;
            var castle = MainPage().GetComponent<MainPageController>().ConCastle;
            var hall = GlobalData.Player.BuildingInfo.TownHall;
            int lv = hall.Level, mark = g.Server.Requests.Count;
            g.Call(castle.gameObject, "OnUpgradeBtnClick");
            var sent = g.Sent(mark, "BuildingService.upgrade").Single().Params;
            Assert.Equal(("townhall", lv), ((string)sent["type"], (int)sent["level"]));
            Assert.Equal(lv + 1, hall.Level);
            Assert.Equal("LV" + (lv + 1) + " 大本营", castle.LabelInfo.text);
            Assert.NotNull(g.Find("Navigation/Stretch/UpgradeConstruction(Clone)"));
        }

        // J9: the town hall upgrades, buys war protection for diamonds and shows the formation.
        [Fact]
        public void TownHallUpgradesBuysProtectionAndShowsFormation()
        {
            GlobalData.Player.BuildingInfo.TownHall.Level = 1;
            GlobalData.Player.Territory.Status = 1;
            Coins(100);
            var page = Open<TownHallPage>("OnCastleClick");
            int mark = g.Server.Requests.Count;
            g.Call(page.GetComponentInChildren<TownHallUpgradePanel>().gameObject, "OnUpgradeBtnClick", 10);
            Assert.Single(g.Sent(mark, "BuildingService.upgrade"));
            Assert.Equal(2, GlobalData.Player.BuildingInfo.TownHall.Level);
            Assert.Equal("升级成功", Msg);
            Assert.Equal("Lv2 大本营", page.GetComponentInChildren<TownHallUpgradePanel>().LabelTitle.text);

            g.Call(page.GetComponentInChildren<TownHallStatus>().gameObject, "OnStatusBtnClick");
            var popup = page.GetComponentInChildren<BuyProtectionPopup>();
            Assert.Equal("购买免战8小时", popup.buyOptions[0].LabelDesc.text);
            g.Tap(popup.buyOptions[0].Checkbox.gameObject);
            g.Call(popup.gameObject, "OnBuyBtnClick", 10);
            Assert.Equal("H8", (string)g.Sent(mark, "PlayerService.protectTerritory").Single().Params["type"]);
            Assert.Equal(6, GlobalData.Player.Territory.Status);
            Assert.Equal("8小时内, 您处于免战状态", Msg);
            Assert.Equal("免战", page.GetComponentInChildren<TownHallStatus>().LabelProtection.text);

            g.Tap(page.GetComponentInChildren<CurrentArrayPanel>().gameObject);
            Assert.Equal(Navigation.PrefabHeroArray, Navigation.currentPageName);
        }

        // J12: the blacksmith's free refresh fills the slots; one is collected, then the rest.
        [Fact]
        public void BlacksmithRefreshesAndCollects()
        {
            GlobalData.Player.BuildingInfo.Blacksmith.LastRefreshDict.Clear();
            var smith = Open<BlacksmithController>("OnBlacksmithClick").GetComponent<BlacksmithController>();
            int mark = g.Server.Requests.Count;
            g.Call(smith.gameObject, "OnFreeFetchBtnClick");
            Assert.Equal("free", (string)g.Sent(mark, "BuildingService.refreshEquip").Single().Params["type"]);
            Assert.Equal(15001, smith.EquipItems[0].Equip.EquipId);
            g.Call(smith.EquipItems[0].gameObject, "OnFetchButtonClick");
            Assert.Equal(1, (int)g.Sent(mark, "BuildingService.fetchEquip").Single().Params["index"]);
            Assert.Null(smith.EquipItems[0].Equip);
            Assert.Equal(15001, GlobalData.Player.BackpackEquip["be1"].EquipId);
            g.Call(smith.gameObject, "OnOneKeyFetchBtnClick", 10);
            Assert.Single(g.Sent(mark, "BuildingService.fetchEquipOneKey"));
            Assert.Equal("一键领取成功", Msg);
            Assert.Null(smith.EquipItems[1].Equip);
            Assert.True(GlobalData.Player.BackpackEquip.ContainsKey("be2"));
        }

        // J16: the gold mine collects for free when the countdown is over, and alchemy trades diamonds for gold.
        [Fact]
        public void GoldMineCollectsAndMakesGold()
        {
            GlobalData.Player.BuildingInfo.GoldMine.NextCollectTime = 0;
            Coins(100);
            var mine = Open<GoldPitController>("OnGoldMineClick").GetComponent<GoldPitController>();
            int mark = g.Server.Requests.Count;
            g.Call(mine.gameObject, "CollectButtonClicked", 10);
            Assert.False((bool)g.Sent(mark, "BuildingService.collectGold").Single().Params["pay"]);
            Assert.Equal("收取成功", Msg);
            Assert.Equal(6500, GlobalData.Player.Gold);
            Assert.StartsWith("2/", mine.RemainCollects.text);

            GlobalData.Player.HermetistNo = 0;
            g.Call(mine.gameObject, "Alchemy");
            Assert.Equal("确定花费10钻石进行炼金?", Asked);
            Confirm();
            Assert.Single(g.Sent(mark, "Activity.hermetist"));
            Assert.Equal((1, 8000), (GlobalData.Player.HermetistNo, GlobalData.Player.Gold));
            Assert.Equal("1/2次", mine.AlchemyRemainTimes.text);
            var reward = MessageBox.PopupRewardsWindow;
            Assert.Contains("金币", g.Texts(reward.gameObject));
            g.Call(reward.gameObject, "ConfirmButtonClicked");
        }

        // J17: the shop restocks on opening, a slot is bought, and a paid refresh costs diamonds after a confirm.
        [Fact]
        public void ShopSellsAndRefreshes()
        {
            Coins(100);
            int mark = g.Server.Requests.Count;
            var shop = Open<UI.Shop.ShopMainController>("OnShopClick").GetComponent<UI.Shop.ShopMainController>();
            Assert.NotEmpty(g.Sent(mark, "BuildingService.refreshShopItems"));
            Assert.Equal("500", shop.Items[0].LabelPrice.text);
            g.Call(shop.Items[0].gameObject, "OnBuyBtnClick");
            Confirm();
            Assert.Equal(1, (int)g.Sent(mark, "BuildingService.buyItemsInShop").Single().Params["itemKey"]);
            Assert.Null(shop.Items[0].ShopItem);
            Assert.Equal(25, GlobalData.Player.BackpackItem["31005"].Num);

            mark = g.Server.Requests.Count;
            g.Call(shop.gameObject, "OnRefreshBtnClick");
            Assert.Equal("确定要花费50钻石刷新吗?", Asked);
            Confirm();
            Assert.True((bool)g.Sent(mark, "BuildingService.refreshShopItems").Single().Params["useCoin"]);
            Assert.NotNull(shop.Items[0].ShopItem);
        }

        // J13: a normal tech is researched with star souls.
        [Fact]
        public void ResearchHallUpgradesATech()
        {
            var tech = GlobalData.Player.BuildingInfo.ResearchHall.TechDict["1"];
            tech.Level = 0;
            GlobalData.Player.BackpackItem["31005"].Num = 20;
            var hall = Open<UI.ResearchHall.ResearchHallController>("OnResearchHallClick").GetComponent<UI.ResearchHall.ResearchHallController>();
            var item = hall.TechItems.First(t => t.Tech == tech);
            int mark = g.Server.Requests.Count;
            g.Call(item.gameObject, "OnUpgradeBtnClick");
            Assert.Equal("1", (string)g.Sent(mark, "BuildingService.researchTech").Single().Params["techId"]);
            Assert.Equal(1, tech.Level);
            Assert.Equal(10, GlobalData.Player.BackpackItem["31005"].Num);
            Assert.Equal("Lv1 进攻术", item.LabelTitle.text);
            Assert.Equal("10", hall.LabelStarSoul.text);
        }

        // J15: training pours a fifth of the level span from the stored exp into a hero.
        [Fact]
        public void TrainingHallTrainsAHero()
        {
            var hero = GlobalData.Player.HeroInfo.HeroDic["h1"];
            hero.Level = 1; hero.Exp = 0;
            var hall = Open<UI.TrainingHall.TrainingHallController>("OnTrainingHallClick").GetComponent<UI.TrainingHall.TrainingHallController>();
            var item = hall.Items.First(t => t.Hero.HeroKey == "h1");
            int mark = g.Server.Requests.Count;
            g.Call(item.gameObject, "OnNormalTrainingBtnClick");
            var sent = g.Sent(mark, "HeroService.pourExp").Single().Params;
            Assert.Equal(("h1", 20), ((string)sent["heroKey"], (int)sent["exp"]));
            Assert.Equal(20, GlobalData.Player.HeroInfo.HeroDic["h1"].Exp);
            Assert.Equal(480, GlobalData.Player.HeroExp);
            Assert.Equal("480/1000", hall.LabelHeroExpSummary.text);
        }

        // J11: the hero-soul tab trades souls for a hero the player lacks, after a confirm.
        [Fact]
        public void InnExchangesSoulsForAHero()
        {
            GlobalData.Player.RefreshHeroGrade = 15;
            var inn = Open<UI.Inn.InnController>("OnInnClick").GetComponent<UI.Inn.InnController>();
            g.Call(inn.gameObject, "OnHeroSoulBtnClick");
            var item = inn.ExchangeInn.gameObject.GetComponentsInChildren<HeroSoulItem>().Single(h => h.HeroId == 128);
            Assert.True(item.ExchangeBtn.isEnabled);
            int mark = g.Server.Requests.Count;
            g.Call(item.gameObject, "OnExchangeBtnClick");
            Assert.Equal("确定要花费10英魂购买[fe8311]骑士[-]吗?", Asked);
            Confirm();
            Assert.Equal(128, (int)g.Sent(mark, "HeroService.exchangeHero").Single().Params["heroId"]);
            Assert.Equal(128, GlobalData.Player.HeroInfo.HeroDic["h11"].HeroId);
            Assert.Equal(5, GlobalData.Player.RefreshHeroGrade);
            Assert.True(g.Until(() => inn.LabelHeroSoulNum.text == "5"));
        }

        // J14: a union member's union tab loads the union, and a union tech is researched with star souls and union points.
        [Fact]
        public void ResearchHallUpgradesAUnionTech()
        {
            var p = GlobalData.Player;
            p.UnionId = 9; p.Union = null; p.UnionGrade = 30; p.UnionTechDict["104"].Level = 0;
            p.BackpackItem["31005"].Num = 20;
            var hall = Open<UI.ResearchHall.ResearchHallController>("OnResearchHallClick");
            int mark = g.Server.Requests.Count;
            g.Call(hall, "OnUnionTechClick");
            Assert.Equal(9, (int)g.Sent(mark, "Union.getUnion").Single().Params["unionId"]);
            var item = hall.GetComponentsInChildren<UnionTechItemController>().Single(t => t.Tech.Id == "104");
            Assert.Equal("Lv0 光明", item.LabelTitle.text);
            g.Call(item.gameObject, "OnUpgradeBtnClick");
            Assert.Equal("104", (string)g.Sent(mark, "Union.researchTech").Single().Params["techId"]);
            Assert.Equal((1, 15, 20), (p.UnionTechDict["104"].Level, p.BackpackItem["31005"].Num, p.UnionGrade));
            Assert.Equal("Lv1 光明", item.LabelTitle.text);
            Assert.Equal("20", hall.GetComponent<UI.ResearchHall.ResearchHallController>().LabelUnionScore.text);
        }

        // J8: at level 10 the town hall's upgrade asks to expand the territory first; the expansion battle is won.
        [Fact]
        public void TownExpandsTerritoryThroughABattle()
        {
            var p = GlobalData.Player;
            int level = p.Level;
            p.BuildingInfo.TownHall.Level = 10; p.Territory.Scale = 1;
            var castle = MainPage().GetComponent<MainPageController>().ConCastle;
            int mark = g.Server.Requests.Count;
            p.Level = 20; // only while the tap is judged, so no level-up popup is raised
            g.Call(castle.gameObject, "OnUpgradeBtnClick", 0);
            p.Level = level;
            Assert.Equal("需要扩张领地规模, 是否立即扩张?", Asked);
            Confirm();
            Assert.Empty(g.Sent(mark, "BuildingService.upgrade"));
            Assert.Equal(2, (int)g.Sent(mark, "PVEService.occupy").Single().Params["tid"]);
            Assert.Equal(2, p.Territory.Scale);
            Assert.Equal("恭喜您, 战斗胜利!\n领地规模变为:中", CloseBattle());
            Assert.Equal("LV10 大本营", castle.LabelInfo.text);
        }

        // J8 rules: the arrow shows only below the town hall's level and with the gold; the town hall needs a higher player level.
        [Fact]
        public void TownUpgradeRules()
        {
            var p = GlobalData.Player;
            p.BuildingInfo.TownHall.Level = 2; p.BuildingInfo.Inn.Level = 2; p.BuildingInfo.Blacksmith.Level = 1;
            var page = MainPage().GetComponent<MainPageController>();
            Assert.False(page.ConInn.BtnUpgrade.gameObject.activeSelf);
            Assert.True(page.ConBlackSmith.BtnUpgrade.gameObject.activeSelf);
            p.Gold = 50;
            g.Call(page.gameObject, "RefreshAllCons", 1);
            Assert.False(page.ConBlackSmith.BtnUpgrade.gameObject.activeSelf);

            p.Gold = 5000; p.BuildingInfo.TownHall.Level = p.Level;
            g.Call(page.gameObject, "RefreshAllCons", 1);
            int mark = g.Server.Requests.Count;
            g.Call(page.ConCastle.gameObject, "OnUpgradeBtnClick", 10);
            Assert.Equal("需要更高的玩家等级", Msg);
            Assert.Empty(g.Sent(mark));
        }

        // J9: the town hall's expand button fights for the next territory scale and shows it.
        [Fact]
        public void TownHallExpandsTerritory()
        {
            GlobalData.Player.Territory.Scale = 1;
            var status = Open<TownHallPage>("OnCastleClick").GetComponentInChildren<TownHallStatus>();
            int mark = g.Server.Requests.Count;
            g.Call(status.gameObject, "OnExtentionBtnClick");
            Assert.Equal("是否扩张当前领地规模?", Asked);
            Confirm();
            Assert.Equal(2, (int)g.Sent(mark, "PVEService.occupy").Single().Params["tid"]);
            Assert.Equal("恭喜您, 战斗胜利!\n领地规模变为:中", CloseBattle());
            Assert.Equal("中", status.LabelTownHallScope.text);
        }

        // J9 rules: the upgrade names what is missing; protection needs the normal state, a chosen duration and the diamonds; a top territory cannot expand.
        [Fact]
        public void TownHallRefusals()
        {
            var p = GlobalData.Player;
            p.BuildingInfo.TownHall.Level = p.Level; p.Territory.Status = 1; p.Territory.Scale = 5;
            Coins(60);
            var page = Open<TownHallPage>("OnCastleClick");
            var status = page.GetComponentInChildren<TownHallStatus>();
            int mark = g.Server.Requests.Count;
            g.Call(page.GetComponentInChildren<TownHallUpgradePanel>().gameObject, "OnUpgradeBtnClick", 10);
            Assert.Equal("玩家等级不足", Msg);
            g.Call(status.gameObject, "OnExtentionBtnClick", 10);
            Assert.Equal("领地规模已经到达顶级", Msg);

            g.Call(status.gameObject, "OnStatusBtnClick");
            var popup = page.GetComponentInChildren<BuyProtectionPopup>();
            g.Call(popup.gameObject, "OnBuyBtnClick", 10);
            Assert.Equal("请选择购买的时间", Msg);
            g.Tap(popup.buyOptions[1].Checkbox.gameObject);
            g.Call(popup.gameObject, "OnBuyBtnClick", 10);
            Assert.Equal("您的钻石不足", Msg);
            g.Call(popup.gameObject, "OnCloseClick");

            p.Territory.Status = 6;
            g.Call(status.gameObject, "OnStatusBtnClick", 10);
            Assert.EndsWith("不需要购买免战", Msg);
            Assert.Empty(g.Sent(mark));
        }

        // J10 rules: a paid refresh asks for its diamonds and refuses when short; unhired 3-star heroes are warned about; the roster cap stops a hire.
        [Fact]
        public void InnRefreshCostsAndHireCap()
        {
            var info = GlobalData.Player.HeroInfo;
            info.GeneralQuota = 0;
            var normal = Open<UI.Inn.InnController>("OnInnClick").GetComponentInChildren<PanelNormalInn>();
            Coins(50);
            int mark = g.Server.Requests.Count;
            g.Call(normal.gameObject, "OnGeneralRefreshBtnClick");
            Assert.Equal("钻石不足, 现在去充值?", Asked);
            Cancel();
            GlobalData.Player.Coin = 150;
            g.Call(normal.gameObject, "OnGeneralRefreshBtnClick");
            Assert.Equal("确定要花费100钻石进行刷新?", Asked);
            Confirm();
            Assert.Equal("general", (string)g.Sent(mark, "HeroService.refreshHero1").Single().Params["type"]);

            g.Call(normal.gameObject, "OnFreeRefreshBtnClick");
            Assert.Equal("当前有[a14817]2[-]位高品质英雄未招募, 刷新后将消失, 是否继续?", Asked);
            Cancel();
            Assert.Single(g.Sent(mark, "HeroService.refreshHero1"));

            for (int i = info.HeroDic.Count; i < 20; i++) info.HeroDic["cap" + i] = new DataObj.HeroObj { HeroId = 124 };
            g.Call(normal.HeroItems[0].gameObject, "OnHireBtnClick", 10);
            Assert.Equal("您的英雄数量已经达到上限20个，不能再继续领取", Msg);
            Assert.Empty(g.Sent(mark, "HeroService.recruitHero1"));
        }

        // J11 rules: a hero already owned cannot be exchanged, and too few souls refuse the exchange.
        [Fact]
        public void InnExchangeRefusals()
        {
            GlobalData.Player.RefreshHeroGrade = 5;
            var inn = Open<UI.Inn.InnController>("OnInnClick").GetComponent<UI.Inn.InnController>();
            g.Call(inn.gameObject, "OnHeroSoulBtnClick");
            var items = inn.ExchangeInn.gameObject.GetComponentsInChildren<HeroSoulItem>();
            var owned = items.Single(h => h.HeroId == 125);
            Assert.Equal("已拥有", owned.LabelHeroInfo.text);
            Assert.False(owned.ExchangeBtn.isEnabled);
            int mark = g.Server.Requests.Count;
            g.Call(items.Single(h => h.HeroId == 128).gameObject, "OnExchangeBtnClick", 10);
            Assert.Equal("英魂不足", Msg);
            Assert.Empty(g.Sent(mark, "HeroService.exchangeHero"));
        }

        // J10, J12, J13, J15, J16, J17: a building's header upgrades it; it refuses above the town hall's level and without the gold.
        [Fact]
        public void BuildingHeaderUpgradesItsBuilding()
        {
            var p = GlobalData.Player;
            p.BuildingInfo.TownHall.Level = 3; p.BuildingInfo.Blacksmith.Level = 1;
            var header = Open<BlacksmithController>("OnBlacksmithClick").GetComponent<BlacksmithController>().BuildingHeader;
            Assert.Equal("Lv1 铁匠铺|100", header.LabelTitle.text + "|" + header.LabelUpgradeCost.text);
            int mark = g.Server.Requests.Count;
            g.Call(header.gameObject, "OnUpgradeBtnClick");
            var sent = g.Sent(mark, "BuildingService.upgrade").Single().Params;
            Assert.Equal(("blacksmith", 1), ((string)sent["type"], (int)sent["level"]));
            Assert.Equal(2, p.BuildingInfo.Blacksmith.Level);
            Assert.Equal("Lv2 铁匠铺", header.LabelTitle.text);

            p.BuildingInfo.Blacksmith.Level = 3;
            g.Call(header.gameObject, "OnUpgradeBtnClick", 10);
            Assert.Equal("需要大本营达到Lv4", Msg);
            p.BuildingInfo.TownHall.Level = 5; p.Gold = 10;
            g.Call(header.gameObject, "OnUpgradeBtnClick", 10);
            Assert.Equal("金币不足", Msg);
            Assert.Single(g.Sent(mark, "BuildingService.upgrade"));
        }

        // J12 rules: refreshing over an unclaimed 3-star item asks first, and a refresh without quota costs diamonds.
        [Fact]
        public void BlacksmithPaidRefreshWarnsAboutGoodItems()
        {
            GlobalData.Player.BuildingInfo.Blacksmith.LastRefreshDict.Clear();
            var smith = Open<BlacksmithController>("OnBlacksmithClick");
            g.Call(smith, "OnFreeFetchBtnClick");
            Coins(500);
            int mark = g.Server.Requests.Count;
            g.Call(smith, "On50CashFetchBtnClick");
            Assert.Equal("当前有[a14817]1[-]件高品质装备未领取, 刷新后将消失, 是否继续?", Asked);
            Confirm();
            Assert.Equal("确定花费100钻石刷新?", Asked);
            Confirm();
            Assert.Equal("general", (string)g.Sent(mark, "BuildingService.refreshEquip").Single().Params["type"]);
        }

        // J13 rules: a tech cannot pass the hall's level, and needs its star souls.
        [Fact]
        public void ResearchHallRefusals()
        {
            var p = GlobalData.Player;
            var tech = p.BuildingInfo.ResearchHall.TechDict["1"];
            tech.Level = p.BuildingInfo.ResearchHall.Level;
            var hall = Open<UI.ResearchHall.ResearchHallController>("OnResearchHallClick").GetComponent<UI.ResearchHall.ResearchHallController>();
            var item = hall.TechItems.First(t => t.Tech == tech);
            int mark = g.Server.Requests.Count;
            g.Call(item.gameObject, "OnUpgradeBtnClick", 10);
            Assert.Equal("进攻术的等级不能高于研究院的等级", Msg);
            tech.Level = 0; p.BackpackItem["31005"].Num = 5;
            g.Call(item.gameObject, "OnUpgradeBtnClick", 10);
            Assert.Equal("星魂不足, 升级需要星魂10个, 背包星魂5个", Msg);
            Assert.Empty(g.Sent(mark, "BuildingService.researchTech"));
        }

        // J14 rules: the union tab needs a union; a tech needs the union's level and the union points.
        [Fact]
        public void UnionTechRefusals()
        {
            var p = GlobalData.Player;
            p.UnionId = 0; p.Union = null;
            var hall = Open<UI.ResearchHall.ResearchHallController>("OnResearchHallClick");
            g.Call(hall, "OnUnionTechClick", 10);
            Assert.Equal("你还未加入公会", Msg);
            p.UnionId = 9; p.UnionGrade = 0; p.UnionTechDict["104"].Level = 0; p.BackpackItem["31005"].Num = 20;
            g.Call(hall, "OnUnionTechClick");
            var items = hall.GetComponentsInChildren<UnionTechItemController>();
            int mark = g.Server.Requests.Count;
            g.Call(items.Single(t => t.Tech.Id == "108").gameObject, "OnUpgradeBtnClick", 10);
            Assert.Equal("需要公会等级: 3级", Msg);
            g.Call(items.Single(t => t.Tech.Id == "104").gameObject, "OnUpgradeBtnClick", 10);
            Assert.Equal("公会积分不足", Msg);
            Assert.Empty(g.Sent(mark, "Union.researchTech"));
        }

        // J15 rules: one-key training fills the hero to one exp short of the next level; a hero at the player's level cannot pass it.
        [Fact]
        public void TrainingStopsAtThePlayerLevel()
        {
            var hero = GlobalData.Player.HeroInfo.HeroDic["h1"];
            var hall = Open<UI.TrainingHall.TrainingHallController>("OnTrainingHallClick").GetComponent<UI.TrainingHall.TrainingHallController>();
            var item = hall.Items.First(t => t.Hero.HeroKey == "h1");
            hero.Level = GlobalData.Player.Level; hero.Exp = 1450;
            int mark = g.Server.Requests.Count;
            g.Call(item.gameObject, "OnNormalTrainingBtnClick", 10);
            Assert.Equal("英雄等级不能高于君主等级", Msg);
            Assert.Empty(g.Sent(mark, "HeroService.pourExp"));
            g.Call(item.gameObject, "OnOneTrainingBtnClick");
            Assert.Equal(49, (int)g.Sent(mark, "HeroService.pourExp").Single().Params["exp"]);
        }

        // J16 rules: before the countdown ends a collect costs a diamond a minute; alchemy stops at the VIP daily limit.
        [Fact]
        public void GoldMinePaysToCollectEarly()
        {
            var mineObj = GlobalData.Player.BuildingInfo.GoldMine;
            mineObj.NextCollectTime = RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp() + 100;
            mineObj.Quota = 3;
            GlobalData.Player.HermetistNo = 2;
            Coins(50);
            var mine = Open<GoldPitController>("OnGoldMineClick").GetComponent<GoldPitController>();
            Assert.False(mine.AlchemyButton.isEnabled);
            Assert.Equal("0/2次", mine.AlchemyRemainTimes.text);
            int mark = g.Server.Requests.Count;
            g.Call(mine.gameObject, "CollectButtonClicked");
            Assert.Equal("是否消耗2钻石立即淘金?", Asked);
            Confirm();
            Assert.True((bool)g.Sent(mark, "BuildingService.collectGold").Single().Params["pay"]);
        }

        // J17 rules: slots above the shop's level stay locked; a diamond item and a paid refresh refuse when diamonds are short.
        [Fact]
        public void ShopRefusals()
        {
            var shop = Open<UI.Shop.ShopMainController>("OnShopClick").GetComponent<UI.Shop.ShopMainController>();
            Assert.True(shop.Items[4].GoLockInfo.activeSelf);
            Assert.Equal("神秘商店\n2级开启", shop.Items[4].LabelLockLevel.text);
            Coins(5);
            int mark = g.Server.Requests.Count;
            g.Call(shop.Items[1].gameObject, "OnBuyBtnClick", 10);
            Assert.Equal("您的钻石不足", Msg);
            g.Call(shop.gameObject, "OnRefreshBtnClick");
            Confirm();
            Assert.Equal("钻石不足, 无法刷新", Msg);
            Assert.Empty(g.Sent(mark, "BuildingService.buyItemsInShop"));
            Assert.Empty(g.Sent(mark, "BuildingService.refreshShopItems"));
        }
    }
}
