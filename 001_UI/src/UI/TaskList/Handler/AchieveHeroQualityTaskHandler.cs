/*
 * Tracks the sum of StatObj.TotalHero3 and TotalHero4 against DataValue. OnStart sends the sum.
 * CheckTask recomputes it, so the incoming value is discarded. GetProgressStr displays the sum
 * capped at the target.
 */
using System;
using TaskLib.Tasks;
using TaskLib;
using DataObj;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveHeroQualityTaskHandler : SimpleTask
    {
        public AchieveHeroQualityTaskHandler() : base() { }

        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;
            StatisticsObj obj = GlobalData.Player.StatObj;
            MessageData msg = new MessageData();
            msg.DataName = DataName;
            // Convert.ToInt32 treats a null counter as 0 and throws on an empty one. For example,
            // counters of 1 and 3 give "4".
            msg.DataValue = Convert.ToString(Convert.ToInt32(obj.TotalHero3) + Convert.ToInt32(obj.TotalHero4));

            FilterTask(MsgType, msg);
        }

        protected override bool CheckTask(MessageData msg)
        {
            StatisticsObj obj = GlobalData.Player.StatObj;
            msg.DataName = DataName;
            msg.DataValue = Convert.ToString(Convert.ToInt32(obj.TotalHero3) + Convert.ToInt32(obj.TotalHero4));

            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            StatisticsObj obj = GlobalData.Player.StatObj;
            string value = Convert.ToString(Convert.ToInt32(obj.TotalHero3) + Convert.ToInt32(obj.TotalHero4));
            
            // A sum of 6 against a target of 4 displays as "4" + join + "4".
            if (Convert.ToInt32(value) > Convert.ToInt32(DataValue))
            {
                value = DataValue;
            }

            return value + join + DataValue;
        }
    }
}
