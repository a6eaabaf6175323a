/*
 * Shows the player's friend, enemy or blacklist entries in one table, with tab buttons choosing
 * the list and a text field for adding a friend by name. Each display pass deactivates all pooled
 * row objects, then reactivates or clones one per entry from the hidden template ItemGo,
 * initialises each row's FriendsListItem and asks the UITable to re-lay out. Add and delete calls
 * go through RemoteClient behind a waiting overlay and, on success, redraw the affected list from
 * GlobalData.Player. CurrType records the list shown last, and Start opens on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataObj;
using System;
using System.Linq;


namespace UI
{
    namespace Friends
    {
        public class FriendsMainController : MonoBehaviour
        {
            public GameObject FriendsListPanel;
            public UIInput FriendNameInput;
            public GameObject ItemGo;
            public UIButton EnemyBtn;
            public UIButton BlackListBtn;
            public UIButton FriendBtn;
            public TabGroupButtons TabGroup;
            public FriendsType CurrType = FriendsType.GoodFriend;
            /// <summary>
            /// Row objects are reused across redraws and the pool only grows; rows beyond the
            /// current list length stay inactive.
            /// </summary>
            private IList<GameObject> ItemGoPool = new List<GameObject>();

            /// <summary>
            /// Values start at 1, so value minus one is the tab index (0, 1, 2), and the numeric
            /// value as text is the type sent to the server.
            /// </summary>
            public enum FriendsType
            {
                GoodFriend = 1,
                Enemy,
                Black
                
            }

            #region 内部方法
            private void ShowFriendsListByType(FriendsType ty)
            {
                // An unrecognised value shows nothing but is still stored in CurrType.
                switch (ty)
                {
                    case FriendsType.GoodFriend:
                        ShowFriendsList(Common.GlobalData.Player.FriendList, FriendsMainController.FriendsType.GoodFriend);
                        break;

                    case FriendsType.Enemy:
                        ShowFriendsList(Common.GlobalData.Player.EnemyList, FriendsMainController.FriendsType.Enemy);
                        break;

                    case FriendsType.Black:
                        ShowFriendsList(Common.GlobalData.Player.BlackList, FriendsMainController.FriendsType.Black);
                        break;
                }
                CurrType = ty;
                
            }

            private void OnShowGoodFriendsBtnClick()
            {
                ShowFriendsListByType(FriendsType.GoodFriend);
            }

            public void OnShowEnymyBtnClick()
            {
                ShowFriendsListByType(FriendsType.Enemy);
            }

            private void OnShowBlackBtnClick()
            {
                ShowFriendsListByType(FriendsType.Black);
            }



            private void OnAddFriendBtnClick()
            {
                // Symbols are stripped first, so input made only of symbols counts as empty.
                string friendName = NGUITools.StripSymbols(FriendNameInput.text);
                if (string.IsNullOrEmpty(friendName))
                {
                    MessageBox.PopupMessage("请输入好友名字");
                }
                else
                {
                    AddFriendByName(friendName);
                }
            }

            private void DeleteFromFriendList(FriendObj fObj)
            {
                GameLog.Log("DeleteFromFriendList: " + fObj.Name);
                Waiting.Display(-1f);
                // The type argument is the enum's number as text, "1" for friends; the enemy and
                // blacklist deletes pass "2" and "3" through GetHashCode, which for an int enum
                // returns its value.
                Common.RemoteClient.Instance.DeleteFriend(fObj.Name, Convert.ToString((int)FriendsMainController.FriendsType.GoodFriend), (result) =>
                {
                    // On failure only the overlay is removed; no message is shown here.
                    Waiting.RemoveAll();
                    if (result.IsSuccess)
                    {
                        MessageBox.PopupMessage("删除好友成功");
                        // The redraw reads GlobalData.Player.FriendList, so it shows whatever that
                        // list holds when the callback runs.
                        ShowFriendsListByType(FriendsType.GoodFriend);
                    }
                });

            }

            private void DeleteFromEnemyList(FriendObj fObj)
            {
                Waiting.Display(-1f);
                Common.RemoteClient.Instance.DeleteFriend(fObj.Name, FriendsType.Enemy.GetHashCode().ToString(), (result) =>
                {
                    Waiting.RemoveAll();
                    if (result.IsSuccess)
                    {
                        MessageBox.PopupMessage("删除敌人成功");
                        ShowFriendsListByType(FriendsType.Enemy);
                    }
                });
            }

            private void DeleteFromBlackList(FriendObj fObj)
            {
                Waiting.Display(-1f);
                Common.RemoteClient.Instance.DeleteFriend(fObj.Name, FriendsType.Black.GetHashCode().ToString(), (result) =>
                {
                    Waiting.RemoveAll();
                    if (result.IsSuccess)
                    {
                        MessageBox.PopupMessage("删除黑名单成功");
                        ShowFriendsListByType(FriendsType.Black);
                    }

                });
            }



            private void ShowFriendsList(IList<FriendObj> fdList, FriendsType fType)
            {
                GameLog.Log("ShowFriendsList type : " + fType);
                Waiting.Display(-1f);
                // Hides every pooled row first, so a null or empty list leaves the table blank
                // while the tabs are still updated.
                RemoveAllItems();
                GameLog.Log("ShowFriendsList: remove done");

                if (fdList != null && fdList.Count > 0)
                {
                    GameLog.Log("ShowFriendsList: is not null ");
                    int cnt = fdList.Count;
                    GameLog.Log("cnt: " + cnt);
                    for (int i = 0; i < cnt; i++)
                    {
                        GameLog.Log("cnt i: " + i);
                        GameObject fdListItemGo = this.GetItemGoFromPool(i);
                        Vector3 p = fdListItemGo.transform.localPosition;
                        // Zeroing y before reparenting stops a reused row's old table offset from
                        // showing until UITable repositions it.
                        p.y = 0;
                        fdListItemGo.transform.localPosition = p;
                        Common.GlobalUtils.AddGameObjectChild(fdListItemGo, this.FriendsListPanel, false);
                        
                        if (fdListItemGo != null)
                        {
                            FriendsListItem fdListItem = fdListItemGo.GetComponent<FriendsListItem>();
                            fdListItem.Init(fdList[i], fType);
                        }
                    }
                    // Asks NGUI's UITable to lay the active rows out again on its next update.
                    FriendsListPanel.GetComponent<UITable>().repositionNow = true;
                }

                // E.g. Enemy (2) selects tab index 1.
                int idx = Convert.ToInt32(fType) - 1;
                this.UpdateTabGroupButtons(idx);
                GameLog.Log("TabGroup.SelectedIdx:" + TabGroup.SelectedIdx);
                Waiting.RemoveAll();
            }

            private void RemoveAllItems()
            {
                foreach (GameObject item in ItemGoPool)
                {
                    item.SetActive(false);
                }
            }

            private void AddFriendByName(string friendName)
            {
                Waiting.Display(-1f);

                // Adding by name always targets the friend list, with type "1".
                Common.RemoteClient.Instance.AddFriend(friendName, FriendsMainController.FriendsType.GoodFriend.GetHashCode().ToString(), (result) =>
                {
                    Waiting.RemoveAll();
                    if (result.IsSuccess)
                    {
                        // The input is cleared only after a successful add, so a failed name stays
                        // in the field for editing.
                        FriendNameInput.text = string.Empty;
                        MessageBox.PopupMessage("添加好友成功");
                        if (result.Data != null && result.Data is IDictionary)
                        {
                        }
                        ShowFriendsListByType(FriendsType.GoodFriend);
                    }
                });
            }

            private void AddBlackListByName(string friendName)
            {
                Waiting.Display(-1f);

                Common.RemoteClient.Instance.AddFriend(friendName, FriendsType.Black.GetHashCode().ToString(), (result) =>
                {
                    Waiting.RemoveAll();
                    if (result.IsSuccess)
                    {
                        MessageBox.PopupMessage("添加黑名单成功");
                        if (result.Data != null && result.Data is IDictionary)
                        {
                        }
                        ShowFriendsListByType(FriendsType.Black);
                    }
                });
            }

            private GameObject GetItemGoFromPool(int i)
            {
                GameObject fdListItemGo;
                // Index i reuses the pooled row at that position; when a list first grows past the
                // pool, a new clone is appended, so pool order matches row order.
                if (i < ItemGoPool.Count)
                {
                    fdListItemGo = ItemGoPool[i];
                    fdListItemGo.SetActive(true);
                }
                else
                {
                    // The template is switched on for cloning so the copy starts active, then
                    // hidden again so the template itself never shows in the panel.
                    ItemGo.SetActive(true);
                    fdListItemGo = (GameObject)Instantiate(ItemGo);
                    ItemGo.SetActive(false);
                    ItemGoPool.Add(fdListItemGo);
                }
                return fdListItemGo;
            }

            private void InactiveGoPool()
            {
                foreach (GameObject item in ItemGoPool)
                {
                    item.SetActive(false);
                }
            }

            #endregion

            #region Unity回调

            //used by btn
            public void OnBackBtnClicked()
            {
                Navigation.Instance.DisplayMainPage();
            }

            protected void Start()
            {
                // Opens on CurrType, which defaults to GoodFriend unless it is set in the
                // inspector.
                ShowFriendsListByType(CurrType);
            }

            protected void Update()
            {

            }

            protected void Awake()
            {
                // Hides the template before Start builds the first list, so only clones appear as
                // rows.
                ItemGo.SetActive(false);
            }

            private void UpdateTabGroupButtons(int idx)
            {
                // Selects exactly one switch button and unselects the rest; an index outside the
                // array leaves all of them unselected.
                TabGroup.SelectedIdx = idx;
                SwitchButtonComp[] switchBtns = TabGroup.switchBtns;
                for (int i = 0; i < switchBtns.Length; i++)
                {
                    if (i == idx)
                    {
                        switchBtns[i].ButtonStatus = SwitchButtonComp.ButtonType.Selected;
                    }
                    else
                    {
                        switchBtns[i].ButtonStatus = SwitchButtonComp.ButtonType.Unselected;    
                    }
                }
            }
            #endregion
        }
    }
}
