/*
 * Tracks the player's total rune combines, StatObj.TotalCombineRune, against the target in
 * DataValue. OnStart sends the total through FilterTask. CheckTask passes messages through
 * unchanged, so each sender must already fill in the name and value. GetProgressStr shows the
 * total capped at the target.
 */
using System;
using TaskLib.Tasks;
using TaskLib;
using DataObj;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveCombineQuantityTaskHandler : SimpleTask
    {
        public AchieveCombineQuantityTaskHandler() : base() { }

        public override void OnStart()
        {
            // The value does not depend on DataName, yet a task with an empty DataName still sends
            // nothing.
            if (string.IsNullOrEmpty(DataName)) return;
            StatisticsObj obj = GlobalData.Player.StatObj;
            MessageData msg = new MessageData();
            msg.DataName = DataName;
            msg.DataValue = obj.TotalCombineRune;

            FilterTask(MsgType, msg);
        }

        protected override bool CheckTask(MessageData msg)
        {
            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            StatisticsObj obj = GlobalData.Player.StatObj;
            string value = obj.TotalCombineRune;
            // An empty total is shown as 0 so that Convert.ToInt32 does not throw on it.
            if (string.IsNullOrEmpty(value))
            {
                value = "0";
            }
            if (Convert.ToInt32(value) > Convert.ToInt32(DataValue))
            {
                value = DataValue;
            }

            return value + join + DataValue;
        }
    }
}
