/*
 * A task built from one config row, with its status, progress count and "new" flag. Id, Seq and
 * TaskType are read from the row on every access, and Init must run first to set the row and the
 * owning manager. Init restores the saved state keyed by Id. Complete, Click and Save send that
 * state back through the manager's transport. Status normally moves Undo → Doing → Complete →
 * Rewarded, and the enum order is what callers compare with < and >.
 */
using System.Collections;
using System.Collections.Generic;
using Common;

namespace TaskLib.Tasks
{
    public delegate void FetchRewardCallback(IDictionary result);

    public class TaskConditions
    {
        /// <summary>
        /// 当前进度: 计次任务为已计次数, 其余为最近一次上报的数值
        /// </summary>
        public int quantity;
    }

    /// <summary>
    /// A task built from one row of the "task" config, with its progress and state.
    /// </summary>
    public abstract class Task
    {
        /// <summary>
        /// These numbers are the saved "status" ints. Callers compare by order, for example Status
        /// &gt; Doing in AddDoingTask and Status &gt;= Complete in GetProgressStr.
        /// </summary>
        internal enum TaskStatus
        {
            Undo = 0,
            Doing = 1,
            Complete = 2,
            Rewarded = 3
        }

        private TaskManager _manager;
        /// <summary>
        /// Without saved progress a task counts as new; Init may overwrite this.
        /// </summary>
        private bool _isNew = true;

        internal TaskStatus Status;
        public TaskConditions Conditions = new TaskConditions();

        public IDictionary Config { get; private set; }

        public string Id
        {
            get { return Config.GetValue<string>("id"); }
        }

        public int Seq
        {
            get { return Config.GetValue<int>("seq"); }
        }

        /// <summary>"1" 成长, "2" 日常, "3" 成就</summary>
        public string TaskType
        {
            get { return Config.GetValue<string>("type"); }
        }

        internal void Init(TaskManager manager, IDictionary config, IDictionary progress)
        {
            _manager = manager;
            Config = config;
            // With no progress table or no entry for this Id, the task keeps Undo status and
            // quantity 0.
            IDictionary saved = progress == null ? null : progress.GetValue<IDictionary>(Id);
            if (saved != null)
            {
                Status = (TaskStatus)saved.GetValue<int>("status");
                Conditions.quantity = saved.GetValue<int>("quantity");
                // Older saves without "isNew" are treated as new.
                _isNew = saved.GetValueWithDefault("isNew", true);
            }
        }

        public bool IsNew()
        {
            return _isNew;
        }

        public void Click()
        {
            // Saves only on the first click after the task becomes new; later clicks send nothing.
            if (_isNew)
            {
                _isNew = false;
                Save();
            }
        }

        public bool IsDoing()
        {
            return Status == TaskStatus.Doing;
        }

        public bool CanGetReward()
        {
            return Status == TaskStatus.Complete;
        }

        public string GetProgressStr()
        {
            return GetProgressStr("/");
        }

        public abstract string GetProgressStr(string join);

        /// <summary>
        /// 领取奖励; the callback gets the data sent to the transport.
        /// </summary>
        public void FetchReward(FetchRewardCallback callback)
        {
            // Only a Complete task can send a reward request; any other status returns with no
            // callback.
            if (!CanGetReward()) return;
            var data = new Dictionary<string, object>()
            {
                { "TaskType", TaskType },
                { "taskId", Id },
                { "isforce", false },
            };
            _manager.Transport.FetchReward(data, result =>
            {
                // The status becomes Rewarded only when the transport answers, and the user
                // callback runs after that, so it sees the task as Rewarded.
                Status = TaskStatus.Rewarded;
                if (callback != null) callback(result);
            });
        }

        protected void Complete()
        {
            Status = TaskStatus.Complete;
            Save();
        }

        protected void Save()
        {
            var node = new Dictionary<string, object>()
            {
                { "TaskType", TaskType },
                { "status", (int)Status },
                { "quantity", Conditions.quantity },
                { "isNew", _isNew },
            };
            // Sends { Id: node } with the same status, quantity and isNew keys that Init reads
            // back, plus TaskType. The reply is ignored.
            _manager.Transport.SaveData(new Dictionary<string, object>() { { Id, node } }, data => { });
        }
    }
}
