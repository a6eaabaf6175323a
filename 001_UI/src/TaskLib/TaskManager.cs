/*
 * Builds one Task per row of the task config and sends handler messages to the tasks in progress.
 * The constructor picks each row's class from RegisterTypeDict by its msgType, falling back to
 * SimpleTask, and lets Task.Init restore saved progress. Only SimpleTask instances are kept in the
 * doing list, which FireTask, RefreshTask and AddDoingTask use. Every handler call goes through
 * Run, so an exception is logged and the remaining tasks still run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using TaskLib.Tasks;

namespace TaskLib
{
    /// <summary>
    /// Holds every task of the "task" config and routes fired messages to the doing tasks.
    /// </summary>
    public class TaskManager
    {
        /// <summary>
        /// All tasks in config order; GetVisibleList keeps this order.
        /// </summary>
        private readonly List<Task> _tasks = new List<Task>();
        /// <summary>
        /// Lookup by task id for preTask checks. With a duplicate id the later row wins here, while
        /// both rows stay in _tasks.
        /// </summary>
        private readonly Dictionary<string, Task> _taskDict = new Dictionary<string, Task>();
        /// <summary>
        /// Tasks that were Doing when they were added. It is pruned only in RefreshTask, so it can
        /// still hold finished tasks; FilterTask ignores those through its own IsDoing check.
        /// </summary>
        private readonly List<SimpleTask> _doingTasks = new List<SimpleTask>();

        internal ITaskTransport Transport { get; private set; }

        internal TaskManager(TaskManagerConfig config)
        {
            Transport = config.TaskTransport;
            if (config.TasksConfig == null) return;
            foreach (IDictionary row in config.TasksConfig)
            {
                // 按 msgType 找处理器类, 未登记的用 SimpleTask
                Type type;
                string handler = row.GetValue<string>("msgType");
                if (handler == null || config.RegisterTypeDict == null || !config.RegisterTypeDict.TryGetValue(handler, out type))
                {
                    type = typeof(SimpleTask);
                }
                Task task = (Task)Activator.CreateInstance(type);
                task.Init(this, row, config.TaskProgress);
                _tasks.Add(task);
                _taskDict[task.Id] = task;
                if (task.IsDoing() && task is SimpleTask)
                {
                    _doingTasks.Add((SimpleTask)task);
                }
            }
        }

        /// <summary>
        /// 把消息发给该处理器的进行中任务
        /// </summary>
        public void FireTask(string msgType, MessageData msg)
        {
            if (msg == null) return;
            // Iterates a copy, so a handler that changes the doing list (for example through
            // AddDoingTask) does not break the loop.
            foreach (SimpleTask task in _doingTasks.ToArray())
            {
                if (task.MsgType == msgType)
                {
                    // Each task gets its own clone, so one handler's edits to DataName or
                    // DataValue don't reach the next task. DataDic is shared by all clones,
                    // because Clone reuses the same dictionary.
                    Run(task, () => task.FilterTask(msgType, msg.Clone()));
                }
            }
        }

        /// <summary>
        /// 进行中的任务重新上报当前数值
        /// </summary>
        public void RefreshTask()
        {
            // Drops tasks that have completed since they were added, before asking the rest to
            // report again.
            _doingTasks.RemoveAll(task => !task.IsDoing());
            foreach (SimpleTask task in _doingTasks.ToArray())
            {
                Run(task, task.OnStart);
            }
        }

        public void AddDoingTask(Task task)
        {
            SimpleTask simpleTask = task as SimpleTask;
            // Undo and Doing tasks are accepted; Complete and Rewarded are refused because they
            // rank above Doing in the enum. A task already in the list is not added or started
            // twice.
            if (simpleTask == null || simpleTask.Status > Task.TaskStatus.Doing || _doingTasks.Contains(simpleTask)) return;
            simpleTask.Status = Task.TaskStatus.Doing;
            _doingTasks.Add(simpleTask);
            Run(simpleTask, simpleTask.OnStart);
        }

        /// <summary>
        /// 该类型下未领奖、且前置任务 (preTask) 已领奖的任务, 按配置顺序
        /// </summary>
        public List<Task> GetVisibleList(string taskType)
        {
            return _tasks.FindAll(task =>
            {
                if (task.TaskType != taskType || task.Status == Task.TaskStatus.Rewarded) return false;
                string preTask = task.Config.GetValue<string>("preTask");
                Task pre;
                // A task is visible when it has no preTask, when its preTask id matches no task,
                // or when that task is Rewarded. Example: if preTask "101" is still Complete, this
                // task stays hidden.
                return string.IsNullOrEmpty(preTask) || !_taskDict.TryGetValue(preTask, out pre) || pre.Status == Task.TaskStatus.Rewarded;
            });
        }

        private static void Run(Task task, Action action)
        {
            // 单个处理器出错不影响其它任务与调用方
            try
            {
                action();
            }
            catch (Exception e)
            {
                GameLog.LogError("Task " + task.Id + ": " + e.Message);
            }
        }
    }
}
