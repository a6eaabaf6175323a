/*
 * Tracks the training hall's current output divided by 24, against DataValue. OnStart sends the
 * value, and GetProgressStr shows it capped at the target. CheckTask is inherited unchanged.
 */
using System;
using TaskLib.Tasks;
using TaskLib;
using DataObj;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveExpTaskHandler : SimpleTask
    {
        public AchieveExpTaskHandler() : base() { }

        public override void OnStart()
        {
            MessageData msg = new MessageData();
            msg.DataName = DataName;
            // Float division followed by an int cast truncates toward zero, so an output of 100
            // gives 4.
            msg.DataValue = Convert.ToString((int)(GlobalData.Player.BuildingInfo.TrainingHall.CurrOutput() / 24f));

            FilterTask(MsgType, msg);
        }

        public override string GetProgressStr(string join)
        {
            string value = Convert.ToString((int)(GlobalData.Player.BuildingInfo.TrainingHall.CurrOutput() / 24f));
            // A value of 7 against a target of 5 displays as "5" + join + "5".
            if (Convert.ToInt32(value) > Convert.ToInt32(DataValue))
            {
                value = DataValue;
            }
            return value + join + DataValue;
        }
    }
}
