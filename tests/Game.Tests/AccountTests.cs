using System.Collections;
using System.Linq;
using Common;
using UI.Login;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class AccountTests
    {
        readonly GameFixture g;
        public AccountTests(GameFixture g) { this.g = g; g.Home(); }

        LoginController Login() =>
            (LoginController)Object.FindObjectsOfType(typeof(LoginController)).FirstOrDefault();

        // Back to the Login scene, as after the restart that switching account makes (a restart clears
        // the page Navigation remembers), then the UC log-in shows the server list.
        LoginController ToLogin()
        {
            Navigation.currentPageName = string.Empty;
            Application.LoadLevel("Login");
            Assert.True(g.Until(() => Login() != null && Login().ControllerServerInfo.ServerData != null, 600));
            g.CloseNotice();
            return Login();
        }

        void BackIn(LoginController login)
        {
            g.Call(login.ControllerServerInfo.gameObject, "OnEnterGameBtnClick", 0);
            Assert.True(g.Until(() => MainPageController.Instance != null, 1200));
        }

        // J3: account log-in and the one-tap guest log-in, each ending at the server list.
        [Fact]
        public void AccountAndGuestLogInShowTheServerList()
        {
            var login = ToLogin();
            g.Call(login.gameObject, "OnChangeAccountBtnClick");
            var panel = login.ControllerLoginPanel;
            Assert.True(panel.gameObject.activeSelf);
            panel.InputAccount.text = "";
            int mark = g.Server.Requests.Count;
            g.Call(panel.gameObject, "OnAccountLoginBtnClick");
            Assert.Empty(g.Sent(mark));                       // an empty account is refused before any request
            panel.InputAccount.text = "player01";
            panel.InputPassword.text = "secret";
            g.Call(panel.gameObject, "OnAccountLoginBtnClick");
            var sent = g.Sent(mark, "PlayerService.loginUC_").Single();
            Assert.Equal("player01", (string)sent.Params["loginName"]);
            Assert.True(login.ControllerServerInfo.gameObject.activeSelf);
            var data = (IDictionary)LocalStorage.Instance.GetConfigFromLocal("loginData");
            Assert.Equal("player01", data["accountName"]);

            g.Call(login.gameObject, "OnChangeAccountBtnClick");
            g.Call(panel.gameObject, "OnAutoRegisterBtnClick");
            Assert.Single(g.Sent(mark, "PlayerService.autoRegister_"));
            Assert.Equal("guest1001", ((IDictionary)LocalStorage.Instance.GetConfigFromLocal("loginData"))["localName"]);
            Assert.True(login.ControllerServerInfo.gameObject.activeSelf);
            BackIn(login);
        }

        // J4: register checks the account, then logs in with it; the server list comes from the log-in's reply.
        [Fact]
        public void RegisterChecksTheAccountThenLogsIn()
        {
            var login = ToLogin();
            g.Call(login.gameObject, "OnRegisterBtnClick");
            var reg = login.ControllerRegister;
            int mark = g.Server.Requests.Count;
            foreach (var (account, pw, again) in new[] { ("abc", "pw", "pw"), ("abcdef", "pw", "px"), ("ab-cdef", "pw", "pw") })
            {
                reg.InputAccount.text = account; reg.InputPassword.text = pw; reg.InputPasswordConfirm.text = again;
                g.Call(reg.gameObject, "OnRegisterBtnClick");
            }
            Assert.Empty(g.Sent(mark));                       // too short, passwords differ, bad character
            reg.InputAccount.text = "newuser"; reg.InputPassword.text = "pw_1"; reg.InputPasswordConfirm.text = "pw_1";
            g.Call(reg.gameObject, "OnRegisterBtnClick");
            Assert.Equal(new[] { "PlayerService.register_", "PlayerService.loginUC_" }, g.Sent(mark).Select(r => r.Service + "." + r.Method));
            Assert.NotNull(login.ControllerServerInfo.ServerData["serverList"]);
            BackIn(login);
        }

        // J6: a server with no role yet plays the prologue, then the role is named and created and the game entered.
        [Fact]
        public void ANewPlayerCreatesTheRole()
        {
            var login = ToLogin();
            g.Server.SetReply("PlayerService.loginToServer", "null");
            int mark = g.Server.Requests.Count;
            try { g.Call(login.ControllerServerInfo.gameObject, "OnEnterGameBtnClick", 0); }
            finally { g.Server.SetReply("PlayerService.loginToServer", null); }
            Assert.True(g.Until(() => Object.FindObjectsOfType(typeof(PreCreateRole)).Length > 0, 400));
            Assert.True(GlobalData.InStatus(GlobalData.GameStatus.InCreateRole));
            var create = (RoleCreationController)null;
            Assert.True(g.Until(() => (create = (RoleCreationController)Object.FindObjectsOfType(typeof(RoleCreationController)).FirstOrDefault()) != null, 3000));
            g.Call(create.gameObject, "OnNextBtnClick");
            create.InputArmyName.text = "测试军团";
            g.Call(create.gameObject, "OnGameStartClick", 0);
            var sent = g.Sent(mark, "PlayerService.createRole").Single();
            Assert.Equal("测试军团", (string)sent.Params["playerName"]);
            Assert.Equal(125, (int)sent.Params["heroId"]);       // the middle of main/roleHeroIds is picked first
            Assert.True(g.Until(() => MainPageController.Instance != null, 1200));
            Assert.False(GlobalData.InStatus(GlobalData.GameStatus.InCreateRole));
        }
    }
}
