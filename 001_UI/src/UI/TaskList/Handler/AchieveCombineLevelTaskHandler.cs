/*
 * Counts runes at the level given by DataName, using GetRuneQtyByLevel. OnStart and CheckTask each
 * compute the count freshly, and progress text comes from the base class.
 */
using System;
using TaskLib.Tasks;
using TaskLib;
using DataObj;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveCombineLevelTaskHandler : SimpleTask
    {
        public AchieveCombineLevelTaskHandler() : base() { }

        public override void OnStart()
        {
            // DataName is parsed as the level, so an empty value skips the message and a
            // non-numeric one throws in Convert.ToInt32.
            if (string.IsNullOrEmpty(DataName)) return;

            MessageData msg = new MessageData(); 
            msg.DataName = DataName;
            msg.DataValue = Convert.ToString(GlobalData.Player.GetRuneQtyByLevel(Convert.ToInt32(DataName)));

            FilterTask(MsgType, msg);
        }

        

        protected override bool CheckTask(MessageData msg)
        {
            msg.DataName = DataName;
            // The count is recomputed here, so a message from any sender is judged on the current
            // rune count rather than the value it carried.
            msg.DataValue = Convert.ToString(GlobalData.Player.GetRuneQtyByLevel(Convert.ToInt32(DataName)));

            return base.CheckTask(msg);
        }
    }
}
