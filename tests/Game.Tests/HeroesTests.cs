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

        // The hero page from the bottom bar.
        MyArrayPage Open()
        {
            g.Tap("Navigation/BottomBtns/BtnHero", 5);
            g.Until(() => MyArrayPage.Instance != null && MyArrayPage.Instance.gameObject.activeInHierarchy);
            g.Frames(5);
            return MyArrayPage.Instance;
        }

        /// <summary>A tap on the child at the path under the object.</summary>
        void Press(Component root, string path, int frames = 5) => g.Tap(root.transform.Find(path).gameObject, frames);

        void Confirm() => Press(MessageBox.PopupConfirmWindow, "ConfirmBtn");

        string Msg() => string.Join("|", PopupInfo.Instances.Select(p => p.MsgLabel.text));

        static int Books => GameFixture.Held("2001");

        // Reward popups wait in the popup queue until confirmed; later popups come only after them.
        void CloseRewards()
        {
            foreach (Component r in Object.FindObjectsOfType(typeof(PopupWindows.PopupRewardDialogController))) Press(r, "ConfirmBtn");
        }

        T[] All<T>(GameObject root) where T : Component => root.GetComponentsInChildren<T>();

        // Runs a test step that changes the lineup or removes heroes, then puts them back for the tests after it.
        void Keep(System.Action act)
        {
            var info = GlobalData.Player.HeroInfo;
            var (roster, lineup, sfx) = (info.HeroDic.Select(kv => (kv.Key, kv.Value, kv.Value.HeroId)).ToList(), info.BattleHeroList.ToList(), info.SfxId);
            try { act(); }
            finally
            {
                foreach (var k in info.HeroDic.Keys.Except(roster.Select(r => r.Key)).ToList()) info.HeroDic.Remove(k);
                foreach (var (key, hero, id) in roster) (info.HeroDic[key] = hero).HeroId = id;
                info.BattleHeroList.Clear();
                foreach (var k in lineup) info.BattleHeroList.Add(k);
                info.SfxId = sfx;
            }
        }

        ArrayHeroListPage OpenLineupList(MyArrayPage page)
        {
            g.Tap(All<HeroImgInfoComp>(page.TopArrayPanel.gameObject).First(c => c.CurrType == HeroImgInfoComp.CompType.Empty).gameObject);
            return page.ArrayHeroListPage.GetComponent<ArrayHeroListPage>();
        }

        HeroArrayItemInfoComp Row(ArrayHeroListPage list, string key) => All<HeroArrayItemInfoComp>(list.gameObject).Single(r => r.HeroKey == key);

        // Tap an empty slot, add a hero from the list (its lineup effect shows up), drag it to the front,
        // save; back on the page the saved lineup shows.
        [Fact]
        public void LineupAddsReordersAndSaves() => Keep(() =>
        {
            var page = Open();
            var list = OpenLineupList(page);
            Assert.Equal(MyArrayPage.PageType.ArrayList, page.CurrPage);
            g.Tap(Row(list, "h2").gameObject, 5);
            Assert.Contains("剑法合璧", list.SFXComp.SFXPopList.items);
            UICamera.Drag(All<HeroImgInfoComp>(list.ArrayPanel.gameObject).Single(c => c.HeroKey == "h2").gameObject, new Vector2(-120, 0)); // onto h1's slot
            g.Frames(40);
            int mark = g.Server.Requests.Count;
            Press(list, "BtnSave");
            Assert.Contains("保存成功", Msg());
            var req = g.Sent(mark, "HeroService.setBattleHero").Single().Params;
            Assert.Equal(("[\"h2\",\"h1\"]", "1"), (req["heroKeys"].ToJsonString(), (string)req["sfxId"]));
            Assert.Equal("h2", page.CurrHeroKey);
            Press(page, "Page/BtnBack");
            Assert.Equal(new[] { "h2", "h1" }, All<HeroImgInfoComp>(page.TopArrayPanel.gameObject).Select(c => c.HeroKey).Where(k => k != null));
        });

        // Rules (opened by the top panel's 布阵 button): the quota (level 30: 3 heroes) disables the other
        // rows; removing a hero frees a place; the effect needs its heroes; an empty lineup is not sent.
        [Fact]
        public void LineupKeepsToTheQuotaAndRefusesAnEmptyLineup() => Keep(() =>
        {
            var page = Open();
            Press(page.TopArrayPanel, "BtnToModifyArray");
            var list = page.ArrayHeroListPage.GetComponent<ArrayHeroListPage>();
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
            Press(list, "BtnSave");
            Assert.Contains("需要至少一个英雄上阵", Msg());
            Assert.Empty(g.Sent(mark, "HeroService.setBattleHero"));
        });

        // The equipment page of the slot ("hadbtf"), from the hero page.
        EquipListItem Gear(MyArrayPage page, string slot, string key)
        {
            g.Tap(page.HeroDetail.EquipsComp.Equips["hadbtf".IndexOf(slot)].gameObject);
            return All<EquipListItem>(page.gameObject).Single(e => e.EquipInfo?.EquipKey == key);
        }

        // From the hero page's armour slot, equip gear from the backpack (the armour it wore goes back to the backpack);
        // a weapon then keeps the armour on (worn gear is not decomposed), and is taken off again.
        [Fact]
        public void GearIsEquippedAndTakenOff()
        {
            var page = Open();
            var hero = GlobalData.Player.HeroInfo.HeroDic["h1"];
            Assert.Equal(new[] { "pe5" }, hero.EquipDict.Keys);
            int mark = g.Server.Requests.Count;
            Press(Gear(page, "b", "he2"), "ItemMain/BtnLoad");
            Assert.Contains("装备成功", Msg());
            Assert.Equal("he2", (string)g.Sent(mark, "HeroService.attachEquip").Single().Params["equipKey"]);
            Assert.Equal(new[] { "he2" }, hero.EquipDict.Keys);
            Assert.Equal(1102, hero.EquipDict["he2"].EquipId);       // the gear the request named, as the backpack held it
            Assert.Equal((false, true), (GlobalData.Player.BackpackEquip.ContainsKey("he2"), GlobalData.Player.BackpackEquip.ContainsKey("pe5")));
            Press(All<EquipDetailPage>(page.gameObject).Single(), "BtnBack");
            Press(Gear(page, "a", "pe1"), "ItemMain/BtnLoad");
            Assert.Equal(new[] { "he2", "pe1" }, hero.EquipDict.Keys.OrderBy(k => k));
            var worn = All<EquipListItem>(page.gameObject).Single(e => e.EquipInfo != null && e.IsCurrentEquip);
            Press(worn, "BtnDecompose");
            Assert.Contains("请卸下后分解", Msg());
            Press(worn, "ItemMain/BtnUnload");
            Assert.Contains("卸下成功", Msg());
            Assert.Single(g.Sent(mark, "HeroService.detachEquip"));
            Assert.Empty(g.Sent(mark, "BackpackService.decomposeEquip"));
            Assert.Equal(new[] { "he2" }, hero.EquipDict.Keys);
            Assert.True(GlobalData.Player.BackpackEquip.ContainsKey("pe1"));
            Press(All<EquipDetailPage>(page.gameObject).Single(), "BtnBack");
            Assert.Empty(All<EquipDetailPage>(page.gameObject));
            Assert.Equal("item_1102", page.HeroDetail.EquipsComp.Equips[3].ItemImg.AssetName);   // back on the hero page, the armour slot shows the new armour
        }

        // The buff slot is closed; gear decomposes from level 6 on, after a confirm.
        [Fact]
        public void GearDecomposesFromLevelSixAndNotWhileWorn()
        {
            var page = Open();
            g.Tap(page.HeroDetail.EquipsComp.Equips[5].gameObject, 5);
            Assert.Contains("Buff功能未开放", Msg());
            var item = Gear(page, "a", "he1");
            int mark = g.Server.Requests.Count, level = GlobalData.Player.Level;
            try { GlobalData.Player.Level = 5; Press(item, "BtnDecompose"); }
            finally { GlobalData.Player.Level = level; }
            Assert.Contains("装备分解功能6级开放", Msg());
            int books = Books;
            Press(item, "BtnDecompose");
            Confirm();
            CloseRewards();
            Assert.Equal("he1", (string)g.Sent(mark, "BackpackService.decomposeEquip").Single().Params["equipKey"]);
            Assert.Equal((false, books + 1), (GlobalData.Player.BackpackEquip.ContainsKey("he1"), Books));
        }

        HeroSkillStudyPage OpenSkills(MyArrayPage page)
        {
            g.Tap(All<SkillInfoComp>(page.HeroDetail.gameObject)[0].gameObject);
            return page.GetComponentInChildren<HeroSkillStudyPage>();
        }

        void Study(HeroSkillStudyPage study, string name, int frames = 5) =>
            Press(All<SkillBookItem>(study.gameObject).Single(b => b.LabelBookName.text.EndsWith(name)), "BtnDynamicStudy", frames);

        // From a skill slot of the hero page, learn a new skill from a skill book; back closes the page.
        [Fact]
        public void SkillBookTeachesANewSkill()
        {
            var page = Open();
            var study = OpenSkills(page);
            int mark = g.Server.Requests.Count;
            Study(study, "旋风斩");
            Assert.Contains("旋风斩", MessageBox.PopupConfirmWindow.MsgLabel.text);
            Confirm();
            Assert.Contains("学习成功", Msg());
            var req = g.Sent(mark, "HeroService.studySkill").Single().Params;
            Assert.Equal(("3001", "h1"), ((string)req["skillBookKey"], (string)req["heroKey"]));
            Assert.Contains(GlobalData.Player.HeroInfo.HeroDic["h1"].Skills, s => s.SkillId == 2);      // the hero learned it, and the book is used
            Assert.False(GlobalData.Player.BackpackItem.ContainsKey("3001"));
            Press(study, "BtnBack", 40);
            Assert.Null(page.GetComponentInChildren<HeroSkillStudyPage>());
            Assert.True(page.Offset.gameObject.activeSelf);
        }

        // Locking a skill costs diamonds (main/lockSkillCost: 1 lock = 150 > 100 diamonds), so
        // learning with a lock is refused, and with enough takes them; a book of a known skill upgrades it at once,
        // with no prompt, and the other skill stays.
        [Fact]
        public void SkillLocksCostDiamondsAndKnownSkillsUpgrade()
        {
            var p = GlobalData.Player;
            int coin = p.Coin;
            p.HeroInfo.HeroDic["h1"].InitData(new System.Collections.Hashtable { ["skills"] = new System.Collections.Generic.List<object> { new System.Collections.Hashtable { ["skillId"] = 1, ["lvl"] = 1 } } });
            (p.Coin, p.BackpackItem["3001"]) = (100 - p.BoundCoin, new DataObj.BackpackItemObj { ItemId = 3001, Num = 1, ItemKey = "3001" });
            var study = OpenSkills(Open());
            g.Tap(All<SkillInfoComp>(study.SkillsComp.gameObject)[0].CheckboxLock.gameObject, 2);
            int mark = g.Server.Requests.Count;
            Study(study, "旋风斩", 10);
            Confirm();
            Assert.Contains("您锁定了1个技能, 需要花费150个钻石", MessageBox.PopupConfirmWindow.MsgLabel.text);
            Confirm();
            Assert.Contains("您的钻石不足", Msg());
            p.Coin = coin;
            Study(study, "旋风斩", 10);
            Confirm();
            Confirm();
            Assert.Equal(coin - 150, p.Coin);
            Study(study, "重击");
            Assert.Contains("升级成功", Msg());
            var sent = g.Sent(mark, "HeroService.studySkill").Last().Params;
            Assert.Equal(("3002", "[1]"), ((string)sent["skillBookKey"], sent["lockedSkills"].ToJsonString()));
            var skills = p.HeroInfo.HeroDic["h1"].Skills;
            Assert.Equal((2, true), (skills.Single(s => s.SkillId == 1).Lvl, skills.Any(s => s.SkillId == 2)));
        }

        HeroListPage OpenHeroList(MyArrayPage page)
        {
            g.Tap(page.TabGroup.switchBtns[1].gameObject, 5);
            return page.HeroListInfoPage;
        }

        HeroListItemComp Item(HeroListPage list, string key) => All<HeroListItemComp>(list.gameObject).Single(i => i.HeroData != null && i.HeroData.HeroKey == key);

        // The hero list decomposes an idle 2-star hero at once.
        [Fact]
        public void HeroListDecomposesAnIdleHero() => Keep(() =>
        {
            var list = OpenHeroList(Open());
            int mark = g.Server.Requests.Count, books = Books;
            Press(Item(list, "h3"), "DecomposeBtn");
            CloseRewards();
            Assert.Equal("h3", (string)g.Sent(mark, "HeroService.refineHero").Single().Params["heroKey"]);
            Assert.Equal((false, books + 1), (GlobalData.Player.HeroInfo.HeroDic.ContainsKey("h3"), Books));
            Assert.DoesNotContain(All<HeroListItemComp>(list.gameObject), i => i.HeroData?.HeroKey == "h3");
        });

        // A 5-star or lineup hero is refused, a 3-star one asks first; decompose-all counts
        // only the idle 1-2 star heroes.
        [Fact]
        public void HeroDecomposeRefusesFiveStarsAndLineupHeroes() => Keep(() =>
        {
            var list = OpenHeroList(Open());
            int mark = g.Server.Requests.Count;
            Press(Item(list, "h4"), "DecomposeBtn");
            Assert.Contains("5星英雄得来不易", Msg());
            Press(Item(list, "h1"), "DecomposeBtn");
            Assert.Contains("当前英雄在阵容中", Msg());
            Press(Item(list, "h2"), "DecomposeBtn");
            Assert.Contains("正在分解的是3星英雄", MessageBox.PopupConfirmWindow.MsgLabel.text);
            Press(MessageBox.PopupConfirmWindow, "CancelBtn");
            Assert.Empty(g.Sent(mark, "HeroService.refineHero"));
            Press(list, "TitlePanel/BtnOneKeyDecompose");
            Assert.Contains("总数为: 1.", MessageBox.PopupConfirmWindow.MsgLabel.text);
            int books = Books;
            Confirm();
            CloseRewards();
            Assert.Single(g.Sent(mark, "HeroService.refineHeroByOneKey"));
            Assert.Equal((false, books + 2), (GlobalData.Player.HeroInfo.HeroDic.ContainsKey("h3"), Books));
        });

        InheritPage Inherit(HeroListPage list) => list.transform.parent.GetComponentInChildren<InheritPage>();

        // Opens the inheritance page for the receiver, then picks the giver from the selection list.
        InheritPage OpenInherit(HeroListPage list, string to, string from)
        {
            Press(Item(list, to), "InheritBtn");
            if (from == null) return Inherit(list);
            Press(Inherit(list), "HeroFromProfile");
            Press(Item(list, from), "SelectBtn");
            return Inherit(list);
        }

        // A hero inherits another's exp for diamonds; the giver is gone, the receiver rises; back returns to the list.
        [Fact]
        public void HeroInheritsExpForDiamonds() => Keep(() =>
        {
            var list = OpenHeroList(Open());
            var page = OpenInherit(list, "h1", "h2");
            var giver = GlobalData.Player.HeroInfo.HeroDic["h2"];
            Assert.Equal(giver.Exp.ToString(), page.PreviewCash.LabelContributeExp.text);
            int mark = g.Server.Requests.Count, coin = GlobalData.Player.Coin;
            Press(page, "PreviewCash/BtnInherit");
            Confirm();
            Assert.Contains("传承成功", Msg());
            var req = g.Sent(mark, "HeroService.imo").Single().Params;
            Assert.Equal((1, "h2", "h1"), ((int)req["type"], (string)req["from"], (string)req["to"]));
            Assert.False(GlobalData.Player.HeroInfo.HeroDic.ContainsKey("h2"));
            Assert.Equal((giver.Level, giver.Exp, coin - 50), (GlobalData.Player.HeroInfo.HeroDic["h1"].Level, GlobalData.Player.HeroInfo.HeroDic["h1"].Exp, GlobalData.Player.Coin));
            Press(page, "BtnBack", 40);
            Assert.Null(Inherit(list));
            Assert.True(list.HeroListPanel.gameObject.activeSelf);
        });

        // Level 29 opens it; the giver must be chosen and above level 1; gold must cover the cost;
        // the new level may not pass the player level.
        [Fact]
        public void HeroInheritanceKeepsToItsLimits()
        {
            var list = OpenHeroList(Open());
            int level = GlobalData.Player.Level, mark = g.Server.Requests.Count;
            long gold = GlobalData.Player.Gold;
            try
            {
                GlobalData.Player.Level = 28;
                Press(Item(list, "h3"), "InheritBtn");
                Assert.Contains("29[-]级", Msg());
                GlobalData.Player.Level = level;
                var page = OpenInherit(list, "h3", null);
                Press(page, "PreviewCash/BtnInherit");
                Assert.Contains("请选择传承的英雄", Msg());
                Press(page, "HeroFromProfile");
                Press(Item(list, "h4"), "SelectBtn");
                Assert.Contains("传承的英雄必须大于1级", Msg());
                Press(Item(list, "h2"), "SelectBtn");
                page = Inherit(list);
                GlobalData.Player.Gold = 7999;      // short of main/imoGoldCost
                Press(page, "PreviewCoin/BtnInherit");
                Assert.Contains("您的金币不足", Msg());
                GlobalData.Player.Level = 2;
                Press(page, "PreviewCash/BtnInherit");
                Assert.Contains("不得大于君主等级", Msg());
            }
            finally { (GlobalData.Player.Level, GlobalData.Player.Gold) = (level, gold); }
            Assert.Empty(g.Sent(mark, "HeroService.imo"));
        }

        // Opens the rebirth tab (its Lua part takes the fetched config) and picks the hero from the candidates.
        HeroSynthesisCtrl OpenRebirth(MyArrayPage page, string key)
        {
            g.Tap(page.TabGroup.switchBtns[2].gameObject, 10);
            var ctrl = page.HeroSynthesis.GetComponent<HeroSynthesisCtrl>();
            Press(ctrl, "MainPanel/BtnSelectTarget");
            Press(All<HeroListItemComp>(ctrl.CandidatesGrid.gameObject).Single(c => c.HeroData.HeroKey == key), "SelectBtn");
            return ctrl;
        }

        // The rebirth tab reborns a hero from its two material heroes.
        [Fact]
        public void RebirthTurnsAHeroIntoItsTarget() => Keep(() =>
        {
            int mark = g.Server.Requests.Count;
            var page = Open();
            Assert.False(page.HeroSynthesis.GetComponent<HeroSynthesisCtrl>().SynthesisBtn.isEnabled); // off until a hero is picked
            var ctrl = OpenRebirth(page, "h1");
            Assert.Single(g.Sent(mark, "HeroService.getReincarnationConf"));
            Assert.Equal("剑圣", ctrl.TargetName.text);
            Assert.True(ctrl.SynthesisBtn.isEnabled);
            Press(ctrl, "MainPanel/SynthesisBtn");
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

        // A closed rebirth keeps the tab shut; a missing material keeps the button off; a
        // material hero in the lineup is refused.
        [Fact]
        public void RebirthNeedsItsOpeningAndIdleMaterials()
        {
            var page = Open();
            int mark = g.Server.Requests.Count;
            WithRebirthConf("{\"open\": false}", () => g.Tap(page.TabGroup.switchBtns[2].gameObject, 5));
            var info = (PopupClosableInfo)Object.FindObjectsOfType(typeof(PopupClosableInfo)).Single();
            Assert.Contains("敬请期待", info.MsgLabel.text);
            Press(info, "CloseBtn");
            Assert.Equal(MyArrayPage.PageType.Main, page.CurrPage);
            WithRebirthConf("{\"open\": true, \"reincarnationList\": {\"124\": {\"target\": 129, \"material\": [126, 130]}, \"125\": {\"target\": 129, \"material\": [126, 124]}}}", () =>
            {
                Assert.False(OpenRebirth(page, "h1").SynthesisBtn.isEnabled);
                Press(OpenRebirth(page, "h2"), "MainPanel/SynthesisBtn");
            });
            Assert.Contains("转生材料中有英雄在阵", Msg());
            Assert.Empty(g.Sent(mark, "HeroService.reincarnateHero"));
        }

        // A hero with one owned material can be reborn after a hero whose second material is missing was picked.
        [Fact]
        public void RebirthCountsOnlyTheHerosMaterials() =>
            WithRebirthConf("{\"open\": true, \"reincarnationList\": {\"124\": {\"target\": 129, \"material\": [126, 130]}, \"125\": {\"target\": 129, \"material\": [126]}}}", () =>
            {
                var page = Open();
                Assert.False(OpenRebirth(page, "h1").SynthesisBtn.isEnabled);
                Assert.True(OpenRebirth(page, "h2").SynthesisBtn.isEnabled);
            });

        UI.HeroDetail.HeroDetailMainController Detail() =>
            (UI.HeroDetail.HeroDetailMainController)Object.FindObjectsOfType(typeof(UI.HeroDetail.HeroDetailMainController)).SingleOrDefault();

        void CloseDetail()
        {
            Press(Detail(), "BtnBack");
            Assert.Null(Detail());
        }

        // The hero details popup from a hero tile and from a rebirth material; back closes it.
        [Fact]
        public void HeroDetailsShowFromTileAndMaterial()
        {
            var page = Open();
            g.Tap(Item(OpenHeroList(page), "h2").HeroImgInfo.gameObject, 5);
            Assert.Equal("[e8c681]法师", Detail().LabelHeroName.text);    // the quality colour, then the name
            Assert.Equal("Lv3", Detail().LabelHeroLevel.text);
            Assert.False(Detail().BtnHire.gameObject.activeSelf);
            CloseDetail();

            WithRebirthConf("{\"open\": true, \"reincarnationList\": {\"124\": {\"target\": 129, \"material\": [126, 130]}}}",
                () => g.Tap(OpenRebirth(page, "h1").SynthesisComps[1].gameObject, 5));
            Assert.Contains("游侠", Detail().LabelHeroName.text);
            Assert.Equal("Lv1", Detail().LabelHeroLevel.text);
            CloseDetail();
        }
    }
}
