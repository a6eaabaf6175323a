/*
 * Tracks three arena counters from the player's StatObj: total battles, total wins and successive
 * wins. OnStart packs all three into the message's DataDic, keyed by their field names, and hands
 * it to FilterTask. CheckTask picks the entry keyed by this task's DataName as the value to check.
 * GetProgressStr reads the same counter directly and shows it capped at DataValue.
 */
using System;
using DataObj;
using TaskLib.Tasks;
using TaskLib;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveArenaTaskHandler : SimpleTask
    {
        public AchieveArenaTaskHandler() : base() { }
        public override void OnStart()
        {
            StatisticsObj obj = GlobalData.Player.StatObj;
            MessageData msg = new MessageData(); 
            // These keys must match the DataName strings used in CheckTask and in GetProgressStr's
            // switch; a task with any other DataName finds no counter.
            msg.DataDic.Add("TotalArenaBattle", obj.TotalArenaBattle);
            msg.DataDic.Add("TotalArenaWin", obj.TotalArenaWin);
            msg.DataDic.Add("TotalSuccessiveArenaWin", obj.TotalSuccessiveArenaWin);

            FilterTask(MsgType, msg);
        }

        protected override bool CheckTask(MessageData msg)
        {
            msg.DataName = DataName;
            msg.DataValue = msg.DataDic.GetValue<string>(DataName);
            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            StatisticsObj obj = GlobalData.Player.StatObj;
            string value = string.Empty;
            switch (DataName)
            {
                case "TotalArenaBattle":
                    value = obj.TotalArenaBattle;
                    break;
                case "TotalArenaWin":
                    value = obj.TotalArenaWin;
                    break;
                case "TotalSuccessiveArenaWin":
                    value = obj.TotalSuccessiveArenaWin;
                    break;
            }
            // An unmatched DataName or an empty counter shows as 0, because Convert.ToInt32 would
            // throw on an empty string.
            if (string.IsNullOrEmpty(value))
            {
                value = "0";
            }
            // With 25 wins against a target of 20, the result is "20" + join + "20".
            if (Convert.ToInt32(value) > Convert.ToInt32(DataValue))
            {
                value = DataValue;
            }
            return value + join + DataValue;
        }
    }
}
