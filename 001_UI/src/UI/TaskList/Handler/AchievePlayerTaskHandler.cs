/*
 * Tracks the player's Level against the target in DataValue. OnStart sends the level through
 * FilterTask. CheckTask passes messages through unchanged. GetProgressStr shows the level capped
 * at the target.
 */
using System;
using TaskLib.Tasks;
using TaskLib;
using DataObj;
using Common;

namespace UI.TaskList.Handler
{
    public class AchievePlayerTaskHandler : SimpleTask
    {
        public AchievePlayerTaskHandler() : base() { }
 
        public override void OnStart()
        {
            // The level does not depend on DataName, yet a task with an empty DataName sends
            // nothing.
            if (string.IsNullOrEmpty(DataName)) return;

            MessageData msg = new MessageData();
            msg.DataName = DataName;
            msg.DataValue = Convert.ToString(GlobalData.Player.Level);

            FilterTask(MsgType, msg);

        }

        protected override bool CheckTask(MessageData msg)
        {
            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            string value = Convert.ToString(GlobalData.Player.Level);
            // Level 35 against a target of 30 displays as "30" + join + "30".
            if (Convert.ToInt32(value) > Convert.ToInt32(DataValue))
            {
                value = DataValue;
            }
            return value + join + DataValue;
        }
    }
}
