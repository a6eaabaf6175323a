using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Common;
using DataObj;
using UI.BackpackEquip;
using UI.BackpackItems;
using UI.EquipOperation;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class EquipTests : IDisposable
    {
        readonly GameFixture g;
        readonly int _level;

        // Every test starts from the gear, items and quota of the player part, in the game and in the server's kept player; after it the
        // player is loaded again from the server (a fresh log-in).
        public EquipTests(GameFixture g)
        {
            this.g = g;
            g.Home();
            _level = GlobalData.Player.Level;
            string part = File.ReadAllText(Path.Combine(g.Server.DataPath, "player.equip.json"));
            GlobalData.Player.InitData((IDictionary)fastJSON.JSON.Instance.Parse(part));
            foreach (var (k, v) in JsonNode.Parse(part).AsObject())
                if (v is JsonObject o) foreach (var (i, e) in o) g.Server.Players[1][k][i] = e.DeepClone(); else g.Server.Players[1][k] = v.DeepClone();
        }

        public void Dispose() => g.Launch();

        static string Msg => string.Join("|", PopupInfo.Instances.Select(p => p.MsgLabel.text));

        /// <summary>A tap on the child at the path under the object.</summary>
        void Press(Component root, string path, int frames = 40) => g.Tap(root.transform.Find(path).gameObject, frames);

        void Confirm() => Press(MessageBox.PopupConfirmWindow, "ConfirmBtn");

        // The reward popup's texts; it is closed with its button.
        string Reward()
        {
            var d = (Component)UnityEngine.Object.FindObjectsOfType(typeof(PopupWindows.PopupRewardDialogController)).Single();
            var texts = g.Texts(d.gameObject);
            Press(d, "ConfirmBtn");
            return texts;
        }

        // Opens the page with its bottom-bar button (from the main page, so it is built afresh).
        T Open<T>(string button) where T : Component
        {
            g.Tap("Navigation/BottomBtns/BtnHome", 5);
            g.Tap("Navigation/BottomBtns/" + button, 5);
            g.Until(() => UnityEngine.Object.FindObjectsOfType(typeof(T)).Length > 0);
            g.Frames(5);
            return (T)UnityEngine.Object.FindObjectsOfType(typeof(T))[0];
        }

        BackpackEquipMainController Gear() => Open<BackpackEquipMainController>("Btn2");

        // A tab of the bag: weapon, armour, helm, ornament, treasure.
        void Tab(Component page, char category) =>
            Press(page, "Tabs/" + new[] { "BtnWeapon", "BtnArmor", "BtnHeadArmor", "BtnDecoration", "BtnTreasure" }["abhdt".IndexOf(category)]);

        // A row's button: a tap on the row opens its button strip first.
        void RowTap(Component page, string key, string button, int frames = 40)
        {
            var row = Row(page, key);
            g.Tap(row.GoMainItem, 5);
            Press(row, "GoSubItem/" + button, frames);
        }

        static BackpackEquipItemController[] Rows(Component page) =>
            page.gameObject.GetComponentsInChildren<BackpackEquipItemController>().Where(r => r.transform.parent.name == "GoEquipItemContainer").ToArray();

        // Opens an operation panel from the gear's row in the bag (its tab picked first).
        T Op<T>(string key, string button) where T : MonoBehaviour
        {
            var page = Gear();
            Tab(page, GlobalData.Player.BackpackEquip[key].Category[0]);
            RowTap(page, key, button);
            return page.gameObject.GetComponentInChildren<T>();
        }

        static MonoBehaviour Panel(Component page) =>
            page.gameObject.GetComponentsInChildren<MonoBehaviour>().SingleOrDefault(c => c is EquipEnhanceMainController or EquipRefineMainController or EquipMountMainController);

        static BackpackEquipItemController Row(Component page, string key) => Rows(page).Single(r => r.Equip.EquipKey == key);

        // The weapon tab lists weapons; the armour tab armour; decomposing one sends it and drops its row.
        [Fact]
        public void GearBagFiltersAndDecomposesOne()
        {
            var page = Gear();
            Assert.All(Rows(page), r => Assert.Equal("a", r.Equip.Category));
            Assert.Contains("铜剑", g.Texts(Row(page, "pe1").gameObject));
            Tab(page, 'b');
            Assert.All(Rows(page), r => Assert.Equal("b", r.Equip.Category));
            Assert.Contains(Rows(page), r => r.Equip.EquipKey == "pe2");

            Tab(page, 'a');
            int total = GlobalData.Player.BackpackEquip.Count, mark = g.Server.Requests.Count, books = GameFixture.Held("2001");
            RowTap(page, "pe1", "BtnDecompose");
            Confirm();
            Assert.Equal("pe1", (string)g.Sent(mark, "BackpackService.decomposeEquip").Single().Params["equipKey"]);
            Assert.NotEmpty(Reward());
            Assert.DoesNotContain(Rows(page), r => r.Equip.EquipKey == "pe1");
            Assert.StartsWith((total - 1 + GlobalData.Player.HeroInfo.HeroDic.Sum(h => h.Value.EquipDict.Count)) + "/", page.LabelEquipNum.text);
            Assert.Equal("x" + (books + 1), Item(Items(4), 2001).LabelNum.text);     // the reward in the item bag's 其他 tab
        }

        // Decompose-all takes only unworn gear under 3 stars; gear with gems is refused; a 1-star piece cannot be refined.
        [Fact]
        public void GearBagDecomposesLowQualityAndRefusesSomeActions()
        {
            var page = Gear();
            int mark = g.Server.Requests.Count;
            Tab(page, 't');
            RowTap(page, "pe4", "BtnDecompose", 5);
            Assert.Contains("请先卸下宝石", Msg);
            Tab(page, 'h');
            RowTap(page, "pe3", "BtnRefine", 5);
            Assert.Equal("1星(绿色)装备不能精炼", Msg);
            Assert.Empty(g.Sent(mark));

            Press(page, "BtnDecomposeAll");
            Assert.Contains("总数:" + GlobalData.Player.BackpackEquip.Count(e => e.Value.Quality < 3) + ".", MessageBox.PopupConfirmWindow.MsgLabel.text);
            Confirm();
            Assert.Single(g.Sent(mark, "BackpackService.decomposeEquipByOneKey"));
            Assert.NotEmpty(Reward());
            Assert.All(GlobalData.Player.BackpackEquip.Values, e => Assert.True(e.Quality >= 3));
            Assert.Contains("pe4", GlobalData.Player.BackpackEquip.Keys);
            Assert.DoesNotContain(Rows(page), r => r.Equip.EquipKey == "pe3");
            Press(page, "BtnDecomposeAll", 5);
            Assert.Equal("您没有2星(蓝色)及1星(绿色)的装备", Msg);
        }

        // Level gates: enhance opens at 8, refine at 9, gems at 12; below, a message and no panel.
        [Fact]
        public void GearActionsOpenAtTheirLevel()
        {
            foreach (var (button, level, refused, panel) in new[] { ("BtnEnhance", 8, "装备强化", typeof(EquipEnhanceMainController)),
                ("BtnRefine", 9, "装备精炼", typeof(EquipRefineMainController)), ("BtnAttach", 12, "宝石镶嵌", typeof(EquipMountMainController)) })
            {
                var page = Gear();
                GlobalData.Player.Level = level - 1;
                RowTap(page, "pe1", button, 5);
                Assert.Equal(refused + "功能" + level + "级开放", Msg);
                Assert.Null(Panel(page));
                GlobalData.Player.Level = _level;
                RowTap(page, "pe1", button);
                Assert.IsType(panel, Panel(page));
                Press(Panel(page), "BtnBack");
                Assert.Null(Panel(page));
            }
        }

        // Upgrade spends star souls (cost from the config) for the next grade; append +1, then append to the player level with gold.
        [Fact]
        public void EnhanceUpgradesAndAppends()
        {
            GlobalData.Player.Level = 10;
            var p = Op<EquipEnhanceMainController>("pe1", "BtnEnhance");
            Assert.Equal(("15", "20", "200"), (p.LabelConsumeXingHun.text, p.LabelCurrXingHun.text, p.LabelAppendConsumGold.text));
            int mark = g.Server.Requests.Count;
            Press(p, "ButtonUpgrade", 10);
            Assert.Equal("pe1", (string)g.Sent(mark, "BackpackService.upgradeEquip").Single().Params["equipKey"]);
            Assert.Equal("升级成功", Msg);
            Assert.Contains("Lv10 精铜剑", p.LabelNameUpgradeFrom.text);
            Assert.Equal(5, GlobalData.Player.BackpackItem["31005"].Num);

            long gold = GlobalData.Player.Gold;
            Press(p, "ButtonAppend", 10);
            Assert.Equal(1, (int)g.Sent(mark, "BackpackService.appendEquip").Single().Params["appendLvl"]);
            Assert.Equal("追加成功", Msg);
            Assert.EndsWith("精铜剑+1", p.LabelNameAppendFrom.text);
            Assert.Equal(gold - 200, GlobalData.Player.Gold);
            Press(p, "ButtonAppendAll");
            Assert.Equal("【精铜剑】追加到10, 消耗金币2700", MessageBox.PopupConfirmWindow.MsgLabel.text);
            Confirm();
            Assert.Equal(10, (int)g.Sent(mark, "BackpackService.appendEquip").Last().Params["appendLvl"]);
            Assert.Equal(10, GlobalData.Player.BackpackEquip["pe1"].AppendLevel);
        }

        // Orange gear reads its own cost table; short gold sends nothing; grade and append are capped by the player level.
        [Fact]
        public void EnhanceKeepsToCostsAndLevelCaps()
        {
            Assert.Equal("60", Op<EquipEnhanceMainController>("pe4", "BtnEnhance").LabelConsumeXingHun.text);

            GlobalData.Player.BackpackItem["31005"].Num = 10;
            (GlobalData.Player.Gold, GlobalData.Player.Level) = (100, 8);
            var p = Op<EquipEnhanceMainController>("pe1", "BtnEnhance");
            Assert.Equal(("[FFF722]10", "[FFF722]200"), (p.LabelCurrXingHun.text, p.LabelAppendConsumGold.text));
            Assert.False(p.ButtonUpgrade.isEnabled);
            Assert.Equal("装备等级不能高于君主等级", p.LabelUpgradeReq.text);
            int mark = g.Server.Requests.Count;
            Press(p, "ButtonAppend", 5);
            Assert.Equal("您的金币不足", Msg);

            GlobalData.Player.BackpackEquip["pe1"].AppendLevel = 8;
            p = Op<EquipEnhanceMainController>("pe1", "BtnEnhance");
            Assert.False(p.ButtonAppend.isEnabled);
            Press(p, "ButtonAppendAll", 5);
            Assert.Empty(g.Sent(mark, "BackpackService.appendEquip"));
        }

        static EquipRefineAttrItemController Attr(EquipRefineMainController p, int i) => p.GoAttributes[i].GetComponent<EquipRefineAttrItemController>();

        // A free refine keeps the locked attribute, re-rolls the other and spends one of the free quota; the next spends the last.
        [Fact]
        public void RefineRerollsUnlockedAttributes()
        {
            var p = Op<EquipRefineMainController>("pe2", "BtnRefine");
            Assert.Equal("还可以免费精炼2次", p.LabelQuota.text);
            Assert.Equal(("Stamina", "[3e96c4]+15[-] [ffffcc](5 ~ 30)[-]"), (Attr(p, 0).Attr.PropType.ToString(), Attr(p, 0).Attr.LabelValue.text));
            g.Tap(Attr(p, 1).Checkbox.gameObject);
            int mark = g.Server.Requests.Count;
            Press(p, "ButtonRefine");
            var sent = g.Sent(mark, "BackpackService.refineEquip").Single().Params;
            Assert.Equal(("pe2", "strength"), ((string)sent["equipKey"], (string)sent["lockAttrs"][0]));
            Assert.Equal(("Agile", "[b037e9]+25[-] [ffffcc](5 ~ 30)[-]"), (Attr(p, 0).Attr.PropType.ToString(), Attr(p, 0).Attr.LabelValue.text));
            Assert.Equal(AttributeType.Strength, Attr(p, 1).Attr.PropType);
            Assert.Equal((0, 25), (GlobalData.Player.BackpackEquip["pe2"].Stamina, GlobalData.Player.BackpackEquip["pe2"].Agile));
            Assert.Equal(("还可以免费精炼1次", 1), (p.LabelQuota.text, GlobalData.Player.FreeRefineQuota));
            Press(p, "ButtonRefine");
            Assert.Equal((true, 0), (p.GoConsume.activeSelf, GlobalData.Player.FreeRefineQuota));
        }

        // Gear without extra attributes cannot be refined; without free quota the gold cost follows the number of locks; the last unlocked attribute cannot be locked.
        [Fact]
        public void RefineCostFollowsLocks()
        {
            var none = Op<EquipRefineMainController>("pe4", "BtnRefine");
            Assert.Equal((true, false), (none.GoLabelWarmingMsg.activeSelf, none.ButtonRefine.isEnabled));
            GlobalData.Player.FreeRefineQuota = 0;
            var p = Op<EquipRefineMainController>("pe2", "BtnRefine");
            Assert.True(p.GoConsume.activeSelf);
            Assert.Equal("10", p.LabelConsumeCoin.text);
            g.Tap(Attr(p, 0).Checkbox.gameObject);
            Assert.Equal("20", p.LabelConsumeCoin.text);
            g.Tap(Attr(p, 1).Checkbox.gameObject);
            Assert.False(Attr(p, 1).Checkbox.isChecked);
            int mark = g.Server.Requests.Count;
            Press(p, "ButtonRefine");
            Assert.Equal("stamina", (string)g.Sent(mark, "BackpackService.refineEquip").Single().Params["lockAttrs"].AsArray().Single());
        }

        static EquipMountSelectRuneItemController[] Gems(EquipMountMainController p) =>
            p.GoRuneList.GetComponentsInChildren<EquipMountSelectRuneItemController>().Where(r => r.transform.parent.name == "GoRuneItems").ToArray();

        static EquipMountSelectRuneItemController Gem(EquipMountMainController p, int id, bool current = false) => Gems(p).Single(r => r.Item.ItemId == id && r.IsCurrent == current);

        // Pick slot 1 and attach a gem; the slot then offers the current gem for removal and the others to replace it; detach empties it
        // and gives the gem back.
        [Fact]
        public void MountAttachesReplacesAndDetachesGems()
        {
            var p = Op<EquipMountMainController>("pe1", "BtnAttach");
            Assert.Equal("宝石插槽", p.Runes[0].LabelRuneName.text);
            int mark = g.Server.Requests.Count;
            Press(p.Runes[0], "BtnSelectRune");
            Assert.True(p.GoRuneList.activeSelf);
            Assert.Equal(Gems(p).Select(r => r.Item.ItemId).OrderByDescending(i => i), Gems(p).Select(r => r.Item.ItemId));
            Assert.DoesNotContain(Gems(p), r => r.Item.Category is "def" or "hp");
            Assert.All(Gems(p), r => Assert.Equal("插 入", r.ButtonUse.ButtonText));
            Press(Gem(p, 41001), "ButtonUse");
            var sent = g.Sent(mark, "BackpackService.attachRune").Single().Params;
            Assert.Equal((41001, 1, "pe1", false), ((int)sent["runeItemKey"], (int)sent["runeIndex"], (string)sent["equipKey"], sent.ContainsKey("heroKey")));
            Assert.False(p.GoRuneList.activeSelf);
            Assert.Equal("攻击宝石1级", p.Runes[0].LabelRuneName.text);
            Assert.Equal(2, GlobalData.Player.BackpackItem["41001"].Num);

            Press(p.Runes[0], "BtnSelectRune");
            Assert.Equal(("卸 下", "更 换"), (Gems(p)[0].ButtonUse.ButtonText, Gem(p, 41201).ButtonUse.ButtonText));
            Press(Gem(p, 41201), "ButtonUse");
            Assert.Equal(41201, (int)g.Sent(mark, "BackpackService.attachRune").Last().Params["runeItemKey"]);
            Assert.Equal("力量宝石1级", p.Runes[0].LabelRuneName.text);          // the gem asked

            Press(p.Runes[0], "BtnSelectRune");
            Press(Gem(p, 41201, true), "ButtonUse");
            Assert.Equal(1, (int)g.Sent(mark, "BackpackService.detachRune").Single().Params["runeIndex"]);
            Assert.Equal("宝石插槽", p.Runes[0].LabelRuneName.text);
            Assert.Empty(GlobalData.Player.BackpackEquip["pe1"].Runes);
            Assert.Equal(1, GlobalData.Player.BackpackItem["41201"].Num);
        }

        // A treasure takes no attack or defence gems; a gem in slot 2 keeps slot 1's; detach-all empties its slots (their gems
        // back in the bag) and is disabled once they are empty.
        [Fact]
        public void MountFiltersGemsAndDetachesAll()
        {
            var p = Op<EquipMountMainController>("pe4", "BtnAttach");
            Assert.Equal("攻击宝石1级", p.Runes[0].LabelRuneName.text);
            Assert.True(p.BtnOnekeyUnload.isEnabled);
            Press(p.Runes[1], "BtnSelectRune");
            Assert.Contains(Gems(p), r => r.LabelName.text == "力量宝石1级");
            Assert.DoesNotContain(Gems(p), r => r.Item.Category is "atk" or "def");
            Press(p, "GoRuneList/BtnBack");
            Assert.False(p.GoRuneList.activeSelf);
            Press(p.Runes[1], "BtnSelectRune");
            Press(Gem(p, 41201), "ButtonUse");
            Assert.Equal(("攻击宝石1级", "力量宝石1级"), (p.Runes[0].LabelRuneName.text, p.Runes[1].LabelRuneName.text));
            int mark = g.Server.Requests.Count;
            Press(p, "BtnOnekeyUnload");
            Assert.Equal("pe4", (string)g.Sent(mark, "BackpackService.detachRuneOneKey").Single().Params["equipKey"]);
            Assert.Equal(("宝石插槽", "宝石插槽"), (p.Runes[0].LabelRuneName.text, p.Runes[1].LabelRuneName.text));
            Assert.Equal((4, 1), (GlobalData.Player.BackpackItem["41001"].Num, GlobalData.Player.BackpackItem["41201"].Num));
            Assert.Equal((false, "Bg_Btn_2_0"), (p.BtnOnekeyUnload.isEnabled, p.BtnOnekeyUnload.ButtonBg));
        }

        // The item bag on a tab: skill books, gems, chests, fragments, other.
        BackpackItemsMainController Items(int tab)
        {
            var page = Open<BackpackItemsMainController>("BtnItems");
            g.Tap(page.NavigateTabBtns.switchBtns[tab].gameObject);
            return page;
        }

        static BackpackItemController Item(BackpackItemsMainController page, int id) =>
            page.GridContainer.gameObject.GetComponentsInChildren<BackpackItemController>().SingleOrDefault(r => r.Item.ItemId == id);

        // Open a chest (reward popup) twice, its star souls adding up; combine two gems into the next level, drop it after confirming.
        [Fact]
        public void ItemBagUsesDropsAndCombines()
        {
            var page = Items(2);
            int mark = g.Server.Requests.Count;
            Press(Item(page, 39001), "ButtonUse");
            Assert.Equal(39001, (int)g.Sent(mark, "BackpackService.useItem").Single().Params["itemKey"]);
            Assert.Contains("星魂", Reward());
            Assert.Equal("x1", Item(page, 39001).LabelNum.text);
            Press(Item(page, 39001), "ButtonUse");
            Reward();
            Assert.Equal((null, 30), (Item(page, 39001), GlobalData.Player.BackpackItem["31005"].Num));

            g.Tap(page.NavigateTabBtns.switchBtns[1].gameObject);
            Press(Item(page, 41101), "ButtonCombine", 10);
            Assert.Equal(41101, (int)g.Sent(mark, "BackpackService.combineRune").Single().Params["runeId"]);
            Assert.Equal("宝石合成成功\n【防御宝石2级】增加为: 1个", Msg);
            Assert.Equal((null, "x1"), (Item(page, 41101), Item(page, 41102).LabelNum.text));

            Press(Item(page, 41102), "ButtonDrop");
            Assert.Equal("确定丢弃防御宝石2级?", MessageBox.PopupConfirmWindow.MsgLabel.text);
            Confirm();
            Assert.Equal(41102, (int)g.Sent(mark, "BackpackService.tossItem").Single().Params["itemKey"]);
            Assert.Null(Item(page, 41102));
            Assert.False(GlobalData.Player.BackpackItem.ContainsKey("41102"));
        }

        // Gems combine from two up to level 10; a failed combine tells what is left.
        [Fact]
        public void ItemBagKeepsToGemLimits()
        {
            var page = Items(1);
            Assert.Equal((true, "可用于合成2级攻击宝石"), (Item(page, 41001).ButtonCombine.isEnabled, Item(page, 41001).LabelDesc.text));
            Assert.Equal((false, "最高等级宝石"), (Item(page, 41010).ButtonCombine.isEnabled, Item(page, 41010).LabelDesc.text));
            Assert.False(Item(page, 41201).ButtonCombine.isEnabled);
            g.Server.SetReply("BackpackService.combineRune", "{\"result\": false, \"backpack\": {\"41001\": {\"id\": 41001, \"num\": 2}}}");
            try { Press(Item(page, 41001), "ButtonCombine", 10); }
            finally { g.Server.SetReply("BackpackService.combineRune", File.ReadAllText(Path.Combine(g.Server.DataPath, "replies/BackpackService.combineRune.json"))); }
            Assert.Equal("宝石合成失败\n[f1d727]1级[-]【攻击宝石1级】还剩下: 2个", Msg);
        }

        // A player in a union sees its gem-combine bonus on the gem tab, fetched with Union.getUnion.
        [Fact]
        public void ItemBagShowsTheUnionCombineBonus()
        {
            var (id, union) = (GlobalData.Player.UnionId, GlobalData.Player.Union);
            (GlobalData.Player.UnionId, GlobalData.Player.Union) = (9, null);
            try
            {
                int mark = g.Server.Requests.Count;
                var info = Items(1).UnionRuneInfo;
                Assert.Equal(9, (int)g.Sent(mark, "Union.getUnion").Single().Params["unionId"]);
                int lv = GlobalData.Player.Union.UnionRuneLevel;
                Assert.True(info.gameObject.activeSelf);
                Assert.Equal("公会宝石合成: Lv" + lv, info.LabelLevel.text);
                Assert.StartsWith("提高" + (2 * lv + 2) + "级以下宝石成功率: ", info.LabelSuccessRate.text);
            }
            finally { (GlobalData.Player.UnionId, GlobalData.Player.Union) = (id, union); }
        }
    }
}
