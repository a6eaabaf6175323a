using System.Linq;
using Battle;
using Common;
using DataObj;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Battle rounds and the stage map, each seen in what its screen shows.
    [Collection("game")]
    public class MendTests
    {
        readonly GameFixture g;
        public MendTests(GameFixture g) { this.g = g; g.Home(); }

        static T One<T>() where T : Component => Object.FindObjectsOfType(typeof(T)).OfType<T>().FirstOrDefault();

        // A tower fight with cards of 100 HP and this log (win: the result the server sends); returns the HP bars (player, enemy) at the end.
        (int, int) Fight(int players, int enemies, string log, bool win, System.Action eachFrame = null)
        {
            string Cards(int n, int hero) => string.Join(",", Enumerable.Repeat($"{{\"heroId\": {hero}, \"level\": 1, \"hp\": 100}}", n));
            g.OpenActivity("TowerBtn");
            g.Server.SetReply("PVEService.towerBattle", $"{{\"result\": {(win ? "true" : "false")}, \"battleData\": {{\"battler2Name\": \"敌\", " +
                $"\"battler1\": [{Cards(players, 124)}], \"battler2\": [{Cards(enemies, 900)}]}}, \"battleLog\": {log}}}");
            try { g.Tap(One<UI.Activity.EndlessTowerMainController>().transform.Find("AtkButton").gameObject, 10); }
            finally { g.Server.SetReply("PVEService.towerBattle", null); }
            Assert.True(g.Until(() => { eachFrame?.Invoke(); return One<BattleResultMainController>() != null; }, 3000));
            var ui = BattleController.Instance.BtlUi;
            var hp = (ui.ThPlayer.CurrHp, ui.ThEnemy.CurrHp);
            g.Tap(One<BattleResultMainController>().transform.Find("Grid/CloseBtn").gameObject, 80);
            return hp;
        }

        static string Blow(int side, int skill = -1, string damage = "-100", bool cri = false) =>
            $"{{\"playerId\": \"battler{side}\", \"skillId\": {skill}, \"damage\": [{damage}], \"cri\": {(cri ? "true" : "false")}}}";

        // Group skills hit every live enemy, not only the pair's own: 903 (one effect for all) marks each of them
        // with its critical hit; 902 (one effect on each) then finishes all three.
        [Fact]
        public void GroupSkillsHitEveryLiveEnemy()
        {
            int crits = 0;
            var hp = Fight(1, 3, $"[[[{Blow(1, 903, "-60, -60, -60", true)}, {Blow(1, 902, "-40, -40, -40")}]]]", true,
                () => crits = System.Math.Max(crits, Object.FindObjectsOfType(typeof(DamageController)).Count(d => ((DamageController)d).IsCritical)));
            Assert.Equal((100, 0, 3), (hp.Item1, hp.Item2, crits));
        }

        // Each inner round walks the pairs afresh and takes the first whose two cards live: after P1 kills E1, P2
        // kills E2. (A blow to a dead card would leave a live pair and a showdown the server's winner takes.)
        [Fact]
        public void ARoundSkipsPairsWithADeadCard()
        {
            Assert.Equal(0, Fight(2, 2, $"[[[{Blow(1)}], [{Blow(1)}]]]", false).Item2);
        }

        StageSelector OpenChapter(int progress)
        {
            var sb = GlobalData.Player.StoryBattleObj;
            sb.Progress = sb.DialogProgress = progress;
            sb.StoryDtlObj.Clear();
            for (int i = 1; i <= progress; i++) sb.StoryDtlObj[i] = new StoryBattleDtlObj { Id = i, Grade = 3, Quota = 10 };
            g.Home();
            g.Tap("Navigation/BottomBtns/BtnCampaign");
            Assert.True(g.Until(() => Navigation.currentPageName == Navigation.PrefabCampaign && CampaignController.Instance.StorySltr.gameObject.activeSelf));
            g.Tap(CampaignController.Instance.StorySltr.StoryCtrls[0].gameObject);
            return CampaignController.Instance.StageSltr;
        }

        // A stage not reached yet keeps its closed look, without stars.
        [Fact]
        public void ALockedStageStaysClosed()
        {
            var stages = OpenChapter(0).StageMap.GetComponentsInChildren<StageController>();
            Assert.Equal((true, "stage_open_0"), (stages[0].Unlock.activeSelf, stages[0].Bg.spriteName));
            Assert.DoesNotContain("stage_open", stages[1].Bg.spriteName ?? "");
            Assert.DoesNotContain(stages[1].Stars.Select(s => s.gameObject).Append(stages[1].Unlock), o => o.activeSelf);
        }
    }
}
