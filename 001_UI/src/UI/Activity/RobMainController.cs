/*
 * Drives the rob screen: a server-supplied list of players to rob, a separately fetched search
 * list, and the daily refresh and search costs. Start loads two cost tables from config, then
 * requests the list. Every server callback updates the shared counters _freshCount and
 * _searchCount, fills pooled rows, and switches to one list view, which recomputes the displayed
 * costs. Buttons read RefreshConsumeQty and SearchConsumeQty to decide on confirmation and coin
 * checks, so those values mean something only after the first view switch.
 */
using DataObj;
using Battle;
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common.Linq;

namespace UI.Activity
{
    public class RobMainController : MonoBehaviour
    {
        public GameObject RobTablePanel;

        public GameObject RobItemGo;

        public GameObject SearchResultTablePanel;

        public GameObject SRItemGo;

        public GameObject RobListGo;

        public GameObject SearchListGo;

        public GameObject SearchWindowGo;

        public UILabel RefreshLabel;

        public UILabel RefreshConsume;

        public UILabel SearchLabel;

        public UILabel SearchConsume;

        public UILabel SearchWindowLabel;

        public UILabel SearchWindowConsume;

        public UIInput SearchWindowInput;

        public UILabel MainTitleLabel;

        /// <summary>
        /// Cost of the next refresh, overwritten by UpdateConsume after each successful response.
        /// Zero or less means the refresh is free and no coin check is made.
        /// </summary>
        public int RefreshConsumeQty = 0;

        public int SearchConsumeQty = 0;

        /// <summary>
        /// Integer forms of the cost table keys, used only to find the largest key at Start.
        /// </summary>
        private IList<int> _reaveRefreshCostList = new List<int>();

        private IList<int> _reaveSearchCostList = new List<int>();

        /// <summary>
        /// Server-reported number of refreshes already used. The next attempt is shown and priced
        /// as _freshCount + 1. It is overwritten only when a response contains freshCount.
        /// </summary>
        private int _freshCount;

        private int _searchCount;

        private int _reaveFreeRefreshCount;

        /// <summary>
        /// Config cost table keyed by attempt number as a string. The value at the largest key is
        /// charged for every attempt beyond it.
        /// </summary>
        private IDictionary _reaveRefreshCostDict;

        private int _maxReaveRefreshCostKey;

        private IDictionary _reaveSearchCostDict;

        private int _maxReaveSearchCostKey;

        /// <summary>
        /// Row objects cloned from RobItemGo. They are reused by index across responses and never
        /// destroyed or removed.
        /// </summary>
        private IList<GameObject> ItemGoPool = new List<GameObject>();

        private IList<GameObject> SRItemGoPool = new List<GameObject>();

        private void Start()
        {
            // Read Config
            _reaveRefreshCostDict = ConfigUtil.GetConfig<IDictionary>("main/reaveRefreshCost");
            _reaveSearchCostDict = ConfigUtil.GetConfig<IDictionary>("main/reaveSearchCost");

            foreach (DictionaryEntry item in _reaveRefreshCostDict)
            {
                _reaveRefreshCostList.Add(Convert.ToInt32(Convert.ToString(item.Key)));
            }
            _maxReaveRefreshCostKey = _reaveRefreshCostList.Max();

            foreach (DictionaryEntry item in _reaveSearchCostDict)
            {
                _reaveSearchCostList.Add(Convert.ToInt32(Convert.ToString(item.Key)));
            }
            _maxReaveSearchCostKey = _reaveSearchCostList.Max();

            // The templates are hidden so they never show as rows themselves; pooled clones are
            // activated explicitly when used.
            RobItemGo.SetActive(false);
            SRItemGo.SetActive(false);
            // Must come after the config reads: its callback calls UpdateConsume, which reads the
            // cost tables and max keys.
            GetRobList();
        }

        private void Update()
        {
        }

        public void BackToMain()
        {
            Navigation.Instance.DisplayMainPage();
        }

