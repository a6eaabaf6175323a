using Common;
using System;
using TaskLib.Tasks;

namespace UI.TaskList.Handler
{
    /// <summary>
    /// Logs each message before the base check, and shows progress from Conditions.quantity against
    /// ReqCondition rather than DataValue.
    /// </summary>
    public class DailyRefreshTaskHandler : SimpleTask 
    {
        public DailyRefreshTaskHandler()
        {

        }

        protected override bool CheckTask(TaskLib.MessageData msg)
        {
            GameLog.Log("DailyRefreshTaskHandler name: " + msg.DataName + " value: " + msg.DataValue);
            return base.CheckTask(msg);
        }

        /// <summary>
        /// For example, quantity 7 with ReqCondition 5 and join "/" gives "5/5"; quantity 3 gives
        /// "3/5".
        /// </summary>
        public override string GetProgressStr(string join)
        {
            var progress = Convert.ToString(Conditions.quantity);
            if (Convert.ToInt32(progress) > Convert.ToInt32(ReqCondition))
            {
                progress = Convert.ToString(ReqCondition);
            }
            return progress + join + ReqCondition;
        }
    }
}
