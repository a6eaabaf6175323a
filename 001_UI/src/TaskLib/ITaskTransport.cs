using System.Collections.Generic;

namespace TaskLib
{
    public delegate void TaskTransportCallBack(Dictionary<string, object> data);

    /// <summary>
    /// 任务进度保存与领奖的通道（游戏里由 Common.TaskTransport 实现）。
    /// </summary>
    public interface ITaskTransport
    {
        /// <summary>data: { taskId: { "TaskType", "status", "quantity", "isNew" } }</summary>
        void SaveData(Dictionary<string, object> data, TaskTransportCallBack callBack);

        /// <summary>data: { "TaskType", "taskId", "isforce" }</summary>
        void FetchReward(Dictionary<string, object> data, TaskTransportCallBack callBack);
    }
}
