/*
 * Checks daily arena statistics. OnStart packs all three daily arena counters into the message's
 * DataDic. CheckTask then copies out the one named by DataName into DataName and DataValue before
 * the base check runs.
 */
using System;
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class DailyArenaTaskHandler : SimpleTask
    {
        public DailyArenaTaskHandler()
        {

        }

        /// <summary>
        /// All three counters go into the message whatever DataName is, and CheckTask picks the
        /// matching one.
        /// </summary>
        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;

            DataObj.StatisticsObj player_statObj = Common.GlobalData.Player.StatObj;
            TaskLib.MessageData md = new TaskLib.MessageData();
            md.DataDic.Add("DailyTotalArenaBattle", player_statObj.DailyTotalArenaBattle);
            md.DataDic.Add("DailyTotalArenaWin", player_statObj.DailyTotalArenaWin);
            md.DataDic.Add("DailySuccessiveArenaWin", player_statObj.DailySuccessiveArenaWin);
            FilterTask(MsgType, md);
        }

        protected override bool CheckTask(TaskLib.MessageData msg)
        {
            msg.DataName = DataName;
            msg.DataValue = msg.DataDic.GetValue<string>(DataName);
            GameLog.Log("DailyArenaTaskHandler CheckTask: data name " + msg.DataName + "， datavalue " + msg.DataValue);
            return base.CheckTask(msg);
        }

        /// <summary>
        /// Any DataName other than the first two falls through to DailySuccessiveArenaWin. For
        /// example, DailyTotalArenaWin "4", DataValue "3" and join "/" give "3/3"; an empty counter
        /// shows as "0/3".
        /// </summary>
        public override string GetProgressStr(string join)
        {
            var progress = string.Empty;
            var player_statObj = Common.GlobalData.Player.StatObj;
            if ("DailyTotalArenaBattle".Equals(DataName))
            {
                progress = player_statObj.DailyTotalArenaBattle;
            }
            else if ("DailyTotalArenaWin".Equals(DataName))
            {
                progress = player_statObj.DailyTotalArenaWin;
            }
            else
            {
                progress = player_statObj.DailySuccessiveArenaWin;
            }
            if (string.IsNullOrEmpty(progress))
            {
                progress = "0";
            }
            if (Convert.ToInt32(progress) > Convert.ToInt32(DataValue))
            {
                progress = DataValue;
            }
            return progress + join + DataValue;
        }
    }
}
