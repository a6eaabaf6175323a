/*
 * Reports the tower's MaxFloor as this task's data value and shows it as progress against
 * DataValue.
 */
using System;
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveTowerTaskHandler : SimpleTask
    {
        public AchieveTowerTaskHandler()
        {

        }

        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;

            TaskLib.MessageData md = new TaskLib.MessageData();
            md.DataName = DataName;
            md.DataValue = GlobalData.Player.TowerInfo.MaxFloor.ToString();
            FilterTask(MsgType, md);
        }

        protected override bool CheckTask(TaskLib.MessageData msg)
        {
            return base.CheckTask(msg);
        }

        /// <summary>
        /// The shown progress is capped at DataValue. With MaxFloor 12, DataValue "10" and join
        /// "/", the result is "10/10"; with MaxFloor 7 it is "7/10". A DataValue that is not a
        /// number makes Convert.ToInt32 throw.
        /// </summary>
        public override string GetProgressStr(string join)
        {
            var progress = GlobalData.Player.TowerInfo.MaxFloor.ToString();

            if (Convert.ToInt32(progress) > Convert.ToInt32(DataValue))
            {
                progress = DataValue;
            }

            return progress + join + DataValue;
        }
    }
}
