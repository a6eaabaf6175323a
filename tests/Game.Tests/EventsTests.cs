using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using UI.Activity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class EventsTests : IDisposable
    {
        readonly GameFixture g;
        readonly List<string> _replies = new List<string>();
        public EventsTests(GameFixture g) { this.g = g; g.Home(); }

        // A reply for this test only: the reply file answers again afterwards.
        void Reply(string service, string data, int error = 0)
        {
            _replies.Add(service);
            g.Server.SetReply(service, data, null, error);
        }

        public void Dispose()
        {
            foreach (var s in _replies) g.Server.SetReply(s, null);
            Host.Acceleration = Vector3.zero;
        }

        // The activity hub from the bottom bar, then the event's entry.
        T Open<T>(string entry) where T : Component
        {
            g.OpenActivity(entry);
            return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().Single();
        }

        /// <summary>A tap on the button at the path under the object.</summary>
        void Tap(Component c, string path, int frames = 40) => g.Tap(c.transform.Find(path).gameObject, frames);

        static string Message() => string.Join("|", PopupInfo.Instances.Select(p => p.MsgLabel.text));

        static int Books => GameFixture.Held("2001");
        static int Swords => GlobalData.Player.BackpackEquip.Values.Count(e => e.EquipId == 1001);

        // The count that the item bag's 其他 tab shows on the 经验书 row.
        string BooksInTheBag()
        {
            g.Tap("Navigation/BottomBtns/BtnHome", 5);
            g.Tap("Navigation/BottomBtns/BtnItems", 5);
            var page = UnityEngine.Object.FindObjectsOfType(typeof(UI.BackpackItems.BackpackItemsMainController)).Cast<UI.BackpackItems.BackpackItemsMainController>().Single();
            g.Tap(page.NavigateTabBtns.switchBtns[4].gameObject);
            return page.GridContainer.gameObject.GetComponentsInChildren<UI.BackpackItems.BackpackItemController>().Single(r => r.Item.ItemId == 2001).LabelNum.text;
        }

        void Shake(int frames)
        {
            Host.Acceleration = new Vector3(2f, 0, 0);
            g.Frames(frames);
            Host.Acceleration = Vector3.zero;
        }

        // Taps the button of the popup that is showing.
        void Close<T>(string button, int frames = 10) where T : Component =>
            Tap(UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().Single(), button, frames);

        // Throw the dice, re-roll for free, claim the prize.
        [Fact]
        public void GoldParadiseThrowReRollClaim()
        {
            var m = g.Server.Requests.Count;
            var gg = Open<GoldGardenMainController>("GoldGardenBtn");
            Assert.Equal("3/3次", gg.RemainThrowLabel.text);
            Assert.Equal("x1", gg.GiftCompArr[0].LabelNum.text);
            Assert.Equal("x5万", gg.GiftCompArr[7].LabelNum.text);

            Tap(gg, "ThrowDicesButton", 100);
            Assert.Equal("2/3次", gg.RemainThrowLabel.text);
            Assert.True(gg.ClaimButton.gameObject.activeSelf);
            Assert.True(gg.GiftCompArr[1].BgSelected.activeSelf);

            Tap(gg, "ChangeFateButton", 100);
            Assert.Equal("0/1次", gg.FreeQuotaLabel.text);
            Assert.True(gg.GiftCompArr[2].BgSelected.activeSelf);

            int books = Books;
            Tap(gg, "ClaimButton");
            Assert.Contains("经验书|x3", g.Texts(MessageBox.PopupRewardsWindow.gameObject));
            Close<PopupWindows.PopupRewardDialogController>("ConfirmBtn");
            Assert.False(gg.ClaimButton.gameObject.activeSelf);
            Assert.Equal(new[] { "loadGoldParadise", "throwDiceForGoldParadise", "changeDiceForGoldParadise", "fetchRewardForGoldParadise" },
                g.Sent(m).Where(r => r.Service == "Activity").Select(r => r.Method));
            Assert.Equal("x" + (books + 3), BooksInTheBag());
        }

        // The wheel shows its slots, spins to the server's prize and claims it.
        [Fact]
        public void WheelOfFateSpinClaim()
        {
            var m = g.Server.Requests.Count;
            var w = Open<RouletteMainController>("RouletteBtn");
            Assert.Single(g.Sent(m, "Activity.turnWheelOfFate"));
            Assert.Equal("铁剑X2", w.ImgArr[3].transform.parent.GetComponentInChildren<UILabel>().text);
            Assert.True(w.StartButton.gameObject.activeSelf);

            int swords = Swords;
            Tap(w, "StartButton", 120);
            Assert.True(w.BgSelectedArr[3].activeSelf);
            Assert.Contains("铁剑|x2", g.Texts(MessageBox.PopupRewardsWindow.gameObject));
            Close<PopupWindows.PopupRewardDialogController>("ConfirmBtn");
            Assert.True(w.EndLabel.gameObject.activeSelf);
            Assert.Single(g.Sent(m, "Activity.fetchWheelOfFateRwd"));
            Assert.Equal(swords + 2, Swords);
        }

        // Shaking the phone while the firecracker shows sends a shake and pops the rewards.
        [Fact]
        public void SpringFirecrackersShake()
        {
            var m = g.Server.Requests.Count;
            var s = Open<SpringMainController>("SpringBtn");
            Assert.True(g.Until(() => s.ShakeLabel.text == "摇一摇: 3", 200));
            Assert.True(s.Ball.activeSelf);
            int books = Books;
            Shake(6);
            g.Frames(40);
            Assert.Single(g.Sent(m, "Activity.shakeSpngFstvalFrCrk"));
            Assert.Equal("摇一摇: 2", s.ShakeLabel.text);
            Assert.Contains("春节快乐|恭喜恭喜，获得如下奖励！", g.Texts(MessageBox.PopupRewardsWindow.gameObject));
            Close<PopupWindows.PopupRewardDialogController>("ConfirmBtn");
            Assert.Equal("今天还可再摇2次哦~", Message());
            Assert.Equal("x" + (books + 1), BooksInTheBag());
        }

        // Shaking pops the Christmas balloon: the burst, then the rewards and the shakes left.
        [Fact]
        public void ChristmasBalloonShake()
        {
            var m = g.Server.Requests.Count;
            var c = Open<ChristmasBalloonMainController>("ChristmasBalloonBtn");
            Assert.True(g.Until(() => c.ShakeLabel.text == "摇一摇: 3", 200));
            int swords = Swords;
            Shake(6);
            g.Frames(40);
            Assert.Single(g.Sent(m, "Activity.shakeChristmasBalloon"));
            Assert.Equal("摇一摇: 2", c.ShakeLabel.text);
            Assert.Contains("圣诞快乐|恭喜恭喜，获得如下奖励！", g.Texts(MessageBox.PopupRewardsWindow.gameObject));
            Close<PopupWindows.PopupRewardDialogController>("ConfirmBtn");
            Assert.Equal("今天还可再摇2次哦~", Message());
            Assert.Equal(swords + 1, Swords);
        }

        // A drag cuts: a knife ray shows turned along the drag (the cut asks the server nothing).
        [Fact]
        public void ChristmasBalloonCut()
        {
            var c = Open<ChristmasBalloonMainController>("ChristmasBalloonBtn");
            Assert.True(g.Until(() => c.ShakeLabel.text == "摇一摇: 3", 200));
            var m = g.Server.Requests.Count;
            Host.MousePosition = new Vector3(484, 512, 0); Host.MouseDown.Add(0); g.Frames(2);
            Host.MousePosition = new Vector3(584, 612, 0); Host.MouseUp.Add(0); g.Frames(2);
            var ray = c.KnifeRay.transform.parent.Cast<Transform>().Single(t => t.name == "KnifeRay(Clone)").gameObject;
            Assert.True(ray.activeSelf);
            Assert.Equal(45f, ray.transform.localEulerAngles.z, 0.1f);
            Assert.Empty(g.Sent(m));
        }

        // The fountain claims life; the button goes off once the server grants it.
        [Fact]
        public void DailyFountainClaimLife()
        {
            var m = g.Server.Requests.Count;
            var f = Open<DailyFountain>("DailyFountainBtn");
            Assert.Equal("恢复30体力", f.Fountain1Afp.text);
            Assert.True(f.Fountain1Btn.isEnabled);
            int afp = GlobalData.Player.Afp;
            Tap(f, "Fountain1Btn", 10);
            Assert.Equal("life", (string)g.Sent(m, "Activity.getDailySpringAwd").Single().Params["type"]);
            Assert.False(f.Fountain1Btn.isEnabled);
            Assert.True(f.Fountain2Btn.isEnabled);
            Assert.Equal("获得30体力", Message());
            Assert.Equal((afp + 30) + "/120", TopDataPanel.Instance.LabelEnergy.text);
        }

        // The day's throws used up: the throw button is off.
        [Fact]
        public void GoldParadiseNoThrowsLeft()
        {
            Reply("Activity.loadGoldParadise", "{\"quota\": 0, \"freeChangeQuota\": 1}");
            var gg = Open<GoldGardenMainController>("GoldGardenBtn");
            Assert.Equal("0/3次", gg.RemainThrowLabel.text);
            Assert.False(gg.ThrowDicesButton.isEnabled);
        }

        // With no free re-roll left, a re-roll (a shake of the phone) asks to pay the price:
        // cancelled, nothing is sent; confirmed, it is; without the diamonds it is refused.
        [Fact]
        public void GoldParadiseReRollCostsDiamondsAfterTheFreeOnes()
        {
            Reply("Activity.loadGoldParadise", "{\"quota\": 3, \"freeChangeQuota\": 0}");
            Reply("Activity.throwDiceForGoldParadise", "{\"rewardId\": 0, \"quota\": 2, \"freeChangeQuota\": 0}");
            var m = g.Server.Requests.Count;
            var gg = Open<GoldGardenMainController>("GoldGardenBtn");
            Assert.True(gg.PayGo.activeSelf);
            Assert.Equal("20", gg.PayLabel.text);
            Tap(gg, "ThrowDicesButton", 100);

            Shake(1);
            Assert.Equal("确认花费20个钻石改运吗?", MessageBox.PopupConfirmWindow.MsgLabel.text);
            Close<PopupConfirm>("CancelBtn");
            Assert.Empty(g.Sent(m, "Activity.changeDiceForGoldParadise"));
            Shake(1);
            Close<PopupConfirm>("ConfirmBtn");
            Assert.Single(g.Sent(m, "Activity.changeDiceForGoldParadise"));

            int coin = GlobalData.Player.Coin, bound = GlobalData.Player.BoundCoin;
            GlobalData.Player.Coin = 19 - bound;
            try { Shake(1); } finally { GlobalData.Player.Coin = coin; }
            Assert.Equal("钻石不足，请充值", Message());
            Assert.Single(g.Sent(m, "Activity.changeDiceForGoldParadise"));
        }

        // No prize left: the wheel shows its end; slots already won are marked and off.
        [Fact]
        public void WheelOfFateEndedWithWonSlotsOff()
        {
            Reply("Activity.turnWheelOfFate", "{\"remainingRewards\": [1, 2]}");
            var w = Open<RouletteMainController>("RouletteBtn");
            Assert.False(w.StartButton.gameObject.activeSelf);
            Assert.True(w.EndLabel.gameObject.activeSelf);
            Assert.True(w.ButtonsArr[1].isEnabled);
            Assert.False(w.ButtonsArr[2].isEnabled);
            Assert.True(w.BgClaimedArr[2].activeSelf);
        }

        // A refused claim gives the spin back, with the server's message.
        [Fact]
        public void WheelOfFateRefusedClaimSpinsAgain()
        {
            Reply("Activity.fetchWheelOfFateRwd", "{}", -2);
            var w = Open<RouletteMainController>("RouletteBtn");
            Tap(w, "StartButton", 0);
            Assert.False(w.StartButton.gameObject.activeSelf);
            Assert.True(g.Until(() => w.StartButton.gameObject.activeSelf, 200));
            Assert.Equal("服务执行错误，请稍后重试", Message());
        }

        // A shake counts on the fifth strong frame; the last shake of the day ends it,
        // and the firecracker is gone for further shakes.
        [Fact]
        public void SpringFirecrackersStopAtTheDailyQuota()
        {
            Reply("Activity.getSpngFstvlFrCrkInfo", "{\"shakeTimes\": 2}");
            Reply("Activity.shakeSpngFstvalFrCrk", "{\"shakeTimes\": 3, \"rewardItems\": {\"2001\": 1}}");
            var m = g.Server.Requests.Count;
            var s = Open<SpringMainController>("SpringBtn");
            Assert.True(g.Until(() => s.ShakeLabel.text == "摇一摇: 1", 200));
            Shake(4);
            Assert.Empty(g.Sent(m, "Activity.shakeSpngFstvalFrCrk"));
            Shake(1);
            g.Frames(40);
            Close<PopupWindows.PopupRewardDialogController>("ConfirmBtn");
            Assert.Equal("今天已摇完~明天继续参加哦~", Message());
            Shake(10);
            Assert.False(s.Ball.activeSelf);
            Assert.Single(g.Sent(m, "Activity.shakeSpngFstvalFrCrk"));
        }

        // A refused shake shows the server's message and grants nothing.
        [Fact]
        public void ChristmasBalloonRefusedShake()
        {
            Reply("Activity.shakeChristmasBalloon", "{}", -2);
            var c = Open<ChristmasBalloonMainController>("ChristmasBalloonBtn");
            Assert.True(g.Until(() => c.ShakeLabel.text == "摇一摇: 3", 200));
            Shake(5);
            g.Frames(2);
            Assert.Contains("服务执行错误，请稍后重试", g.Texts(UnityEngine.Object.FindObjectsOfType(typeof(PopupClosableInfo)).Cast<PopupClosableInfo>().Single().gameObject));
            Assert.Equal("摇一摇: 3", c.ShakeLabel.text);
            Close<PopupClosableInfo>("CloseBtn");
        }

        // A shake that wins nothing leaves the balloon, and the firecracker, up for the next shake.
        [Fact]
        public void ShakesAgainAfterNoPrize()
        {
            void Twice<T>(string service, string entry, Func<T, UILabel> label) where T : Component
            {
                Reply(service, "{\"shakeTimes\": 1}");
                var m = g.Server.Requests.Count;
                var page = Open<T>(entry);
                Assert.True(g.Until(() => label(page).text == "摇一摇: 3", 200));
                Shake(5);
                g.Frames(2);
                Shake(5);
                Assert.Equal(2, g.Sent(m, service).Count);
            }
            Twice<ChristmasBalloonMainController>("Activity.shakeChristmasBalloon", "ChristmasBalloonBtn", c => c.ShakeLabel);
            Twice<SpringMainController>("Activity.shakeSpngFstvalFrCrk", "SpringBtn", s => s.ShakeLabel);
        }

        // A refused throw stops the dice, with the server's message.
        [Fact]
        public void GoldParadiseRefusedThrowStopsTheDice()
        {
            Reply("Activity.throwDiceForGoldParadise", "{}", -2);
            var gg = Open<GoldGardenMainController>("GoldGardenBtn");
            Tap(gg, "ThrowDicesButton", 10);
            Assert.Equal("服务执行错误，请稍后重试", Message());
            Assert.True(g.Until(() => gg.DiceArr.All(d => d.IsFinish), 200));
        }

        // A spring already claimed today stays off; a refused claim leaves its button on.
        [Fact]
        public void DailyFountainClaimedOrRefused()
        {
            Reply("Activity.loadDailySpring", "{\"life\": false, \"energy\": true}");
            Reply("Activity.getDailySpringAwd", "{}", -2);
            var f = Open<DailyFountain>("DailyFountainBtn");
            Assert.False(f.Fountain1Btn.isEnabled);
            Tap(f, "Fountain2Btn", 10);
            Assert.Equal("energy", (string)g.Server.Requests.Last().Params["type"]);
            Assert.True(f.Fountain2Btn.isEnabled);
            Assert.Equal("服务执行错误，请稍后重试", Message());
        }
    }
}
