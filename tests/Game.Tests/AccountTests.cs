using System.Collections;
using System.Linq;
using Battle;
using Common;
using UI.Guide;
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

        // The game restarted (as switching account does); the UC log-in then shows the server list, or, where the
        // player closes the UC window, the platform retry panel.
        LoginController ToLogin(bool cancelled = false)
        {
            AndroidJava.UCGameSdkJava.CancelLogins = cancelled ? 1 : 0;
            try
            {
                g.Restart();
                Assert.True(g.Until(() => Login() != null && (cancelled ? Login().ControllerOtherPlaform.gameObject.activeSelf : Login().ControllerServerInfo.ServerData != null), 2000));
            }
            finally { AndroidJava.UCGameSdkJava.CancelLogins = 0; }
            return Login();
        }

        void Type(string path, string text) => g.Find("Login/" + path).GetComponent<UIInput>().text = text;

        void BackIn()
        {
            g.CloseNotice();
            g.Tap("Login/ControllerServerInfo/ButtonEnterGame", 0);
            Assert.True(g.Until(() => MainPageController.Instance != null, 1200));
        }

        // A cancelled UC log-in says so and shows the platform retry panel, whose retry logs in again. Its change-account
        // goes to the account panel, where an account log-in (an empty account refused first) ends at the server list.
        [Fact]
        public void RetryAndAccountLogInShowTheServerList()
        {
            var login = ToLogin(cancelled: true);
            Assert.Contains("UC帐号登录失败，请重试", PopupInfo.Instances.Select(p => p.MsgLabel.text));
            int mark = g.Server.Requests.Count;
            g.Tap("Login/ControllerOtherPlaform/BtnPlatformLogin");
            Assert.Single(g.Sent(mark, "PlayerService.loginUC_"));
            Assert.True(login.ControllerServerInfo.gameObject.activeSelf);

            login = ToLogin(cancelled: true);
            g.Tap("Login/ControllerOtherPlaform/BtnChangeAccount");
            Assert.True(login.ControllerLoginPanel.gameObject.activeSelf);
            Type("ControllerLoginPanel/GoLoginNormal/InputAccount", "");
            mark = g.Server.Requests.Count;
            g.Tap("Login/ControllerLoginPanel/GoLoginNormal/BtnAccountLogin");
            Assert.Empty(g.Sent(mark));                       // an empty account is refused before any request
            Type("ControllerLoginPanel/GoLoginNormal/InputAccount", "player01");
            Type("ControllerLoginPanel/GoLoginNormal/InputPassword", "secret");
            g.Tap("Login/ControllerLoginPanel/GoLoginNormal/BtnAccountLogin");
            var sent = g.Sent(mark, "PlayerService.loginUC_").Single();
            Assert.Equal("player01", (string)sent.Params["loginName"]);
            Assert.True(login.ControllerServerInfo.gameObject.activeSelf);
            Assert.Equal("player01", ((IDictionary)LocalStorage.Instance.GetConfigFromLocal("loginData"))["accountName"]);
            BackIn();
        }

        // The guest log-in asks first to auto-register, then logs in with the kept guest account.
        [Fact]
        public void GuestLogInAutoRegistersOnce()
        {
            var login = ToLogin(cancelled: true);
            g.Tap("Login/ControllerOtherPlaform/BtnChangeAccount");
            ((IDictionary)LocalStorage.Instance.GetConfigFromLocal("loginData"))?.Remove("localName");
            g.Tap("Login/ControllerLoginPanel/GoLoginNormal/BtnLocalLogin");
            Assert.True(login.ControllerLoginPanel.GoWarning.activeSelf);
            int mark = g.Server.Requests.Count;
            g.Tap("Login/ControllerLoginPanel/GoWarning/BtnAutoRegister");
            Assert.Single(g.Sent(mark, "PlayerService.autoRegister_"));
            Assert.Equal("guest1001", ((IDictionary)LocalStorage.Instance.GetConfigFromLocal("loginData"))["localName"]);
            Assert.True(login.ControllerServerInfo.gameObject.activeSelf);

            login = ToLogin(cancelled: true);
            g.Tap("Login/ControllerOtherPlaform/BtnChangeAccount");
            mark = g.Server.Requests.Count;
            g.Tap("Login/ControllerLoginPanel/GoLoginNormal/BtnLocalLogin");
            Assert.Equal("guest1001", (string)g.Sent(mark, "PlayerService.loginUC_").Single().Params["loginName"]);
            Assert.Empty(g.Sent(mark, "PlayerService.autoRegister_"));
            BackIn();
        }

        // Register checks the account, then logs in with it; the server list comes from the log-in's reply.
        [Fact]
        public void RegisterChecksTheAccountThenLogsIn()
        {
            var login = ToLogin(cancelled: true);
            g.Tap("Login/ControllerOtherPlaform/BtnChangeAccount");
            g.Tap("Login/ControllerLoginPanel/GoLoginNormal/BtnRegister");
            Assert.True(login.ControllerRegister.gameObject.activeSelf);
            int mark = g.Server.Requests.Count;
            foreach (var (account, pw, again) in new[] { ("abc", "pw", "pw"), ("abcdef", "pw", "px"), ("ab-cdef", "pw", "pw") })
            {
                Type("ControllerRegister/InputAccount", account); Type("ControllerRegister/InputPassword", pw); Type("ControllerRegister/InputPasswordConfirm", again);
                g.Tap("Login/ControllerRegister/BtnRegister");
            }
            Assert.Empty(g.Sent(mark));                       // too short, passwords differ, bad character
            Type("ControllerRegister/InputAccount", "newuser"); Type("ControllerRegister/InputPassword", "pw_1"); Type("ControllerRegister/InputPasswordConfirm", "pw_1");
            g.Tap("Login/ControllerRegister/BtnRegister");
            Assert.Equal(new[] { "PlayerService.register_", "PlayerService.loginUC_" }, g.Sent(mark).Select(r => r.Service + "." + r.Method));
            Assert.NotNull(login.ControllerServerInfo.ServerData["serverList"]);
            BackIn();
        }

        // Entering a server that answers a common error (-90, no text of its own) fails; the player's next tap enters.
        [Fact]
        public void EnterGameCanBeRetriedAfterAFailure()
        {
            ToLogin();
            g.CloseNotice();
            g.Server.SetReply("PlayerService.loginToServer", "{}", null, -90);
            try { g.Tap("Login/ControllerServerInfo/ButtonEnterGame"); }
            finally { g.Server.SetReply("PlayerService.loginToServer", null); }
            Assert.True(MainPageController.Instance == null);
            BackIn();
        }

        // 二服 has no role yet (none kept there by an earlier test): entering it from the server list starts the prologue.
        PreCreateRole Prologue()
        {
            g.Server.Players.Remove(2);
            ToLogin();
            g.CloseNotice();
            g.Tap("Login/ControllerServerInfo/GoCurrServer/BtnAllServers");
            g.Tap("Login/ControllerServerInfo/GoAllServer/GridServerItems/GoServerItem(Clone)11");
            g.Tap("Login/ControllerServerInfo/ButtonEnterGame", 0);
            var pre = (PreCreateRole)null;
            Assert.True(g.Until(() => (pre = (PreCreateRole)Object.FindObjectsOfType(typeof(PreCreateRole)).FirstOrDefault()) != null, 400));
            Assert.True(GlobalData.InStatus(GlobalData.GameStatus.InCreateRole));
            return pre;
        }

        static BattleController EpisodeBattle() =>
            BattleController.Instance != null && BattleController.Instance.BtlSettings.Type == PlayType.Episode ? BattleController.Instance : null;

        // Role creation shows (within max frames).
        RoleCreationController RoleCreation(int max)
        {
            var create = (RoleCreationController)null;
            Assert.True(g.Until(() => (create = (RoleCreationController)Object.FindObjectsOfType(typeof(RoleCreationController)).FirstOrDefault()) != null, max));
            return create;
        }

        // A server with no role yet plays the prologue (episodes from main/prologue, the scripted battle with its
        // dialogue on each speaker's side, the last episode); role creation shows the middle hero, a drag on the carousel
        // brings the next; the role is named and created, and the new player's main page starts lesson ZHANYI.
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
            var create = RoleCreation(400);
            var desc = create.RolesController.RoleDesc;        // the picked hero's name and description write themselves out
            Assert.True(g.Until(() => desc.RoleDesc.text == "远程, 法术伤害高" && desc.RoleName.text == "法师", 200));
            UICamera.Drag(create.RolesController.gameObject, new Vector2(-180, 0));
            Assert.True(g.Until(() => desc.RoleDesc.text == "近战, 皮厚血多" && desc.RoleName.text == "剑士", 200));
            int mark = g.Server.Requests.Count;
            GameObject Btn(string path) => create.transform.Find(path).gameObject;
            g.Tap(Btn("GoSelectRole/BtnNext"));
            Assert.True(create.GoArmyInput.activeSelf);
            create.InputArmyName.text = "";
            g.Tap(Btn("GoArmyInput/BtnRandom"));
            Assert.Matches("^[赵钱]·[云风]$", create.InputArmyName.text);
            create.InputArmyName.text = "坏蛋军团";                  // a banned word (main/filterWords) is refused
            g.Tap(Btn("GoArmyInput/BtnStart"), 0);
            Assert.Empty(g.Sent(mark, "PlayerService.createRole"));
            create.InputArmyName.text = "测试军团";
            g.Tap(Btn("GoArmyInput/BtnStart"), 0);
            var sent = g.Sent(mark, "PlayerService.createRole").Single();
            Assert.Equal("测试军团", (string)sent.Params["playerName"]);
            Assert.Equal(124, (int)sent.Params["heroId"]);       // the dragged-in hero, after the middle of main/roleHeroIds
            Assert.True(g.Until(() => MainPageController.Instance != null, 1200));
            Assert.False(GlobalData.InStatus(GlobalData.GameStatus.InCreateRole));
            var p = GlobalData.Player;                                    // 二服 keeps the new level-1 player
            Assert.Equal(("测试军团", 1, 0, 124), (p.Name, p.Level, p.Exp, p.HeroInfo.HeroDic.Values.Single().HeroId));
            Assert.True(g.Until(() => GlobalData.InStatus(GlobalData.GameStatus.InGuide) && UserGuide.Instance.DialogInfoLabel.text.StartsWith("欢迎您来到混沌大陆"), 100));
            Navigation.Instance.LessonMgr.CloseLesson(UserGuide.GuideType.ZHANYI);
            g.Tap("Navigation/BottomBtns/BtnHero");                    // the role is made now: its energy has not counted up
            var hero = ArrayHeroDetail.Instance.CompHeroData;
            Assert.Equal(("60/120", "20", "343"), (TopDataPanel.Instance.LabelEnergy.text, hero.LabelAttack.text, hero.LabelBattlePower.text));
            g.Launch();                                                   // back to 一服's player for the tests after
        }

        // The prologue's skip (confirmed) fades the episode out and goes to role creation at once. (Taken in the last
        // episode: a skip before the battle leaves the battle loader waiting for the episodes, which a later prologue in
        // this shared process would then play twice.)
        [Fact]
        public void ASkippedPrologueGoesToRoleCreation()
        {
            var pre = Prologue();
            Assert.True(g.Until(() => pre.gameObject.activeInHierarchy && pre.Episodes[1].activeSelf, 2000));
            g.Tap(pre.Skip, 8);
            g.Tap(((PopupConfirm)Object.FindObjectsOfType(typeof(PopupConfirm)).Single()).transform.Find("ConfirmBtn").gameObject, 0);
            RoleCreation(60);                                 // the episode would have run on for 8 s
        }
    }
}
