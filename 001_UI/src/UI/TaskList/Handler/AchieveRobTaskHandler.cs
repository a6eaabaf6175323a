/*
 * Tracks one of two plunder counters from StatObj. "TotalReaveBattle" uses the battle total; any
 * other DataName uses TotalReaveWin. OnStart sends the chosen counter. CheckTask passes messages
 * through unchanged. GetProgressStr shows the counter capped at DataValue.
 */
using System;
using TaskLib.Tasks;
using TaskLib;
using DataObj;
using Common;
namespace UI.TaskList.Handler
{
    public class AchieveRobTaskHandler : SimpleTask
    {
        public AchieveRobTaskHandler() : base() { }
        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;
            StatisticsObj obj = GlobalData.Player.StatObj;
            MessageData msg = new MessageData();
            if ("TotalReaveBattle".Equals(DataName))
            {
                msg.DataName = "TotalReaveBattle";
                msg.DataValue = obj.TotalReaveBattle;
            }
            else
            {
                // Any DataName other than "TotalReaveBattle" is sent as "TotalReaveWin", so an
                // unexpected DataName still reports win counts.
                msg.DataName = "TotalReaveWin";
                msg.DataValue = obj.TotalReaveWin;
            }

            FilterTask(MsgType, msg);
        }

      

        protected override bool CheckTask(MessageData msg)
        {
            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            string value = string.Empty;
            StatisticsObj obj = GlobalData.Player.StatObj;
            if ("TotalReaveBattle".Equals(DataName))
            {
                value = obj.TotalReaveBattle;
            }
            else
            {
                value = obj.TotalReaveWin;
            }
            // An empty counter shows as 0 so that Convert.ToInt32 does not throw on it.
            if (string.IsNullOrEmpty(value))
            {
                value = "0";
            }
            // 14 wins against a target of 10 display as "10" + join + "10".
            if (Convert.ToInt32(value) > Convert.ToInt32(DataValue))
            {
                value = DataValue;
            }
            return value + join + DataValue;
        }
    }
}
