using System.Collections;
using System.Linq;
using Battle;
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

        // A server with no role yet: entering it starts the prologue.
        PreCreateRole Prologue()
        {
            var login = ToLogin();
            g.Server.SetReply("PlayerService.loginToServer", "null");
            try { g.Call(login.ControllerServerInfo.gameObject, "OnEnterGameBtnClick", 0); }
            finally { g.Server.SetReply("PlayerService.loginToServer", null); }
            var pre = (PreCreateRole)null;
            Assert.True(g.Until(() => (pre = (PreCreateRole)Object.FindObjectsOfType(typeof(PreCreateRole)).FirstOrDefault()) != null, 400));
            Assert.True(GlobalData.InStatus(GlobalData.GameStatus.InCreateRole));
            return pre;
        }

        static BattleController EpisodeBattle() =>
            BattleController.Instance != null && BattleController.Instance.BtlSettings.Type == PlayType.Episode ? BattleController.Instance : null;

        // Role creation shows (within max frames); the role is named and created and the game entered.
        void CreateRole(int max)
        {
            var create = (RoleCreationController)null;
            Assert.True(g.Until(() => (create = (RoleCreationController)Object.FindObjectsOfType(typeof(RoleCreationController)).FirstOrDefault()) != null, max));
            int mark = g.Server.Requests.Count;
            g.Call(create.gameObject, "OnNextBtnClick");
            create.InputArmyName.text = "坏蛋军团";                  // a banned word (main/filterWords) is refused
            g.Call(create.gameObject, "OnGameStartClick", 0);
            Assert.Empty(g.Sent(mark, "PlayerService.createRole"));
            create.InputArmyName.text = "测试军团";
            g.Call(create.gameObject, "OnGameStartClick", 0);
            var sent = g.Sent(mark, "PlayerService.createRole").Single();
            Assert.Equal("测试军团", (string)sent.Params["playerName"]);
            Assert.Equal(125, (int)sent.Params["heroId"]);       // the middle of main/roleHeroIds is picked first
            Assert.True(g.Until(() => MainPageController.Instance != null, 1200));
            Assert.False(GlobalData.InStatus(GlobalData.GameStatus.InCreateRole));
        }

        // J6: a server with no role yet plays the prologue (episodes from main/prologue, the scripted battle with its
        // dialogue on each speaker's side, the last episode), then the role is named and created and the game entered.
        [Fact]
        public void ANewPlayerCreatesTheRole()
        {
            var pre = Prologue();
            Assert.True(g.Until(() => pre.Episodes[0].GetComponentInChildren<UILabel>()?.text == "天下大乱", 200));
            Assert.True(g.Until(() => EpisodeBattle() != null, 400));
            var dlg = EpisodeBattle().BtlUi.DialogueCtrl;                 // storyDialog 1001 ("Player"), then 1003 (the bandit)
            Assert.True(g.Until(() => dlg.Player.activeSelf && dlg.PlayerContent.text == "贼人休走!", 800));
            Assert.True(g.Until(() => dlg.Npc.activeSelf && dlg.NpcContent.text == "好汉饶命!" && dlg.NpcName.text == "山贼", 1600));
            Assert.True(g.Until(() => pre.gameObject.activeSelf && pre.Episodes[1].GetComponentInChildren<UILabel>()?.text == "英雄出世", 400));
            CreateRole(400);
        }

        // J6: the prologue's skip (confirmed) fades the episode out and goes to role creation at once. (Taken in the last
        // episode: a skip before the battle leaves the battle loader waiting for the episodes, which a later prologue in
        // this shared process would then play twice.)
        [Fact]
        public void ASkippedPrologueGoesToRoleCreation()
        {
            var pre = Prologue();
            Assert.True(g.Until(() => pre.gameObject.activeInHierarchy && pre.Episodes[1].activeSelf, 2000));
            g.Call(pre.gameObject, "OnSkipClicked", 8);
            g.Call(((PopupConfirm)Object.FindObjectsOfType(typeof(PopupConfirm)).Single()).gameObject, "ConfirmButtonClicked", 0);
            CreateRole(60);                                   // the episode would have run on for 8 s
        }
    }
}
