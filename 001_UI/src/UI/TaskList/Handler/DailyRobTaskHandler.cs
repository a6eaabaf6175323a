/*
 * Checks daily totals where DataName "DailyTotalReaveBattle" or "DailyTotalReaveWin" selects the
 * StatObj field of the same name. OnStart sends that field through FilterTask, and CheckTask logs
 * the message before the base check. GetProgressStr shows the field capped at DataValue.
 */
using System;
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class DailyRobTaskHandler : SimpleTask 
    {
        public DailyRobTaskHandler()
        {

        }

        /// <summary>
        /// An empty DataName returns before anything is sent. An unrecognised name sends a message
        /// with no name or value set here.
        /// </summary>
        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;

            DataObj.StatisticsObj player_statObj = Common.GlobalData.Player.StatObj;
            var md = TaskLib.MessageData.NewInstance();
            if ("DailyTotalReaveBattle".Equals(DataName))
            {
                md.DataName = "DailyTotalReaveBattle";
                md.DataValue = player_statObj.DailyTotalReaveBattle;
            }
            if ("DailyTotalReaveWin".Equals(DataName))
            {
                md.DataName = "DailyTotalReaveWin";
                md.DataValue = player_statObj.DailyTotalReaveWin;
            }
            FilterTask(MsgType, md);
        }

        protected override bool CheckTask(TaskLib.MessageData msg)
        {
            GameLog.Log("DailyRobTaskHandler CheckTask: data name " + msg.DataName + "， dtavalue " + msg.DataValue);
            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            
            DataObj.StatisticsObj player_statObj = Common.GlobalData.Player.StatObj;
            var progress = string.Empty;
            if ("DailyTotalReaveBattle".Equals(DataName))
            {
                progress = player_statObj.DailyTotalReaveBattle;
            }
            if ("DailyTotalReaveWin".Equals(DataName))
            {
                progress = player_statObj.DailyTotalReaveWin;
            }
            if (string.IsNullOrEmpty(progress))
            {
                progress = "0";
            }
            // For example, DailyTotalReaveWin "4" with DataValue "2" and join "/" gives "2/2"; an
            // empty field or an unknown name shows "0/2".
            if (Convert.ToInt32(progress) > Convert.ToInt32(DataValue))
            {
                progress = DataValue;
            }
            return progress + join + DataValue;
        }
    }
}
