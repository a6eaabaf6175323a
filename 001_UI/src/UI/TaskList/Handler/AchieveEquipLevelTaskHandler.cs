/*
 * Counts equipment at the level given by DataName, using GetEquipQtyByLevel. OnStart and CheckTask
 * each compute the count freshly, and progress text comes from the base class.
 */
using System;
using TaskLib.Tasks;
using TaskLib;
using DataObj;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveEquipLevelTaskHandler : SimpleTask
    {
        public AchieveEquipLevelTaskHandler() : base() { }

        public override void OnStart()
        {
            // DataName is parsed as the level; an empty value sends nothing, and a non-numeric one
            // throws in Convert.ToInt32.
            if (string.IsNullOrEmpty(DataName)) return;
            MessageData msg = new MessageData();
            msg.DataName = DataName;
            msg.DataValue = Convert.ToString(GlobalData.Player.GetEquipQtyByLevel(Convert.ToInt32(DataName)));

            FilterTask(MsgType, msg);
        }

        protected override bool CheckTask(MessageData msg)
        {
            msg.DataName = DataName;
            // The count is recomputed here, so the value carried by the incoming message is
            // ignored.
            msg.DataValue = Convert.ToString(GlobalData.Player.GetEquipQtyByLevel(Convert.ToInt32(DataName)));

            return base.CheckTask(msg);
        }
    }
}
