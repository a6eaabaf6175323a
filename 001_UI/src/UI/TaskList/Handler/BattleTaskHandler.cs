/*
 * Sends the story battle Progress as this task's data value and logs each message before the base
 * check runs.
 */
using System;
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class BattleTaskHandler : SimpleTask
    {
        public BattleTaskHandler()
        {

        }

        /// <summary>
        /// Unlike the handlers that return on an empty DataName, this one always calls FilterTask.
        /// </summary>
        public override void OnStart()
        {
            TaskLib.MessageData md = TaskLib.MessageData.NewInstance();
            md.DataName = DataName;
            md.DataValue = Convert.ToString(GlobalData.Player.StoryBattleObj.Progress);
            FilterTask(MsgType, md);
        }

        protected override bool CheckTask(TaskLib.MessageData msg)
        {
            GameLog.Log("BattleTaskHandler CheckTask: data name " + msg.DataName + "， dtavalue " + msg.DataValue);
            return base.CheckTask(msg);
        }
    }
}
