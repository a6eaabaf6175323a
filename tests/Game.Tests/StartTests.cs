using System.IO;
using System.Linq;
using Common;
using UI.Login;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class StartTests
    {
        readonly GameFixture g;
        public StartTests(GameFixture g) { this.g = g; g.Home(); }

        // J1: the launch fetched the configs and the bundles and kept them on the device.
        [Fact]
        public void TheLaunchFetchedConfigsAndBundles()
        {
            Assert.NotNull(ConfigUtil.GetConfig<System.Collections.IDictionary>("main/playerLvlExpMap"));
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "main.dat")));
            Assert.True(File.Exists(Path.Combine(GlobalData.BundleLocalRoot, "base/aul.abdata")));
            Assert.Equal(ClientVersion.AppVer, ClientVersion.UserAppVer);
        }

        // J1: a server under maintenance shows its message in the system confirm; retry reaches the log-in.
        [Fact]
        public void AServerDownAsksToRetry()
        {
            g.Server.Available = false;
            g.Server.ServerMsg = "停服维护";
            g.Restart();
            Assert.True(g.Until(() => PopupSystemConfirm.Instance != null, 400));
            Assert.Equal("停服维护", PopupSystemConfirm.Instance.MsgLabel.text);
            g.Server.Available = true;
            g.Call(PopupSystemConfirm.Instance.gameObject, "ConfirmButtonClicked", 0);
            Assert.True(g.Until(() => Object.FindObjectsOfType(typeof(ServerInfoController)).Length > 0, 2000));
            Assert.True(PopupSystemConfirm.Instance == null);
            g.CloseNotice();
            g.Call(g.Find("Login/ControllerServerInfo"), "OnEnterGameBtnClick", 0);
            Assert.True(g.Until(() => MainPageController.Instance != null, 2000));
        }

        // J1: a newer version on the game center asks to update, downloads the package and installs it.
        [Fact]
        public void ANewerVersionIsDownloadedAndInstalled()
        {
            g.Server.AppVer = "9.0.0";
            g.Server.AppDlUrl = g.Server.BaseUrl + "/download/game.apk";
            AndroidJava.AndroidUtils.InstalledApk = null;
            try
            {
                g.Restart();
                Assert.True(g.Until(() => PopupSystemConfirm.Instance != null, 400));
                Assert.Equal("游戏版本过低, 请立即更新.", PopupSystemConfirm.Instance.MsgLabel.text);
                g.Call(PopupSystemConfirm.Instance.gameObject, "ConfirmButtonClicked", 0);
                Assert.True(g.Until(() => AndroidJava.AndroidUtils.InstalledApk != null, 200));
                Assert.Equal("apk", File.ReadAllText(AndroidJava.AndroidUtils.InstalledApk));
                Assert.Empty(Object.FindObjectsOfType(typeof(LoginController)));
            }
            finally { g.Server.AppVer = null; }
            g.Launch();
        }

        // J2: the UC log-in sends the platform's session to the game server and shows its server list.
        [Fact]
        public void TheUcLogInSendsTheSession()
        {
            var login = g.Server.Requests.First(r => r.Service == "PlayerService" && r.Method == "loginUC_");
            Assert.Equal(6, (int)login.Params["platformId"]);
            Assert.Equal("uc-test-sid", (string)login.Params["sid"]);
        }

        // J5: entering the picked server loads the player and the tasks in one batch, then the main page.
        [Fact]
        public void EnteringAServerLoadsThePlayer()
        {
            var sent = g.Server.Requests.Select(r => r.Service + "." + r.Method).ToList();
            int i = sent.IndexOf("PlayerService.loginToServer");
            Assert.Equal("TaskService.loadTasks", sent[i + 1]);
            Assert.Equal(1, (int)g.Server.Requests[i].Params["serverId"]);
            Assert.Equal("一服", GlobalData.CurrServerName);
            Assert.Contains("玩家一", g.Texts(g.Find("Navigation/TopDataPanel")));
            Assert.True(MainPageController.Instance != null);
        }
    }
}
