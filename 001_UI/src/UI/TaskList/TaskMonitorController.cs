/*
 * Keeps a badge showing how many tasks have a reward ready, capped at 9. On start it shows the
 * count saved in player data, then polls every 30 seconds after a 5 second delay. Each poll
 * refreshes the task manager, counts claimable tasks, saves the count back to player data and
 * shows or hides the badge. Counting also registers the visible daily, growth and achievement
 * tasks with the manager as doing tasks.
 */
using System;
using System.Collections.Generic;
using Common.Linq;
using Common;
using TaskLib;
using TaskLib.Tasks;
using UnityEngine;



namespace UI.TaskList
{
    public class TaskMonitorController : MonoBehaviour
    {
        public GameObject TaskButton;
        public GameObject PromptNumGo;
        public UILabel TaskNum;

        private int _taskQty = 0;

        /// <summary>
        /// 检查任务状态
        /// </summary>
        private void CheckTaskStatus()
        {
            // The manager is refreshed before counting so that CanGetReward reflects current
            // progress.
            TaskManagerFactory.CurrentManager.RefreshTask();
            _taskQty = CountNewTasks();
            // Saving the count lets the next controller instance show it at once in StartCheck,
            // before its first poll.
            GlobalData.Player.TaskCompleteCount = _taskQty;
            if (_taskQty > 0)
            {
                PromptNumGo.SetActive(true);
                TaskNum.text = System.Convert.ToString(_taskQty);
            }
            else
            {
                PromptNumGo.SetActive(false);
            }
        }

        /// <summary>
        /// Checks daily, then growth, then achievement tasks, and stops as soon as the count
        /// reaches 9, so later groups are then not registered.
        /// </summary>
        private int CountNewTasks()
        {
            int count = 0;

            TaskManager taskmanager = TaskManagerFactory.CurrentManager;
            //结算本日任务
            List<Task> TaskDailyList = taskmanager.GetVisibleList(TaskMainController.TaskType.DailyTask.GetHashCode().ToString());
            // Daily tasks count only from player level 24, and only those with a positive Seq.
            if (GlobalData.Player.Level >= 24)
            {
                List<Task> seqTaskList = TaskDailyList.Where(task => task.Seq > 0).ToList();
                seqTaskList = seqTaskList.OrderBy(t => t.Seq).ToList();
                if (seqTaskList.Count > 0)
                {
                    // All ordered daily tasks are registered, but only the one with the lowest Seq
                    // can add to the count, so daily tasks add at most 1.
                    Task firstTask = seqTaskList.First();
                    foreach (Task dailyTask in seqTaskList)
                    {
                        TaskManagerFactory.CurrentManager.AddDoingTask(dailyTask);
                    }
                    if (firstTask.CanGetReward())
                    {
                        ++count;
                        if (count >= 9)
                        {
                            return count;
                        }
                    }
                }
            }

            //结算成长任务
            List<Task> growupTaskList = taskmanager.GetVisibleList(TaskMainController.TaskType.GrowupTask.GetHashCode().ToString());
            foreach (Task taskAchieve in growupTaskList)
            {
                TaskManagerFactory.CurrentManager.AddDoingTask(taskAchieve);
                // Each growth task is registered before its reward check; for example, 3 ready
                // growth tasks after 1 daily task give 4.
                if (taskAchieve.CanGetReward())
                {
                    ++count;
                    if (count >= 9)
                    {
                        return count;
                    }
                }
            }

            //结算成就任务
            List<Task> tasks = TaskManagerFactory.CurrentManager.GetVisibleList(TaskMainController.TaskType.AchieveTask.GetHashCode().ToString());
            foreach (var item in tasks)
            {
                // Achievement tasks follow the same pattern; the cap check keeps the badge at 9
                // even if more are ready.
                TaskManagerFactory.CurrentManager.AddDoingTask(item);
                if (item.CanGetReward())
                {
                    ++count;
                    if (count >= 9)
                    {
                        return count;
                    }
                }
            }

            return count;
        }

        private void StartCheck()
        {
            // Showing the saved count first avoids an empty badge for the 5 seconds before the
            // first repeating CheckTaskStatus call.
            _taskQty = GlobalData.Player.TaskCompleteCount;
            if (_taskQty > 0)
            {
                PromptNumGo.SetActive(true);
                TaskNum.text = System.Convert.ToString(_taskQty);
            }
            else
            {
                PromptNumGo.SetActive(false);
            }
            //定时每30秒检测一次
            InvokeRepeating("CheckTaskStatus", 5.0f, 30.0f);

        }

        void Start()
        {
            StartCheck();
        }

        void Update()
        {

        }

        void Awake()
        {

        }

    }
}
