using System;
using Common;

namespace TaskLib.Tasks
{
    /// <summary>
    /// A task with one condition, read from its config row: messages of handler MsgType named
    /// DataName (any name if empty) count. With ReqCondition set, each message whose value equals
    /// DataValue (any value if empty) counts once and ReqCondition counts finish it; otherwise it
    /// is done once a reported value reaches DataValue.
    /// </summary>
    public class SimpleTask : Task
    {
        public string MsgType
        {
            get { return Config.GetValue<string>("msgType"); }
        }

        public string DataName
        {
            get { return Config.GetValue<string>("dataName"); }
        }

        public string DataValue
        {
            get { return Config.GetValue<string>("dataValue"); }
        }

        public string ReqCondition
        {
            get { return Config.GetValue<string>("reqCondition"); }
        }

        /// <summary>
        /// 开始时调用: 子类在此上报当前数值 (FilterTask)
        /// </summary>
        public virtual void OnStart()
        {
        }

        public void FilterTask(string msgType, MessageData msg)
        {
            if (msg == null || !IsDoing() || msgType != MsgType) return;
            int quantity = Conditions.quantity;
            if (CheckTask(msg))
            {
                Complete();
            }
            else if (Conditions.quantity != quantity && RequiredCount() > 0)
            {
                Save();
            }
        }

        protected virtual bool CheckTask(MessageData msg)
        {
            if (!string.IsNullOrEmpty(DataName) && DataName != msg.DataName) return false;
            int required = RequiredCount();
            if (required > 0)
            {
                // 计次
                if (!string.IsNullOrEmpty(DataValue) && DataValue != msg.DataValue) return false;
                Conditions.quantity++;
                return Conditions.quantity >= required;
            }
            long value, target;
            if (long.TryParse(msg.DataValue, out value) && long.TryParse(DataValue, out target))
            {
                Conditions.quantity = (int)Math.Min(value, int.MaxValue);
                return value >= target;
            }
            return !string.IsNullOrEmpty(msg.DataValue) && msg.DataValue == DataValue;
        }

        public override string GetProgressStr(string join)
        {
            string target = RequiredCount() > 0 ? ReqCondition : DataValue;
            string progress = Convert.ToString(Conditions.quantity);
            long max;
            if (Status >= TaskStatus.Complete || (long.TryParse(target, out max) && Conditions.quantity > max))
            {
                progress = target;
            }
            return progress + join + target;
        }

        private int RequiredCount()
        {
            int required;
            return int.TryParse(ReqCondition, out required) ? required : 0;
        }
    }
}
