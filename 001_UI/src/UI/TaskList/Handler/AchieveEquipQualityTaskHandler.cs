/*
 * Tracks the sum of StatObj.TotalEquip3 and TotalEquip4 against DataValue. OnStart computes the
 * sum, logs it and sends it through FilterTask. CheckTask recomputes the sum and logs it, so the
 * value in the incoming message is discarded. GetProgressStr shows the sum capped at the target.
 */
using System;
using TaskLib.Tasks;
using TaskLib;
using DataObj;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveEquipQualityTaskHandler : SimpleTask
    {
        public AchieveEquipQualityTaskHandler()
            : base()
        {
        }

        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;
            StatisticsObj obj = GlobalData.Player.StatObj;
            MessageData msg = new MessageData();
            msg.DataName = DataName;
            // Null counters count as 0 through Convert.ToInt32, but empty strings throw. For
            // example, counters of 2 and 5 give "7".
            msg.DataValue = Convert.ToString(Convert.ToInt32(obj.TotalEquip3) + Convert.ToInt32(obj.TotalEquip4));
            GameLog.Log(string.Format("AchieveEquipQualityTaskHandler OnStart DataName: {0}, DataValue: {1}", msg.DataName, msg.DataValue));

            FilterTask(MsgType, msg);
        }



        protected override bool CheckTask(MessageData msg)
        {
            StatisticsObj obj = GlobalData.Player.StatObj;
            msg.DataName = DataName;
            // The sum is recomputed rather than trusted from the message, so any sender is judged
            // on current totals.
            msg.DataValue = Convert.ToString(Convert.ToInt32(obj.TotalEquip3) + Convert.ToInt32(obj.TotalEquip4));
            GameLog.Log(string.Format("AchieveEquipQualityTaskHandler DataName: {0}, DataValue: {1}", msg.DataName, msg.DataValue));
            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            StatisticsObj obj = GlobalData.Player.StatObj;
            string value = Convert.ToString(Convert.ToInt32(obj.TotalEquip3) + Convert.ToInt32(obj.TotalEquip4));
            
            // A sum of 9 against a target of 6 displays as "6" + join + "6".
            if (Convert.ToInt32(value) > Convert.ToInt32(DataValue))
            {
                value = DataValue;
            }

            return value + join + DataValue;
        }
    }
}
