/*
 * Tracks the player's running totals for five items, identified by the ids "27000" to "27004" and
 * read from StatObj. OnStart writes all five totals into DataDic keyed by id and passes the
 * message to FilterTask. CheckTask picks the total whose key equals this task's DataName.
 * GetProgressStr reads the same total through a switch and caps it at the target in DataValue.
 */
using System;
using DataObj;
using TaskLib.Tasks;
using TaskLib;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveBoxTaskHandler : SimpleTask
    {
        public AchieveBoxTaskHandler() : base() { }

        public override void OnStart()
        {
            StatisticsObj obj = GlobalData.Player.StatObj;
            MessageData msg = MessageData.NewInstance();
            // The indexer assignment overwrites rather than adds. The keys must equal the DataName
            // strings that CheckTask looks up and that GetProgressStr's switch handles.
            msg.DataDic["27000"] = obj.TotalItem27000;
            msg.DataDic["27001"] = obj.TotalItem27001;
            msg.DataDic["27002"] = obj.TotalItem27002;
            msg.DataDic["27003"] = obj.TotalItem27003;
            msg.DataDic["27004"] = obj.TotalItem27004;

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
            // Keep these cases in step with the keys written in OnStart; a DataName outside them
            // shows progress 0.
            switch (DataName)
            {
                case "27000":
                    value = obj.TotalItem27000;
                    break;
                case "27001":
                    value = obj.TotalItem27001;
                    break;
                case "27002":
                    value = obj.TotalItem27002;
                    break;
                case "27003":
                    value = obj.TotalItem27003;
                    break;
                case "27004":
                    value = obj.TotalItem27004;
                    break;

            }
            // An empty or unmatched total becomes "0" so that the Convert.ToInt32 below does not
            // throw.
            if (string.IsNullOrEmpty(value))
            {
                value = "0";
            }
            // A total of 8 against a target of 5 displays as "5" + join + "5".
            if (Convert.ToInt32(value) > Convert.ToInt32(DataValue))
            {
                value = DataValue;
            }
            return value + join + DataValue;
        }
    }
}