        public void DoRefresh()
        {
            // A zero or negative cost skips the coin check and only asks for confirmation.
            if (RefreshConsumeQty <= 0)
            {
                MessageBox.PopupConfirmableMessage("确认刷新掠夺列表吗？", delegate (MessageBox.ButtonType button)
                {
                    if (button == MessageBox.ButtonType.Confirm)
                    {
                        RefreshRobList();
                    }
                });
            }
            else
            {
                if (RefreshConsumeQty > GlobalData.Player.CoinAll)
                {
                    MessageBox.PopupNoCoinDialog(null, "钻石不足, 现在去充值?");
                    return;
                }
                MessageBox.PopupConfirmableMessage(string.Format("确认消耗{0}钻石刷新掠夺列表吗？", RefreshConsumeQty), delegate (MessageBox.ButtonType button)
                {
                    if (button == MessageBox.ButtonType.Confirm)
                    {
                        RefreshRobList();
                    }
                });
            }
            // Sent as soon as the prompt opens, before the player answers. The short-of-coins path
            // returns before reaching here.
            DataTracking.SendBtnClickEvent(RefreshConsumeQty + "钻石刷新", TrackingModule.掠夺);
        }

        public void SearchRobByName()
        {
            // Symbols are stripped before the empty check. GetSearchSearchListByName reads and
            // strips the input again on its own rather than receiving this value.
            var name = NGUITools.StripSymbols(SearchWindowInput.text);
            if (string.IsNullOrEmpty(name))
            {
                MessageBox.PopupClosableInfo("请输入玩家昵称", delegate (MessageBox.ButtonType bty)
                {
                });
                return;
            }
            // A free search runs at once with no prompt; a paid search checks coins first and then
            // asks.
            if (SearchConsumeQty <= 0)
            {
                GetSearchSearchListByName();
            }
            else
            {
                if (SearchConsumeQty > GlobalData.Player.CoinAll)
                {
                    MessageBox.PopupNoCoinDialog(null, "钻石不足, 现在去充值?");
                    return;
                }
                MessageBox.PopupConfirmableMessage(string.Format("确认消耗{0}钻石进行搜索吗？\n搜索失败将不消耗钻石", SearchConsumeQty), delegate (MessageBox.ButtonType button)
                {
                    if (button == MessageBox.ButtonType.Confirm)
                    {
                        GetSearchSearchListByName();
                    }
                });
            }
            DataTracking.SendBtnClickEvent(SearchConsumeQty + "钻石搜索", TrackingModule.掠夺);
        }

        public void SearchRobWithoutName()
        {
            GetSearchSearchList();
        }

        /// <summary>
        /// Requests a new list and rebuilds the rows; response handling matches GetRobList, and
        /// only the remote call differs. The waiting indicator is removed whether or not the call
        /// succeeds. On failure the current rows and view stay as they are.
        /// </summary>
        private void RefreshRobList()
        {
            Waiting.Display();
            RemoteClient.Instance.RefreshReaveList(delegate (RemoteService.RemoteServiceResponseResult result)
            {
                Waiting.RemoveAll();
                if (result.IsSuccess)
                {
                    // All pooled rows are hidden first so leftovers from a longer earlier list
                    // stay hidden. With 8 old rows and 5 new entries, rows 0–4 are reused and 5–7
                    // remain inactive.
                    InactiveItemGoPool();
                    IDictionary dict = result.Data as IDictionary;
                    if (dict.Contains("freshCount"))
                    {
                        _freshCount = dict.GetValue<int>("freshCount");
                    }
                    if (dict.Contains("searchCount"))
                    {
                        _searchCount = dict.GetValue<int>("searchCount");
                    }
                    IList reaveList = dict.GetValue<IList>("reaveList");
                    if (reaveList != null && reaveList.Count > 0)
                    {
                        // Looked up once per response from the player's current level and passed
                        // to every row.
                        int rewardBase = ConfigUtil.GetConfig<int>("main/ReaveBattleGoldCost/" + Convert.ToString(GlobalData.Player.Level));
                        for (int i = 0, len = reaveList.Count; i < len; i++)
                        {
                            GameObject itemGo = GetItemGoFromPool(i);
                            itemGo.SetActive(true);
                            itemGo.AddGameObjectChild(RobTablePanel, false);
                            RobListItem comp = itemGo.GetComponent<RobListItem>();
                            FriendObj apso = new FriendObj();
                            apso.InitData(reaveList[i] as IDictionary);
                            GameLog.Log("friend id: " + apso.Id);
                            comp.initItem(apso, rewardBase);
                        }
                    }
                    // Runs even for an empty list, so the view and costs are still refreshed.
                    ShowRobList();
                }
            });
        }

