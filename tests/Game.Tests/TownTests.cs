using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class TownTests : System.IDisposable
    {
        const string Town = "Navigation/ContentPanel/MainPage(Clone)/";
        readonly GameFixture g;

        // Each test starts on the main page; the player is loaded again from the server after it (a fresh log-in), so what a test
        // changed in the shared player goes.
        public TownTests(GameFixture g) { this.g = g; g.Home(); }

        public void Dispose() => g.Launch();

        static T Find<T>() where T : Object => (T)Object.FindObjectsOfType(typeof(T)).Single();

        // Opens a building by its tap on the town and returns its screen.
        T Open<T>(string con) where T : Component { g.Tap(Town + con); return Find<T>(); }

        void Tap(Component c, string path, int frames = 40) => g.Tap(c.transform.Find(path).gameObject, frames);

        // Taps the button wired to the handler on another area's screen (found by its handler, not its name).
        void TapHandler(Component c, string handler, int frames = 40) =>
            g.Tap(c.gameObject.GetComponentsInChildren<UIButtonMessage>().First(m => m.functionName == handler).gameObject, frames);

        // The town drawn again from the player as it is now: the gold mine opened and left by its back button.
        MainPageController Redrawn()
        {
            Tap(Open<GoldPitController>("ConGoldMine"), "BtnBack");
            return MainPageController.Instance;
        }

        static string Msg => string.Join("|", PopupInfo.Instances.Select(p => p.MsgLabel.text));

        void Confirm() => Tap(MessageBox.PopupConfirmWindow, "ConfirmBtn", 10);
        void Cancel() => Tap(MessageBox.PopupConfirmWindow, "CancelBtn");
        static string Asked => MessageBox.PopupConfirmWindow.MsgLabel.text;

        // Waits for the battle's result screen, closes it as the player does and returns the message that follows.
        string CloseBattle()
        {
            Assert.True(g.Until(() => Object.FindObjectsOfType(typeof(BattleResultMainController)).Length > 0, 3000));
            g.Frames(10);
            TapHandler(Find<BattleResultMainController>(), "OnCloseClicked", 0);
            Assert.True(g.Until(() => Msg.Contains("战斗")));
            return Msg;
        }

        // Free refresh fills the slots and gives hero souls; a card's details hire its hero (each hire a new one), hire all takes the rest.
        [Fact]
        public void InnRefreshesAndHires()
        {
            GlobalData.Player.HeroInfo.LastRefreshHeroDict.Clear();
            var inn = Open<UI.Inn.InnController>("ConInn");
            var normal = inn.NormalInn;
            Assert.Equal("可招募2-4星英雄", inn.GetComponentInChildren<AllowHireInfoHandler>().HireInfo1.text);
            int mark = g.Server.Requests.Count, souls = GlobalData.Player.RefreshHeroGrade;
            Tap(normal, "FreeGo/GoButtonFree");
            Assert.Equal("free", (string)g.Sent(mark, "HeroService.refreshHero1").Single().Params["type"]);
            Assert.Equal((125, 126), (normal.HeroItems[0].Hero.HeroId, normal.HeroItems[2].Hero?.HeroId));
            Assert.Equal((souls + 5).ToString(), inn.LabelHeroSoulNum.text);

            int heroes = GlobalData.Player.HeroInfo.HeroDic.Count;
            foreach (int i in new[] { 0, 1 })
            {
                g.Tap(normal.HeroItems[i].gameObject); // the card's own hire button shows on taller screens only
                Assert.Equal(normal.HeroItems[i].Hero.HeroId, UI.HeroDetail.HeroDetailMainController.Instance.Hero.HeroId);
                TapHandler(UI.HeroDetail.HeroDetailMainController.Instance, "OnHireBtnClick");
                Assert.Equal(i + 1, (int)g.Sent(mark, "HeroService.recruitHero1").Last().Params["index"]);
                Assert.Null(normal.HeroItems[i].Hero);
            }
            Assert.Equal(heroes + 2, GlobalData.Player.HeroInfo.HeroDic.Count);
            Assert.StartsWith((heroes + 2) + "/", inn.LabelHeroNum.text);

            Tap(normal, "BtnOnekeyHire");
            Assert.Single(g.Sent(mark, "HeroService.recruitHeroOneKey"));
            Assert.Empty(GlobalData.Player.HeroInfo.LastRefreshHeroDict);
            Assert.Equal(heroes + 3, GlobalData.Player.HeroInfo.HeroDic.Count);
        }

        // Unhired 3-star heroes are warned about; a paid refresh asks for its diamonds and refuses when short; the roster cap stops a hire.
        [Fact]
        public void InnRefreshCostsAndHireCap()
        {
            var info = GlobalData.Player.HeroInfo;
            info.LastRefreshHeroDict.Clear();
            var normal = Open<UI.Inn.InnController>("ConInn").NormalInn;
            int mark = g.Server.Requests.Count;
            Tap(normal, "FreeGo/GoButtonFree"); // its reply uses up the free quotas too
            int coin = GlobalData.Player.Coin;
            Tap(normal, "GoButtonGeneralCoin");
            Assert.Equal("当前有[a14817]2[-]位高品质英雄未招募, 刷新后将消失, 是否继续?", Asked);
            Confirm();
            Assert.Equal("确定要花费100钻石进行刷新?", Asked);
            Confirm();
            Assert.Equal("general", (string)g.Sent(mark, "HeroService.refreshHero1").Last().Params["type"]);
            Assert.Equal(coin - 100, GlobalData.Player.Coin);

            GlobalData.Player.Coin = 50;
            Tap(normal, "GoButtonAdvanceCoin");
            Confirm();
            Assert.Equal("钻石不足, 现在去充值?", Asked);
            Cancel();
            Assert.Equal(2, g.Sent(mark, "HeroService.refreshHero1").Count);

            for (int i = info.HeroDic.Count; i < 20; i++) info.HeroDic["cap" + i] = new DataObj.HeroObj { HeroId = 124 };
            g.Tap(normal.HeroItems[0].gameObject);
            var detail = UI.HeroDetail.HeroDetailMainController.Instance;
            TapHandler(detail, "OnHireBtnClick", 10);
            Assert.Equal("您的英雄数量已经达到上限20个，不能再继续领取", Msg);
            Assert.Empty(g.Sent(mark, "HeroService.recruitHero1"));
            TapHandler(detail, "OnBackBtnClick");
        }

        // The hero-soul tab trades souls for a hero the player lacks, after a confirm; the card then shows the hero owned.
        [Fact]
        public void InnExchangesSoulsForAHero()
        {
            var inn = Open<UI.Inn.InnController>("ConInn");
            Tap(inn, "BtnHeroSoul");
            var item = inn.ExchangeInn.gameObject.GetComponentsInChildren<HeroSoulItem>().Single(h => h.HeroId == 128);
            Assert.True(item.ExchangeBtn.isEnabled);
            int mark = g.Server.Requests.Count, souls = GlobalData.Player.RefreshHeroGrade;
            Tap(item, "ExchangeBtn");
            Assert.Equal("确定要花费10英魂购买[fe8311]骑士[-]吗?", Asked);
            Confirm();
            Assert.Equal(128, (int)g.Sent(mark, "HeroService.exchangeHero").Single().Params["heroId"]);
            Assert.Contains(GlobalData.Player.HeroInfo.HeroDic.Values, h => h.HeroId == 128);
            Assert.Equal(souls - 10, GlobalData.Player.RefreshHeroGrade);
            Assert.True(g.Until(() => inn.LabelHeroSoulNum.text == (souls - 10).ToString()));
            Assert.Equal(("已拥有", false), (item.LabelHeroInfo.text, item.ExchangeBtn.isEnabled));
            Tap(inn, "BtnHeroHire");
            Assert.True(inn.NormalInn.gameObject.activeSelf);
        }

        // A hero already owned cannot be exchanged, and too few souls refuse the exchange.
        [Fact]
        public void InnExchangeRefusals()
        {
            GlobalData.Player.RefreshHeroGrade = 5;
            foreach (var k in GlobalData.Player.HeroInfo.HeroDic.Where(h => h.Value.HeroId == 128).Select(h => h.Key).ToList()) GlobalData.Player.HeroInfo.HeroDic.Remove(k);
            var inn = Open<UI.Inn.InnController>("ConInn");
            Tap(inn, "BtnHeroSoul");
            var items = inn.ExchangeInn.gameObject.GetComponentsInChildren<HeroSoulItem>();
            var owned = items.Single(h => h.HeroId == 125);
            Assert.Equal("已拥有", owned.LabelHeroInfo.text);
            Assert.False(owned.ExchangeBtn.isEnabled);
            int mark = g.Server.Requests.Count;
            Tap(items.Single(h => h.HeroId == 128), "ExchangeBtn", 10);
            Assert.Equal("英魂不足", Msg);
            Assert.Empty(g.Sent(mark, "HeroService.exchangeHero"));
        }

        // The town hall's upgrade arrow on the town plays the upgrade effect and upgrades it.
        [Fact]
        public void TownUpgradesABuilding()
        {
            var hall = GlobalData.Player.BuildingInfo.TownHall;
            var castle = Redrawn().ConCastle;
            int mark = g.Server.Requests.Count;
            g.Tap(Town + "ConCastle/BtnUpgrade", 0);
            Assert.True(g.Until(() => g.Find("Navigation/Stretch/UpgradeConstruction(Clone)") != null, 40));
            Assert.True(g.Until(() => g.Find("Navigation/Stretch/UpgradeConstruction(Clone)") == null, 40));   // the effect plays once and goes
            var sent = g.Sent(mark, "BuildingService.upgrade").Single().Params;
            Assert.Equal(("townhall", 1), ((string)sent["type"], (int)sent["level"]));
            Assert.Equal(2, hall.Level);
            Assert.Equal("LV2 大本营", castle.LabelInfo.text);
        }

        // At level 10 the town hall's upgrade asks to expand the territory first; the expansion battle is won.
        [Fact]
        public void TownExpandsTerritoryThroughABattle()
        {
            GlobalData.Player.BuildingInfo.TownHall.Level = 10;
            var castle = Redrawn().ConCastle;
            int mark = g.Server.Requests.Count;
            g.Tap(Town + "ConCastle/BtnUpgrade", 0);
            Assert.Equal("需要扩张领地规模, 是否立即扩张?", Asked);
            Confirm();
            Assert.Empty(g.Sent(mark, "BuildingService.upgrade"));
            Assert.Equal(2, (int)g.Sent(mark, "PVEService.occupy").Single().Params["tid"]);
            Assert.Equal(2, GlobalData.Player.Territory.Scale);
            Assert.Equal("恭喜您, 战斗胜利!\n领地规模变为:中", CloseBattle());
            Assert.Equal("LV10 大本营", castle.LabelInfo.text);
        }

        // The arrow shows only below the town hall's level and with the gold; the town hall needs a higher player level.
        [Fact]
        public void TownUpgradeRules()
        {
            var p = GlobalData.Player;
            p.BuildingInfo.TownHall.Level = 2; p.BuildingInfo.Inn.Level = 2;
            var page = Redrawn();
            Assert.False(page.ConInn.BtnUpgrade.gameObject.activeSelf);
            Assert.True(page.ConBlackSmith.BtnUpgrade.gameObject.activeSelf);
            p.Gold = 50;
            Assert.False(Redrawn().ConBlackSmith.BtnUpgrade.gameObject.activeSelf);

            p.Gold = 5000; p.BuildingInfo.TownHall.Level = p.Level;
            Redrawn();
            int mark = g.Server.Requests.Count;
            g.Tap(Town + "ConCastle/BtnUpgrade", 10);
            Assert.Equal("需要更高的玩家等级", Msg);
            Assert.Empty(g.Sent(mark));
        }

        // The town hall upgrades for the gold each level asks, buys 8 hours of war protection for diamonds and shows the formation.
        [Fact]
        public void TownHallUpgradesBuysProtectionAndShowsFormation()
        {
            var page = Open<TownHallPage>("ConCastle");
            var p = GlobalData.Player;
            (int mark, long gold, int coin) = (g.Server.Requests.Count, p.Gold, p.Coin);
            Tap(page, "UpgradePanel/GoNormal/BtnOkToUpgrade", 10);
            Assert.Single(g.Sent(mark, "BuildingService.upgrade"));
            Assert.Equal(2, GlobalData.Player.BuildingInfo.TownHall.Level);
            Assert.Equal("升级成功", Msg);
            var upgrade = page.GetComponentInChildren<TownHallUpgradePanel>();
            Assert.Equal(("Lv2 大本营", "300", gold - 100), (upgrade.LabelTitle.text, upgrade.LabelRequiredCoin.text, p.Gold));
            Tap(page, "UpgradePanel/GoNormal/BtnOkToUpgrade", 10);
            Assert.Equal(gold - 400, p.Gold);

            Tap(page, "Status/BtnStatus");
            var popup = page.GetComponentInChildren<BuyProtectionPopup>();
            Assert.Equal("购买免战8小时", popup.buyOptions[0].LabelDesc.text);
            g.Tap(popup.buyOptions[0].Checkbox.gameObject);
            Tap(popup, "BtnBuy", 10);
            Assert.Equal("H8", (string)g.Sent(mark, "PlayerService.protectTerritory").Single().Params["type"]);
            Assert.Equal(6, GlobalData.Player.Territory.Status);
            Assert.Equal("8小时内, 您处于免战状态", Msg);
            Assert.Equal("免战", page.GetComponentInChildren<TownHallStatus>().LabelProtection.text);
            Assert.Matches("^0(8:00:00|7:59:..)$", page.GetComponentInChildren<TownHallStatus>().LabelTimedown.text);
            Assert.Equal(coin - 50, p.Coin);

            var slots = page.ArrayPanel.gameObject.GetComponentsInChildren<HeroImgInfoComp>().Where(c => c.gameObject.activeSelf).ToList();
            Assert.Equal("Normal,Empty,Empty,Lock,Lock", string.Join(",", slots.Select(c => c.CurrType)));  // the hero, the quota, the locked slots
            g.Tap(page.ArrayPanel.gameObject);
            Assert.Equal(Navigation.PrefabHeroArray, Navigation.currentPageName);
        }

        // A town hall at level 10 waits for a larger territory; its expand button fights for it, and the upgrade opens.
        [Fact]
        public void TownHallExpandsTerritory()
        {
            GlobalData.Player.BuildingInfo.TownHall.Level = 10;
            var page = Open<TownHallPage>("ConCastle");
            var status = page.GetComponentInChildren<TownHallStatus>();
            Tap(page, "UpgradePanel/GoSpecial/BtnNotReady", 10);
            Assert.Equal("需要更高规模领地：中", Msg);
            int mark = g.Server.Requests.Count;
            Tap(status, "BtnExtend");
            Assert.Equal("是否扩张当前领地规模?", Asked);
            Confirm();
            Assert.Equal(2, (int)g.Sent(mark, "PVEService.occupy").Single().Params["tid"]);
            Assert.Equal("恭喜您, 战斗胜利!\n领地规模变为:中", CloseBattle());
            Assert.Equal("中", status.LabelTownHallScope.text);
            Assert.True(page.transform.Find("UpgradePanel/GoNormal").gameObject.activeSelf);
        }

        // The upgrade names what is missing; a top territory has no expand button; protection needs the normal state, a chosen duration and the diamonds.
        [Fact]
        public void TownHallRefusals()
        {
            var p = GlobalData.Player;
            p.BuildingInfo.TownHall.Level = p.Level; p.Territory.Scale = 5; p.Coin = 60; p.Territory.Status = 1;
            var page = Open<TownHallPage>("ConCastle");
            var status = page.GetComponentInChildren<TownHallStatus>();
            int mark = g.Server.Requests.Count;
            Tap(page, "UpgradePanel/GoNormal/BtnOkToUpgrade", 10);
            Assert.Equal("玩家等级不足", Msg);
            Assert.False(status.BtnExtend.gameObject.activeSelf);

            Tap(status, "BtnStatus");
            var popup = page.GetComponentInChildren<BuyProtectionPopup>();
            Tap(popup, "BtnBuy", 10);
            Assert.Equal("请选择购买的时间", Msg);
            g.Tap(popup.buyOptions[1].Checkbox.gameObject);
            Tap(popup, "BtnBuy", 10);
            Assert.Equal("您的钻石不足", Msg);
            Tap(popup, "BtnClose");
            Assert.Null(page.GetComponentInChildren<BuyProtectionPopup>());

            p.Territory.Status = 6;
            Tap(status, "BtnStatus", 10);
            Assert.EndsWith("不需要购买免战", Msg);
            Assert.Empty(g.Sent(mark));
        }

        // The free forge fills the slots; a tapped item shows its view, which collects that slot's gear; collect all takes the rest.
        [Fact]
        public void BlacksmithRefreshesAndCollects()
        {
            GlobalData.Player.BuildingInfo.Blacksmith.LastRefreshDict.Clear();
            var smith = Open<BlacksmithController>("ConBlackSmith");
            int mark = g.Server.Requests.Count;
            var had = GlobalData.Player.BackpackEquip.Keys.ToList();
            Tap(smith, "FreeGo/GoButtonFree");
            Assert.Equal("free", (string)g.Sent(mark, "BuildingService.refreshEquip").Single().Params["type"]);
            Assert.Equal(15101, smith.EquipItems[1].Equip.EquipId);
            g.Tap(smith.EquipItems[1].gameObject);
            Assert.True(smith.EquipViewController.gameObject.activeSelf);
            Tap(smith.EquipViewController, "ButtonFetch");
            Assert.Equal(2, (int)g.Sent(mark, "BuildingService.fetchEquip").Single().Params["index"]);
            Assert.False(smith.EquipViewController.gameObject.activeSelf);
            Assert.Null(smith.EquipItems[1].Equip);
            Assert.Equal(15101, GlobalData.Player.BackpackEquip[GlobalData.Player.BackpackEquip.Keys.Except(had).Single()].EquipId);
            Tap(smith, "OneKeyFetchBtn", 10);
            Assert.Single(g.Sent(mark, "BuildingService.fetchEquipOneKey"));
            Assert.Equal("一键领取成功", Msg);
            Assert.Null(smith.EquipItems[0].Equip);
            Assert.Contains(15001, GlobalData.Player.BackpackEquip.Keys.Except(had).Select(k => GlobalData.Player.BackpackEquip[k].EquipId));
        }

        // Forging over an unclaimed 3-star item asks first, and a forge without quota costs diamonds.
        [Fact]
        public void BlacksmithPaidRefreshWarnsAboutGoodItems()
        {
            GlobalData.Player.BuildingInfo.Blacksmith.LastRefreshDict.Clear();
            var smith = Open<BlacksmithController>("ConBlackSmith");
            Tap(smith, "FreeGo/GoButtonFree");
            (int mark, int coin) = (g.Server.Requests.Count, GlobalData.Player.Coin);
            Tap(smith, "BtnGeneralFetch");
            Assert.Equal("当前有[a14817]1[-]件高品质装备未领取, 刷新后将消失, 是否继续?", Asked);
            Confirm();
            Assert.Equal("确定花费100钻石刷新?", Asked);
            Confirm();
            Assert.Equal("general", (string)g.Sent(mark, "BuildingService.refreshEquip").Single().Params["type"]);
            Assert.Equal(coin - 100, GlobalData.Player.Coin);
        }

        // A normal tech is researched with star souls.
        [Fact]
        public void ResearchHallUpgradesATech()
        {
            var tech = GlobalData.Player.BuildingInfo.ResearchHall.TechDict["1"];
            var hall = Open<UI.ResearchHall.ResearchHallController>("ConResearch");
            var item = hall.TechItems.First(t => t.Tech == tech);
            int mark = g.Server.Requests.Count;
            Tap(item, "ButtonUpgrade");
            Assert.Equal("1", (string)g.Sent(mark, "BuildingService.researchTech").Single().Params["techId"]);
            Assert.Equal(1, tech.Level);
            Assert.Equal(10, GlobalData.Player.BackpackItem["31005"].Num);
            Assert.Equal("Lv1 进攻术", item.LabelTitle.text);
            Assert.Equal("10", hall.LabelStarSoul.text);
        }

        // A tech cannot pass the hall's level, and needs its star souls.
        [Fact]
        public void ResearchHallRefusals()
        {
            var p = GlobalData.Player;
            var tech = p.BuildingInfo.ResearchHall.TechDict["1"];
            tech.Level = p.BuildingInfo.ResearchHall.Level;
            var item = Open<UI.ResearchHall.ResearchHallController>("ConResearch").TechItems.First(t => t.Tech == tech);
            int mark = g.Server.Requests.Count;
            Tap(item, "ButtonUpgrade", 10);
            Assert.Equal("进攻术的等级不能高于研究院的等级", Msg);
            tech.Level = 0; p.BackpackItem["31005"].Num = 5;
            Tap(item, "ButtonUpgrade", 10);
            Assert.Equal("星魂不足, 升级需要星魂10个, 背包星魂5个", Msg);
            Assert.Empty(g.Sent(mark, "BuildingService.researchTech"));
        }

        // A union member's union tab loads the union, and a union tech is researched with star souls and union points, level after level.
        [Fact]
        public void ResearchHallUpgradesAUnionTech()
        {
            var p = GlobalData.Player;
            p.UnionId = 9; p.UnionGrade = 30;
            var hall = Open<UI.ResearchHall.ResearchHallController>("ConResearch");
            (int mark, int souls) = (g.Server.Requests.Count, p.BackpackItem["31005"].Num);
            g.Tap(hall.TabBtns.switchBtns[1].gameObject);
            Assert.Equal(9, (int)g.Sent(mark, "Union.getUnion").Single().Params["unionId"]);
            var item = hall.gameObject.GetComponentsInChildren<UnionTechItemController>().Single(t => t.Tech.Id == "104");
            Assert.Equal("Lv0 光明", item.LabelTitle.text);
            Tap(item, "ButtonUpgrade");
            Assert.Equal("104", (string)g.Sent(mark, "Union.researchTech").Single().Params["techId"]);
            Assert.Equal((1, souls - 5, 20), (p.UnionTechDict["104"].Level, p.BackpackItem["31005"].Num, p.UnionGrade));
            Assert.Equal("Lv1 光明", item.LabelTitle.text);
            Assert.Equal("20", hall.LabelUnionScore.text);
            Tap(item, "ButtonUpgrade");
            Assert.Equal("Lv2 光明", item.LabelTitle.text);
            g.Tap(hall.TabBtns.switchBtns[0].gameObject);
            Assert.True(hall.TechItems[0].gameObject.activeSelf);
            Assert.False(item.gameObject.activeSelf);
        }

        // The union tab needs a union; a tech needs the union's level, and its button stays off without the union points.
        [Fact]
        public void UnionTechRefusals()
        {
            var hall = Open<UI.ResearchHall.ResearchHallController>("ConResearch");
            g.Tap(hall.TabBtns.switchBtns[1].gameObject, 10);
            Assert.Equal("你还未加入公会", Msg);
            GlobalData.Player.UnionId = 9; GlobalData.Player.UnionGrade = 0;
            g.Tap(hall.TabBtns.switchBtns[1].gameObject);
            var items = hall.gameObject.GetComponentsInChildren<UnionTechItemController>();
            Assert.False(items.Single(t => t.Tech.Id == "104").ButtonUpgrade.isEnabled);
            GlobalData.Player.UnionGrade = 1000;
            g.Tap(hall.TabBtns.switchBtns[0].gameObject);
            g.Tap(hall.TabBtns.switchBtns[1].gameObject);
            items = hall.gameObject.GetComponentsInChildren<UnionTechItemController>();
            int mark = g.Server.Requests.Count;
            Tap(items.Single(t => t.Tech.Id == "108"), "ButtonUpgrade", 10);
            Assert.Equal("需要公会等级: 3级", Msg);
            Assert.Empty(g.Sent(mark, "Union.researchTech"));
        }

        // Training pours a fifth of the level span from the stored exp into a hero; one-key training fills the mage (Lv3, 50/300)
        // to one short of the next level.
        [Fact]
        public void TrainingHallTrainsAHero()
        {
            var hall = Open<UI.TrainingHall.TrainingHallController>("ConTrainArea");
            var item = hall.Items.First(t => t.Hero.HeroKey == "h1");
            int mark = g.Server.Requests.Count, exp = item.Hero.Exp, stored = GlobalData.Player.HeroExp;
            Tap(item, "ButtonNormalTraining");
            var sent = g.Sent(mark, "HeroService.pourExp").Single().Params;
            Assert.Equal(("h1", 20), ((string)sent["heroKey"], (int)sent["exp"]));
            Assert.Equal(exp + 20, GlobalData.Player.HeroInfo.HeroDic["h1"].Exp);
            Assert.Equal($"{stored - 20}/1000", hall.LabelHeroExpSummary.text);

            var mage = hall.Items.First(t => t.Hero.HeroKey == "h2");
            Assert.Equal("50/300", mage.LabelHeroExp.text);
            Tap(mage, "ButtonOneTraining");
            Assert.Equal(249, (int)g.Sent(mark, "HeroService.pourExp").Last().Params["exp"]);
            Assert.Equal("299/300", mage.LabelHeroExp.text);
        }

        // One-key training fills the hero to one exp short of the next level; a hero at the player's level cannot pass it.
        [Fact]
        public void TrainingStopsAtThePlayerLevel()
        {
            var hero = GlobalData.Player.HeroInfo.HeroDic["h1"];
            hero.Level = GlobalData.Player.Level; hero.Exp = 29450;
            var item = Open<UI.TrainingHall.TrainingHallController>("ConTrainArea").Items.First(t => t.Hero.HeroKey == "h1");
            int mark = g.Server.Requests.Count;
            Tap(item, "ButtonNormalTraining", 10);
            Assert.Equal("英雄等级不能高于君主等级", Msg);
            Assert.Empty(g.Sent(mark, "HeroService.pourExp"));
            Tap(item, "ButtonOneTraining");
            Assert.Equal(49, (int)g.Sent(mark, "HeroService.pourExp").Single().Params["exp"]);
        }

        // The gold mine collects the gold it shows for free when the countdown is over, and alchemy trades diamonds for gold.
        [Fact]
        public void GoldMineCollectsAndMakesGold()
        {
            var mine = Open<GoldPitController>("ConGoldMine");
            var p = GlobalData.Player;
            (int mark, long gold, int coin, int left) = (g.Server.Requests.Count, p.Gold, p.Coin, p.BuildingInfo.GoldMine.Quota);
            gold += int.Parse(mine.CollectYield.text);
            Tap(mine, "CollectButton", 10);
            Assert.False((bool)g.Sent(mark, "BuildingService.collectGold").Single().Params["pay"]);
            Assert.Equal("收取成功", Msg);
            Assert.Equal(gold, p.Gold);
            Assert.StartsWith(left - 1 + "/", mine.RemainCollects.text);

            Tap(mine, "AlchemyButton");
            Assert.Equal("确定花费10钻石进行炼金?", Asked);
            Confirm();
            Assert.Single(g.Sent(mark, "Activity.hermetist"));
            Assert.Equal((1, gold + 1500, coin - 10), (p.HermetistNo, p.Gold, p.Coin));
            Assert.Equal("3/4次", mine.AlchemyRemainTimes.text);      // VIP5: 4 a day
            var reward = MessageBox.PopupRewardsWindow;
            Assert.Contains("金币", g.Texts(reward.gameObject));
            Tap(reward, "ConfirmBtn");
        }

        // Before the countdown ends a collect costs a diamond a minute; alchemy stops at the VIP daily limit.
        [Fact]
        public void GoldMinePaysToCollectEarly()
        {
            var mineObj = GlobalData.Player.BuildingInfo.GoldMine;
            mineObj.NextCollectTime = RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp() + 100;
            GlobalData.Player.HermetistNo = 4;
            var mine = Open<GoldPitController>("ConGoldMine");
            Assert.False(mine.AlchemyButton.isEnabled);
            Assert.Equal("0/4次", mine.AlchemyRemainTimes.text);
            int mark = g.Server.Requests.Count;
            Tap(mine, "CollectButton");
            Assert.Equal("是否消耗2钻石立即淘金?", Asked);
            Confirm();
            Assert.True((bool)g.Sent(mark, "BuildingService.collectGold").Single().Params["pay"]);
        }

        // An early collect needs only its diamonds a minute, not the alchemy price.
        [Fact]
        public void GoldMineCollectsEarlyWithFewDiamonds()
        {
            var p = GlobalData.Player;
            p.BuildingInfo.GoldMine.NextCollectTime = RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp() + 100;
            (p.HermetistNo, p.Coin) = (0, 5 - p.BoundCoin);
            var mine = Open<GoldPitController>("ConGoldMine");
            int mark = g.Server.Requests.Count;
            Tap(mine, "CollectButton");
            Confirm();
            Assert.True((bool)g.Sent(mark, "BuildingService.collectGold").Single().Params["pay"]);
        }

        // The shop restocks on opening, a slot is bought from its view (or its button) for its item at its price, and a paid refresh costs diamonds after a confirm.
        [Fact]
        public void ShopSellsAndRefreshes()
        {
            int mark = g.Server.Requests.Count;
            var shop = Open<UI.Shop.ShopMainController>("ConMagicStore");
            var p = GlobalData.Player;
            (long gold, int coin, int souls) = (p.Gold, p.Coin, p.BackpackItem["31005"].Num);
            Assert.NotEmpty(g.Sent(mark, "BuildingService.refreshShopItems"));
            Assert.Equal("500", shop.Items[0].LabelPrice.text);
            Tap(shop.Items[0], "ButtonItem");
            Assert.True(shop.GoItemDetail.activeSelf);
            Assert.Equal("Lv1 材料", shop.GoItemDetail.GetComponent<UI.Shop.ShopItemDetailViewController>().LabelEquipLevelAndType.text);
            Tap(shop.GoItemDetail.transform, "ButtonFetch");
            Confirm();
            Assert.Equal(1, (int)g.Sent(mark, "BuildingService.buyItemsInShop").Single().Params["itemKey"]);
            Assert.Null(shop.Items[0].ShopItem);
            Assert.False(shop.Items[0].LabelPrice.gameObject.activeInHierarchy);
            Assert.False(shop.GoItemDetail.activeSelf);
            Assert.Equal((souls + 5, gold - 500), (p.BackpackItem["31005"].Num, p.Gold));

            mark = g.Server.Requests.Count;
            Tap(shop, "BtnRefresh");
            Assert.Equal("确定要花费50钻石刷新吗?", Asked);
            Confirm();
            Assert.True((bool)g.Sent(mark, "BuildingService.refreshShopItems").Single().Params["useCoin"]);
            Assert.NotNull(shop.Items[0].ShopItem);
            Assert.Equal(coin - 50, p.Coin);
            var had = p.BackpackEquip.Keys.ToList();
            foreach (int i in new[] { 0, 1 }) { Tap(shop.Items[i], "ButtonBuy"); Confirm(); }
            Assert.Equal((souls + 10, coin - 70), (p.BackpackItem["31005"].Num, p.Coin));
            Assert.Equal(15001, p.BackpackEquip[p.BackpackEquip.Keys.Except(had).Single()].EquipId);
        }

        // When the restock on opening fails, the refresh button asks for the free restock again.
        [Fact]
        public void ShopRetriesAFailedRestock()
        {
            g.Server.SetReply("BuildingService.refreshShopItems", "{}", null, 1);
            UI.Shop.ShopMainController shop;
            try { shop = Open<UI.Shop.ShopMainController>("ConMagicStore"); }
            finally { g.Server.SetReply("BuildingService.refreshShopItems", null); }
            int mark = g.Server.Requests.Count;
            Tap(shop, "BtnRefresh");
            Assert.False((bool)g.Sent(mark, "BuildingService.refreshShopItems").Single().Params["useCoin"]);
            Assert.Equal("500", shop.Items[0].LabelPrice.text);
        }

        // Slots above the shop's level stay locked; a diamond item and a paid refresh refuse when diamonds are short.
        [Fact]
        public void ShopRefusals()
        {
            var shop = Open<UI.Shop.ShopMainController>("ConMagicStore");
            Assert.True(shop.Items[4].GoLockInfo.activeSelf);
            Assert.Equal("神秘商店\n2级开启", shop.Items[4].LabelLockLevel.text);
            GlobalData.Player.Coin = 5;
            int mark = g.Server.Requests.Count;
            Tap(shop.Items[1], "ButtonBuy", 10);
            Assert.Equal("您的钻石不足", Msg);
            Tap(shop, "BtnRefresh");
            Confirm();
            Assert.Equal("钻石不足, 无法刷新", Msg);
            Assert.Empty(g.Sent(mark, "BuildingService.buyItemsInShop"));
            Assert.Empty(g.Sent(mark, "BuildingService.refreshShopItems"));
        }

        // Each building's page upgrades it by its header and goes back to the town; the town hall's page goes back too.
        [Fact]
        public void EachBuildingPageUpgradesByItsHeaderAndGoesBack()
        {
            GlobalData.Player.BuildingInfo.TownHall.Level = 5;
            foreach (var (con, type) in new[] { ("ConInn", "inn"), ("ConBlackSmith", "blacksmith"), ("ConResearch", "researchHall"),
                ("ConTrainArea", "trainingHall"), ("ConGoldMine", "goldmine"), ("ConMagicStore", "shop") })
            {
                g.Tap(Town + con);
                var header = Find<UI.Building.BuildingHeaderController>();
                int mark = g.Server.Requests.Count;
                Tap(header, "BtnUpgrade");
                var sent = g.Sent(mark, "BuildingService.upgrade").Single().Params;
                Assert.Equal((type, 1), ((string)sent["type"], (int)sent["level"]));
                Assert.StartsWith("Lv2 ", header.LabelTitle.text);
                Tap(header.transform.parent, "BtnBack");
                Assert.Equal(Navigation.PrefabMainPage, Navigation.currentPageName);
            }
            Tap(Open<TownHallPage>("ConCastle"), "BtnBack");
            Assert.Equal(Navigation.PrefabMainPage, Navigation.currentPageName);
        }

        // The building header refuses above the town hall's level and without the gold.
        [Fact]
        public void BuildingHeaderRefusals()
        {
            var smith = Open<BlacksmithController>("ConBlackSmith");
            Assert.Equal("Lv1 铁匠铺|100", smith.BuildingHeader.LabelTitle.text + "|" + smith.BuildingHeader.LabelUpgradeCost.text);
            int mark = g.Server.Requests.Count;
            Tap(smith, "BuildingHeader/BtnUpgrade", 10);
            Assert.Equal("需要大本营达到Lv2", Msg);
            GlobalData.Player.BuildingInfo.TownHall.Level = 5; GlobalData.Player.Gold = 10;
            Tap(smith, "BuildingHeader/BtnUpgrade", 10);
            Assert.Equal("金币不足", Msg);
            Assert.Empty(g.Sent(mark, "BuildingService.upgrade"));
        }
    }
}
