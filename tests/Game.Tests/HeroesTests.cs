using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class HeroesTests
    {
        readonly GameFixture g;
        public HeroesTests(GameFixture g) { this.g = g; g.Home(); }

        MyArrayPage Open()
        {
            Navigation.Instance.DisplayMainPage();
            g.Until(() => MyArrayPage.Instance == null);
            Navigation.Instance.DisplayHeroArray();
            g.Until(() => MyArrayPage.Instance != null && MyArrayPage.Instance.gameObject.activeInHierarchy);
            g.Frames(5);
            return MyArrayPage.Instance;
        }

        string Msg() => string.Join("|", Object.FindObjectsOfType(typeof(PopupInfo)).Cast<PopupInfo>().Select(p => p.MsgLabel.text));

        // Reward popups wait in the popup queue until confirmed; later popups come only after them.
        void CloseRewards()
        {
            foreach (var r in Object.FindObjectsOfType(typeof(PopupWindows.PopupRewardDialogController)))
                g.Call(((Component)r).gameObject, "ConfirmButtonClicked", 5);
        }

        T[] All<T>(GameObject root) where T : Component => root.GetComponentsInChildren<T>();

        // J18: tap an empty slot, add a hero from the list (its lineup effect shows up), drag it to the front, save.
        [Fact]
        public void LineupAddsReordersAndSaves()
        {
            var page = Open();
            var empty = All<HeroImgInfoComp>(page.TopArrayPanel.gameObject).First(c => c.CurrType == HeroImgInfoComp.CompType.Empty);
            g.Tap(empty.gameObject);
            Assert.Equal(MyArrayPage.PageType.ArrayList, page.CurrPage);
            var rows = All<HeroArrayItemInfoComp>(page.ArrayHeroListPage);
            g.Tap(rows.First(r => r.HeroKey == "h2").gameObject, 5);
            var list = page.ArrayHeroListPage.GetComponent<ArrayHeroListPage>();
            Assert.Contains("剑法合璧", list.SFXComp.SFXPopList.items);
            var slots = All<HeroImgInfoComp>(list.ArrayPanel.gameObject);
            var dragged = slots.Single(c => c.HeroKey == "h2").gameObject;
            dragged.SendMessage("OnPress", true);
            dragged.SendMessage("OnTriggerEnter", slots.Single(c => c.HeroKey == "h1").GetComponent<Collider>());
            dragged.SendMessage("OnPress", false);
            g.Frames(40);
            int mark = g.Server.Requests.Count;
            g.Call(list.gameObject, "OnSaveArray", 5);
            Assert.Contains("保存成功", Msg());
            var req = g.Sent(mark, "HeroService.setBattleHero").Single().Params;
            Assert.Equal("[\"h2\",\"h1\"]", req["heroKeys"].ToJsonString());
            Assert.Equal("1", (string)req["sfxId"]);
            Assert.Equal("h2", page.CurrHeroKey);
        }

        ArrayHeroListPage OpenLineupList(MyArrayPage page)
        {
            g.Tap(All<HeroImgInfoComp>(page.TopArrayPanel.gameObject).First(c => c.CurrType == HeroImgInfoComp.CompType.Empty).gameObject);
            return page.ArrayHeroListPage.GetComponent<ArrayHeroListPage>();
        }

        HeroArrayItemInfoComp Row(ArrayHeroListPage list, string key) => All<HeroArrayItemInfoComp>(list.gameObject).Single(r => r.HeroKey == key);

        // J18 rules: the quota (level 5: 3 heroes) disables the other rows; removing a hero frees a place;
        // the effect needs its heroes; an empty lineup is not sent.
        [Fact]
        public void LineupKeepsToTheQuotaAndRefusesAnEmptyLineup()
        {
            var list = OpenLineupList(Open());
            g.Tap(Row(list, "h2").gameObject, 1);
            g.Tap(Row(list, "h3").gameObject, 1);
            Assert.Equal(new[] { "h1", "h2", "h3" }, list.ArrayPanel.CurrHeroKeys);
            Assert.False(Row(list, "h4").IsEnabled);
            g.Tap(Row(list, "h4").gameObject, 1);
            Assert.Contains("上阵英雄已满", Msg());
            Assert.DoesNotContain("h4", list.ArrayPanel.CurrHeroKeys);
            g.Tap(Row(list, "h2").gameObject, 1);
            Assert.True(Row(list, "h4").IsEnabled);
            Assert.DoesNotContain("剑法合璧", list.SFXComp.SFXPopList.items);
            g.Tap(Row(list, "h1").gameObject, 1);
            g.Tap(Row(list, "h3").gameObject, 1);
            int mark = g.Server.Requests.Count;
            g.Call(list.gameObject, "OnSaveArray", 5);
            Assert.Contains("需要至少一个英雄上阵", Msg());
            Assert.Empty(g.Sent(mark, "HeroService.setBattleHero"));
        }

        EquipListItem[] OpenGear(MyArrayPage page, string slot)
        {
            g.Tap(page.HeroDetail.EquipsComp.Equips["hadbtf".IndexOf(slot)].gameObject);
            return All<EquipListItem>(page.gameObject).Where(e => e.EquipInfo != null).ToArray();
        }

        // J19: from the hero page's weapon slot, equip gear from the backpack, then take it off again.
        [Fact]
        public void GearIsEquippedAndTakenOff()
        {
            var page = Open();
            var hero = GlobalData.Player.HeroInfo.HeroDic["h1"];
            int mark = g.Server.Requests.Count;
            g.Call(OpenGear(page, "a").Single(e => e.EquipInfo.EquipKey == "he1").gameObject, "OnEquipLoadOrUnLoad", 5);
            Assert.Contains("装备成功", Msg());
            Assert.Equal("he1", (string)g.Sent(mark, "HeroService.attachEquip").Single().Params["equipKey"]);
            Assert.True(hero.EquipDict.ContainsKey("he1"));
            Assert.False(GlobalData.Player.BackpackEquip.ContainsKey("he1"));
            var worn = All<EquipListItem>(page.gameObject).Single(e => e.EquipInfo != null && e.IsCurrentEquip);
            g.Call(worn.gameObject, "OnEquipLoadOrUnLoad", 5);
            Assert.Contains("卸下成功", Msg());
            Assert.Single(g.Sent(mark, "HeroService.detachEquip"));
            Assert.False(hero.EquipDict.ContainsKey("he1"));
            Assert.True(GlobalData.Player.BackpackEquip.ContainsKey("he1"));
        }

        // J19 rules: the buff slot is closed; gear decomposes from level 6 on, worn gear first comes off.
        [Fact]
        public void GearDecomposesFromLevelSixAndNotWhileWorn()
        {
            var page = Open();
            g.Tap(page.HeroDetail.EquipsComp.Equips[5].gameObject, 5);
            Assert.Contains("Buff功能未开放", Msg());
            var item = OpenGear(page, "a").Single(e => e.EquipInfo.EquipKey == "he2");
            int mark = g.Server.Requests.Count, level = GlobalData.Player.Level;
            g.Call(item.gameObject, "OnDecomposeBtnClick", 5);
            Assert.Contains("装备分解功能6级开放", Msg());
            try
            {
                GlobalData.Player.Level = 6;
                item.IsCurrentEquip = true;
                g.Call(item.gameObject, "OnDecomposeBtnClick", 5);
                Assert.Contains("请卸下后分解", Msg());
                item.IsCurrentEquip = false;
                g.Call(item.gameObject, "OnDecomposeBtnClick", 5);
                g.Call(MessageBox.PopupConfirmWindow.gameObject, "ConfirmButtonClicked", 5);
            }
            finally { GlobalData.Player.Level = level; }
            CloseRewards();
            Assert.Equal("he2", (string)g.Sent(mark, "BackpackService.decomposeEquip").Single().Params["equipKey"]);
            Assert.False(GlobalData.Player.BackpackEquip.ContainsKey("he2"));
        }

        HeroSkillStudyPage OpenSkills(MyArrayPage page)
        {
            g.Tap(All<SkillInfoComp>(page.HeroDetail.gameObject)[0].gameObject);
            return page.GetComponentInChildren<HeroSkillStudyPage>();
        }

        SkillBookItem Book(HeroSkillStudyPage study, string name) => All<SkillBookItem>(study.gameObject).Single(b => b.LabelBookName.text.EndsWith(name));

        // J20: from a skill slot of the hero page, learn a new skill from a skill book.
        [Fact]
        public void SkillBookTeachesANewSkill()
        {
            var study = OpenSkills(Open());
            int mark = g.Server.Requests.Count;
            g.Call(Book(study, "旋风斩").gameObject, "OnStudyBtnClick", 5);
            Assert.Contains("旋风斩", MessageBox.PopupConfirmWindow.MsgLabel.text);
            g.Call(MessageBox.PopupConfirmWindow.gameObject, "ConfirmButtonClicked", 5);
            Assert.Contains("学习成功", Msg());
            var req = g.Sent(mark, "HeroService.studySkill").Single().Params;
            Assert.Equal("3001", (string)req["skillBookKey"]);
            Assert.Equal("h1", (string)req["heroKey"]);
        }

        // J20 rules: locking a skill costs diamonds (main/lockSkillCost: 1 lock = 150 > the player's 100), so
        // learning with a lock is refused; a book of a known skill upgrades it at once, with no prompt.
        [Fact]
        public void SkillLocksCostDiamondsAndKnownSkillsUpgrade()
        {
            var study = OpenSkills(Open());
            g.Tap(All<SkillInfoComp>(study.SkillsComp.gameObject)[0].CheckboxLock.gameObject, 2);
            int mark = g.Server.Requests.Count;
            g.Call(Book(study, "旋风斩").gameObject, "OnStudyBtnClick", 10);
            g.Call(MessageBox.PopupConfirmWindow.gameObject, "ConfirmButtonClicked", 10);
            Assert.Contains("您锁定了1个技能, 需要花费150个钻石", MessageBox.PopupConfirmWindow.MsgLabel.text);
            g.Call(MessageBox.PopupConfirmWindow.gameObject, "ConfirmButtonClicked", 5);
            Assert.Contains("您的钻石不足", Msg());
            g.Call(Book(study, "重击").gameObject, "OnStudyBtnClick", 5);
            Assert.Contains("升级成功", Msg());
            var sent = g.Sent(mark, "HeroService.studySkill").Single().Params;
            Assert.Equal("3002", (string)sent["skillBookKey"]);
            Assert.Equal("[1]", sent["lockedSkills"].ToJsonString());
        }

        HeroListPage OpenHeroList(MyArrayPage page)
        {
            g.Tap(page.TabGroup.switchBtns[1].gameObject, 5);
            return page.HeroListInfoPage;
        }

        HeroListItemComp Item(HeroListPage list, string key) => All<HeroListItemComp>(list.gameObject).Single(i => i.HeroData != null && i.HeroData.HeroKey == key);

        // Runs a test step that removes heroes, then puts the roster back for the tests after it.
        void KeepRoster(System.Action act)
        {
            var roster = GlobalData.Player.HeroInfo.HeroDic.Select(kv => (kv.Key, kv.Value, kv.Value.HeroId)).ToList();
            try { act(); }
            finally { foreach (var (key, hero, id) in roster) (GlobalData.Player.HeroInfo.HeroDic[key] = hero).HeroId = id; }
        }

        // J21: the hero list decomposes an idle 2-star hero at once.
        [Fact]
        public void HeroListDecomposesAnIdleHero() => KeepRoster(() =>
        {
            var list = OpenHeroList(Open());
            int mark = g.Server.Requests.Count;
            g.Call(Item(list, "h3").gameObject, "OnDecomposeBtnClick", 5);
            CloseRewards();
            Assert.Equal("h3", (string)g.Sent(mark, "HeroService.refineHero").Single().Params["heroKey"]);
            Assert.False(GlobalData.Player.HeroInfo.HeroDic.ContainsKey("h3"));
            Assert.DoesNotContain(All<HeroListItemComp>(list.gameObject), i => i.HeroData?.HeroKey == "h3");
        });

        // J21 rules: a 5-star or lineup hero is refused, a 3-star one asks first; decompose-all counts
        // only the idle 1-2 star heroes.
        [Fact]
        public void HeroDecomposeRefusesFiveStarsAndLineupHeroes() => KeepRoster(() =>
        {
            var list = OpenHeroList(Open());
            int mark = g.Server.Requests.Count;
            g.Call(Item(list, "h4").gameObject, "OnDecomposeBtnClick", 5);
            Assert.Contains("5星英雄得来不易", Msg());
            g.Call(Item(list, "h1").gameObject, "OnDecomposeBtnClick", 5);
            Assert.Contains("当前英雄在阵容中", Msg());
            g.Call(Item(list, "h2").gameObject, "OnDecomposeBtnClick", 5);
            Assert.Contains("正在分解的是3星英雄", MessageBox.PopupConfirmWindow.MsgLabel.text);
            g.Call(MessageBox.PopupConfirmWindow.gameObject, "CancelButtonClicked", 5);
            Assert.Empty(g.Sent(mark, "HeroService.refineHero"));
            g.Call(list.gameObject, "OnOneKeyDecompose", 5);
            Assert.Contains("总数为: 1.", MessageBox.PopupConfirmWindow.MsgLabel.text);
            g.Call(MessageBox.PopupConfirmWindow.gameObject, "ConfirmButtonClicked", 5);
            CloseRewards();
            Assert.Single(g.Sent(mark, "HeroService.refineHeroByOneKey"));
            Assert.False(GlobalData.Player.HeroInfo.HeroDic.ContainsKey("h3"));
        });

        // Opens the inheritance page for the receiver, then picks the giver from the selection list.
        InheritPage OpenInherit(HeroListPage list, string to, string from)
        {
            g.Call(Item(list, to).gameObject, "OnInheritBtnClick", 5);
            var page = list.transform.parent.GetComponentInChildren<InheritPage>();
            if (from == null) return page;
            g.Call(page.gameObject, "OnLeftProfileClick", 5);
            g.Call(Item(list, from).gameObject, "OnSelectedBtnClick", 5);
            return list.transform.parent.GetComponentInChildren<InheritPage>();
        }

        // J22: from level 29, a hero inherits another's exp for diamonds; the giver is gone.
        [Fact]
        public void HeroInheritsExpForDiamonds() => KeepRoster(() =>
        {
            var list = OpenHeroList(Open());
            int level = GlobalData.Player.Level;
            try
            {
                GlobalData.Player.Level = 29;
                var page = OpenInherit(list, "h1", "h2");
                Assert.Equal("350", page.PreviewCash.LabelContributeExp.text);
                int mark = g.Server.Requests.Count;
                g.Call(page.gameObject, "OnCashInheritClick", 5);
                g.Call(MessageBox.PopupConfirmWindow.gameObject, "ConfirmButtonClicked", 5);
                Assert.Contains("传承成功", Msg());
                var req = g.Sent(mark, "HeroService.imo").Single().Params;
                Assert.Equal((1, "h2", "h1"), ((int)req["type"], (string)req["from"], (string)req["to"]));
                Assert.False(GlobalData.Player.HeroInfo.HeroDic.ContainsKey("h2"));
                Assert.Equal(3, GlobalData.Player.HeroInfo.HeroDic["h1"].Level);
            }
            finally { GlobalData.Player.Level = level; }
        });

        // J22 rules: level 29 opens it; the giver must be chosen and above level 1; gold must cover the cost;
        // the new level may not pass the player level.
        [Fact]
        public void HeroInheritanceKeepsToItsLimits()
        {
            var list = OpenHeroList(Open());
            int level = GlobalData.Player.Level, mark = g.Server.Requests.Count;
            g.Call(Item(list, "h3").gameObject, "OnInheritBtnClick", 5);
            Assert.Contains("29[-]级", Msg());
            try
            {
                GlobalData.Player.Level = 29;
                var page = OpenInherit(list, "h3", null);
                g.Call(page.gameObject, "OnCashInheritClick", 5);
                Assert.Contains("请选择传承的英雄", Msg());
                g.Call(page.gameObject, "OnLeftProfileClick", 5);
                g.Call(Item(list, "h4").gameObject, "OnSelectedBtnClick", 5);
                Assert.Contains("传承的英雄必须大于1级", Msg());
                g.Call(Item(list, "h2").gameObject, "OnSelectedBtnClick", 5);
                page = list.transform.parent.GetComponentInChildren<InheritPage>();
                g.Call(page.gameObject, "OnCoinInheritClick", 5);
                Assert.Contains("您的金币不足", Msg());
                GlobalData.Player.Level = 2;
                g.Call(page.gameObject, "OnCashInheritClick", 5);
                Assert.Contains("不得大于君主等级", Msg());
            }
            finally { GlobalData.Player.Level = level; }
            Assert.Empty(g.Sent(mark, "HeroService.imo"));
        }

        // Opens the rebirth tab (its Lua part takes the fetched config) and picks the hero from the candidates.
        HeroSynthesisCtrl OpenRebirth(MyArrayPage page, string key)
        {
            g.Tap(page.TabGroup.switchBtns[2].gameObject, 10);
            var ctrl = page.HeroSynthesis.GetComponent<HeroSynthesisCtrl>();
            g.Call(ctrl.gameObject, "OnSelectTargetClicked", 5);
            g.Call(All<HeroListItemComp>(ctrl.CandidatesGrid.gameObject).Single(c => c.HeroData.HeroKey == key).gameObject, "OnSynthesisBtnClicked", 5);
            return ctrl;
        }

        // J23: the rebirth tab reborns a hero from its two material heroes.
        [Fact]
        public void RebirthTurnsAHeroIntoItsTarget() => KeepRoster(() =>
        {
            int mark = g.Server.Requests.Count;
            var ctrl = OpenRebirth(Open(), "h1");
            Assert.Single(g.Sent(mark, "HeroService.getReincarnationConf"));
            Assert.Equal("剑圣", ctrl.TargetName.text);
            Assert.True(ctrl.SynthesisBtn.isEnabled);
            g.Call(ctrl.gameObject, "OnSynthesisClicked", 5);
            Assert.Equal("[\"h1\",\"h3\",\"h2\"]", g.Sent(mark, "HeroService.reincarnateHero").Single().Params["heroKeys"].ToJsonString());
            Assert.Equal(129, GlobalData.Player.HeroInfo.HeroDic["h1"].HeroId);
            Assert.False(GlobalData.Player.HeroInfo.HeroDic.ContainsKey("h3"));
            Assert.Equal("转生前", ctrl.CurrLevel.text);
        });

        // Answers the rebirth config with json during act, then with the reply file again.
        void WithRebirthConf(string json, System.Action act)
        {
            const string conf = "HeroService.getReincarnationConf";
            g.Server.SetReply(conf, json);
            try { act(); }
            finally { g.Server.SetReply(conf, System.IO.File.ReadAllText(System.IO.Path.Combine(g.Server.DataPath, "replies", conf + ".json"))); }
        }

        // J23 rules: a closed rebirth keeps the tab shut; a missing material keeps the button off; a
        // material hero in the lineup is refused.
        [Fact]
        public void RebirthNeedsItsOpeningAndIdleMaterials()
        {
            var page = Open();
            int mark = g.Server.Requests.Count;
            WithRebirthConf("{\"open\": false}", () => g.Tap(page.TabGroup.switchBtns[2].gameObject, 5));
            var info = (PopupClosableInfo)Object.FindObjectsOfType(typeof(PopupClosableInfo)).Single();
            Assert.Contains("敬请期待", info.MsgLabel.text);
            g.Call(info.gameObject, "CloseButtonClicked", 5);
            Assert.Equal(MyArrayPage.PageType.Main, page.CurrPage);
            WithRebirthConf("{\"open\": true, \"reincarnationList\": {\"124\": {\"target\": 129, \"material\": [126, 130]}, \"125\": {\"target\": 129, \"material\": [126, 124]}}}", () =>
            {
                Assert.False(OpenRebirth(page, "h1").SynthesisBtn.isEnabled);
                g.Call(OpenRebirth(page, "h2").gameObject, "OnSynthesisClicked", 5);
            });
            Assert.Contains("转生材料中有英雄在阵", Msg());
            Assert.Empty(g.Sent(mark, "HeroService.reincarnateHero"));
        }

        UI.HeroDetail.HeroDetailMainController Detail() =>
            (UI.HeroDetail.HeroDetailMainController)Object.FindObjectsOfType(typeof(UI.HeroDetail.HeroDetailMainController)).Single();

        void CloseDetail() => g.Call(Detail().gameObject, "OnBackBtnClick", 5);

        // J24: the hero details popup from a hero tile, from a rebirth material and, with the hire button,
        // from the inn.
        [Fact]
        public void HeroDetailsShowFromTileMaterialAndInn()
        {
            var page = Open();
            g.Tap(Item(OpenHeroList(page), "h2").HeroImgInfo.gameObject, 5);
            Assert.Contains("法师", Detail().LabelHeroName.text);
            Assert.Equal("Lv3", Detail().LabelHeroLevel.text);
            Assert.False(Detail().BtnHire.gameObject.activeSelf);
            CloseDetail();

            WithRebirthConf("{\"open\": true, \"reincarnationList\": {\"124\": {\"target\": 129, \"material\": [126, 130]}}}",
                () => g.Call(OpenRebirth(page, "h1").SynthesisComps[1].gameObject, "OnIconClicked", 5));
            Assert.Contains("游侠", Detail().LabelHeroName.text);
            Assert.Equal("Lv1", Detail().LabelHeroLevel.text);
            CloseDetail();

            var info = GlobalData.Player.HeroInfo;
            var kept = (new Dictionary<int, int>(info.LastRefreshHeroDict), info.FreeQuota, info.GeneralQuota, info.AdvanceQuota, GlobalData.Player.RefreshHeroGrade);
            try
            {
                Navigation.Instance.DisplayMainPage();
                g.Until(() => MainPageController.Instance != null);
                g.Call(MainPageController.Instance.gameObject, "OnInnClick");
                var inn = (PanelNormalInn)Object.FindObjectsOfType(typeof(PanelNormalInn)).Single();
                g.Call(inn.gameObject, "OnFreeRefreshBtnClick", 5);
                if (MessageBox.PopupConfirmWindow?.gameObject.activeSelf == true) g.Call(MessageBox.PopupConfirmWindow.gameObject, "ConfirmButtonClicked", 5);
                inn.gameObject.SendMessage("OnHeroDetailClick", inn.HeroItems[0].gameObject); // as the item's button message
                g.Frames(5);
                Assert.Contains(inn.HeroItems[0].Hero.HeroName, Detail().LabelHeroName.text);
                Assert.True(Detail().BtnHire.gameObject.activeSelf);
                CloseDetail();
            }
            finally
            {
                info.LastRefreshHeroDict.Clear();
                foreach (var kv in kept.Item1) info.LastRefreshHeroDict[kv.Key] = kv.Value;
                (info.FreeQuota, info.GeneralQuota, info.AdvanceQuota, GlobalData.Player.RefreshHeroGrade) = (kept.Item2, kept.Item3, kept.Item4, kept.Item5);
            }
        }
    }
}