/*
 * Tracks the highest append level on any equipment the player owns, whether worn by a hero or held
 * in the backpack, against the target in DataValue. OnStart sends a message that carries only
 * DataName through FilterTask. CheckTask writes the current highest level into the message as a
 * string, then defers to the base check. GetProgressStr computes the same maximum and caps it at
 * the target for display. Both computations swallow any exception and fall back to what has been
 * gathered so far, which starts at 0.
 */
using System;
using System.Linq;
using DataObj;
using TaskLib.Tasks;
using TaskLib;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveAppendTaskHandler : SimpleTask
    {
        public AchieveAppendTaskHandler() : base() { }

        public override void OnStart()
        {
            // The target lives in DataValue, so a task without one sends nothing; this differs
            // from most sibling handlers, which guard on DataName instead.
            if (string.IsNullOrEmpty(DataValue)) return;

            MessageData msg = new MessageData();
            msg.DataName = DataName;

            FilterTask(MsgType, msg);
        }

        protected override bool CheckTask(MessageData msg)
        {
            // Whatever name the incoming message had is replaced by this task's own DataName.
            msg.DataName = DataName;
            int value = 0;
            // 查询最大附加属性值
            try {
                // Appending 0 keeps Max from throwing when no hero wears equipment, so the
                // backpack is still read.
                var rsl1 = Common.Linq.Enumerable.Select(Common.Linq.Enumerable.SelectMany(GlobalData.Player.HeroInfo.HeroDic, p1 => p1.Value.EquipDict), p1 => p1.Value);
                // The as-cast reuses the flattened hero equipment if it is already an array;
                // otherwise ToArray materializes it once.
                EquipObj[] rsl2 = rsl1 as EquipObj[] ?? rsl1.ToArray();
                int value1 = rsl2.Select(p => p.AppendLevel).Concat(new[] { 0 }).Max();
                value = GlobalData.Player.BackpackEquip.Values.Select(obj => obj.AppendLevel)
                    .Concat(new[] { 0 }).Max();
                
                // The larger of the worn and backpack maxima wins, e.g. worn 5 and backpack 3 give
                // 5.
                if (value1 > value)
                {
                    value = value1;
                }
            }
            catch (Exception ) { }

            // If the scan threw before any assignment, value is still 0 here, so the base check
            // still runs with "0".
            msg.DataValue = Convert.ToString(value);

            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            StatisticsObj obj = GlobalData.Player.StatObj;
            int value = 0;
            // 查询最大附加属性值
            try {
                var enumerable = Common.Linq.Enumerable.Select(Common.Linq.Enumerable.SelectMany(GlobalData.Player.HeroInfo.HeroDic, p1 => p1.Value.EquipDict), p1 => p1.Value);
                EquipObj[] rsl = enumerable as EquipObj[] ?? enumerable.ToArray();
                int value1 = rsl.Select(p => p.AppendLevel).Concat(new[] { 0 }).Max();
                value = GlobalData.Player.BackpackEquip.Values.Select(o => o.AppendLevel)
                    .Concat(new[] { 0 }).Max();
                
                if (value1 > value)
                {
                    value = value1;
                }
            } catch (Exception) { }

            // Display is capped at the target: a highest level of 12 against a DataValue of 10
            // shows "10" + join + "10". A non-numeric DataValue makes Convert.ToInt32 throw.
            if (value > Convert.ToInt32(DataValue))
            {
                value = Convert.ToInt32(DataValue);
            }
            return value + join + DataValue;
        }
 
    }
}
