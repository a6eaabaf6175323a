/*
 * Checks daily totals for five item keys, "27000" to "27004", each read from the StatObj field
 * with the same suffix. OnStart fills the message's DataDic with all five totals, and CheckTask
 * takes the entry named by DataName as the value to check. GetProgressStr shows that same total
 * capped at DataValue.
 */
using System;
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class DailyBoxTaskHandler : SimpleTask
    {
        public DailyBoxTaskHandler()
        {

        }

        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;

            DataObj.StatisticsObj player_statObj = Common.GlobalData.Player.StatObj;
            TaskLib.MessageData msg = TaskLib.MessageData.NewInstance();
            msg.DataDic["27000"] = player_statObj.DailyTotalItem27000;
            msg.DataDic["27001"] = player_statObj.DailyTotalItem27001;
            msg.DataDic["27002"] = player_statObj.DailyTotalItem27002;
            msg.DataDic["27003"] = player_statObj.DailyTotalItem27003;
            msg.DataDic["27004"] = player_statObj.DailyTotalItem27004;
            FilterTask(MsgType, msg);
        }

        /// <summary>
        /// Overwrites the message's DataName and DataValue with this task's entry from DataDic, so
        /// the base check compares only that one total.
        /// </summary>
        protected override bool CheckTask(TaskLib.MessageData msg)
        {
            msg.DataName = DataName;
            msg.DataValue = msg.DataDic.GetValue<string>(DataName);
            return base.CheckTask(msg);
        }

        /// <summary>
        /// A DataName outside the five keys leaves progress empty, and it is shown as "0". For
        /// example, DataName "27002" with a total of "6", DataValue "5" and join "/" gives "5/5".
        /// </summary>
        public override string GetProgressStr(string join)
        {
            var progress = string.Empty;
            var player_statObj = Common.GlobalData.Player.StatObj;
            switch (DataName)
            {
                case "27000":
                    progress = player_statObj.DailyTotalItem27000;
                    break;
                case "27001":
                    progress = player_statObj.DailyTotalItem27001;
                    break;
                case "27002":
                    progress = player_statObj.DailyTotalItem27002;
                    break;
                case "27003":
                    progress = player_statObj.DailyTotalItem27003;
                    break;
                case "27004":
                    progress = player_statObj.DailyTotalItem27004;
                    break;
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
