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

        // The launch fetched the configs and the bundles and kept them on the device.
        [Fact]
        public void TheLaunchFetchedConfigsAndBundles()
        {
            Assert.NotNull(ConfigUtil.GetConfig<System.Collections.IDictionary>("main/playerLvlExpMap"));
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "main.dat")));
            Assert.True(File.Exists(Path.Combine(GlobalData.BundleLocalRoot, "base/aul.abdata")));
            Assert.Equal(ClientVersion.AppVer, ClientVersion.UserAppVer);
        }

        static string Loading => ((GLController)Object.FindObjectsOfType(typeof(GLController))[0]).LoadingMsg.text;

        // With the server's files out of reach while loading, the resource list is skipped and loading goes on with the
        // configs kept on the device; the bundle configs that cannot be recovered stop the loading at their message.
        [Fact]
        public void ALoadingThatCannotReachTheServer()
        {
            string data = g.Server.DataPath;
            try
            {
                g.Server.DataPath = data + "-missing";
                g.Restart();
                Assert.True(g.Until(() => Loading == "获取成功!"));
                g.Server.DataPath = data;
                Assert.True(g.Until(() => Object.FindObjectsOfType(typeof(ServerInfoController)).Length > 0, 2000));
                g.CloseNotice();

                File.Delete(Path.Combine(GlobalData.BundleLocalRoot, ConfigUtil.AbConfigs[0]));
                g.Server.DataPath = data + "-missing";
                g.Restart();
                Assert.True(g.Until(() => Loading == "资源初始化失败, 请重新下载客户端."));
                g.Server.DataPath = data;
                g.Frames(100);
                Assert.Equal("资源初始化失败, 请重新下载客户端.", Loading);
            }
            finally { g.Server.DataPath = data; }
            g.Launch();
        }

        GameObject Popup(string button) => PopupSystemConfirm.Instance.transform.Find(button).gameObject;

        // A server under maintenance shows its message in the system confirm; retry reaches the log-in.
        [Fact]
        public void AServerDownAsksToRetry()
        {
            g.Server.Available = false;
            g.Server.ServerMsg = "停服维护";
            g.Restart();
            Assert.True(g.Until(() => PopupSystemConfirm.Instance != null, 400));
            Assert.Equal("停服维护", PopupSystemConfirm.Instance.MsgLabel.text);
            g.Server.Available = true;
            Assert.Equal("重试", PopupSystemConfirm.Instance.ConfirmBtnLabel.text);
            g.Tap(Popup("ConfirmBtn"), 0);
            Assert.True(g.Until(() => Object.FindObjectsOfType(typeof(ServerInfoController)).Length > 0, 2000));
            Assert.True(PopupSystemConfirm.Instance == null);
        }

        // On the loading screen the back key asks to quit; cancel goes on loading, back again closes the question.
        [Fact]
        public void TheBackKeyOnTheLoadingScreenAsksToQuit()
        {
            g.Restart();
            g.Frames(2);
            Host.KeysDown.Add(KeyCode.Escape);
            g.Frames(1);
            Assert.Equal("确定要退出游戏吗?", PopupSystemConfirm.Instance.MsgLabel.text);
            g.Tap(Popup("CancelBtn"), 1);
            Assert.True(PopupSystemConfirm.Instance == null);
            Host.KeysDown.Add(KeyCode.Escape);
            g.Frames(1);
            Host.KeysDown.Add(KeyCode.Escape);
            g.Frames(1);
            Assert.True(PopupSystemConfirm.Instance == null);
            Assert.False(Host.QuitCalled);
            Assert.True(g.Until(() => Object.FindObjectsOfType(typeof(ServerInfoController)).Length > 0, 2000));
        }

        // A newer version on the game center asks to update, downloads the package and installs it.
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
                g.Tap(Popup("ConfirmBtn"), 0);
                Assert.True(g.Until(() => AndroidJava.AndroidUtils.InstalledApk != null, 200));
                Assert.Equal("apk", File.ReadAllText(AndroidJava.AndroidUtils.InstalledApk));
                Assert.Empty(Object.FindObjectsOfType(typeof(LoginController)));
            }
            finally { g.Server.AppVer = null; }
            g.Launch();
        }

        // The UC log-in sends the platform's session to the game server and shows its server list.
        [Fact]
        public void TheUcLogInSendsTheSession()
        {
            var login = g.Server.Requests.First(r => r.Service == "PlayerService" && r.Method == "loginUC_");
            Assert.Equal(6, (int)login.Params["platformId"]);
            Assert.Equal("uc-test-sid", (string)login.Params["sid"]);
        }

        // The last server is preselected; the list shows every server (recommended first, busy marked), and
        // entering the picked one loads the player and the tasks in one batch, then the main page.
        [Fact]
        public void EnteringAServerLoadsThePlayer()
        {
            g.Restart();
            Assert.True(g.Until(() => g.Find("Login/ControllerServerInfo/GoCurrServer")?.activeInHierarchy == true, 2000));
            g.CloseNotice();
            Assert.Equal("一服(荐)", g.Texts(g.Find("Login/ControllerServerInfo/GoCurrServer")));
            g.Tap("Login/ControllerServerInfo/GoCurrServer/BtnAllServers");
            var list = g.Find("Login/ControllerServerInfo/GoAllServer/GridServerItems");
            Assert.Equal("一服(荐)|二服(忙)", g.Texts(list));
            int mark = g.Server.Requests.Count;
            g.Tap(list.transform.GetChild(0).gameObject);    // 一服 (二服, with no role yet, leads to role creation: AccountTests)
            g.Tap("Login/ControllerServerInfo/ButtonEnterGame", 0);
            Assert.True(g.Until(() => MainPageController.Instance != null, 2000));
            var sent = g.Sent(mark).Select(r => r.Service + "." + r.Method).ToList();
            int i = sent.IndexOf("PlayerService.loginToServer");
            Assert.Equal("TaskService.loadTasks", sent[i + 1]);
            Assert.Equal(1, (int)g.Sent(mark)[i].Params["serverId"]);
            Assert.Equal("一服", GlobalData.CurrServerName);
            Assert.Contains("玩家一", g.Texts(g.Find("Navigation/TopDataPanel")));
            Assert.True(MainPageController.Instance != null);
        }
    }
}
