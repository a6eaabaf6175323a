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
    }
}
