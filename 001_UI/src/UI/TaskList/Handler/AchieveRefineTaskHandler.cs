/*
 * Tracks equipment refines from StatObj. "Free" is TotalRefineEquip minus TotalRefineEquipPay. Any
 * other DataName uses TotalRefineEquipPay alone. OnStart sends the value under a fixed name.
 * CheckTask passes messages through unchanged. GetProgressStr recomputes the value and caps it at
 * DataValue.
 */
using System;
using TaskLib.Tasks;
using TaskLib;
using DataObj;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveRefineTaskHandler : SimpleTask
    {
        public AchieveRefineTaskHandler() : base() { }

        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;
            StatisticsObj obj = GlobalData.Player.StatObj;
            MessageData msg = new MessageData();
            if ("Free".Equals(DataName))
            {
                msg.DataName = "Free";
                // Free refines are derived, not stored: 10 refines in total with 4 paid give "6".
                msg.DataValue = Convert.ToString(Convert.ToInt32(obj.TotalRefineEquip) - Convert.ToInt32(obj.TotalRefineEquipPay));
            }
            else
            {
                // Every DataName other than "Free" is reported as "Pay".
                msg.DataName = "Pay";
                msg.DataValue = obj.TotalRefineEquipPay;
            }
          
            FilterTask(MsgType, msg);
        }

        

        protected override bool CheckTask(MessageData msg)
        {
            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            StatisticsObj obj = GlobalData.Player.StatObj;
            string value;
            if ("Free".Equals(DataName))
            {
                value = Convert.ToString(Convert.ToInt32(obj.TotalRefineEquip) - Convert.ToInt32(obj.TotalRefineEquipPay));
            }
            else
            {
                value = obj.TotalRefineEquipPay;
            }
            // An empty paid counter shows as 0 so that Convert.ToInt32 does not throw.
            if (string.IsNullOrEmpty(value))
            {
                value = "0";
            }
            
            // A count of 8 against a target of 5 displays as "5" + join + "5".
            if (Convert.ToInt32(value) > Convert.ToInt32(DataValue))
            {
                value = DataValue;
            }
            return value + join + DataValue;
        }
    }
}
