using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class MainPageTests
    {
        readonly GameFixture g;
        public MainPageTests(GameFixture g) { this.g = g; g.Home(); }

        // The inn, then home: the new main page's battle report icon asks BattleReportService.getBattleReport, whose reply carries this player part.
        void HomeWith(string player)
        {
            g.Tap("Navigation/ContentPanel/MainPage(Clone)/ConInn");
            Assert.Equal(Navigation.PrefabInn, Navigation.currentPageName);
            Assert.True(MainPageController.Instance == null);  // the old page is gone
            g.Server.SetReply("BattleReportService.getBattleReport", "{}", player);
            try { g.Tap("Navigation/BottomBtns/BtnHome"); }
            finally { g.Server.SetReply("BattleReportService.getBattleReport", null); }
        }

        static Object[] LevelUps() => Object.FindObjectsOfType(typeof(PopupLevelUp));

        // A building swaps its page under the content panel and the home button comes back; the HUD shows the
        // player the server sends (the VIP badge through the "aul" bundle's Lua, hidden at 0), and a level rise
        // (only a rise) shows the level-up popup, which a tap closes.
        [Fact]
        public void TheMainPageOpensAPageAndComesBack()
        {
            var vip = g.Find("Navigation/TopDataPanel").GetComponent<TopDataPanel>().Vip;
            try
            {
                HomeWith("{\"level\": 31, \"vip\": 4}");
                Assert.True(MainPageController.Instance != null);
                Assert.Contains("Lv31", g.Texts(g.Find("Navigation/TopDataPanel")));
                Assert.Equal(("VIP4", true), (vip.GetComponent<UILabel>().text, vip.activeSelf));
                g.Tap(((PopupLevelUp)LevelUps().Single()).gameObject);
                Assert.Empty(LevelUps());
            }
            finally { HomeWith("{\"level\": 30, \"vip\": 5}"); }
            Assert.Empty(LevelUps());
            Assert.Contains("Lv30", g.Texts(g.Find("Navigation/TopDataPanel")));
            Assert.Equal("VIP5", vip.GetComponent<UILabel>().text);
            HomeWith("{\"vip\": 0}");
            Assert.False(vip.activeSelf);
            HomeWith("{\"vip\": 5}");
        }

        // The event-dungeon icon shows only while an event dungeon can be entered.
        [Fact]
        public void TheEventIconHidesWithNoDungeonOpen()
        {
            const string icon = "Navigation/ContentPanel/MainPage(Clone)/SpecialDungeonIcon/EnterBtn";
            var dungeon = GlobalData.Player.DungeonObjList.Single();
            dungeon.clickable = false;
            try { HomeWith("{}"); Assert.False(g.Find(icon).activeSelf); }
            finally { dungeon.clickable = true; HomeWith("{}"); }
            Assert.True(g.Find(icon).activeSelf);
        }

        // Below the cap, energy comes back one point per cooldown, and the top bar shows it.
        [Fact]
        public void EnergyRefillsOverTime()
        {
            int now = RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp();
            GlobalData.Player.LastAfpRefreshTime = 0;   // an older refresh time than a fight's would be refused
            try
            {
                HomeWith($"{{\"afp\": 100, \"afpLastRefreshTime\": {now - Constants.ENERGY_CD_TIME}}}");
                Assert.Equal(101, GlobalData.Player.Afp);
                Assert.Contains("101/120", g.Texts(g.Find("Navigation/TopDataPanel")));
            }
            finally { HomeWith($"{{\"afp\": 120, \"afpLastRefreshTime\": {now}}}"); }
        }
    }
}
