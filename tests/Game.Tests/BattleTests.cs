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

        // Popups that other screens left open or queued are closed first, as the player would, so this screen's own can show.
        void ClosePopups()
        {
            foreach (var w in Host.Roots.Where(r => r != null).SelectMany(r => r.GetComponentsInChildren<PopupWindow>(true)).ToList())
                Object.DestroyImmediate(w.gameObject);
            PopupInfo.RemoveAll();
        }

        // The campaign page with the player at the given progress; returns the first chapter's stage map.
        StageSelector OpenChapter(int progress, int grade = 3)
        {
            OpenCampaign(progress, grade);
            g.Call(CampaignController.Instance.StorySltr.StoryCtrls[0].gameObject, "OnEnterStoryClicked");
            Assert.True(g.Until(() => CampaignController.Instance.StageSltr.gameObject.activeSelf));
            return CampaignController.Instance.StageSltr;
        }

        void OpenCampaign(int progress, int grade)
        {
            var sb = GlobalData.Player.StoryBattleObj;
            sb.Progress = progress;
            sb.DialogProgress = progress;
            sb.StoryDtlObj.Clear();
            for (int i = 1; i <= progress; i++) sb.StoryDtlObj[i] = new StoryBattleDtlObj { Id = i, Grade = grade, Quota = 10 };
            ClosePopups();
            Navigation.Instance.DisplayMainPage();
            g.Until(() => Navigation.currentPageName == Navigation.PrefabMainPage);
            Navigation.Instance.DisplayBattle();
            Assert.True(g.Until(() => Navigation.currentPageName == Navigation.PrefabCampaign && CampaignController.Instance.StorySltr.gameObject.activeSelf));
        }

        StageController Stage(StageSelector s, int index) => s.StageMap.GetComponentsInChildren<StageController>()[index];

        static string Msg => string.Join("|", PopupInfo.Instances.Select(p => p.MsgLabel.text));

        // Taps the stage on the map; a story dialogue, if any, is clicked through. Returns the stage popup.
        PopupNormalStageInfo EnterStage(StageSelector map, int index)
        {
            g.Call(Stage(map, index).gameObject, "OnEnterStageClicked", 10);
            return ClickThroughDialogue();
        }

        PopupNormalStageInfo ClickThroughDialogue()
        {
            var dlg = CampaignController.Instance.DialogueCtrl;
            for (int i = 0; i < 4 && dlg.gameObject.activeSelf; i++) g.Call(dlg.gameObject, "OnContinueClicked");
            return One<PopupNormalStageInfo>();
        }

        // Confirms the stage popup and waits for the replay to reach its result screen.
        BattleResultMainController Fight(PopupNormalStageInfo popup)
        {
            g.Tap(popup.transform.Find("ConfirmButton").gameObject);
            Assert.True(g.Until(() => BattleController.Instance != null && BattleController.Instance.gameObject.activeInHierarchy));
            Assert.True(g.Until(() => One<BattleResultMainController>() != null, 3000));
            g.Frames(10);
            return One<BattleResultMainController>();
        }

        // J30, J31: chapter 1, stage 1: the story dialogue is saved and played, the fight is sent, the battle log plays
        // (cards, hits, hp tweens) to the result screen; closing it returns to the map with the rewards and the progress.
        [Fact]
        public void StoryStageFightsAndShowsTheResult()
        {
            var map = OpenChapter(0);
            int mark = g.Server.Requests.Count;
            g.Call(Stage(map, 0).gameObject, "OnEnterStageClicked");
            Assert.Equal(1, (int)g.Sent(mark, "PVEService.saveStoryBattleDialog").Single().Params["progress"]);
            Assert.Equal("精灵仙女|玩家一, 前方有敌人!", CampaignController.Instance.DialogueCtrl.NpcName.text + "|" + CampaignController.Instance.DialogueCtrl.NpcContent.text);
            var popup = ClickThroughDialogue();
            Assert.Equal(1, GlobalData.Player.StoryBattleObj.DialogProgress);
            Assert.Equal("1-1|村口", popup.Alias.text + "|" + popup.Name.text);

            var result = Fight(popup);
            Assert.Equal(1, (int)g.Sent(mark, "PVEService.storyBattle").Single().Params["id"]);
            var ui = BattleController.Instance.BtlUi;
            Assert.Equal("山贼头目|战斗力: 300", ui.EnemyName.text + "|" + ui.EnemyFp.text);
            Assert.Equal(0, ui.ThEnemy.CurrHp);
            Assert.Equal(250, ui.ThPlayer.CurrHp);
            Assert.Equal("100|10|3", result.PlayerGold.text + "|" + result.PlayerExp.text + "|" + result.StarIcon.StarNum);

            g.Call(result.gameObject, "OnCloseClicked", 80);
            Assert.True(BattleController.Instance == null);
            Assert.True(Navigation.Instance.gameObject.activeInHierarchy);
            g.Call(One<PopupWindows.PopupRewardDialogController>().gameObject, "ConfirmButtonClicked");
            Assert.Equal(3, Stage(map, 0).Stars.Count(s => s.gameObject.activeSelf));
            Assert.Equal(DataObj.Stage.StageStatus.InProgressing, Stage(map, 1).CorrStage.Status);
        }

        // J31: replay from the result screen plays the log again, skippable, and grants no rewards.
        [Fact]
        public void ResultScreenReplaysTheBattle()
        {
            var result = Fight(EnterStage(OpenChapter(1), 0));
            g.Call(result.gameObject, "OnReplayClicked", 20);
            Assert.True(g.Until(() => BattleController.Instance != null && BattleController.Instance.BtlSettings.Type == PlayType.Replay));
            Assert.True(BattleController.Instance.BtlUi.SkipButton.activeSelf);
            g.Call(BattleController.Instance.BtlUi.gameObject, "OnSkipClicked");
            Assert.True(g.Until(() => One<BattleResultMainController>() != null));
            g.Frames(10);
            Assert.Equal("0|0", One<BattleResultMainController>().PlayerGold.text + "|" + One<BattleResultMainController>().PlayerExp.text);
            g.Call(One<BattleResultMainController>().gameObject, "OnCloseClicked", 80);
            Assert.True(BattleController.Instance == null);
            g.Call(One<PopupWindows.PopupRewardDialogController>().gameObject, "ConfirmButtonClicked");
        }

        // J30: a stage is refused when today's tries are used up or energy is short: no popup, no fight.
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

        // J30: sweeping needs VIP3 and a 3-star clear; the count is capped by tries and energy; the sweep shows its result.
        [Fact]
        public void SweepNeedsVip3AndThreeStars()
        {
            var popup = EnterStage(OpenChapter(1, grade: 2), 0);
            int mark = g.Server.Requests.Count, vip = GlobalData.Player.Vip;
            GlobalData.Player.Vip = 2;
            g.Call(popup.gameObject, "GoAutoPanel", 5);
            Assert.Contains("VIP3级才可进行扫荡", Msg);
            GlobalData.Player.Vip = 3;
            g.Call(popup.gameObject, "GoAutoPanel", 5);
            Assert.Contains("通关获得三星评价才可进行扫荡", Msg);
            Assert.False(popup.AutoPanel.activeSelf);

            GlobalData.Player.StoryBattleObj.StoryDtlObj[1].Grade = 3;
            g.Call(popup.gameObject, "GoAutoPanel", 5);
            Assert.Equal("5/10", popup.InputTimes.text);
            g.Call(popup.gameObject, "OnMaxClick");
            g.Call(popup.gameObject, "OnPlusClick");
            Assert.Equal("10/10|本次扫荡将消耗体力: 60", popup.InputTimes.text + "|" + popup.CurrCostAfp.text);
            g.Call(popup.gameObject, "AutoConfirmButtonClicked");
            GlobalData.Player.Vip = vip;
            var sent = g.Sent(mark, "PVEService.storyBattleSweep").Single().Params;
            Assert.Equal("1x10", sent["storyId"] + "x" + sent["sweepNum"]);
            var result = One<BattleResultMainController>();
            Assert.Equal("600", result.PlayerGold.text);
            Assert.False(result.Replay.activeSelf);
            Assert.True(BattleController.Instance == null);
            g.Call(result.gameObject, "OnCloseClicked");
        }

        // J30: a boss stage opens the boss popup: its reward items listed, no sweep; a later chapter waits for its level.
        [Fact]
        public void BossStagePopupAndLockedChapter()
        {
            var boss = EnterStage(OpenChapter(1), 1) as PopupBossStageInfo;
            Assert.NotNull(boss);
            Assert.False(boss.GoAutoBtn.gameObject.activeSelf);
            Assert.Contains("经验书", boss.RewardGrid.GetComponentInChildren<PopupWindows.RewardItemCell>().NameLabel.text);
            g.Call(boss.gameObject, "CloseButtonClicked");

            OpenCampaign(2, 3);
            var ch2 = CampaignController.Instance.StorySltr.StoryCtrls[1];
            Assert.Equal(StoryController.StoryStatus.LockByLevel, ch2.CurrentStatus);
            Assert.Equal("30级开启", g.Texts(ch2.Info));
        }

        // The activity hub, through its own opener; then one of its entries by the handler its button wires.
        T OpenActivity<T>(string handler) where T : Component
        {
            ClosePopups();
            Navigation.Instance.DisplayMainPage();
            g.Until(() => Navigation.currentPageName == Navigation.PrefabMainPage);
            Navigation.Instance.DisplayActivity();
            Assert.True(g.Until(() => Navigation.currentPageName == Navigation.PrefabActivity && UI.Activity.ActivityMainController.Instance != null));
            g.Frames(2);
            if (handler != null) g.Call(UI.Activity.ActivityMainController.Instance.gameObject, handler);
            return One<T>();
        }

        UI.Activity.EndlessTowerMainController OpenTower(int progress, int resets)
        {
            var t = GlobalData.Player.TowerInfo;
            t.Progress = progress; t.ResetTowerTimes = resets; t.MaxFloor = 2;
            return OpenActivity<UI.Activity.EndlessTowerMainController>("OnTowerBtnClick");
        }

        // J32: the tower shows the next floor; fighting it replays the battle, then the rewards and the next floor show.
        [Fact]
        public void TowerFightsTheNextFloor()
        {
            var tower = OpenTower(0, 0);
            Assert.Equal("第1层|100|floor_selected", tower.FloorTitleLabel.text + "|" + tower.GoldLabel.text + "|" + tower.TowerFloor1Sprite.spriteName);
            int mark = g.Server.Requests.Count;
            g.Call(tower.gameObject, "OnAtkBtnClick", 10);
            Assert.Equal(0, (int)g.Sent(mark, "PVEService.towerBattle").Single().Params["type"]);
            Assert.True(g.Until(() => One<BattleResultMainController>() != null, 3000));
            g.Call(One<BattleResultMainController>().gameObject, "OnCloseClicked", 80);
            Assert.True(BattleController.Instance == null);
            Assert.Equal("第2层|5|floor_selected", tower.FloorTitleLabel.text + "|" + tower.HGLabel.text + "|" + tower.TowerFloor2Sprite.spriteName);
            g.Call(One<PopupWindows.PopupRewardDialogController>().gameObject, "ConfirmButtonClicked");
        }

        // J32: auto-fight shows the result without a replay and refreshes the page; it is off once the best floor is reached.
        [Fact]
        public void TowerAutoFightsUpToTheBestFloor()
        {
            var tower = OpenTower(2, 0);
            Assert.False(tower.AutoAtkButton.isEnabled);
            tower = OpenTower(0, 0);
            Assert.True(tower.AutoAtkButton.isEnabled);
            int mark = g.Server.Requests.Count;
            g.Call(tower.gameObject, "OnAutoAtkBtnClick");
            Assert.Equal(1, (int)g.Sent(mark, "PVEService.towerBattle").Single().Params["type"]);
            Assert.True(BattleController.Instance == null);
            var result = One<BattleResultMainController>();
            Assert.False(result.Replay.activeSelf);
            g.Call(result.gameObject, "OnCloseClicked");
            Assert.Equal("第2层", tower.FloorTitleLabel.text);
            g.Call(One<PopupWindows.PopupRewardDialogController>().gameObject, "ConfirmButtonClicked");
        }

        // J32: the free reset goes at once; later resets cost diamonds (asked first) and are refused when short.
        [Fact]
        public void TowerResetIsFreeThenCostsDiamonds()
        {
            var tower = OpenTower(1, 0);
            Assert.Equal("免费次数:1", tower.FreeTimesLabel.text);
            int mark = g.Server.Requests.Count;
            g.Call(tower.gameObject, "OnResetBtnClick", 10);
            Assert.Single(g.Sent(mark, "PVEService.resetTower"));
            Assert.Contains("重置成功", Msg);
            Assert.Equal("50", tower.PayForResetLabel.text);

            g.Call(tower.gameObject, "OnResetBtnClick", 10);
            Assert.Equal("确认花费50钻石进行重置?", MessageBox.PopupConfirmWindow.MsgLabel.text);
            g.Call(MessageBox.PopupConfirmWindow.gameObject, "ConfirmButtonClicked", 10);
            Assert.Equal(2, g.Sent(mark, "PVEService.resetTower").Count);

            int coin = GlobalData.Player.Coin;
            GlobalData.Player.Coin = 10;
            g.Call(tower.gameObject, "OnResetBtnClick", 10);
            GlobalData.Player.Coin = coin;
            Assert.Contains("您的钻石不足", Msg);
            Assert.Equal(2, g.Sent(mark, "PVEService.resetTower").Count);
        }

        UI.Activity.SpecialDungeonMainController OpenDungeons() => OpenActivity<UI.Activity.SpecialDungeonMainController>("OnSpecialBtnClick");

        // Waits for a dungeon battle to reach its result, closes it and returns the reward popup's item names.
        string FightToRewards()
        {
            Assert.True(g.Until(() => One<BattleResultMainController>() != null, 3000));
            g.Call(One<BattleResultMainController>().gameObject, "OnCloseClicked", 80);
            Assert.True(BattleController.Instance == null);
            var reward = One<PopupWindows.PopupRewardDialogController>();
            var names = string.Join("|", reward.gameObject.GetComponentsInChildren<PopupWindows.RewardItemCell>().Select(c => c.NameLabel.text + c.QuantityLabel.text));
            g.Call(reward.gameObject, "ConfirmButtonClicked");
            return names;
        }

        // J33: a ticket dungeon spends a ticket: the fight is sent, replayed, and its rewards shown.
        [Fact]
        public void TicketDungeonFightsWithATicket()
        {
            GlobalData.Player.BackpackItem["31007"] = new BackpackItemObj { ItemId = 31007, Num = 2, ItemKey = "31007" };
            var page = OpenDungeons();
            Assert.Contains("英雄门票[-]x2", page.TicketCounter.text);
            var hero = page.gameObject.GetComponentsInChildren<TicketDungeonCtrl>().Single(t => t.Type == TicketDungeonCtrl.TicketDungeonType.Hero);
            int mark = g.Server.Requests.Count;
            g.Call(hero.gameObject, "OnEnterClicked", 10);
            Assert.Equal("h", (string)g.Sent(mark, "PVEService.ticketCopyBattle").Single().Params["type"]);
            Assert.Contains("经验书", FightToRewards());
            Assert.Equal(1, GlobalData.Player.BackpackItem["31007"].Num);
        }

        // J33: without its own ticket a dungeon takes the general one; with none, or short of energy, it is refused.
        [Fact]
        public void TicketDungeonNeedsATicketAndEnergy()
        {
            var bp = GlobalData.Player.BackpackItem;
            bp.Remove("31008"); bp.Remove("31010");
            var equip = OpenDungeons().gameObject.GetComponentsInChildren<TicketDungeonCtrl>().Single(t => t.Type == TicketDungeonCtrl.TicketDungeonType.Equip);
            int mark = g.Server.Requests.Count, afp = GlobalData.Player.Afp;
            g.Call(equip.gameObject, "OnEnterClicked", 10);
            Assert.Equal("门票不足", One<PopupClosableInfo>().MsgLabel.text);
            g.Call(One<PopupClosableInfo>().gameObject, "CloseButtonClicked", 10);
            GlobalData.Player.Afp = 4;
            bp["31010"] = new BackpackItemObj { ItemId = 31010, Num = 1, ItemKey = "31010" };
            g.Call(equip.gameObject, "OnEnterClicked", 10);
            GlobalData.Player.Afp = afp;
            Assert.Empty(g.Sent(mark, "PVEService.ticketCopyBattle"));
            g.Call(equip.gameObject, "OnEnterClicked", 10);
            Assert.Equal("e", (string)g.Sent(mark, "PVEService.ticketCopyBattle").Single().Params["type"]);
            FightToRewards();
            bp.Remove("31010");
        }

        // J33: timed dungeons open only inside their weekly windows (gold: all week; star soul: Wednesday 20:00-22:00).
        [Fact]
        public void TimedDungeonsOpenInTheirWeeklyWindows()
        {
            var timed = OpenDungeons().gameObject.GetComponentsInChildren<TimedDungeonCtrl>();
            var gold = timed.Single(t => t.Type == TimedDungeonCtrl.TimedDungeonType.GoldParadise);
            var star = timed.Single(t => t.Type == TimedDungeonCtrl.TimedDungeonType.StarSoulParadise);
            var now = System.DateTime.Now;
            bool starOpen = now.DayOfWeek == System.DayOfWeek.Wednesday && now.Hour >= 20 && now.Hour < 22;
            Assert.Equal(starOpen, star.EnterDungeon.isEnabled);
            if (!starOpen) Assert.Equal("下次开启:周三 20:00", star.TimeRemain.text);
            Assert.True(gold.EnterDungeon.isEnabled);
            Assert.Matches("^(剩余:\\d+小时|<1小时)$", gold.TimeRemain.text);

            int mark = g.Server.Requests.Count;
            g.Call(gold.gameObject, "OnEnterClicked", 10);
            var sent = g.Sent(mark, "PVEService.specialCopyBattle").Single().Params;
            Assert.Equal("0/1", sent["type"] + "/" + sent["level"]);
            Assert.EndsWith("金币x5000", FightToRewards());
        }

        // J33: event dungeons come from the server list the main-page icon fetches; the icon opens them from level 19;
        // a fight there may close the dungeon for the day.
        [Fact]
        public void EventDungeonOpensFromTheMainPageIcon()
        {
            ClosePopups();
            Navigation.Instance.DisplayMainPage();
            g.Until(() => Navigation.currentPageName == Navigation.PrefabMainPage);
            var icon = One<UI.Activity.SpecialDungeonIcon>();
            Assert.Equal("圣诞大战", GlobalData.Player.DungeonObjList.Single().name);
            Assert.True(icon.ButtonGo.activeSelf);
            g.Call(icon.gameObject, "GoToSpecialDungeon", 10);
            Assert.Equal("圣诞大战19级开放, 请努力升级~", One<PopupClosableInfo>().MsgLabel.text);
            g.Call(One<PopupClosableInfo>().gameObject, "CloseButtonClicked", 10);

            int level = GlobalData.Player.Level;
            GlobalData.Player.Level = 19;
            g.Call(icon.gameObject, "GoToSpecialDungeon");
            GlobalData.Player.Level = level;
            var ev = One<UI.Activity.OtherDungeonCtrl>();
            Assert.Equal("圣诞大战|击败圣诞怪兽", ev.TitleLabel.text + "|" + ev.DescLabel.text);
            int mark = g.Server.Requests.Count;
            g.Call(ev.gameObject, "OnEnterClicked", 10);
            Assert.Equal("xmas", (string)g.Sent(mark, "Activity.specialCopyActBattle").Single().Params["key"]);
            Assert.False(ev.EnterButton.isEnabled);
            Assert.Contains("经验书", FightToRewards());
            GlobalData.Player.DungeonObjList.Single().clickable = true;
        }

        // J34: the activity hub lists its entries; each opens its page in place of the list, back returns to the list.
        [Fact]
        public void ActivityHubOpensArenaTowerAndDungeons()
        {
            var hub = OpenActivity<UI.Activity.ActivityMainController>(null);
            Assert.True(hub.ActivityList.activeSelf && !hub.ActivityDetail.activeSelf);
            foreach (var (handler, page) in new[] { ("OnArenaBtnClick", typeof(ArenaMainController)),
                ("OnTowerBtnClick", typeof(UI.Activity.EndlessTowerMainController)), ("OnSpecialBtnClick", typeof(UI.Activity.SpecialDungeonMainController)) })
            {
                g.Call(hub.gameObject, handler);
                Assert.False(hub.ActivityList.activeSelf);
                Assert.Contains(hub.ActivityDetail.GetComponentsInChildren<MonoBehaviour>(), c => page.IsInstanceOfType(c));
                g.Call(hub.gameObject, "OnBackBtnClick");
                Assert.True(hub.ActivityList.activeSelf);
                Assert.DoesNotContain(hub.ActivityDetail.GetComponentsInChildren<MonoBehaviour>(true), c => page.IsInstanceOfType(c));
            }
        }
    }
}
