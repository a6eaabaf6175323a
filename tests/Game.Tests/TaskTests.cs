using System.IO;
using System.Linq;
using Common;
using UI.Activity;
using UI.TaskList;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class TaskTests
    {
        readonly GameFixture g;
        public TaskTests(GameFixture g) { this.g = g; g.Home(); }

        static T[] All<T>() where T : Object => Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        /// <summary>The task screen afresh on the achievement tab; the row whose title starts with name.</summary>
        TaskListItem Achievement(string name)
        {
            foreach (var p in All<PopupWindow>()) p.Close(MessageBox.ButtonType.Cancel);
            Navigation.Instance.DisplayMainPage();
            g.Frames(5);
            Navigation.Instance.DisplayTasks();
            g.Frames();
            g.Call(TaskMainController.Instance.gameObject, "OnShowAchieveTaskBtnClick");
            return TaskMainController.Instance.TaskListPanel.GetComponentsInChildren<TaskListItem>().First(r => r.TaskTitleLabel.text.StartsWith(name));
        }

        /// <summary>An arena challenge won, the server counting the player's arena statistics as stat; the battle played to its end.</summary>
        void WinInArena(string stat)
        {
            string Reply(string name) => File.ReadAllText(Path.Combine(g.Server.DataPath, "replies", name + ".json"));
            g.Server.SetReply("PVPService.getClimbList", Reply("PVPService.getClimbList"));
            g.Server.SetReply("PVPService.arenaBattle", Reply("PVPService.arenaBattle"));
            g.Server.SetReply("Achievement.getAchievement", "{\"statis\": {" + stat + "}}");
            Navigation.Instance.DisplayActivity();
            g.Until(() => ActivityMainController.Instance != null);
            g.Call(ActivityMainController.Instance.gameObject, "OnArenaBtnClick");
            var arena = ActivityMainController.Instance.ActivityDetail.GetComponentInChildren<ArenaMainController>();
            g.Call(arena.ListTable.GetComponentsInChildren<ArenaListItem>().Where(r => r.gameObject.activeInHierarchy).ElementAt(1).gameObject, "AtkBtnClick");
            g.Server.SetReply("Achievement.getAchievement", null);
            g.Until(() => All<BattleResultMainController>().Any() || !GlobalData.InStatus(GlobalData.GameStatus.InBattle), 3000);
            foreach (var r in All<BattleResultMainController>()) g.Call(r.gameObject, "OnCloseClicked");
            g.Until(() => !GlobalData.InStatus(GlobalData.GameStatus.InBattle), 3000);
        }

        // TaskLib: arena wins reported after the fight move the win achievement; below the target it is neither saved
        // as done nor claimed, reaching it saves it done through TaskService, and the task screen claims it.
        [Fact]
        public void ArenaWinCompletesTheAchievement()
        {
            Achievement("竞技场胜利");
            int mark = g.Server.Requests.Count;
            WinInArena("\"totalArenaWin\": \"2\"");
            Assert.DoesNotContain(g.Sent(mark, "TaskService.saveTask"), r => r.Params["302"] != null);
            var row = Achievement("竞技场胜利");
            Assert.Equal("竞技场胜利(2/3)", row.TaskTitleLabel.text);
            g.Call(row.gameObject, "OnItemClick");
            Assert.Empty(g.Sent(mark, "TaskService.completeTask"));

            mark = g.Server.Requests.Count;
            WinInArena("\"totalArenaWin\": \"3\"");
            var save = g.Sent(mark, "TaskService.saveTask").Single(r => r.Params["302"] != null).Params["302"];
            Assert.Equal(new[] { 2, 3 }, new[] { (int)save["status"], (int)save["quantity"] });
            row = Achievement("竞技场胜利");
            Assert.Equal("竞技场胜利(3/3)", row.TaskTitleLabel.text);
            g.Call(row.gameObject, "OnItemClick");
            Assert.Equal("302", (string)g.Sent(mark, "TaskService.completeTask").Single().Params["taskId"]);
            Assert.Contains("钻石", string.Join("|", All<PopupWindow>().Select(p => g.Texts(p.gameObject))));
            foreach (var p in All<PopupWindow>()) g.Call(p.gameObject, "ConfirmButtonClicked");
            Assert.Null(TaskMainController.Instance.TaskListPanel.GetComponentsInChildren<TaskListItem>().FirstOrDefault(r => r.TaskTitleLabel.text.StartsWith("竞技场胜利")));
        }

        // TaskLib: a message goes only to the tasks of its handler: the streak achievement's own counter, sent under the
        // daily arena handler, leaves it undone.
        [Fact]
        public void MessageForAnotherHandlerDoesNotCount()
        {
            var row = Achievement("竞技场连胜");
            int mark = g.Server.Requests.Count;
            var msg = new TaskLib.MessageData();
            msg.DataDic.Add("TotalSuccessiveArenaWin", "5");
            TaskLib.TaskManagerFactory.CurrentManager.FireTask("DailyArenaTaskHandler", msg);
            g.Frames();
            Assert.Empty(g.Sent(mark, "TaskService.saveTask"));
            Assert.False(row.TaskObj.CanGetReward());
        }
    }
}
