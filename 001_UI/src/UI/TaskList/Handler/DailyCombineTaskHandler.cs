/*
 * Checks the daily rune-combine total. OnStart sends a message without setting a name or value on
 * it. CheckTask then fills DataValue from DailyTotalCombineRune, so the base check sees the
 * current total.
 */
using System;
using TaskLib;
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class DailyCombineTaskHandler : SimpleTask
    {
        public DailyCombineTaskHandler()
        {

        }

        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;

            DataObj.StatisticsObj player_statObj = Common.GlobalData.Player.StatObj;
            var md = TaskLib.MessageData.NewInstance();
            FilterTask(MsgType, md);
        }

        /// <summary>
        /// Only DataValue is replaced here; DataName stays whatever the incoming message had.
        /// </summary>
        protected override bool CheckTask(TaskLib.MessageData msg)
        {
            DataObj.StatisticsObj player_statObj = Common.GlobalData.Player.StatObj;
            msg.DataValue = player_statObj.DailyTotalCombineRune;
            return base.CheckTask(msg);
        }

        /// <summary>
        /// For example, a total of "8" with DataValue "5" and join "/" gives "5/5"; an empty total
        /// gives "0/5".
        /// </summary>
        public override string GetProgressStr(string join)
        {
            DataObj.StatisticsObj player_statObj = Common.GlobalData.Player.StatObj;
            var progress = player_statObj.DailyTotalCombineRune;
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
