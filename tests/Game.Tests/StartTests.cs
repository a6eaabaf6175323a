using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class StartTests
    {
        readonly GameFixture g;
        public StartTests(GameFixture g) { this.g = g; }

        // J1, J2, J5: launch and patch, UC log-in, pick a server and enter: the main page shows the player.
        [Fact]
        public void TheWayInReachesTheMainPage()
        {
            Assert.NotNull(MainPageController.Instance);
            var sent = g.Sent(0).Select(r => r.Service + "." + r.Method).ToList();
            Assert.Contains("PlayerService.loginUC_", sent);
            Assert.True(sent.IndexOf("PlayerService.loginToServer") > sent.IndexOf("PlayerService.loginUC_"));
            Assert.Contains("TaskService.loadTasks", sent);
            Assert.Equal("一服", GlobalData.CurrServerName);
            Assert.Contains("玩家一", g.Texts(g.Find("Navigation/TopDataPanel")));
        }
    }
}