        /// <summary>
        /// Called from Start to load the first list; handles the response the same way
        /// RefreshRobList does.
        /// </summary>
        private void GetRobList()
        {
            Waiting.Display();
            RemoteClient.Instance.GetReaveList(delegate (RemoteService.RemoteServiceResponseResult result)
            {
                Waiting.RemoveAll();
                if (result.IsSuccess)
                {
                    InactiveItemGoPool();
                    IDictionary dict = result.Data as IDictionary;
                    if (dict.Contains("freshCount"))
                    {
                        _freshCount = dict.GetValue<int>("freshCount");
                    }
                    if (dict.Contains("searchCount"))
                    {
                        _searchCount = dict.GetValue<int>("searchCount");
                    }
                    IList reaveList = dict.GetValue<IList>("reaveList");
                    if (reaveList != null && reaveList.Count > 0)
                    {
                        int rewardBase = ConfigUtil.GetConfig<int>("main/ReaveBattleGoldCost/" + Convert.ToString(GlobalData.Player.Level));
                        for (int i = 0, len = reaveList.Count; i < len; i++)
                        {
                            GameObject itemGo = GetItemGoFromPool(i);
                            itemGo.SetActive(true);
                            itemGo.AddGameObjectChild(RobTablePanel, false);
                            RobListItem comp = itemGo.GetComponent<RobListItem>();
                            FriendObj apso = new FriendObj();
                            apso.InitData(reaveList[i] as IDictionary);
                            GameLog.Log("friend id: " + apso.Id);
                            comp.initItem(apso, rewardBase);
                        }
                    }
                    ShowRobList();
                }
            });
        }

        /// <summary>
        /// Sends the stripped, trimmed name. Results fill the search-result pool under
        /// SearchResultTablePanel, not the rob rows, and the view switches to the search list.
        /// </summary>
        private void GetSearchSearchListByName()
        {
            Waiting.Display();
            string sname = NGUITools.StripSymbols(SearchWindowInput.text);

            if (!string.IsNullOrEmpty(sname))
            {
                sname = sname.Trim();
            }
            RemoteClient.Instance.SearchReavePlayer(sname, delegate (RemoteService.RemoteServiceResponseResult result)
            {
                Waiting.RemoveAll();
                if (result.IsSuccess)
                {
                    InactiveSRItemGoPool();
                    IDictionary dict = result.Data as IDictionary;
                    if (dict.Contains("freshCount"))
                    {
                        _freshCount = dict.GetValue<int>("freshCount");
                    }
                    if (dict.Contains("searchCount"))
                    {
                        _searchCount = dict.GetValue<int>("searchCount");
                    }
                    IList searchList = dict.GetValue<IList>("searchList");
                    if (searchList != null && searchList.Count > 0)
                    {
                        int rewardBase = ConfigUtil.GetConfig<int>("main/ReaveBattleGoldCost/" + Convert.ToString(GlobalData.Player.Level));
                        for (int i = 0, len = searchList.Count; i < len; i++)
                        {
                            GameObject itemGo = GetSRItemGoFromPool(i);
                            itemGo.SetActive(true);
                            itemGo.AddGameObjectChild(SearchResultTablePanel, false);
                            RobListItem comp = itemGo.GetComponent<RobListItem>();
                            FriendObj apso = new FriendObj();
                            apso.InitData(searchList[i] as IDictionary);
                            GameLog.Log("friend id: " + apso.Id);
                            comp.initItem(apso, rewardBase);
                        }
                    }
                    ShowSearchList();
                }
            });
        }

