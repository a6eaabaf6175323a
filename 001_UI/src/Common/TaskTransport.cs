/*
 * Implements the task library's transport by forwarding task saves and reward claims to
 * RemoteClient, choosing the daily-task or the regular-task call from the TaskType value. That
 * value is compared as a string against the DailyTask enum's hash code, which for an int-based
 * enum is its underlying number. Both methods pass the original data dictionary back to the
 * callback, not the server result.
 */
using System.Collections.Generic;
using UI.TaskList;

namespace Common
{
    public class TaskTransport : TaskLib.ITaskTransport
    {
        public void SaveData(Dictionary<string,object> data, TaskLib.TaskTransportCallBack callBack)
        {
            var Type = data.GetValue<string >("TaskType");

            // Each nested dictionary overwrites Type in turn, so the last entry enumerated decides
            // which remote call is used, not the top-level TaskType.
            foreach (KeyValuePair<string, object> item in data)
            {
                 Dictionary<string, object> node = item.Value as Dictionary<string,object>;
                 Type = node.GetValue<string>("TaskType");
            }
            GameLog.Log("TaskTransport SaveData type: " + Type);
            if(TaskMainController.TaskType.DailyTask.GetHashCode().ToString().Equals(Type)){
                GameLog.Log("TaskTransport SaveDailyTask type: " + Type);
                RemoteClient.Instance.SaveDailyTask(data, (RemoteService.RemoteServiceResponseResult result) =>
                {
                    callBack(data);
                });      
            }else{
                GameLog.Log("TaskTransport SaveTask type: " + Type);
                RemoteClient.Instance.SaveTask(data, (RemoteService.RemoteServiceResponseResult result) =>
                {
                    callBack(data);
                });
            }
        }

        public void FetchReward(Dictionary<string,object> data, TaskLib.TaskTransportCallBack callBack)
        {            
            var Type = data.GetValue<string>("TaskType");
            var taskId = data.GetValue<string>("taskId");
            // isforce reaches only the regular CompleteTask call; the daily path ignores it.
            var isforce = data.GetValue<bool>("isforce");
            if(TaskMainController.TaskType.DailyTask.GetHashCode().ToString().Equals(Type)){
                RemoteClient.Instance.CompleteDailyTask(taskId, (RemoteService.RemoteServiceResponseResult result) =>
                {
                    callBack(data);
                });                
            }else{
                RemoteClient.Instance.CompleteTask(taskId, isforce, (RemoteService.RemoteServiceResponseResult result) =>
                {  
                    callBack(data);                
                });
            }
        }
    }
}
