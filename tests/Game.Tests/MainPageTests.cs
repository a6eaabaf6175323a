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

        // J7: the main page swaps pages under the content panel and comes back; the HUD shows the player.
        [Fact]
        public void TheMainPageOpensAPageAndComesBack()
        {
            Navigation.Instance.DisplayMainPage();
            g.Frames();
            Assert.Contains(g.Server.Requests, r => r.Service == "Achievement" && r.Method == "getAchievement");
            g.Call(MainPageController.Instance.gameObject, "OnChatClick");
            Assert.Equal(Navigation.PrefabChat, Navigation.currentPageName);
            Assert.True(MainPageController.Instance == null);  // the old page is gone
            Navigation.Instance.DisplayMainPage();
            g.Frames();
            Assert.True(MainPageController.Instance != null);
            Assert.Contains("Lv" + GlobalData.Player.Level, g.Texts(g.Find("Navigation/TopDataPanel")));
        }

        // J7: a level-up shows the level-up popup over the page, and a tap closes it.
        [Fact]
        public void ALevelUpShowsItsPopup()
        {
            EventDespatcher.Instance.despatch("player_level_up", new object());
            g.Frames();
            var popup = (PopupLevelUp)Object.FindObjectsOfType(typeof(PopupLevelUp)).Single();
            g.Tap(popup.gameObject);
            Assert.Empty(Object.FindObjectsOfType(typeof(PopupLevelUp)));
        }

        // J7: below the cap, energy comes back one point per cooldown, and the top bar shows it.
        [Fact]
        public void EnergyRefillsOverTime()
        {
            var p = GlobalData.Player;
            int afp = p.Afp, last = p.LastAfpRefreshTime;
            p.Afp = 100;
            p.LastAfpRefreshTime = RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp() - Constants.ENERGY_CD_TIME;
            g.Frames(20);
            Assert.Equal(101, p.Afp);
            Assert.Contains("101/120", g.Texts(g.Find("Navigation/TopDataPanel")));
            p.Afp = afp;
            p.LastAfpRefreshTime = last;
            g.Find("Navigation/TopDataPanel").GetComponent<TopDataPanel>().InitVal();
        }
    }
}