        /// <summary>
        /// Fetches the search list without a name; response handling is the same as
        /// GetSearchSearchListByName.
        /// </summary>
        private void GetSearchSearchList()
        {
            Waiting.Display();
            string sname = NGUITools.StripSymbols(SearchWindowInput.text);

            RemoteClient.Instance.GetReaveSearchList(delegate (RemoteService.RemoteServiceResponseResult result)
            {
                Waiting.RemoveAll();
                if (result.IsSuccess)
                {
                    InactiveSRItemGoPool();
                    IDictionary dict = result.Data as IDictionary;
                    if (dict.Contains("freshCount"))
                    {
                        _freshCount = dict.GetValue<int>("freshCount");
                    }
                    if (dict.Contains("searchCount"))
                    {
                        _searchCount = dict.GetValue<int>("searchCount");
                    }
                    IList searchList = dict.GetValue<IList>("searchList");
                    if (searchList != null && searchList.Count > 0)
                    {
                        int rewardBase = ConfigUtil.GetConfig<int>("main/ReaveBattleGoldCost/" + Convert.ToString(GlobalData.Player.Level));
                        for (int i = 0, len = searchList.Count; i < len; i++)
                        {
                            GameObject itemGo = GetSRItemGoFromPool(i);
                            itemGo.SetActive(true);
                            itemGo.AddGameObjectChild(SearchResultTablePanel, false);
                            RobListItem comp = itemGo.GetComponent<RobListItem>();
                            FriendObj apso = new FriendObj();
                            apso.InitData(searchList[i] as IDictionary);
                            GameLog.Log("friend id: " + apso.Id);
                            comp.initItem(apso, rewardBase);
                        }
                    }
                    ShowSearchList();
                }
            });
        }

        /// <summary>
        /// Sends the attack request for the row's player and starts a battle from the response. On
        /// a win the row is hidden right away, before the battle finishes, and the tables are
        /// repositioned 0.5 s later. The reward dialog appears only from the battle-finished
        /// callback. A null item does nothing.
        /// </summary>
        private void StartAtk(RobListItem item)
        {
            GameLog.Log("---------StartAtk");
            if (item == null)
            {
                return;
            }
            FriendObj apso = item.apso;
            Waiting.Display();
            RemoteClient.Instance.ReavePlayer(apso.Id, delegate (RemoteService.RemoteServiceResponseResult result)
            {
                Waiting.RemoveAll();
                if (result.IsSuccess)
                {
                    IDictionary dict = result.Data as IDictionary;
                    // A successful response without a dictionary starts no battle.
                    if (dict != null)
                    {
                        BattleResultObj btlResult = BattleResultObj.NewResultWithoutLog(dict);
                        Battle.BattleLoader.Instance.StartBattle(btlResult, (skipped) =>
                        {
                            if (btlResult.Result)
                            {
                                MessageBox.PopupRewardDialogFromIDict(dict);
                            }
                        });
                        if (btlResult.Result)
                        {
                            item.gameObject.SetActive(false);
                            Invoke("TableRepoistion", 0.5f);
                        }
                    }
                }
            });
            DataTracking.SendBtnClickEvent("攻击", TrackingModule.掠夺);
        }

        private void RemoveFromList(FriendObj apso)
        {
        }

        /// <summary>
        /// The two list views are exclusive, and showing either one also closes the search window.
        /// </summary>
        private void ShowRobList()
        {
            RobListGo.SetActive(true);
            SearchListGo.SetActive(false);
            SearchWindowGo.SetActive(false);
            MainTitleLabel.text = "掠  夺";
            UpdateConsume();
            Invoke("TableRepoistion", 0.5f);
        }

        private void ShowSearchList()
        {
            RobListGo.SetActive(false);
            SearchListGo.SetActive(true);
            SearchWindowGo.SetActive(false);
            MainTitleLabel.text = "搜索列表";
            UpdateConsume();
            Invoke("TableRepoistion", 0.5f);
        }

        /// <summary>
        /// Recomputes both costs from the current counters. Labels show the next attempt number, so
        /// a _freshCount of 2 displays as the 3rd today. SearchWindowConsume copies the search
        /// label text, so the window and the button always show the same cost.
        /// </summary>
        private void UpdateConsume()
        {
            RefreshLabel.text = string.Format("本日第{0}次", _freshCount + 1);
            RefreshConsumeQty = GetRefreshConsumeQty();
            RefreshConsume.text = RefreshConsumeQty.ToString();

            SearchLabel.text = string.Format("本日第{0}次", _searchCount + 1);
            SearchConsumeQty = GetSearchConsumeQty();
            SearchConsume.text = SearchConsumeQty.ToString();
            SearchWindowLabel.text = string.Format("本日第{0}次", _searchCount + 1);
            SearchWindowConsume.text = SearchConsume.text;
        }

