using System.Collections.Generic;

namespace TaskLib
{
    /// <summary>
    /// 发给任务处理器的消息: 数据名与数值（多数为累计值），或多项数值放在 DataDic。
    /// </summary>
    public class MessageData
    {
        public string DataName;
        public string DataValue;
        public Dictionary<string, object> DataDic { get; private set; }

        public MessageData()
        {
            DataDic = new Dictionary<string, object>();
        }

        public static MessageData NewInstance()
        {
            return new MessageData();
        }

        /// <summary>
        /// Each task gets its own copy, since handlers rewrite DataName and DataValue.
        /// </summary>
        internal MessageData Clone()
        {
            return new MessageData() { DataName = DataName, DataValue = DataValue, DataDic = DataDic };
        }
    }
}
