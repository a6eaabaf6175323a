/*
 * Tracks one of two gold figures against DataValue. "Gold" uses the lifetime total,
 * StatObj.TotalGetGold. Any other DataName uses the gold mine's CurrentYield. OnStart sends only
 * the name. CheckTask fills in both name and value for the chosen branch before deferring to the
 * base check. GetProgressStr reads the same figure and compares using Int64.
 */
using System;
using DataObj;
using TaskLib.Tasks;
using TaskLib;
using Common;
namespace UI.TaskList.Handler
{
    public class AchieveDevTaskHandler:SimpleTask
    { 
        public AchieveDevTaskHandler():base(){}
        public override void OnStart()
        {
            StatisticsObj obj = GlobalData.Player.StatObj;
            MessageData msg = new MessageData();
            msg.DataName = DataName;

            FilterTask(MsgType, msg);
        }
 
        /// <summary>
        /// The value is set here rather than in OnStart, so every message is judged on current
        /// figures, and its name is forced to "Gold" or "Output".
        /// </summary>
        protected override bool CheckTask(MessageData msg)
        {
            StatisticsObj obj = GlobalData.Player.StatObj;
            if ("Gold".Equals(DataName))
            {
                msg.DataName = "Gold";
                msg.DataValue = obj.TotalGetGold;
            }
            else
            {
                msg.DataName = "Output";
                msg.DataValue = Convert.ToString(GlobalData.Player.BuildingInfo.GoldMine.CurrentYield());
            }
         
            return base.CheckTask(msg);
        }
        
        public override string GetProgressStr(string join)
        {
            string value = string.Empty;
            StatisticsObj obj = GlobalData.Player.StatObj;
            if ("Gold".Equals(DataName))
            {
                value = obj.TotalGetGold;
            }
            else
            {
                value = Convert.ToString(GlobalData.Player.BuildingInfo.GoldMine.CurrentYield());
            }
            if (string.IsNullOrEmpty(value))
            {
                value = "0";
            }
            // The comparison uses Int64, so gold totals beyond the Int32 range do not overflow
            // here as they would in the sibling handlers.
            if (Convert.ToInt64(value) > Convert.ToInt64(DataValue))
            {
                value = DataValue;
            }
            return value + join + DataValue;
        }
    }
}