        public void CloseSearchWindow()
        {
            SearchWindowGo.SetActive(false);
        }

        /// <summary>
        /// Opens only for VIP level 5 and above; lower levels get an info popup instead.
        /// </summary>
        public void ShowSearchWindow()
        {
            if (GlobalData.Player.Vip < 5)
            {
                MessageBox.PopupClosableInfo("搜索功能VIP5级开启");
                return;
            }
            SearchWindowGo.SetActive(true);
        }

        #region Helper

        /// <summary>
        /// Counts at or beyond the largest key pay that key's cost; below it, the key is the next
        /// attempt number. With keys 1–3, _freshCount 0 uses key "1" and _freshCount 5 uses key
        /// "3".
        /// </summary>
        private int GetRefreshConsumeQty()
        {
            int result = 0;
            if (_freshCount >= _maxReaveRefreshCostKey)
            {
                result = _reaveRefreshCostDict.GetValue<int>(Convert.ToString(_maxReaveRefreshCostKey));
            }
            else
            {
                result = _reaveRefreshCostDict.GetValue<int>(Convert.ToString(_freshCount + 1));
            }
            return result;
        }

        /// <summary>
        /// Same rule as GetRefreshConsumeQty, except a missing next-attempt key gives 0, a free
        /// search. With keys 1 and 3, _searchCount 1 looks for key "2", finds none and returns 0.
        /// </summary>
        private int GetSearchConsumeQty()
        {
            int result = 0;
            if (_searchCount >= _maxReaveSearchCostKey)
            {
                result = _reaveSearchCostDict.GetValue<int>(Convert.ToString(_maxReaveSearchCostKey));
            }
            else if (_reaveSearchCostDict.Contains(Convert.ToString(_searchCount + 1)))
            {
                result = _reaveSearchCostDict.GetValue<int>(Convert.ToString(_searchCount + 1));
            }
            return result;
        }

        /// <summary>
        /// Reuses the pooled object at index i, or clones the template and appends it. Callers
        /// request i from 0 upward, so a new clone always lands at index i and the pool grows only
        /// to the longest list seen. With a pool of 3, a request for 3 creates the fourth.
        /// </summary>
        private GameObject GetItemGoFromPool(int i)
        {
            GameObject go;
            if (i < ItemGoPool.Count)
            {
                go = ItemGoPool[i];
                go.SetActive(true);
            }
            else
            {
                go = Instantiate(RobItemGo) as GameObject;
                go.SetActive(true);
                ItemGoPool.Add(go);
            }
            return go;
        }

        private void InactiveItemGoPool()
        {
            foreach (var go in ItemGoPool)
            {
                go.SetActive(false);
            }
        }

        /// <summary>
        /// Works like GetItemGoFromPool, but for the search-result pool and the SRItemGo template.
        /// </summary>
        private GameObject GetSRItemGoFromPool(int i)
        {
            GameObject go;
            if (i < SRItemGoPool.Count)
            {
                go = SRItemGoPool[i];
                go.SetActive(true);
            }
            else
            {
                go = Instantiate(SRItemGo) as GameObject;
                go.SetActive(true);

                SRItemGoPool.Add(go);
            }
            return go;
        }

        private void InactiveSRItemGoPool()
        {
            foreach (var go in SRItemGoPool)
            {
                go.SetActive(false);
            }
        }

        /// <summary>
        /// Flags both tables whether or not they are visible. Invoke finds this method by its exact
        /// name string, so renaming it means changing every Invoke call.
        /// </summary>
        private void TableRepoistion()
        {
            RobTablePanel.GetComponent<UITable>().repositionNow = true;
            SearchResultTablePanel.GetComponent<UITable>().repositionNow = true;
        }

        #endregion Helper
    }
}
