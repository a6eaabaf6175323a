/*
 * Feeds the player's current territory scale into the task check and shows progress as scale
 * names. OnStart sends the scale as text under this task's DataName through FilterTask.
 * GetProgressStr joins the current scale name with the name that getScaleName returns for the
 * number in DataValue.
 */
using System;
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveTerritoryTaskHandler : SimpleTask
    {
        public AchieveTerritoryTaskHandler()
        {

        }

        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;

            TaskLib.MessageData md = new TaskLib.MessageData();
            md.DataName = DataName;
            md.DataValue = Convert.ToString(GlobalData.Player.Territory.Scale);
            FilterTask(MsgType, md);
        }

        protected override bool CheckTask(TaskLib.MessageData msg)
        {
            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            string ret = GlobalData.Player.Territory.ScaleName;
            ret = string.Concat(ret, join, GlobalData.Player.Territory.getScaleName(Convert.ToInt32(DataValue)));
            return ret;
        }
    }
}
