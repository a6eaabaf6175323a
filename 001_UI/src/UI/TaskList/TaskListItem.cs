/*
 * Builds one row of the task list from a Task: it shows the new and completed badges, a title with
 * progress, the description, and one reward icon for each positive reward amount. The reward
 * amounts come from the task's "rewards" config string, and daily tasks replace some of them with
 * values from the player-level and sequence configs. Init must run first: it stores the task, sets
 * up a click tween that expands or collapses ItemSub, clears old reward icons and calls
 * UpdateContent. A click either asks an ancestor to claim the reward or toggles the row's detail
 * panel. The parent controller reads the quantity fields when it builds the reward dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using TaskLib;
using TaskLib.Tasks;
using UI;
using UI.TaskList;
using UnityEngine;

using Enumerable = Common.Linq.Enumerable;

namespace UI.TaskList {
    public class TaskListItem : MonoBehaviour {
        /// <summary>
        /// Badges shown by UpdateContent: IconNew while the task reports IsNew, IconCompleted while
        /// its reward can be claimed.
        /// </summary>
        public UISprite IconNew;
        public UISprite IconInDoing;
        public UISprite IconCompleted;
        /// <summary>
        /// Parent of the reward icons; it needs a UIGrid, which UpdateContent tells to reposition
        /// after it adds icons.
        /// </summary>
        public GameObject RewardsList;
        /// <summary>
        /// Template for one reward icon, hidden in Awake. Each clone is activated on its own before
        /// UpdateUI is called on its TaskListItemReward.
        /// </summary>
        public GameObject RewardGo;
        public UILabel TaskTitleLabel;
        public UILabel TaskDescLabel;
        /// <summary>
        /// Set by Init. OnItemClick and UpdateContent do nothing while it is null.
        /// </summary>
        public Task TaskObj;
        /// <summary>
        /// Detail panel that the UIButtonTween added in Init toggles on click. It starts hidden.
        /// </summary>
        public GameObject ItemSub;

        /// <summary>
        /// Reward amounts for the current task. UpdateContent rebuilds them on every call, and
        /// TaskMainController.FetchReward reads them to fill the reward dialog, so they must match
        /// the icons shown.
        /// </summary>
        public int GradeQty;
        public int GoldQty;
        public int ExpQty;
        public int XHQty;
        public int CoinQty;

        /// <summary>
        /// Set in Init, either from an existing component or from a newly added one. PlayToggle and
        /// the click toggle do nothing until it exists.
        /// </summary>
        private UIButtonTween uiBtnTween;

        #region UI Binding

        void Start() {
        }

        // Update is called once per frame
        void Update() {
        }

        /// <summary>
        /// Hides the reward template and the detail panel, and zeroes the quantities before any
        /// task is bound.
        /// </summary>
        void Awake() {
            RewardGo.SetActive(false);
            ItemSub.SetActive(false);
            NGUITools.SetActive(IconInDoing.gameObject, false);
            GoldQty = 0;
            ExpQty = 0;
            CoinQty = 0;
            XHQty = 0;
        }

        void OnItemClick() {
            if (TaskObj != null) {
                // Read before Click() so the new badge is hidden based on the state the task had
                // before this click.
                bool isNew = TaskObj.IsNew();

                TaskObj.Click();

                if (TaskObj.CanGetReward()) {
                    // SendMessageUpwards searches this object and its ancestors for a FetchReward
                    // method, such as TaskMainController.FetchReward, and passes this row as the
                    // argument.
                    SendMessageUpwards("FetchReward", this);
                }
                else {
                    // 点任务，切换当前状态
                    if (uiBtnTween != null) {
                        GameLog.Log("play tween");

                        GameLog.Log("play tween : " + uiBtnTween.enabled);

                        PlayToggle();

                        // Toggles every active sibling row whose ItemSub is currently shown, so
                        // that open rows play their tween again. The loop also visits this row.
                        int childCount = this.transform.parent.childCount;
                        for (int i = childCount - 1; i >= 0; --i) {
                            TaskListItem tli =
                                transform.parent.GetChild(i).GetComponent<TaskListItem>();
                            if (tli != null && tli.gameObject.activeSelf && tli.ItemSub.activeSelf) {
                                tli.PlayToggle();
                            }
                        }
                    }
                    if (isNew) {
                        IconNew.gameObject.SetActive(false);
                    }
                }
                
                DataTracking.SendBtnClickEvent("点击任务", TrackingModule.任务);
                DataTracking.SendTrackingEvent("点击任务" + TaskObj.Id, TrackingParam.跟踪3级, TrackingModule.跟踪);
                EventDespatcher.Instance.despatch("gui_task_accept", gameObject);
            }
        }

        /// <summary>
        /// Rebuilds the row's display from TaskObj. It adds reward icons without removing old ones,
        /// which is why Init clears RewardsList before it calls this method.
        /// </summary>
        public void UpdateContent() {
            if (TaskObj != null) {
                // Zeroed first so that a reward missing from this task's config cannot keep an
                // amount left over from an earlier task.
                GradeQty = 0;
                GoldQty = 0;
                ExpQty = 0;
                CoinQty = 0;
                XHQty = 0;

                NGUITools.SetActive(IconNew.gameObject, TaskObj.IsNew());

                NGUITools.SetActive(IconCompleted.gameObject, TaskObj.CanGetReward());

                if (TaskObj.IsDoing()) {
                    if (TaskObj.CanGetReward()) {
                        NGUITools.SetActive(IconCompleted.gameObject, true);
                    }
                    else {
                        NGUITools.SetActive(IconCompleted.gameObject, false);
                    }
                }

                TaskTitleLabel.text = TaskObj.Config.GetValue<string>("name") + "(" + TaskObj.GetProgressStr() + ")";
                TaskDescLabel.text = TaskObj.Config.GetValue<string>("desc");

                IDictionary rewardsDict = GetTaskRewardsDict();
                string goldRewardStr = rewardsDict.GetValue<string>("gold");
                string expRewardStr = rewardsDict.GetValue<string>("exp");
                string coinRewardStr = rewardsDict.GetValue<string>("coin");
                string xhRewardStr = rewardsDict.GetValue<string>("xh");

                // Convert.ToInt32 throws on text that is not a number. An empty or missing entry
                // leaves the quantity at 0.
                if (!string.IsNullOrEmpty(goldRewardStr)) {
                    GoldQty = Convert.ToInt32(goldRewardStr);
                }

                if (!string.IsNullOrEmpty(expRewardStr)) {
                    ExpQty = Convert.ToInt32(expRewardStr);
                }

                if (!string.IsNullOrEmpty(coinRewardStr)) {
                    CoinQty = Convert.ToInt32(coinRewardStr);
                }

                if (!string.IsNullOrEmpty(xhRewardStr)) {
                    XHQty = Convert.ToInt32(xhRewardStr);
                }

                GameLog.Log(
                    string.Format("Task name: {0}, Gold:{1}, Exp: {2} Coin:{3}, XH:{4}",
                        TaskTitleLabel.text, GoldQty, ExpQty, CoinQty, XHQty
                    ));

                // 日常任务经验金币根据任务次序和玩家等级乘以相应系数
                if (TaskMainController.TaskType.DailyTask.GetHashCode().ToString().Equals(TaskObj.TaskType)) {
                    IDictionary rewardsRateConfig = ConfigUtil.GetConfig<IDictionary>("main/dailyTaskRewardsRate");
                    // Sequences up to the number of entries in dailyTaskRewardsRate use the
                    // level-based gold and exp rates. Higher sequences fall to the union branch,
                    // which reads its rate entry at Seq - 10. For example, Seq 12 reads
                    // "main/unionDailyTaskRewardsRate/2".
                    if (TaskObj.Seq <= rewardsRateConfig.Count) {
                        // 取当前玩家等级对应的冒险奖励
                        IDictionary dailyTaskRewardsD = ConfigUtil.GetConfig<IDictionary>("main/dailyTaskRewards/" + GlobalData.Player.Level);
                        // 根据任务次序获取对应冒险经验和金币的倍数
                        IDictionary dailyTaskRewardsRateD = ConfigUtil.GetConfig<IDictionary>("main/dailyTaskRewardsRate/" + TaskObj.Seq);

                        // 初始
                        int goldBase = 0;
                        int expBase = 0;
                        int coinBase = 0;
                        // The defaults scale a base to 1%. Goldbase 500 with no goldRate entry
                        // gives CeilToInt(5.0) = 5.
                        float goldRate = 0.01f;
                        float expRate = 0.01f;

                        if (dailyTaskRewardsD.Contains("gold")) {
                            goldBase = dailyTaskRewardsD.GetValue<int>("gold");
                        }

                        if (dailyTaskRewardsD.Contains("exp")) {
                            expBase = dailyTaskRewardsD.GetValue<int>("exp");
                        }

                        if (dailyTaskRewardsRateD.Contains("coin")) {
                            coinBase = dailyTaskRewardsRateD.GetValue<int>("coin");
                        }

                        if (dailyTaskRewardsRateD.Contains("expRate")) {
                            expRate = dailyTaskRewardsRateD.GetValue<float>("expRate");
                        }

                        if (dailyTaskRewardsRateD.Contains("goldRate")) {
                            goldRate = dailyTaskRewardsRateD.GetValue<float>("goldRate");
                        }

                        // The result is rounded up. For example, gold 333 at rate 1.5 gives 499.5,
                        // which becomes 500. Gold, exp and coin from the reward string are
                        // replaced here, and XH keeps its string value.
                        GoldQty = Convert.ToInt32(Mathf.CeilToInt(goldBase * goldRate));
                        ExpQty = Convert.ToInt32(Mathf.CeilToInt(expBase * expRate));
                        CoinQty = Convert.ToInt32(coinBase);
                    }
                    else {
                        // This branch sets grade, exp and coin directly with no rate. GoldQty and
                        // XHQty keep the values parsed from the reward string.
                        IDictionary dailyTaskRewardsD = ConfigUtil.GetConfig<IDictionary>("main/unionDailyTaskRewards/" + GlobalData.Player.Level);
                        // 根据任务次序获取对应冒险经验和金币的倍数
                        IDictionary dailyTaskRewardsRateD = ConfigUtil.GetConfig<IDictionary>("main/unionDailyTaskRewardsRate/" + (TaskObj.Seq - 10));

                        // 初始
                        int gradeBase = 0;
                        int expBase = 0;
                        int coinBase = 0;

                        if (dailyTaskRewardsD.Contains("exp")) {
                            expBase = dailyTaskRewardsD.GetValue<int>("exp");
                        }

                        if (dailyTaskRewardsRateD.Contains("grade")) {
                            gradeBase = dailyTaskRewardsRateD.GetValue<int>("grade");
                        }

                        if (dailyTaskRewardsRateD.Contains("coin")) {
                            coinBase = dailyTaskRewardsRateD.GetValue<int>("coin");
                        }

                        GradeQty = gradeBase;
                        ExpQty = expBase;
                        CoinQty = coinBase;
                    }

                }

                // One cloned icon for each positive amount, always in the order grade, gold, exp,
                // coin, XH.
                if (GradeQty > 0) {
                    GameObject itemObj = (GameObject)Instantiate(RewardGo);
                    if (itemObj != null) {
                        itemObj.SetActive(true);
                        TaskListItemReward tlir =
                            itemObj.GetComponent<TaskListItemReward>();
                        tlir.UpdateUI("Icon_UionScore",
                                Convert.ToString(GradeQty)
                            );
                    }
                    GlobalUtils.AddGameObjectChild(itemObj, RewardsList, true);
                }

                if (GoldQty > 0) {
                    GameObject itemObj = (GameObject)Instantiate(RewardGo);
                    if (itemObj != null) {
                        itemObj.SetActive(true);
                        TaskListItemReward tlir =
                            itemObj.GetComponent<TaskListItemReward>();
                        tlir.UpdateUI("Icon_Coin_B",
                                Convert.ToString(GoldQty)
                            );
                    }
                    GlobalUtils.AddGameObjectChild(itemObj, RewardsList, true);
                }

                if (ExpQty > 0) {
                    GameObject itemObj = (GameObject)Instantiate(RewardGo);
                    if (itemObj != null) {
                        itemObj.SetActive(true);
                        TaskListItemReward tlir =
                            itemObj.GetComponent<TaskListItemReward>();
                        tlir.UpdateUI("exp",
                                Convert.ToString(ExpQty)
                            );
                    }
                    GlobalUtils.AddGameObjectChild(itemObj, RewardsList, true);
                }

                if (CoinQty > 0) {
                    GameObject itemObj = (GameObject)Instantiate(RewardGo);
                    if (itemObj != null) {
                        itemObj.SetActive(true);
                        TaskListItemReward tlir =
                            itemObj.GetComponent<TaskListItemReward>();
                        tlir.UpdateUI("Icon_Cash",
                                Convert.ToString(CoinQty)
                            );
                    }
                    GlobalUtils.AddGameObjectChild(itemObj, RewardsList, true);
                }

                if (XHQty > 0) {
                    GameObject itemObj = (GameObject)Instantiate(RewardGo);
                    if (itemObj != null) {
                        itemObj.SetActive(true);
                        TaskListItemReward tlir =
                            itemObj.GetComponent<TaskListItemReward>();
                        tlir.UpdateUI("Icon_StarSoul",
                                Convert.ToString(XHQty)
                            );
                    }
                    GlobalUtils.AddGameObjectChild(itemObj, RewardsList, true);
                }


                UIGrid grid = RewardsList.GetComponent<UIGrid>();
                grid.repositionNow = true;

                if (uiBtnTween != null) {
                    // The expand tween is turned off while the reward is claimable, so the click
                    // goes only to claiming the reward.
                    uiBtnTween.enabled = !TaskObj.CanGetReward();
                }
            }
        }
        
        /// <summary>
        /// Parses a string such as "gold,100|exp,50" into gold → "100" and exp → "50". Pieces
        /// without exactly one comma are skipped, and when a key repeats, the later value wins.
        /// </summary>
        IDictionary GetTaskRewardsDict() {
            IDictionary rewardsDict = new Dictionary<string, string>();
            string rewardsStr = TaskObj.Config.GetValue<string>("rewards");
            string[] rewardGroup = rewardsStr.Split('|');
            for (int i = 0, len = rewardGroup.Length; i < len; ++i) {
                string rewardItemStr = rewardGroup[i];
                string[] rewardItem = rewardItemStr.Split(',');
                if (rewardItem.Length == 2) {
                    rewardsDict[rewardItem[0]] = rewardItem[1];
                }
            }
            return rewardsDict;
        }

        /// <summary>
        /// Binds a task and resets the row. It is called for new rows and again when a pooled row
        /// is reused or a task's status changes.
        /// </summary>
        public void Init(Task obj) {
            TaskObj = obj;
            this.uiBtnTween = this.gameObject.GetComponent<UIButtonTween>();
            if (this.uiBtnTween == null) {
                // A new tween toggles ItemSub on click and disables it after playing in reverse. A
                // UIButtonTween that already exists is reused without changing its settings.
                this.uiBtnTween = this.gameObject.AddComponent<UIButtonTween>();
                this.uiBtnTween.enabled = true;
                this.uiBtnTween.tweenGroup = 0;
                this.uiBtnTween.tweenTarget = ItemSub;

                this.uiBtnTween.trigger = AnimationOrTween.Trigger.OnClick;
                this.uiBtnTween.playDirection = AnimationOrTween.Direction.Toggle;
                this.uiBtnTween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
                this.uiBtnTween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
            }

            int childCount = RewardsList.transform.childCount;
            // The loop stops above index 0, so the first child of RewardsList is kept while all
            // later reward icons are destroyed.
            for (int i = childCount - 1; i > 0; --i) {
                Destroy(RewardsList.transform.GetChild(i).gameObject);
            }

            UpdateContent();

            // A reused row that was left open is played back and hidden, so every bound row starts
            // collapsed.
            if (ItemSub.activeSelf) {
                PlayToggle();

                ItemSub.SetActive(false);
            }
        }

        public void PlayToggle() {
            if (this.uiBtnTween != null) {
                GameLog.Log("PlayToggle play true");
                this.uiBtnTween.Play(true);
            }
        }

        /// <summary>
        /// Fires the handler named by the task's "msgType" config, with a message whose name comes
        /// from "dataName" and whose value is always "100".
        /// </summary>
        public void OnButtonClick() {
            GameLog.Log("OnButtonClick");
            MessageData msg = new MessageData() {
                DataName = TaskObj.Config.GetValue<string>("dataName"),
                DataValue = "100"
            };

            string handler = TaskObj.Config.GetValue<string>("msgType");

            GameLog.Log("OnButtonClick msg.DataName:" + msg.DataName);
            GameLog.Log("OnButtonClick msg.DataValue:" + msg.DataValue);
            GameLog.Log("OnButtonClick msg.handler:" + handler);

            TaskManagerFactory.CurrentManager.FireTask(handler, msg);
        }

        #endregion
    }
}
