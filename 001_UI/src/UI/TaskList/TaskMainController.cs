/*
 * Runs the task screen. It has three tabs (growup, daily and achieve), and each tab fills a list
 * of task rows from the current task manager. Every switch of tab re-queries the tasks, recounts
 * the claimable ones for the tab badges, and redraws rows taken from a pool of cloned item
 * objects. Claiming a reward runs through FetchReward, which calls the task, shows a dialog built
 * from the row's quantities and rebuilds the current tab. The last created instance is published
 * through Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;
using PopupWindows;
using TaskLib;
using TaskLib.Tasks;
using UI.TaskList;
using UnityEngine;

using Linq = Common.Linq;
using Enumerable = Common.Linq.Enumerable;

namespace UI.TaskList {
    public class TaskMainController : MonoBehaviour {
        private static TaskMainController _instance;

        public GameObject TaskListPanel;
        public GameObject ItemGo;
        public UIButton DailyTaskBtn;
        public GameObject DailyTaskBtnPropNum;
        public UILabel DailyTaskBtnPropNumLabel;
        public UIButton GrowupTaskBtn;
        public GameObject GrowupTaskBtnPropNum;
        public UILabel GrowupTaskBtnPropNumLabel;
        public UIButton AchieveTaskBtn;
        public GameObject AchieveTaskBtnPropNum;
        public UILabel AchieveTaskBtnPropNumLabel;

        /// <summary>
        /// Rebuilt on each GetTaskList call and read by ShowTaskListByType for the chosen tab.
        /// </summary>
        public IList<Task> DailyTaskList = new List<Task>();
        public IList<Task> GrowupTaskList = new List<Task>();
        public IList<Task> AchieveTaskList = new List<Task>();

        public TabGroupButtons TGroupButtons;
        
        /// <summary>
        /// Number of claimable tasks in each list, counted by GetTaskList and shown as badges by
        /// UpdatePropNum.
        /// </summary>
        private int _growupTaskQty = 0;
        private int _dailyTaskQty = 0;
        private int _achieveTaskQty = 0;

        /// <summary>
        /// The underlying values, turned to strings through GetHashCode, are the type keys passed
        /// to GetVisibleList and compared with Task.TaskType.
        /// </summary>
        public enum TaskType {
            GrowupTask = 1,
            DailyTask = 2,
            AchieveTask = 3
        }

        public static TaskMainController Instance {
            get {
                return _instance;
            }
        }

        /// <summary>
        /// The tab last shown, which RefreshTaskList redraws and the level-gate message uses to
        /// restore the tab buttons.
        /// </summary>
        TaskType currTaskType = TaskType.GrowupTask;

        private void UpdateUi() {
            TaskManagerFactory.CurrentManager.RefreshTask();
            ShowTaskListByType(TaskType.GrowupTask);
        }

        /// <summary>
        /// Re-initialises only the first row whose task Id matches the changed task. Other rows
        /// keep their content.
        /// </summary>
        void OnTaskStatusChanged(Common.Event evt) {
            Task obj = evt.target as Task;
            if (obj != null) {
                if (TaskListPanel == null) {
                    return;
                }

                int childCount = TaskListPanel.transform.childCount;
                for (int i = childCount - 1; i >= 0; --i) {
                    Transform trans = TaskListPanel.transform.GetChild(i);
                    TaskListItem tli = trans.GetComponent<TaskListItem>();
                    if (tli != null) {
                        Task itemObj = tli.TaskObj;
                        if (itemObj != null && obj.Id == itemObj.Id) {
                            tli.Init(obj);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears and refills all three lists and their claimable counts. Daily tasks are loaded
        /// only at player level 24 or above.
        /// </summary>
        void GetTaskList() {
            _achieveTaskQty = 0;
            _dailyTaskQty = 0;
            _growupTaskQty = 0;

            DailyTaskList.Clear();
            GrowupTaskList.Clear();
            AchieveTaskList.Clear();

            const int CONST_SEQ_10 = 10;

            if (GlobalData.Player.Level >= 24) {
                // 获取日常任务
                IList<Task> dailyTasks = TaskManagerFactory.CurrentManager
                                                            .GetVisibleList(TaskType.DailyTask.GetHashCode().ToString());

                // Only tasks with a positive Seq are kept, in ascending order. The two loops then
                // take the first task with Seq 1 to 10 and the first with Seq above 10. For
                // example, Seq 3, 5, 12 and 14 give 3 and 12.
                List<Task> tasks = dailyTasks.Where(task => task.Seq > 0).OrderBy(t => t.Seq).ToList();

                if (tasks != null && tasks.Any()) {
                    foreach (Task task in tasks) {
                        if (task.Seq <= CONST_SEQ_10) {
                            DailyTaskList.Add(task);
                            if (task.CanGetReward()) {
                                _dailyTaskQty++;
                            }
                            break;
                        }
                    }

                    foreach (Task task in tasks) {
                        if (task.Seq > CONST_SEQ_10) {
                            DailyTaskList.Add(task);
                            if (task.CanGetReward()) {
                                _dailyTaskQty++;
                            }
                            break;
                        }
                    }
                }


                AddToDoingList(DailyTaskList);
            }

            // 获取成长任务
            IList<Task> growupTasks = TaskManagerFactory.CurrentManager
                                                        .GetVisibleList(TaskType.GrowupTask.GetHashCode().ToString());

            if (growupTasks != null && growupTasks.Count > 0) {
                AddToDoingList(growupTasks);
                // Tasks whose reward is claimable get key -1 and sort ahead of the rest.
                List<Task> lstGrowupTaskList = growupTasks.OrderBy(t => {
                    if (t.CanGetReward()) return -1; else return 1;
                }).ToList();
                
                foreach (var task in lstGrowupTaskList) {
                    if (task.CanGetReward()) {
                        _growupTaskQty++;
                    }
                    GrowupTaskList.Add(task);
                }
            }

            // 获取红包任务
            IList<Task> achieveTasks = TaskManagerFactory.CurrentManager
                                                        .GetVisibleList(TaskType.AchieveTask.GetHashCode().ToString());
            if (achieveTasks != null && achieveTasks.Any()) {
                AddToDoingList(achieveTasks);
                List<Task> lstGrowupTaskList = achieveTasks.OrderBy(t => {
                    if (t.CanGetReward()) return -1; else return 1;
                }).ToList();
                foreach (var task in lstGrowupTaskList) {
                    if (task.CanGetReward()) {
                        _achieveTaskQty++;
                    }
                    AchieveTaskList.Add(task);
                }
            }

        }

        void UpdatePropNum() {
            if (_achieveTaskQty > 0) {
                AchieveTaskBtnPropNum.SetActive(true);
                AchieveTaskBtnPropNumLabel.text = Convert.ToString(_achieveTaskQty);
            }
            else {
                AchieveTaskBtnPropNum.SetActive(false);
            }

            if (_dailyTaskQty > 0) {
                DailyTaskBtnPropNum.SetActive(true);
                DailyTaskBtnPropNumLabel.text = Convert.ToString(_dailyTaskQty);
            }
            else {
                DailyTaskBtnPropNum.SetActive(false);
            }

            if (_growupTaskQty > 0) {
                GrowupTaskBtnPropNum.SetActive(true);
                GrowupTaskBtnPropNumLabel.text = Convert.ToString(_growupTaskQty);
            }
            else {
                GrowupTaskBtnPropNum.SetActive(false);
            }

            // The total of all three counts is capped at 9. For example, 4 + 3 + 5 = 12 stores 9.
            int propNum = _achieveTaskQty + _dailyTaskQty + _growupTaskQty;
            if (propNum > 9)
                propNum = 9;

            GlobalData.Player.TaskCompleteCount = propNum;
        }

        /// <summary>
        /// Order matters: the lists and counts are rebuilt before the chosen list is drawn.
        /// </summary>
        void ShowTaskListByType(TaskType type) {
            Waiting.Display();
            currTaskType = type;
            GetTaskList();
            UpdatePropNum();
            switch (type) {
                case TaskType.DailyTask:
                    ShowTaskList(DailyTaskList);
                    break;
                case TaskType.GrowupTask:
                    ShowTaskList(GrowupTaskList);
                    break;
                case TaskType.AchieveTask:
                    ShowTaskList(AchieveTaskList);
                    break;
            }
            Waiting.RemoveAll();
        }

        void AddToDoingList(IList<Task> taskList) {
            if (taskList != null) {
                foreach (Task task in taskList) {
                    TaskManagerFactory.CurrentManager.AddDoingTask(task);
                }
            }
        }

        /// <summary>
        /// Opens the daily tab after 0.3 seconds through Invoke, which finds the method by name, so
        /// renaming OnShowDailyTaskBtnClick breaks this call.
        /// </summary>
        public void DelayCallForDailyTask() {
            GameLog.Log("DelayCallForDailyTask");
            this.Invoke("OnShowDailyTaskBtnClick", 0.3f);
        }

        void OnShowDailyTaskBtnClick() {
            if (Common.GlobalData.Player.Level < 24) {
                MessageBox.PopupClosableInfo(
                    string.Format("日常任务{0}级开放, 请努力升级~", 24),
                    (MessageBox.ButtonType btnType) => {
                        // When the gate message closes, the tab buttons are set back to the
                        // current list: index 2 for growup and 0 for achieve. Index 1 is the daily
                        // tab.
                        if (currTaskType == TaskType.GrowupTask) {
                            this.UpdateTabGroupButtons(2);                            
                        } 
                        else if(currTaskType == TaskType.AchieveTask){
                            this.UpdateTabGroupButtons(0);                            
                        }
                        return;
                    }, null);
            }
            else {
                Waiting.Display();
                ShowTaskListByType(TaskType.DailyTask);
                Waiting.RemoveAll();
                Common.EventDespatcher.Instance.despatch("gui_task_into_daily", new object());
                this.UpdateTabGroupButtons(1);
            }
        }

        void OnShowGrowupTaskBtnClick() {
            Waiting.Display();
            ShowTaskListByType(TaskType.GrowupTask);
            Waiting.RemoveAll();
        }

        void OnShowAchieveTaskBtnClick() {
            Waiting.Display();
            ShowTaskListByType(TaskType.AchieveTask);
            Waiting.RemoveAll();
        }

        /// <summary>
        /// Hides every pooled row, then activates and binds one row for each task by index. Pooled
        /// rows beyond the list's length stay hidden.
        /// </summary>
        void ShowTaskList(IList<Task> taskList) {
            Waiting.Display();
            RemoveAllItems();

            if (taskList != null && taskList.Count > 0) {
                int K = taskList.Count;
                for (int k = 0; k < K; k++) {
                    GameObject item = GetItemGoFromPool(k);

                    if (item != null) {
                        item.SetActive(true);

                        GlobalUtils.AddGameObjectChild(item, TaskListPanel, false);

                        TaskListItem tli = item.GetComponent<TaskListItem>();

                        tli.Init(taskList[k]);
                        UIGrid grid = tli.RewardsList.GetComponent<UIGrid>();
                        grid.repositionNow = true;
                    }
                }

                UITable table = TaskListPanel.GetComponent<UITable>();
                table.Reposition();
            }
            Waiting.RemoveAll();
        }

        private void RemoveAllItems() {
            InactiveGoPool();
        }

        /// <summary>
        /// Called through SendMessageUpwards from TaskListItem.OnItemClick. The quantities come
        /// from the row, so they reflect its last UpdateContent.
        /// </summary>
        void FetchReward(TaskListItem taskItem) {
            Waiting.Display();
            Task task = taskItem.TaskObj;
            if (task != null) {
                task.FetchReward((IDictionary result) => {
                    DataTracking.MissionComplete("TASK_COMPLETE_TYPE_" + task.TaskType + "_ID_" + task.Id);
                    // Lowers the badge total stored by UpdatePropNum, never below 0.
                    if (GlobalData.Player.TaskCompleteCount > 0) {
                        GlobalData.Player.TaskCompleteCount--;
                    }
                    Waiting.RemoveAll();
                    List<RewardItemObj> rewards = new List<RewardItemObj>();
                    if (taskItem.GradeQty > 0) {
                        rewards.Add(RewardItemObj.CreateFromItem("unionGrade", taskItem.GradeQty));
                    }

                    if (taskItem.GoldQty > 0) {
                        rewards.Add(RewardItemObj.CreateFromItem("gold", taskItem.GoldQty));
                    }

                    if (taskItem.ExpQty > 0) {
                        rewards.Add(RewardItemObj.CreateFromItem("exp", taskItem.ExpQty));
                    }

                    if (taskItem.CoinQty > 0) {
                        rewards.Add(RewardItemObj.CreateFromItem("coin", taskItem.CoinQty));
                    }

                    if (taskItem.XHQty > 0) {
                        rewards.Add(RewardItemObj.CreateFromItem("31005", taskItem.XHQty));
                    }

                    MessageBox.PopupRewardDialog(
                            rewards, null, null, null);
                    // Rebuilds the current tab, which also recomputes the counts and re-binds
                    // every row.
                    RefreshTaskList();

                });
                // Dispatched once task.FetchReward returns, whether or not the callback has run
                // yet.
                Common.EventDespatcher.Instance.despatch("gui_task_complete", new object());
            }
        }

        void RefreshTaskList() {
            TaskManagerFactory.CurrentManager.RefreshTask();
            ShowTaskListByType(currTaskType);
        }

        /// <summary>
        /// Index i reuses the i-th pooled row when one exists. Otherwise it clones ItemGo and
        /// appends the clone, so the pool only grows.
        /// </summary>
        private GameObject GetItemGoFromPool(int i) {
            GameObject retObj;

            if (i < ItemGoPool.Count) {
                retObj = ItemGoPool[i];
                retObj.SetActive(true);
            }
            else {
                // The template is activated briefly so the clone is created active and its Awake
                // runs immediately, then the template is hidden again.
                ItemGo.SetActive(true);
                retObj = (GameObject)Instantiate(ItemGo);
                ItemGo.SetActive(false);
                ItemGoPool.Add(retObj);
            }

            return retObj;
        }

        private void InactiveGoPool() {
            foreach (GameObject go in ItemGoPool) {
                go.SetActive(false);
            }
        }

        /// <summary>
        /// Rows are never destroyed. InactiveGoPool only hides them so GetItemGoFromPool can reuse
        /// them.
        /// </summary>
        IList<GameObject> ItemGoPool = new List<GameObject>();

        public void BackToMain() {
            Navigation.Instance.DisplayMainPage();
        }

        /// <summary>
        /// Sets the selected index and marks only that switch button as selected, with all the
        /// others unselected.
        /// </summary>
        private void UpdateTabGroupButtons(int idx) {
            this.TGroupButtons.SelectedIdx = idx;
            SwitchButtonComp[] swtBtns = TGroupButtons.switchBtns;
            for (int i = 0; i < swtBtns.Length; i++) {
                if (i == idx) {
                    swtBtns[i].ButtonStatus =
                                 SwitchButtonComp.ButtonType.Selected;
                }
                else {
                    swtBtns[i].ButtonStatus =
                                 SwitchButtonComp.ButtonType.Unselected;
                }
            }         
        }

        #region UI Binding

        // Use this for initialization
        void Start() {
            // Builds the initial growup list before hiding the template, so the first clones are
            // made while ItemGo is still active.
            UpdateUi();
            ItemGo.SetActive(false);
        }

        // Update is called once per frame
        void Update() {

        }

        void Awake() {
            // Each Awake replaces the static instance, so Instance returns the most recently
            // awakened controller.
            _instance = this;
        }
        #endregion
    }
}
