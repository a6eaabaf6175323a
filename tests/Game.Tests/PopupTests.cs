using System.Collections.Generic;
using System.Linq;
using PopupWindows;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class PopupTests
    {
        readonly GameFixture g;
        public PopupTests(GameFixture g) { this.g = g; g.Home(); }

        static T[] All<T>() where T : Object => Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        [Fact]
        public void AMessageShowsThenClosesByItself()
        {
            MessageBox.PopupMessage("背包已满");
            g.Frames(8);
            Assert.Equal("背包已满", All<PopupInfo>().Single().MsgLabel.text);
            g.Frames(40);                                      // closes itself after 2 s
            Assert.Empty(All<PopupInfo>());
        }

        [Fact]
        public void AConfirmAnswersYesOrNoAndTheQueueShowsOneAtATime()
        {
            var answers = new List<MessageBox.ButtonType>();
            MessageBox.PopupConfirmableMessage("一", b => answers.Add(b));
            MessageBox.PopupConfirmableMessage("二", b => answers.Add(b));
            g.Frames(8);
            var first = All<PopupConfirm>().Single();             // the second waits in the queue
            Assert.Equal("一", first.MsgLabel.text);
            g.Call(first.gameObject, "ConfirmButtonClicked", 0);
            g.Frames(8);
            var second = All<PopupConfirm>().Single();
            Assert.Equal("二", second.MsgLabel.text);
            g.Call(second.gameObject, "CancelButtonClicked", 8);
            Assert.Equal(new[] { MessageBox.ButtonType.Confirm, MessageBox.ButtonType.Cancel }, answers);
            Assert.Empty(All<PopupConfirm>());
        }

        [Fact]
        public void ARewardPopupListsItsItems()
        {
            MessageBox.ButtonType? answer = null;
            var items = new Dictionary<string, object> { { "1001", 1 }, { "2001", 20 } };
            MessageBox.PopupRewardDialogFromIDict(new Dictionary<string, object> { { "rewardItems", items } }, b => answer = b);
            g.Frames(8);
            var popup = All<PopupRewardDialogController>().Single();
            var texts = g.Texts(popup.gameObject);
            Assert.Contains("铁剑", texts);
            Assert.Contains("经验书|x20", texts);
            g.Call(popup.gameObject, "ConfirmButtonClicked", 8);
            Assert.Equal(MessageBox.ButtonType.Confirm, answer);
        }
    }
}
