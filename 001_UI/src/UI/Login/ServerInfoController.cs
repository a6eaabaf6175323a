/*
 * Login server picker that shows either the last-used server alone or a selectable list of all
 * servers, built from the server list dictionary assigned to ServerData. Assigning ServerData runs
 * UpdateUi: if the last-login id matches a server, the compact view is shown; otherwise the list
 * is built. Building the list destroys the old buttons, makes one clone of a hidden template per
 * server, tags each clone with its id and preselects the last-login server. Clicks update
 * _currServerInfo, which backs SelectedServerId and SelectedServerName, and the enter button hands
 * this controller to OnEnterGameCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;

namespace UI.Login
{
    public class ServerInfoController : MonoBehaviour
    {
        public GameObject GoCurrServer;
        public GameObject GoAllServer;
        public GameObject GoServerItem;

        public UILabel LabelCurrServer;

        public UIGrid GridServerItems;
        public UIButton ButtonChangeAccount;
        public UIButton ButtonEnterGame;

        public Common.CallbackFunction<ServerInfoController> OnEnterGameCallback = null;

        /// <summary>
        /// _currServerInfo holds one entry of the "serverList" array, not an id; it is null until a
        /// server is chosen or defaulted.
        /// </summary>
        IDictionary _serverData;
        IDictionary _currServerInfo = null;

        void Start()
        {
            // The change-account button is hidden and the enter button moved to x = 20.
            ButtonChangeAccount.gameObject.SetActive(false);
            Vector3 posEnterGame = ButtonEnterGame.transform.localPosition;
            posEnterGame.x = 20;
            ButtonEnterGame.transform.localPosition = posEnterGame;

            ShowSystemNotice();
        }

        #region Propertie
        /// <summary>
        /// 服务器列表 从accessGate/serverList/&lt;auth_domain_flag&gt;返回的数据
        /// </summary>
        public IDictionary ServerData
        {
            get { return _serverData; }
            // Setting the data redraws the picker immediately, and a null value leaves it as it
            // is.
            set
            {
                _serverData = value;
                UpdateUi();
            }
        }

        /// <summary>
        /// 选择的服务器id
        /// </summary>
        public int SelectedServerId
        {
            get
            {
                // 0 means no selection, and SelectedServerName returns null for it.
                return null == _currServerInfo ? 0 : _currServerInfo.GetValue<int>("id");
            }
        }

        /// <summary>
        /// 选择的服务器名字
        /// </summary>
        public string SelectedServerName
        {
            get
            {
                if (SelectedServerId <= 0)
                {
                    return null;
                }

                // The name is looked up again in the current list by id, so it follows any newer
                // ServerData, and the result is null if the id is gone.
                IDictionary serverInfo = ServerData.GetValue<List<object>>("serverList").Cast<IDictionary>().FirstOrDefault(p => p.GetValue<int>("id") == SelectedServerId);
                if (serverInfo != null)
                {
                    return serverInfo.GetValue<string>("name");
                }

                return null;
            }
        }
        #endregion

        #region Private function
        /// <summary>
        /// 显示当前选择的服务器信息
        /// </summary>
        void ShowCurrentServerInfo()
        {
            if (null == _currServerInfo)
            {
                return;
            }

            GoCurrServer.SetActive(true);
            GoAllServer.SetActive(false);

            LabelCurrServer.text = GetServerName(_currServerInfo);
        }

        /// <summary>
        /// 显示所有服务器列表信息
        /// </summary>
        void ShowAllServerInfo()
        {
            GoCurrServer.SetActive(false);
            GoAllServer.SetActive(true);

            // A missing lastLoginServerId is compared with each id below; an id of 0 or less is
            // never used to preselect in UpdateUi.
            int lastLoginSvrId = ServerData.GetValue<int>("lastLoginServerId");

            // Recommended servers come first, then higher ids. For ids 3, 5 and 7 where only 3 has
            // isRecom 1, the order is 3, 7, 5.
            IList<IDictionary> serverInfoList = ServerData.GetValue<List<object>>("serverList").Cast<IDictionary>()
                                                          .OrderByDescending(t => t.GetValue<int>("isRecom")).ThenByDescending(t => t.GetValue<int>("id"))
                                                          .ToList();
            SwitchButtonComp[] btns = new SwitchButtonComp[serverInfoList.Count];
            TabGroupButtons tabGroupBtns = GridServerItems.GetComponent<TabGroupButtons>();
            // Buttons from an earlier build are hidden first and then destroyed, so a rebuild
            // never shows duplicates.
            if (tabGroupBtns.switchBtns != null)
            {
                foreach (var btn in tabGroupBtns.switchBtns)
                {
                    if (btn != null)
                    {
                        btn.gameObject.SetActive(false);
                        GameObject.Destroy(btn.gameObject);//手机上这玩意儿不好destory
                    }
                }
            }

            // The new array is assigned before it is filled; the loop writes one slot per server.
            tabGroupBtns.switchBtns = btns;

            for (int i = 0; i < serverInfoList.Count; ++i)
            {
                IDictionary currServerInfo = serverInfoList[i];
                GameObject goItem = (GameObject)Instantiate(GoServerItem);
                GlobalUtils.AddGameObjectChild(goItem, GridServerItems.gameObject);
                goItem.SetActive(true);

                btns[i] = goItem.GetComponent<SwitchButtonComp>();
                int servId = currServerInfo.GetValue<int>("id");

                DataMonoBehaviour serverBtn = goItem.GetComponent<DataMonoBehaviour>();
                // The server id is stored on the clone so that OnServerSelectClick can find the
                // entry again.
                serverBtn.Data = servId;

                UILabel label = goItem.GetComponentInChildren<UILabel>();
                if (label != null)
                {
                    label.text = GetServerName(currServerInfo);
                }

                // The last-login server is preselected both in the tab group and as the current
                // server.
                if (servId == lastLoginSvrId)
                {
                    tabGroupBtns.SelectedIdx = i;
                    _currServerInfo = currServerInfo;
                }
            }

            // With no last-login match, the top entry of the sorted list becomes the default; an
            // empty list leaves no selection.
            if (null == _currServerInfo && serverInfoList.Count > 0)
            {
                _currServerInfo = serverInfoList[0];
            }

            // Runs after every clone exists, so the tab selection and grid layout cover the full
            // list.
            tabGroupBtns.ResetButtons();
            GridServerItems.Reposition();
        }

        /// <summary>
        /// 更新界面
        /// </summary>
        void UpdateUi()
        {
            if (null == ServerData)
            {
                return;
            }

            int lastLoginSvrId = ServerData.GetValue<int>("lastLoginServerId");

            // The compact view is shown only when a last-login id is positive and still present in
            // the list; otherwise the full list is shown.
            if (lastLoginSvrId > 0)
            {
                _currServerInfo = ServerData.GetValue<List<object>>("serverList").Cast<IDictionary>().FirstOrDefault(t=>t.GetValue<int>("id") == lastLoginSvrId);
                if(null != _currServerInfo)
                {
                    ShowCurrentServerInfo();
                    return;
                }
            }

            ShowAllServerInfo();
        }

        /// <summary>
        /// 不想直接将原来的obj删除 因为更新需求话 需要引用
        /// </summary>
        void Awake()
        {
            // The template stays inactive, so each clone is activated explicitly after it is
            // parented.
            GoServerItem.SetActive(false);
        }
        #endregion Private function

        #region UI event handle
        void OnShowAllServerListBtnClick()
        {
            ShowAllServerInfo();

            DataTracking.SendBtnClickEvent("点击选服", TrackingModule.登录);
        }

        void OnServerSelectClick(GameObject btnGo)
        {
            DataMonoBehaviour dataBtn = btnGo.GetComponent<DataMonoBehaviour>();
            if (dataBtn != null)
            {
                // Unboxes the id stored in ShowAllServerInfo; an unknown id sets the selection to
                // null.
                int tmpServId = (int)dataBtn.Data;
                _currServerInfo = ServerData.GetValue<List<object>>("serverList").Cast<IDictionary>().FirstOrDefault(t=>t.GetValue<int>("id") == tmpServId);
            }

            DataTracking.SendBtnClickEvent("选服", TrackingModule.登录);
        }

        void OnEnterGameBtnClick()
        {
            if (OnEnterGameCallback != null)
            {
                // The callback reads SelectedServerId and SelectedServerName from the controller
                // passed in.
                OnEnterGameCallback(this);
            }

            DataTracking.SendBtnClickEvent("进入游戏", TrackingModule.登录);
        }
        #endregion UI event handle

        string GetServerName(IDictionary dict)
        {
            string name = dict.GetValue<string>("name");

            int status = dict.GetValue<int>("status");
            // Only status 10 adds a suffix to the name; other values leave it unchanged.
            switch (status)
            {
                case 10:
                    name += "(忙)";
                    break;
            }

            // A positive isRecom adds a further suffix after any status suffix.
            if (dict.GetValue<int>("isRecom") > 0)
            {
                name += "(荐)";
            }

            return name;
        }

        /// <summary>
        /// 弹出系统公告
        /// </summary>
        void ShowSystemNotice()
        {
            MessageBox.PopupSystemNoticeDialog("测试");
        }
    }
}
