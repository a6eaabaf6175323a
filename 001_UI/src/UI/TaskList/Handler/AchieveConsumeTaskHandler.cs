/*
 * Tracks the total coin the player has spent, TotalCostCoin, against DataValue. OnStart sends it
 * through FilterTask. CheckTask only logs the incoming message and defers to the base check.
 * GetProgressStr shows the total capped at the target. Both OnStart and CheckTask write a GameLog
 * line on every call.
 */
using System;
using TaskLib.Tasks;
using TaskLib;
using DataObj;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveConsumeTaskHandler : SimpleTask
    {
        public AchieveConsumeTaskHandler() : base() { }

        public override void OnStart()
        {
            // There is no DataName guard here, so a message is sent even when DataName is empty.
            MessageData msg = new MessageData();
            msg.DataName = DataName;
            msg.DataValue = Convert.ToString(GlobalData.Player.TotalCostCoin);
            GameLog.Log(string.Format("AchieveConsumeTaskHandler OnStart DataName: {0}, DataValue: {1}", msg.DataName, msg.DataValue));

            FilterTask(MsgType, msg);
        }

        

        protected override bool CheckTask(MessageData msg)
        {
            GameLog.Log(string.Format("AchieveConsumeTaskHandler DataName: {0}, DataValue: {1}", msg.DataName, msg.DataValue)); 

            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            string value = Convert.ToString(GlobalData.Player.TotalCostCoin);
            // A spend of 1500 against a target of 1000 displays as "1000" + join + "1000".
            if (Convert.ToInt32(value) > Convert.ToInt32(DataValue))
            {
                value = DataValue;
            }
            return value + join + DataValue;
        }
    }
}
