using System.IO;
using System.Linq;
using Battle;
using Common;
using DataObj;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class BattleTests
    {
        readonly GameFixture g;
        public BattleTests(GameFixture g) { this.g = g; g.Home(); }

        static T One<T>() where T : Component => Object.FindObjectsOfType(typeof(T)).OfType<T>().FirstOrDefault();

        /// <summary>A tap on the button at the path under the object.</summary>
        void Tap(Component c, string path, int frames = 40) => g.Tap(c.transform.Find(path).gameObject, frames);

        // The campaign page from the bottom bar, with the player at the given progress.
        void OpenCampaign(int progress, int grade = 3)
        {
            var sb = GlobalData.Player.StoryBattleObj;
            sb.Progress = progress;
            sb.DialogProgress = progress;
            sb.StoryDtlObj.Clear();
            for (int i = 1; i <= progress; i++) sb.StoryDtlObj[i] = new StoryBattleDtlObj { Id = i, Grade = grade, Quota = 10 };
            g.Tap("Navigation/BottomBtns/BtnCampaign");
            Assert.True(g.Until(() => CampaignController.Instance != null && CampaignController.Instance.StorySltr.gameObject.activeSelf));
        }

        // Taps the chapter; returns its stage map.
        StageSelector OpenChapter(int progress, int grade = 3, int chapter = 1)
        {
            OpenCampaign(progress, grade);
            g.Tap("Navigation/ContentPanel/Campaign(Clone)/Campaign/StorySltr/Story" + chapter);
            Assert.True(g.Until(() => CampaignController.Instance.StageSltr.gameObject.activeSelf));
            return CampaignController.Instance.StageSltr;
        }

        StageController Stage(StageSelector s, int index) => s.StageMap.GetComponentsInChildren<StageController>()[index];

        static string Msg => string.Join("|", PopupInfo.Instances.Select(p => p.MsgLabel.text));

        // Taps the stage on the map and taps through its story dialogue, if any. Returns the stage popup.
        PopupNormalStageInfo EnterStage(StageSelector map, int index)
        {
            g.Tap(Stage(map, index).gameObject, 10);
            return TapThroughDialogue();
        }

        PopupNormalStageInfo TapThroughDialogue()
        {
            var dlg = CampaignController.Instance.DialogueCtrl;
            for (int i = 0; i < 4 && dlg.gameObject.activeSelf; i++)
                g.Tap(dlg.PlayerContinue.activeInHierarchy ? dlg.PlayerContinue : dlg.NpcContinue);
            return One<PopupNormalStageInfo>();
        }

        // Taps the stage popup's confirm and waits for the replay to reach its result screen.
        BattleResultMainController Fight(PopupNormalStageInfo popup)
        {
            Tap(popup, "ConfirmButton");
            Assert.True(g.Until(() => BattleController.Instance != null && BattleController.Instance.gameObject.activeInHierarchy));
            return Result();
        }

        BattleResultMainController Result()
        {
            Assert.True(g.Until(() => One<BattleResultMainController>() != null, 3000));
            g.Frames(10);
            return One<BattleResultMainController>();
        }

        // Closes the result screen and confirms the reward popup; returns the rewards' names.
        string CloseResult()
        {
            Tap(One<BattleResultMainController>(), "Grid/CloseBtn", 80);
            Assert.True(BattleController.Instance == null);
            var reward = One<PopupWindows.PopupRewardDialogController>();
            if (reward == null) return null;
            var names = string.Join("|", reward.gameObject.GetComponentsInChildren<PopupWindows.RewardItemCell>().Select(c => c.NameLabel.text + c.QuantityLabel.text));
            Tap(reward, "ConfirmBtn");
            return names;
        }

        // Chapter 1, stage 1: the story dialogue is saved and tapped through, the fight is sent, the battle log
        // plays (cards, hits, hp tweens) to the result screen; closing it returns to the map with the rewards, the progress, the
        // stage's tries left, the gold and the energy on the HUD (whose energy "+" then opens the energy popup); the corner button
        // goes back to the chapters.
        [Fact]
        public void StoryStageFightsAndShowsTheResult()
        {
            var map = OpenChapter(0);
            var p = GlobalData.Player;
            (int mark, long gold, int afp) = (g.Server.Requests.Count, p.Gold, p.Afp);
            g.Tap(Stage(map, 0).gameObject);
            Assert.Equal(1, (int)g.Sent(mark, "PVEService.saveStoryBattleDialog").Single().Params["progress"]);
            var dlg = CampaignController.Instance.DialogueCtrl;
            Assert.Equal("精灵仙女|玩家一, 前方有敌人!", dlg.NpcName.text + "|" + dlg.NpcContent.text);
            var popup = TapThroughDialogue();
            Assert.False(dlg.gameObject.activeSelf);
            Assert.Equal("1-1|初入混沌", popup.Alias.text + "|" + popup.Name.text);

            var result = Fight(popup);
            Assert.Equal(1, (int)g.Sent(mark, "PVEService.storyBattle").Single().Params["id"]);
            var ui = BattleController.Instance.BtlUi;
            Assert.Equal("山贼头目|战斗力: 300", ui.EnemyName.text + "|" + ui.EnemyFp.text);
            Assert.Equal(0, ui.ThEnemy.CurrHp);
            Assert.Equal(250, ui.ThPlayer.CurrHp);
            Assert.Equal("100|10|3", result.PlayerGold.text + "|" + result.PlayerExp.text + "|" + result.StarIcon.StarNum);
            Assert.True(result.Win != null && result.Win.activeSelf && result.Replay.activeSelf && result.GoldDisplay.activeSelf);
            Assert.Equal("剑士", result.Hero1.transform.parent.GetChild(1).GetComponent<HeroCompPanel>().HeroName.text);

            Assert.Contains("经验书", CloseResult());
            Assert.True(Navigation.Instance.gameObject.activeInHierarchy);
            Assert.Equal(3, Stage(map, 0).Stars.Count(s => s.gameObject.activeSelf));
            Assert.Equal(DataObj.Stage.StageStatus.InProgressing, Stage(map, 1).CorrStage.Status);
            var hud = TopDataPanel.Instance;
            Assert.Equal($"{gold + 100}|{afp - 6}/120", p.Gold + "|" + hud.LabelEnergy.text);
            g.Tap("Navigation/TopDataPanel/BtnAddEnergy");
            g.Tap(g.Find("Navigation/Stretch/PopupEnergyUsage_Lua(Clone)/CloseBtn"));
            var again = EnterStage(map, 0);
            Assert.Equal("剩余次数：9", again.QuotaRemain.text);
            Tap(again, "CloseBtn");

            g.Tap("Navigation/ContentPanel/Campaign(Clone)/Campaign/CornerButton");
            Assert.True(CampaignController.Instance.StorySltr.gameObject.activeSelf && !map.gameObject.activeSelf);
            Assert.Equal("当前", CampaignController.Instance.CornerLabel.text);
        }

        // The battle starts at double speed; the accelerator toggles it to normal and back; the result screen's replay plays the log again,
        // skippable, showing no new rewards; the fight's own rewards show once back.
        [Fact]
        public void AccelerateThenReplayTheBattle()
        {
            Tap(EnterStage(OpenChapter(1), 0), "ConfirmButton", 1);
            Assert.True(g.Until(() => BattleController.Instance != null && BattleController.Instance.gameObject.activeInHierarchy));
            var ui = BattleController.Instance.BtlUi;
            Tap(ui, "Accelerator", 1);
            Assert.Equal("1|1", ui.SpeedLabel.text + "|" + Time.timeScale);
            Tap(ui, "Accelerator", 1);
            Assert.Equal("2|2", ui.SpeedLabel.text + "|" + Time.timeScale);
            Assert.False(ui.Win.activeSelf || ui.Lose.activeSelf || ui.SkipMask.activeSelf);   // the result banners and the fade show only at the end

            Tap(Result(), "Grid/Replay", 20);
            Assert.True(g.Until(() => BattleController.Instance != null && BattleController.Instance.BtlSettings.Type == PlayType.Replay
                && BattleController.Instance.gameObject.activeInHierarchy));
            Tap(BattleController.Instance.BtlUi, "SkipButton", 5);
            Assert.Equal("0|0", Result().PlayerGold.text + "|" + Result().PlayerExp.text);
            Assert.Contains("经验书", CloseResult());
        }

        // A stage is refused when today's tries are used up or energy is short: no popup, no fight.
        [Fact]
        public void StageRefusedWithoutTriesOrEnergy()
        {
            var map = OpenChapter(1);
            int mark = g.Server.Requests.Count, afp = GlobalData.Player.Afp;
            GlobalData.Player.StoryBattleObj.StoryDtlObj[1].Quota = 0;
            Assert.Null(EnterStage(map, 0));
            Assert.Contains("本日的挑战次数已用完", Msg);
            GlobalData.Player.StoryBattleObj.StoryDtlObj[1].Quota = 10;
            GlobalData.Player.Afp = 5;
            Assert.Null(EnterStage(map, 0));
            GlobalData.Player.Afp = afp;
            Assert.Empty(g.Sent(mark, "PVEService.storyBattle"));
        }

        // Sweeping needs VIP3 and a 3-star clear; the count is capped by tries and energy; the sweep shows its result and
        // takes the energy and the tries, the gold counted in.
        [Fact]
        public void SweepNeedsVip3AndThreeStars()
        {
            var map = OpenChapter(1, grade: 2);
            var popup = EnterStage(map, 0);
            int mark = g.Server.Requests.Count, vip = GlobalData.Player.Vip, afp = GlobalData.Player.Afp;
            long gold = GlobalData.Player.Gold;
            GlobalData.Player.Vip = 0;      // the refusal, at VIP 0 for the check
            try { Tap(popup, "NormalPanel/GoAutoBtn", 5); }
            finally { GlobalData.Player.Vip = vip; }
            Assert.Contains("VIP3级才可进行扫荡", Msg);
            Tap(popup, "NormalPanel/GoAutoBtn", 5);
            Assert.Contains("通关获得三星评价才可进行扫荡", Msg);
            Assert.False(popup.AutoPanel.activeSelf);

            GlobalData.Player.StoryBattleObj.StoryDtlObj[1].Grade = 3;
            GlobalData.Player.Afp = Constants.MaxAfp;    // full energy for ten (the sweep's reply sets the player's)
            Tap(popup, "NormalPanel/GoAutoBtn", 5);
            Assert.Equal("5/10", popup.InputTimes.text);
            Tap(popup, "AutoPanel/MinusBtn", 1);
            Assert.Equal("4/10", popup.InputTimes.text);
            Tap(popup, "AutoPanel/MaxBtn", 1);
            Tap(popup, "AutoPanel/PlusBtn", 1);
            Assert.Equal("10/10|本次扫荡将消耗体力: 60", popup.InputTimes.text + "|" + popup.CurrCostAfp.text);
            Tap(popup, "AutoPanel/AutoConfirmBtn");
            var sent = g.Sent(mark, "PVEService.storyBattleSweep").Single().Params;
            Assert.Equal("1x10", sent["storyId"] + "x" + sent["sweepNum"]);
            var result = One<BattleResultMainController>();
            Assert.Equal("600", result.PlayerGold.text);
            Assert.False(result.Replay.activeSelf);
            Assert.True(BattleController.Instance == null);
            Tap(result, "Grid/CloseBtn");
            Assert.Equal((afp - 60, gold + 600), (GlobalData.Player.Afp, GlobalData.Player.Gold));
            Assert.Null(EnterStage(map, 0));
            Assert.Contains("本日的挑战次数已用完", Msg);
        }

        // A boss stage opens the boss popup: its reward items listed, no sweep, closed without a fight. Chapter 2 waits
        // for level 30, then opens its own map.
        [Fact]
        public void BossStagePopupAndChapterTwo()
        {
            var boss = EnterStage(OpenChapter(1), 1) as PopupBossStageInfo;
            Assert.NotNull(boss);
            Assert.False(boss.GoAutoBtn.gameObject.activeSelf);
            Assert.Contains("经验书", boss.RewardGrid.GetComponentInChildren<PopupWindows.RewardItemCell>().NameLabel.text);
            int mark = g.Server.Requests.Count;
            Tap(boss, "CloseBtn");
            Assert.True(boss == null);
            Assert.Empty(g.Sent(mark, "PVEService.storyBattle"));

            g.Home();
            int level = GlobalData.Player.Level;
            GlobalData.Player.Level = 29;
            try { OpenCampaign(2); }
            finally { GlobalData.Player.Level = level; }
            var ch2 = CampaignController.Instance.StorySltr.StoryCtrls[1];
            Assert.Equal("LockByLevel|30级开启", ch2.CurrentStatus + "|" + g.Texts(ch2.Info));

            g.Home();
            var map = OpenChapter(2, chapter: 2);
            Assert.Equal("2-1", Stage(map, 0).CorrStage.Alias);
        }

        // The activity hub from the bottom bar; then one of its entries by its button.
        T OpenActivity<T>(string entry) where T : Component
        {
            g.OpenActivity(entry);
            return One<T>();
        }

        UI.Activity.EndlessTowerMainController OpenTower(int progress, int resets)
        {
            var t = GlobalData.Player.TowerInfo;
            t.Progress = progress; t.ResetTowerTimes = resets; t.MaxFloor = 2;
            return OpenActivity<UI.Activity.EndlessTowerMainController>("TowerBtn");
        }

        // The tower shows the next floor; attacking replays the battle, then the rewards and the next floor show.
        [Fact]
        public void TowerFightsTheNextFloor()
        {
            var tower = OpenTower(0, 0);
            Assert.Equal("第1层|100|floor_selected", tower.FloorTitleLabel.text + "|" + tower.GoldLabel.text + "|" + tower.TowerFloor1Sprite.spriteName);
            int mark = g.Server.Requests.Count;
            Tap(tower, "AtkButton", 10);
            Assert.Equal(0, (int)g.Sent(mark, "PVEService.towerBattle").Single().Params["type"]);
            Result();
            CloseResult();
            Assert.Equal("第2层|5|floor_selected", tower.FloorTitleLabel.text + "|" + tower.HGLabel.text + "|" + tower.TowerFloor2Sprite.spriteName);
        }

        // Auto attack shows the result without a replay and refreshes the page; it is off once the best floor is reached.
        [Fact]
        public void TowerAutoFightsUpToTheBestFloor()
        {
            Assert.False(OpenTower(2, 0).AutoAtkButton.isEnabled);
            g.Home();
            var tower = OpenTower(0, 0);
            Assert.True(tower.AutoAtkButton.isEnabled);
            int mark = g.Server.Requests.Count;
            Tap(tower, "AutoAtkButton");
            Assert.Equal(1, (int)g.Sent(mark, "PVEService.towerBattle").Single().Params["type"]);
            Assert.True(BattleController.Instance == null);
            Assert.False(One<BattleResultMainController>().Replay.activeSelf);
            CloseResult();
            Assert.Equal("第2层", tower.FloorTitleLabel.text);
        }

        // The free reset goes at once; later resets cost diamonds (asked first) and are refused when short.
        [Fact]
        public void TowerResetIsFreeThenCostsDiamonds()
        {
            var tower = OpenTower(1, 0);
            Assert.Equal("免费次数:1", tower.FreeTimesLabel.text);
            Assert.False(tower.PayForResetLabel.gameObject.activeInHierarchy);
            int mark = g.Server.Requests.Count;
            Tap(tower, "ResetButton", 10);
            Assert.Single(g.Sent(mark, "PVEService.resetTower"));
            Assert.Contains("重置成功", Msg);
            Assert.Equal("50", tower.PayForResetLabel.text);
            Assert.False(tower.ResetButton.isEnabled);                  // nothing to reset on the first floor

            tower = OpenTower(1, 1);
            Tap(tower, "ResetButton", 10);
            Assert.Equal("确认花费50钻石进行重置?", MessageBox.PopupConfirmWindow.MsgLabel.text);
            Tap(MessageBox.PopupConfirmWindow, "ConfirmBtn", 10);
            Assert.Equal(2, g.Sent(mark, "PVEService.resetTower").Count);

            int coin = GlobalData.Player.Coin;
            GlobalData.Player.Coin = 10;
            tower = OpenTower(1, 2);
            Tap(tower, "ResetButton", 10);
            GlobalData.Player.Coin = coin;
            Assert.Contains("您的钻石不足", Msg);
            Assert.Equal(2, g.Sent(mark, "PVEService.resetTower").Count);
        }

        UI.Activity.SpecialDungeonMainController OpenDungeons() => OpenActivity<UI.Activity.SpecialDungeonMainController>("SpecialBtn");

        // A ticket dungeon spends a ticket: the fight is sent, replayed, and its rewards shown; the second uses the last ticket up.
        [Fact]
        public void TicketDungeonFightsWithATicket()
        {
            GlobalData.Player.BackpackItem["31007"] = new BackpackItemObj { ItemId = 31007, Num = 2, ItemKey = "31007" };
            var page = OpenDungeons();
            Assert.Contains("英雄门票[-]x2", page.TicketCounter.text);
            int mark = g.Server.Requests.Count;
            Tap(page, "Hero/EnterBtn", 10);
            Assert.Equal("h", (string)g.Sent(mark, "PVEService.ticketCopyBattle").Single().Params["type"]);
            Result();
            Assert.Contains("经验书", CloseResult());
            Assert.Equal(1, GlobalData.Player.BackpackItem["31007"].Num);
            Tap(page, "Hero/EnterBtn", 10);
            Result();
            CloseResult();
            Assert.False(GlobalData.Player.BackpackItem.ContainsKey("31007"));
        }

        // Without its own ticket a dungeon takes the general one; with none, or short of energy, it is refused.
        [Fact]
        public void TicketDungeonNeedsATicketAndEnergy()
        {
            var bp = GlobalData.Player.BackpackItem;
            bp.Remove("31008"); bp.Remove("31010");
            var page = OpenDungeons();
            int mark = g.Server.Requests.Count, afp = GlobalData.Player.Afp;
            Tap(page, "Equip/EnterBtn", 10);
            Assert.Equal("门票不足", One<PopupClosableInfo>().MsgLabel.text);
            Tap(One<PopupClosableInfo>(), "CloseBtn", 10);
            GlobalData.Player.Afp = 4;
            bp["31010"] = new BackpackItemObj { ItemId = 31010, Num = 1, ItemKey = "31010" };
            Tap(page, "Equip/EnterBtn", 10);
            GlobalData.Player.Afp = afp;
            Assert.Empty(g.Sent(mark, "PVEService.ticketCopyBattle"));
            Tap(page, "Equip/EnterBtn", 10);
            Assert.Equal("e", (string)g.Sent(mark, "PVEService.ticketCopyBattle").Single().Params["type"]);
            Result();
            CloseResult();
            bp.Remove("31010");
        }

        // Timed dungeons open only inside their weekly windows (gold: all week; star soul: Wednesday 20:00-22:00);
        // each dungeon's info tells its rule.
        [Fact]
        public void TimedDungeonsOpenInTheirWeeklyWindows()
        {
            var page = OpenDungeons();
            var timed = page.gameObject.GetComponentsInChildren<TimedDungeonCtrl>();
            var gold = timed.Single(t => t.Type == TimedDungeonCtrl.TimedDungeonType.GoldParadise);
            var star = timed.Single(t => t.Type == TimedDungeonCtrl.TimedDungeonType.StarSoulParadise);
            var now = System.DateTime.Now;
            bool starOpen = now.DayOfWeek == System.DayOfWeek.Wednesday && now.Hour >= 20 && now.Hour < 22;
            Assert.Equal(starOpen, star.EnterDungeon.isEnabled);
            if (!starOpen) Assert.Equal("下次开启:周三 20:00", star.TimeRemain.text);
            Assert.True(gold.EnterDungeon.isEnabled);
            Assert.Matches("^(剩余:\\d+小时|<1小时)$", gold.TimeRemain.text);

            Tap(page, "Gold/InfoBtn", 10);
            Assert.NotEqual("", One<PopupClosableInfo>().MsgLabel.text);
            Tap(One<PopupClosableInfo>(), "CloseBtn", 10);
            int mark = g.Server.Requests.Count;
            Tap(page, "Gold/EnterDungeon", 10);
            var sent = g.Sent(mark, "PVEService.specialCopyBattle").Single().Params;
            Assert.Equal("0/1", sent["type"] + "/" + sent["level"]);
            Result();
            Assert.EndsWith("金币x5000", CloseResult());
        }

        // Event dungeons come from the server list the main-page icon fetches; the icon opens them from level 19;
        // a fight there may close the dungeon for the day.
        [Fact]
        public void EventDungeonOpensFromTheMainPageIcon()
        {
            const string icon = "Navigation/ContentPanel/MainPage(Clone)/SpecialDungeonIcon/EnterBtn";
            Assert.Equal("圣诞大战", GlobalData.Player.DungeonObjList.Single().name);
            int level = GlobalData.Player.Level;
            GlobalData.Player.Level = 18;
            try { g.Tap(icon, 10); }
            finally { GlobalData.Player.Level = level; }
            Assert.Equal("圣诞大战19级开放, 请努力升级~", One<PopupClosableInfo>().MsgLabel.text);
            Tap(One<PopupClosableInfo>(), "CloseBtn", 10);

            g.Tap(icon);
            var ev = One<UI.Activity.OtherDungeonCtrl>();
            Assert.Equal("圣诞大战|击败圣诞怪兽", ev.TitleLabel.text + "|" + ev.DescLabel.text);
            Tap(ev, "InfoBtn", 10);
            Assert.Equal("每天3次", One<PopupClosableInfo>().MsgLabel.text);
            Tap(One<PopupClosableInfo>(), "CloseBtn", 10);
            var p = GlobalData.Player;
            (int mark, long gold, int books) = (g.Server.Requests.Count, p.Gold, GameFixture.Held("2001"));
            Tap(ev, "EnterButton", 10);
            Assert.Equal("xmas", (string)g.Sent(mark, "Activity.specialCopyActBattle").Single().Params["key"]);
            Assert.False(ev.EnterButton.isEnabled);
            Result();
            Assert.Contains("经验书", CloseResult());
            Assert.Equal((gold + 100, books + 3), (p.Gold, p.BackpackItem["2001"].Num));
            GlobalData.Player.DungeonObjList.Single().clickable = true;
        }

        // The activity hub lists its entries; each opens its page in place of the list, back returns to the list; its back-to-main button goes home.
        [Fact]
        public void ActivityHubOpensEachEntry()
        {
            var hub = OpenActivity<UI.Activity.ActivityMainController>(null);
            Assert.True(hub.ActivityList.activeSelf && !hub.ActivityDetail.activeSelf);
            foreach (var (entry, page) in new[] { ("ArenaBtn", typeof(ArenaMainController)),
                ("TowerBtn", typeof(UI.Activity.EndlessTowerMainController)), ("SpecialBtn", typeof(UI.Activity.SpecialDungeonMainController)),
                ("GoldGardenBtn", typeof(UI.Activity.GoldGardenMainController)), ("RouletteBtn", typeof(UI.Activity.RouletteMainController)),
                ("SpringBtn", typeof(UI.Activity.SpringMainController)), ("ChristmasBalloonBtn", typeof(UI.Activity.ChristmasBalloonMainController)),
                ("DailyFountainBtn", typeof(DailyFountain)) })
            {
                Tap(hub, "ActivityList/" + entry);
                Assert.False(hub.ActivityList.activeSelf);
                Assert.Contains(hub.ActivityDetail.GetComponentsInChildren<MonoBehaviour>(), c => page.IsInstanceOfType(c));
                Tap(hub, "ActivityDetail/BackButton");
                Assert.True(hub.ActivityList.activeSelf);
                Assert.DoesNotContain(hub.ActivityDetail.GetComponentsInChildren<MonoBehaviour>(true), c => page.IsInstanceOfType(c));
            }
            Tap(hub, "BackToMainButton");
            Assert.Equal(Navigation.PrefabMainPage, Navigation.currentPageName);
        }
    }
}
