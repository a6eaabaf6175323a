/*
 * Wraps the game client's server calls in one Unity component. Each public method builds a
 * parameter dictionary, pairs it with a service name and a response lambda in a
 * RemoteServiceRequest, and hands it to RemoteServiceManager.Instance. When the response arrives,
 * the lambda folds returned data into GlobalData.Player (backpack, heroes, equipment, union, tower
 * and so on), sometimes fires progress messages at TaskLib's current task manager, then passes the
 * raw result to the caller through ExecuteCallback. Init runs when Instance first creates the
 * component and subscribes to the manager's end-of-invoke event, which re-logs in with saved
 * parameters and applies shared "player" and "msg" data, and to its error event, which shows
 * popups. Login must run before the re-login can work, and GetPlayerInfo's task request must
 * succeed before methods that use the task manager without a null check.
 */
using UnityEngine;
using System.Collections;
using fastJSON;
using RemoteService;
using System;
using System.Collections.Generic;
using DataObj;
using Common.Linq;

namespace Common
{
	/// <summary>
	/// Singleton MonoBehaviour reached through Instance. It keeps only login state, a popup guard
	/// and the auto-refresh flag; all player data lives in GlobalData.Player. Within each response
	/// lambda, the Player fields it touches directly are updated before ExecuteCallback runs, so
	/// the caller's handler reads the new values. Statistics loaded by follow-up GetAchievement
	/// calls are the exception.
	/// </summary>
	public class RemoteClient : MonoBehaviour
	{
		/// <summary>
		/// Login service name. Login and the automatic re-login in Init both read it when they
		/// build their request, so reassigning this public static field changes both.
		/// </summary>
		public static string LoginServiceName = "PlayerService.login_";
		
		/// <summary>
		/// Order-check service name, read by CheckOrder each time it builds a request.
		/// </summary>
		public static string CheckOrderServiceName = "Payment.chkOrder";

		/// <summary>
		/// Order-registration service name, read by RegOrder each time it builds a request.
		/// </summary>
		public static string RegisterOrderServiceName = "Payment.regOrder";
        
		/// <summary>
		/// Backing field for Instance. It is assigned before Init runs, so Init runs once for each
		/// component Instance creates.
		/// </summary>
		private static RemoteClient _instance;

		#region 静态属性
		// 无平台
		public const int PlatformNone = 1;
		// 91平台
		public const int Platform91 = 2;
		
		// 小米平台
		public const int PlatformXiaomi = 5;
		
		// UC平台
		public const int PlatformUc = 6;
		
		// 360平台
		public const int Platform360 = 7;
		
		// 百度平台
		public const int PlatformBaidu = 8;
		
		// 豌豆荚平台
		public const int Platform豌豆荚 = 9;
		
		// 安智平台
		public const int Platform安智 = 10;
		
		// 当乐平台
		public const int Platform当乐 = 11;
		
		// 多酷平台
		public const int Platform多酷 = 12;
		
		// OPPO平台
		public const int PlatformOppo = 13;
		
		// QQ游戏平台
		public const int PlatformQQ = 14;
		
		// 华为平台
		public const int PlatformHuaWei = 15;
		
		// 应用汇平台
		public const int PlatformYingYongHui = 16;
		
		// 机锋平台
		public const int PlatformGfan = 17;
		
		// PP平台
		public const int PlatformPP = 18;
		#endregion
		
		/// <summary>
		/// Lazily creates the singleton. The first access adds a RemoteClient component to
		/// GlobalData.GlobalGameObject and runs Init; later accesses return the same component. The
		/// null test uses Unity's overloaded ==, so a destroyed component also counts as null and
		/// would be created again.
		/// </summary>
		public static RemoteClient Instance {
			get {
				if (_instance == null) {
					GameObject container = GlobalData.GlobalGameObject;
                    // AddComponent attaches the component right away. Unity calls Start on a later
                    // frame, and that is where pending local notifications are first cleared.
                    _instance = container.AddComponent<RemoteClient>();
                    _instance.Init();
				}
                
				return _instance;
			}
		}
        
        /// <summary>
        /// Configures the shared RemoteServiceManager and subscribes two event handlers. Only
        /// Instance calls it, once per created component. Each extra call would subscribe the
        /// handlers again, and every response would then be handled once per subscription.
        /// </summary>
        private void Init()
        {
            // The starting gateway comes from GlobalData. GateWayUrl can replace it later because
            // that property writes straight through to the manager.
            RemoteServiceManager.Instance.GatewayUrl = GlobalData.GateWayUrl;
            // The manager's SecureKey is set from a literal before any request is sent.
            RemoteServiceManager.Instance.SecureKey = "YOUR_SECURE_KEY";
            // End-of-invoke handler, run for each finished batch. It first checks whether a silent
            // re-login should replace normal processing. Otherwise it applies the shared data the
            // server can attach to any response.
            RemoteServiceManager.Instance.InvokeEndEvent += (sender, cencalArgs) =>
            {
                InvoteEndEventArgs args = cencalArgs;
                
                // Re-login needs four things: no login already in flight, non-null and non-empty
                // parameters stored by Login, and error code -7 on the batch's response.
                // _isLogining keeps a second -7 that arrives during the re-login from starting
                // another one. Login with an empty dictionary never qualifies.
                if (!_isLogining && _loginParam != null && _loginParam.Count > 0 && args.ResponsePackage.ErrorCode == -7)
                {
                    // The args' Cancel flag is set before the batch is resent, marking this
                    // response as cancelled for the manager.
                    args.Cancel = true;
                    // The manager's sequence counter is reset to zero before the batch is resent.
                    RemoteServiceManager.Instance.Seq = 0;

                    // Set before the login request is built, so any -7 that arrives meanwhile
                    // fails the guard above.
                    _isLogining = true;
                    // The re-login reuses the stored parameters. Its callback clears the in-flight
                    // flag and reloads the player model only on a dictionary result.
                    RemoteServiceRequest request = new RemoteServiceRequest(LoginServiceName, _loginParam, (result) =>
                    {
                        _isLogining = false;
                        if (result.IsSuccess && result.Data is IDictionary)
                        {
                            // Unlike Login, this path does not create GlobalData.Player. With no
                            // player, the returned login data is dropped.
                            if (GlobalData.Player != null) GlobalData.Player.InitData((IDictionary)result.Data);
                        }
                    });
                    
                    // The failed batch's own request list is mutated: the login request is
                    // inserted at index 0 so it runs ahead of the requests that failed, and the
                    // whole list is sent again. Example: a batch [A, B] that fails with -7 is
                    // resent as [login, A, B].
                    IList<RemoteServiceRequest> requests = args.RequestPackage.RequestList;
                    requests.Insert(0, request);
                    
                    RemoteServiceManager.Instance.InvokeServiceBatch(requests);
                    // Returning here skips the shared-data handling below for the failed response.
                    return;
                }
                
                // Shared data attached to the response. A response without it needs nothing
                // further from this handler.
                IDictionary commonData = args.ResponsePackage.CommonData;
                if (commonData == null) return;
                // The "player" entry must be a dictionary and a player must already exist. The
                // model is then refreshed from it, and if a task manager exists, the player's
                // level and total coin spent are reported as achievement progress.
                if (commonData.Contains("player") && commonData["player"] is IDictionary && GlobalData.Player != null)
                {
                    GlobalData.Player.InitData((IDictionary)commonData["player"]);
                    
                    // CurrentManager is checked for null here, so responses that arrive before
                    // GetPlayerInfo creates the task manager simply skip the two progress reports.
                    if (TaskLib.TaskManagerFactory.CurrentManager != null)
                    {
                        GameLog.Log("成就任务君主等级");
                        //成就-任务-君主等级
                        TaskLib.TaskManagerFactory.CurrentManager.FireTask("AchievePlayerTaskHandler",
                                                                       new TaskLib.MessageData()
                        {
                            DataName = "Level",
                            DataValue = Convert.ToString(GlobalData.Player.Level),
                        });
                       
						//成就-任务-累积消费数
						TaskLib.TaskManagerFactory.CurrentManager.FireTask("AchieveConsumeTaskHandler",
                                                                           new TaskLib.MessageData()
                        {
                            DataName = "Coin",
                            DataValue = Convert.ToString(GlobalData.Player.TotalCostCoin),
                        });
                    }

                    // 刷新君主面板数据
                    if (_autoRefreshUserInfo && TopDataPanel.Instance != null)
                    {
                        // The top panel refreshes only while AutoRefreshUserInfo is true. Several
                        // battle methods set it to false after a successful fight, and it stays
                        // false until something sets it back.
                        TopDataPanel.Instance.RefreshUserInfo();
                    }
                }
                // A string "msg" entry is shown in a closable popup. This check is independent of
                // the "player" entry and runs even when no player exists.
                if (commonData.Contains("msg") && commonData["msg"] is string)
                {
                    MessageBox.PopupClosableInfo((string)commonData["msg"], null, null);
                }
            };

            // Server error message event
            RemoteServiceManager.Instance.ErrorEvent += (sender, args) =>
            {
                // Error handler. It ignores successful results and results whose
                // CancelErrorProcess flag is set.
                if (!args.ResponseResult.CancelErrorProcess && !args.ResponseResult.IsSuccess)
                {
                    int errorCode = args.ResponseResult.ErrorCode;
                    // Codes -7 and -5 offer an app restart. Any other code shows the server's
                    // error message in a plain popup.
                    if (errorCode == -7 || errorCode == -5)
                    {
                        // Allows only one restart prompt at a time. Further -7 or -5 errors are
                        // dropped until the open prompt is closed.
                        if (!_isRestartMsgShowing)
                        {
                            _isRestartMsgShowing = true;
                            MessageBox.PopupConfirmableMessage(args.ResponseResult.ErrorMessage, (button) =>
                            {
                                // Cleared whichever button closes the prompt, so the next
                                // qualifying error can show a new one.
                                _isRestartMsgShowing = false;
                                if (button == MessageBox.ButtonType.Confirm)
                                {
                                    // Only the Confirm button restarts. The argument 0 is passed
                                    // to RestartApp unchanged.
                                    AndroidUtil.Instance.RestartApp(0);
                                }
                            }, null, null);
                        }
                    }
                    else
                    {
                        // No guard here, so several errors in a row produce several popups.
                        MessageBox.PopupMessage(args.ResponseResult.ErrorMessage);
                    }
                }
            };
        }

		
		/// <summary>
		/// Whether shared "player" data also refreshes the top panel. It starts true.
		/// </summary>
		private bool _autoRefreshUserInfo = true;

		/// <summary>
		/// 获取请求是否自动刷新顶部UserInfo数据（玩家身上属性）
		/// </summary>
		/// <returns>The user info.</returns>
		public bool AutoRefreshUserInfo
		{
			get
			{
				return _autoRefreshUserInfo;
			}
			set
			{
				_autoRefreshUserInfo = value;
				
				// Setting it to true refreshes the panel at once, so the panel catches up with
				// data applied while the flag was off. Setting it to false only stores the flag.
				if (value && TopDataPanel.Instance != null)
				{
					TopDataPanel.Instance.RefreshUserInfo();
				}
			}
		}

		/// <summary>
		/// Pass-through to the manager's gateway URL. Nothing is stored on this component.
		/// </summary>
		public string GateWayUrl {
			get {
        		return RemoteServiceManager.Instance.GatewayUrl;
			}
			set {
                RemoteServiceManager.Instance.GatewayUrl = value;
			}
		}
		
		/// <summary>
		/// Pausing the app schedules a local notification; resuming cancels every pending one.
		/// </summary>
		void OnApplicationPause(bool pause)
		{
			if (pause) 
			{
				NotificationUtils.AddLocalNotification();
			}
			else
			{
				// Clear local notification list when game app begin. However, if it starts by
        		// double clicking the notification, this_will not work.	
				NotificationUtils.CancelAllLocalNotifications();
			}
		}

		/// <summary>
		/// Quitting schedules a local notification, the same way pausing does.
		/// </summary>
		void OnApplicationQuit()
		{
			// On quit, add local notification.
			NotificationUtils.AddLocalNotification();
		}
		
		// Use this for initialization
		void Start ()
		{
			// Clear local notification list when game app begin. However, if it starts by
        	// double clicking the notification, this_will not work.
			NotificationUtils.CancelAllLocalNotifications();
		}
		
		/// <summary>
		/// True while a login request is in flight. It is set by Login(string, string) and by the
		/// re-login path, and cleared by each login callback. While true, it blocks the automatic
		/// re-login in Init.
		/// </summary>
		private bool _isLogining = false;
		
		/// <summary>
		/// Parameters of the most recent Login call, kept for the automatic re-login. It stays null
		/// until Login runs, and while null the re-login never triggers.
		/// </summary>
		private Dictionary<string, object> _loginParam;
		
		/// <summary>
		/// Guard that keeps only one restart prompt open at a time.
		/// </summary>
		private bool _isRestartMsgShowing = false;
		
		/// <summary>
		/// Runs a caller's handler only after IsValidDelegate approves it. The check happens when
		/// the response arrives, not when the request was made, so a panel closed while the request
		/// was pending gets no callback.
		/// </summary>
		private void ExecuteCallback(ResultHandler handler, RemoteServiceResponseResult result)
		{
			// Null handlers, and handlers whose owning MonoBehaviour has been destroyed or is
			// inactive, are skipped silently.
			if (!IsValidDelegate(handler)) return;
			try
			{
				handler(result);
			}
			catch (Exception e)
			{
				// The exception is logged, not rethrown, so statements after ExecuteCallback in a
				// response lambda still run, such as the task reports in StoryBattle.
				GameLog.LogException(e);
			}
		}

		/// <summary>
		/// Decides whether a handler's target can still receive callbacks. Targets that are not
		/// MonoBehaviours, including static methods, always pass.
		/// </summary>
		private bool IsValidDelegate(Delegate handler)
		{
			if (handler == null) return false;
			MonoBehaviour monoBehaviour = handler.Target as MonoBehaviour;
			// The (object) cast tests the plain reference. The next line then uses Unity's ==
			// overload, which also reports a destroyed component as null. A target that is
			// destroyed, or whose GameObject is inactive in the hierarchy, is rejected; an example
			// is a handler on a panel whose GameObject was deactivated.
			if ((object)monoBehaviour != null)
			{
				if (monoBehaviour == null || monoBehaviour.gameObject == null || !monoBehaviour.gameObject.activeInHierarchy)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 领取限时礼包
		/// </summary>
		/// <param name="itemId">礼包id</param>
		/// <param name="handler">回调</param>
		public void GetLimitTimePaymentGift(string itemId, ResultHandler handler)
        {
			// Only the item id is sent. Any reward items come back under "backpack".
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "itemId", itemId },
			};

			RemoteServiceRequest request = new RemoteServiceRequest("PlayerService.fetchPaymentGift", paramList, (result) =>
    		{
				// The backpack is merged only for a successful dictionary result that has a
				// "backpack" key, and GlobalData.Player must exist at that point.
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}

				// The handler runs whether or not the call succeeded, after any backpack merge.
				ExecuteCallback(handler, result);
    		});
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 查询都灵渠道开启状态
        /// </summary>
        /// <param name="handler">回调</param>
        public void GetAfpChannelStatus(ResultHandler handler)
        {

			// No parameters: null is passed in place of a dictionary, and the result goes to the
			// caller with no local state changed.
			RemoteServiceRequest request = new RemoteServiceRequest("PlayerService.getAfpChannelStatus", null, (result) =>
    		{

				ExecuteCallback(handler, result);
    		});
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        ///收集奇域宝录获奖信息
		/// </summary>
		/// <param name="handler">回调</param>
		public void GetReceivedRewardA1(ResultHandler handler)
        {
			// Read-only query; nothing in the local model changes.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.getActA1RwdInfo", null, (result) =>
    		{
				ExecuteCallback(handler, result);
    		});
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 领取奇域宝录活动奖励
        /// </summary>
        /// <param name="rewardId">礼包Id</param>
		/// <param name="handler">回调</param>
		public void ReceiveRewardA1(int rewardId, ResultHandler handler)
        {
        	// The int argument is sent under the key "rewardKey".
        	Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "rewardKey", rewardId },
			};

			RemoteServiceRequest request = new RemoteServiceRequest("Activity.rcvActA1Rwrd", paramList, (result) =>
    		{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
					// A "hero" entry maps hero keys to hero data. Each entry becomes a new HeroObj
					// stored in HeroDic under that key, replacing any hero already stored under
					// the same key.
					if (resultData.Contains("hero"))
                    {
                        IDictionary heroList = resultData.GetValue<IDictionary>("hero");
                        foreach (DictionaryEntry entry in heroList)
                        {
                            HeroObj hero = new HeroObj();
                            hero.InitData((IDictionary)entry.Value);
                            // HeroKey comes from the entry key and is assigned after InitData, so
                            // InitData cannot overwrite it.
                            hero.HeroKey = (string)entry.Key;
                            
                            HeroInfoObj heroInfo = GlobalData.Player.HeroInfo;
                            heroInfo.HeroDic[hero.HeroKey] = hero;
                        }
                    }
				}

				ExecuteCallback(handler, result);
    		});
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 查询春节活动鞭炮信息
		/// </summary>
		/// <param name="handler">回调</param>
		public void GetFirecrackerInfo(ResultHandler handler)
        {
			// Query only; the caller reads the result itself.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.getSpngFstvlFrCrkInfo", null, (result) =>
    		{
				ExecuteCallback(handler, result);
    		});
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 摇鞭炮
		/// </summary>
		/// <param name="handler">回调</param>
		public void ShakeFirecracker(ResultHandler handler)
        {
			// A shake may return items, which are merged into the backpack before the caller is
			// told.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.shakeSpngFstvalFrCrk", null, (result) =>
    		{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}
				ExecuteCallback(handler, result);
    		});
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 创建联盟
        /// </summary>
        /// <param name="unionName">联盟名称</param>
        /// <param name="handler">获取请求结果回调</param>
        public void CreateUnion(string unionName, ResultHandler handler)
        {
        	var paramList = new Dictionary<string, object>();
            paramList.Add("unionName", unionName);
            
            // On success, only the new union's "_id" is stored locally, as the player's UnionId.
            // Player.Union is not built here; GetUnionInfo loads it.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.create", paramList, (result) =>
            {
            	if (result.IsSuccess && result.Data is IDictionary)
            	{
					IDictionary resultData = result.Data as IDictionary;
					GlobalData.Player.UnionId = resultData.GetValue<int>("_id");
            	}

				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 获取联盟信息
        /// </summary>
        /// <param name="unionId">联盟唯一标识</param>
        /// <param name="handler">获取请求结果回调</param>
        public void GetUnionInfo(int unionId, ResultHandler handler)
        {
        	var paramList = new Dictionary<string, object>();
            paramList.Add("unionId", unionId);
            
            // The whole response is parsed into a fresh UnionObj that replaces
            // GlobalData.Player.Union, so no field from an earlier UnionObj carries over.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.getUnion", paramList, (result) =>
            {
            	if (result.IsSuccess && result.Data is IDictionary)
            	{
					IDictionary resultData = result.Data as IDictionary;
            		var unionObj = new UnionObj();
            		unionObj.InitData(resultData);
            		GlobalData.Player.Union = unionObj;
            	}
				
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 解散联盟
        /// </summary>
        /// <param name="unionId">联盟唯一标识</param>
        /// <param name="handler">获取请求结果回调</param>
        public void DismissUnion(int unionId, ResultHandler handler)
        {
        	var paramList = new Dictionary<string, object>();
            paramList.Add("unionId", unionId);
            
            // Nothing local is cleared on dismissal: Player.Union and UnionId keep their values
            // whatever the result.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.dismiss", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 获取联盟列表
        /// </summary>
        /// <param name="num">请求数量</param>
        /// <param name="start">请求起始位</param>
        /// <param name="handler">获取请求结果回调</param>
        public void GetUnionList(int num, int start, ResultHandler handler)
        {
        	// Paging parameters: "num" is the page size and "start" the offset. For example, num
        	// 20 with start 40 asks for the third page of twenty.
        	var paramList = new Dictionary<string, object>();
        	paramList.Add("num", num);
            paramList.Add("start", start);
            
            RemoteServiceRequest request = new RemoteServiceRequest("Union.getUnionList", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 申请加入联盟
        /// </summary>
        /// <param name="unionId">联盟唯一标识</param>
        /// <param name="handler">获取请求结果回调</param>
        public void ApplyJoinUnion(int unionId, ResultHandler handler)
        {
        	var paramList = new Dictionary<string, object>();
        	paramList.Add("unionId", unionId);

            // Only the application is sent. The player's union fields are not changed by this
            // call.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.applyJoin", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 获得已申请的联盟列表
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void GetAppliedUnionList(ResultHandler handler)
        {
        	// No parameters; the list of applications goes straight to the caller.
        	RemoteServiceRequest request = new RemoteServiceRequest("Union.getApplyRecords", null, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 根据名称搜索联盟
        /// </summary>
        /// <param name="unionName">联盟名称</param>
        /// <param name="handler">获取请求结果回调</param>
        public void SearchUnion(string unionName, ResultHandler handler)
        {
        	var paramList = new Dictionary<string, object>();
            paramList.Add("unionName", unionName);
            
            // The name is sent as given and the matches go to the caller; nothing is cached.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.search", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 审批入盟列表
        /// </summary>
        /// <param name="unionId">联盟唯一标识</param>
        /// <param name="num">请求数量</param>
        /// <param name="start">请求起始位</param>
        /// <param name="handler">获取请求结果回调</param>
        public void GetPendingApproveList(int unionId, int num, int start, ResultHandler handler)
        {
        	// Same num/start paging as GetUnionList, limited to one union's pending requests.
        	var paramList = new Dictionary<string, object>();
        	paramList.Add("unionId", unionId);
        	paramList.Add("num", num);
            paramList.Add("start", start);
            
            RemoteServiceRequest request = new RemoteServiceRequest("Union.getPendingApproveList", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 审批加入盟请求
        /// </summary>
        /// <param name="requestId">请求唯一标识</param>
        /// <param name="handler">获取请求结果回调</param>
        public void ApproveJoin(int requestId, ResultHandler handler)
        {
        	var paramList = new Dictionary<string, object>();
        	paramList.Add("requestId", requestId);
            
            // Approval changes nothing locally. The pending list and the member list must be
            // fetched again to show the change.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.approveJoinRequest", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 退出联盟
        /// </summary>
        /// <param name="unionId">联盟唯一标识</param>
        /// <param name="handler">获取请求结果回调</param>
        public void QuitUnion(int unionId, ResultHandler handler)
        {
        	var paramList = new Dictionary<string, object>();
        	paramList.Add("unionId", unionId);
            
            // Leaving does not reset Player.Union or UnionId locally.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.quitUnion", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 更新联盟宣言
        /// </summary>
        /// <param name="unionId">联盟唯一标识</param>
        /// <param name="aim">联盟宣言</param>
        /// <param name="handler">获取请求结果回调</param>
        public void UpdateAim(int unionId, string aim, ResultHandler handler)
        {
        	var paramList = new Dictionary<string, object>();
        	paramList.Add("unionId", unionId);
            paramList.Add("aim", aim);

            // The aim text is sent as given. The local UnionObj keeps the old aim until
            // GetUnionInfo reloads it.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.updateAim", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 更新联盟公告
        /// </summary>
        /// <param name="unionId">联盟唯一标识</param>
        /// <param name="notice">公告内容</param>
        /// <param name="handler">获取请求结果回调</param>
        public void UpdateNotice(int unionId, string notice, ResultHandler handler)
        {
        	var paramList = new Dictionary<string, object>();
        	paramList.Add("unionId", unionId);
            paramList.Add("notice", notice);

            // The notice text is sent as given. As with UpdateAim, the local UnionObj is not
            // updated.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.updateNotice", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 联盟捐献铜币换取经验
        /// </summary>
        /// <param name="gold">金币</param>
        /// <param name="coin">联盟个人贡献</param>
        /// <param name="handler">获取请求结果回调</param>
        public void UnionDonateExp(int gold, int coin, ResultHandler handler)
        {
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            // Coin and gold are both sent as given; how they count is decided by the server's
            // reply.
            paramList.Add("coin", coin);
            paramList.Add("gold", gold);
            
            RemoteServiceRequest request = new RemoteServiceRequest("Union.distributeExp", paramList, (result) =>
            {
                if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = result.Data as IDictionary;
					// Here the refreshed union comes nested under "union", whereas GetUnionInfo
					// gets it as the whole response. The new UnionObj replaces Player.Union.
					IDictionary unionData = resultData.GetValue<IDictionary>("union");
			        var unionObj = new UnionObj();
			        unionObj.InitData(unionData);
			        GlobalData.Player.Union = unionObj;
				}
				
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

		/// <summary>
		/// 个人捐献历史记录
		/// </summary>
		/// <param name="userId">当前玩家id</param>
		/// <param name="unionId">联盟id</param>
		/// <param name="num">条目数</param>
		/// <param name="handler">响应处理回调</param>
		public void GetDonateHistory(string userId, int unionId, int num, ResultHandler handler)
        {
			// The player id is a string while the union id and entry count are ints, and all three
			// are sent under their own keys.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "userId", userId },
				{ "unionId", unionId },
				{ "num", num },
			};

			RemoteServiceRequest request = new RemoteServiceRequest("Union.getDistributeExpLog", paramList, (result) =>
			{
				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
		}
        
        
        /// <summary>
        /// 获取联盟成员列表
        /// </summary>
        /// <param name="unionId">联盟ID</param>
        /// <param name="num">请求数量</param>
        /// <param name="start">请求起始位</param>
        /// <param name="handler">获取请求结果回调</param>
        public void GetUnionMemberList(int unionId, int num, int start, ResultHandler handler)
        {
			// Same num/start paging as GetUnionList; the member list goes to the caller without
			// being stored.
			Dictionary<string, object> paramList = new Dictionary<string, object>();
        	paramList.Add("unionId", unionId);
            paramList.Add("num", num);
            paramList.Add("start", start);
            
            RemoteServiceRequest request = new RemoteServiceRequest("Union.getUnionMemberList", paramList, (result) =>
            {
            	ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 晋升联盟成员
        /// </summary>
        /// <param name="memberId">晋升成员ID</param>
        /// <param name="unionId">联盟ID</param>
        /// <param name="handler">获取请求结果回调</param>
        public void PromptUnionMember(string memberId, int unionId, ResultHandler handler)
        {
			Dictionary<string, object> paramList = new Dictionary<string, object>();
			paramList.Add("memberId", memberId);
        	paramList.Add("unionId", unionId);
            
            // Promotion changes nothing locally; the member list must be reloaded to show the new
            // rank.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.promotUser", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 罢免联盟成员
        /// </summary>
        /// <param name="memberId">罢免成员ID</param>
        /// <param name="unionId">联盟ID</param>
        /// <param name="handler">获取请求结果回调</param>
        public void DemotionMember(string memberId, int unionId, ResultHandler handler)
        {
			Dictionary<string, object> paramList = new Dictionary<string, object>();
			paramList.Add("memberId", memberId);
        	paramList.Add("unionId", unionId);

            // Demotion, like promotion, only forwards the result.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.demotionUser", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 踢出联盟成员
        /// </summary>
        /// <param name="memberId">踢出成员ID</param>
        /// <param name="unionId">联盟ID</param>
        /// <param name="handler">获取请求结果回调</param>
        public void KickUnionMember(string memberId, int unionId, ResultHandler handler)
        {
        	var paramList = new Dictionary<string, object>();
        	paramList.Add("memberId", memberId);
        	paramList.Add("unionId", unionId);

            // The kicked member stays in any member list the caller holds until it is reloaded.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.kickUser", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// 升级联盟建筑
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="unionId">联盟ID</param>
        /// <param name="gold">金币</param>
        /// <param name="coin">铜币</param>
        /// <param name="handler">获取请求结果回调</param>
        public void UpgradeUnionWelfare(string type, int unionId, int gold, int coin, ResultHandler handler)
        {
			Dictionary<string, object> paramList = new Dictionary<string, object>();
			paramList.Add("type", type);
			paramList.Add("unionId", unionId);
        	paramList.Add("gold", gold);
        	paramList.Add("coin", coin);

            // Unlike UnionDonateExp, the upgraded union is the whole response, and it replaces
            // Player.Union.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.upgrade", paramList, (result) =>
            {
			    if (result.IsSuccess && result.Data is IDictionary)
			    {
			        IDictionary resultData = result.Data as IDictionary;
			        var unionObj = new UnionObj();
			        unionObj.InitData(resultData);
			        GlobalData.Player.Union = unionObj;
			    }
				
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 获取联盟商店商品列表
        /// </summary>
        /// <param name="unionId">联盟ID</param>
        /// <param name="handler">获取请求结果回调</param>
        public void GetUnionStoreItems(int unionId, ResultHandler handler)
        {
			Dictionary<string, object> paramList = new Dictionary<string, object>();
        	paramList.Add("unionId", unionId);

            // The result is written into Player.Union.UnionStore, so Player.Union must already be
            // loaded, for example by GetUnionInfo, before this response arrives.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.getUnionStoreItems", paramList, (result) =>
            {
                if (result.IsSuccess && result.Data is IDictionary)
                {
					GlobalData.Player.Union.UnionStore.InitData((IDictionary)result.Data);
				}
				
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 购买联盟商店商品
        /// </summary>
        /// <param name="itemKey">购买商品Key</param>
        /// <param name="handler">获取请求结果回调</param>
        public void BuyUnionStoreItem(int itemKey, ResultHandler handler)
        {
			Dictionary<string, object> paramList = new Dictionary<string, object>();
        	paramList.Add("itemKey", itemKey);
            
            // Bought items arrive as backpack data and are merged before the caller is told.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.buyStoreItems", paramList, (result) =>
            {
                if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}
				
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 研究联盟科技
        /// </summary>
        /// <param name="techId">科技ID</param>
        /// <param name="handler">获取请求结果回调</param>
        public void ResearchUnionTech(string techId, ResultHandler handler)
        {
			Dictionary<string, object> paramList = new Dictionary<string, object>();
        	paramList.Add("techId", techId);

            // Research can cost items and raise a level, so both the backpack and the tech entry
            // are updated from the result.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.researchTech", paramList, (result) =>
            {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                	IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
					if (resultData.Contains("lvl"))
					{
						// The level from "lvl" is written into UnionTechDict under techId, so the
						// id must already be a key there. ToString on a string returns the same
						// string.
						GlobalData.Player.UnionTechDict[techId.ToString()].Level = resultData.GetValue<int>("lvl");
					}
				}
				
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 获取联盟怪物列表
        /// </summary>
        /// <param name="unionId">联盟ID</param>
        /// <param name="handler">获取请求结果回调</param>
        public void GetUnionMonsterList(int unionId, ResultHandler handler)
        {
			Dictionary<string, object> paramList = new Dictionary<string, object>();
        	paramList.Add("unionId", unionId);

            // The monster list goes to the caller and is not stored.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.getUnionMonsterList", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 联盟怪物战斗
        /// </summary>
        /// <param name="unionId">联盟ID</param>
        /// <param name="npcId">怪物ID</param>
        /// <param name="handler">获取请求结果回调</param>
        public void BattleUnoinMonster(int unionId, string npcId, ResultHandler handler)
        {
			Dictionary<string, object> paramList = new Dictionary<string, object>();
        	paramList.Add("unionId", unionId);
        	paramList.Add("npcId", npcId);

            // Battle rewards arrive as backpack items. Union and monster state are not updated
            // locally.
            RemoteServiceRequest request = new RemoteServiceRequest("Union.unioinMonsterBattle", paramList, (result) =>
            {
                if (result.IsSuccess && result.Data is IDictionary)
                {
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}
				
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 摇一摇联盟点ID
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void StartUnionOneArmBandit(ResultHandler handler)
        {
 			// No parameters. Any prize is merged into the backpack before the handler runs.
 			RemoteServiceRequest request = new RemoteServiceRequest("Union.startOneArmBandit", null, (result) =>
            {
                if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}
				
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 删除入盟请求
        /// </summary>
        /// <param name="requestId">请求ID</param>
        /// <param name="unionId">联盟ID</param>
        /// <param name="handler">获取请求结果回调</param>
        public void RemoveJoinRequest(int requestId, int unionId, ResultHandler handler)
        {
			// Both ids are ints and are sent under their own keys; nothing local changes.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "unionId", unionId },
				{ "requestId", requestId },
			};

			RemoteServiceRequest request = new RemoteServiceRequest("Union.removeJoinRequest", paramList, (result) =>
            {	
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 兑换铜币
        /// </summary>
        /// <param name="type">双倍标识 single单倍，double双倍</param>
        /// <param name="handler">获取请求结果回调</param>
        public void ExchangeUnionCoin(string type, ResultHandler handler)
        {
			// The doc expects "single" or "double"; the string is sent without checking.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "type", type },
			};

			RemoteServiceRequest request = new RemoteServiceRequest("Union.exchangeUnionCoin", paramList, (result) =>
            {
                if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}
				
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 获取圣诞活动副本
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void GetSpecialCopyChristmasAct(ResultHandler handler)
        {
			// Query only; the result goes to the caller.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.getSpecialCopyActivity", null, (result) =>
            {
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 圣诞活动远征副本
        /// </summary>
        /// <param name="actKey">活动Id</param>
        /// <param name="handler">获取请求结果回调</param>
        public void ScChristmasBattle(string actKey, ResultHandler handler)
        {
			// The activity key is sent under the short name "key".
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "key", actKey },
			};

			RemoteServiceRequest request = new RemoteServiceRequest("Activity.specialCopyActBattle", paramList, (result) =>
            {
                if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}
				
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 获取圣诞活动氢气球
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void GetChristmasBalloonInfo(ResultHandler handler)
        {
			// Query only, with null parameters.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.getChristmasBalloon", null, (result) =>
            {
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 圣诞活动摇氢气球
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void ShakeChristmasBalloon(ResultHandler handler)
        {
			// Same backpack merge as the other shake and reward calls.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.shakeChristmasBalloon", null, (result) =>
            {
            	if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}

				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 进入翻牌活动
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void LoadGoldParadise(ResultHandler handler)
        {
			// Loads the card activity; the result goes to the caller without local changes.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.loadGoldParadise", null, (result) =>
            {	
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 翻牌活动摇骰子
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void ThrowDiceForGoldParadise(ResultHandler handler)
        {
			// The dice result is only passed back. Local state stays the same until
			// FetchRewardForGoldParadise merges the reward.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.throwDiceForGoldParadise", null, (result) =>
            {	
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 换运
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void ChangeLuck(ResultHandler handler)
        {
			// The changed dice result is passed back without local changes.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.changeDiceForGoldParadise", null, (result) =>
            {	
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 翻牌活动领取奖励
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void FetchRewardForGoldParadise(ResultHandler handler)
        {
			// The reward is claimed here: backpack items are merged before the caller is told.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.fetchRewardForGoldParadise", null, (result) =>
            {
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}

				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 命运大轮盘获取当抽
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void GetFateWheelPrizeId(ResultHandler handler)
        {
			// Returns the prize id only. The prize itself is claimed by FetchFateWheelPrize, which
			// merges the backpack data.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.turnWheelOfFate", null, (result) =>
            {
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 命运大轮盘领奖励
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void FetchFateWheelPrize(ResultHandler handler)
        {
 			// Merges the wheel prize into the backpack before the handler runs.
 			RemoteServiceRequest request = new RemoteServiceRequest("Activity.fetchWheelOfFateRwd", null, (result) =>
            {
            	if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}

				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 每日之泉
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void LoadDailySpring(ResultHandler handler)
        {
			// Loads the daily spring state for the caller.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.loadDailySpring", null, (result) =>
            {
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 获取每日之泉奖励
        /// </summary>
        /// <param name="type">活动类型</param>
        /// <param name="handler">获取请求结果回调</param>
        public void GetDailySpringAwd(string type, ResultHandler handler)
        {
			// type selects which daily spring reward to claim. The result is not merged locally.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "type", type },
			};

			RemoteServiceRequest request = new RemoteServiceRequest("Activity.getDailySpringAwd", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 获取邀请奖励列表
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void GetInvitGiftList(ResultHandler handler)
        {
			// The invitation reward list goes to the caller as is.
			RemoteServiceRequest request = new RemoteServiceRequest("GiftService.getInvitGifts", null, (result) =>
            {
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// 领取邀请奖励
        /// </summary>
        /// <param name="giftId">奖励ID</param>
        /// <param name="handler">获取请求结果回调</param>
        public void GetInvitGift(string giftId, ResultHandler handler)
        {
			// The gift id is a string here; reward items are merged into the backpack.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "giftId", giftId },
			};

			RemoteServiceRequest request = new RemoteServiceRequest("GiftService.receiveInvitGift", paramList, (result) =>
            {
            	if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}

				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 兑换魔神套装
        /// </summary>
        /// <param name="cdKey">cDKey</param>
        /// <param name="handler">获取请求结果回调</param>
        public void GetActivityAwdByCdkey(string cdKey, ResultHandler handler)
        {
			// The code is sent under "cdKey"; reward items are merged into the backpack.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "cdKey", cdKey },
			};

			RemoteServiceRequest request = new RemoteServiceRequest("Activity.getAwdByCdkey", paramList, (result) =>
            {
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}

				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 领取首充试炼战令礼包
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void GetFirstChargeGift(ResultHandler handler)
        {
			// No parameters; the gift's items are merged into the backpack.
			RemoteServiceRequest request = new RemoteServiceRequest("PlayerService.getFirstChargeGift", null, (result) =>
            {
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}

				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// 检查App更新
        /// </summary>
        /// <param name="platform">平台标识</param>
        /// <param name="currentVersion">用户当前App版本号</param>
        /// <param name="handler">获取请求结果回调</param>
        public void CheckAppVersion(string platform, int currentVersion, ResultHandler handler)
        {
            // The version is sent as an int. This overload calls checkVersion_; the other overload
            // calls checkVersion1_ and adds platformType.
            Dictionary<string, object> paramList = new Dictionary<string, object>()
            {
                { "platform", platform },
                { "version", currentVersion }
            };
            
            RemoteServiceRequest request = new RemoteServiceRequest("System.checkVersion_", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 检查App更新
        /// </summary>
        /// <param name="platform">平台标识</param>
        /// <param name="currentVersion">用户当前App版本号</param>
        /// <param name="platformType">平台类型</param>
        /// <param name="handler">获取请求结果回调</param>
        public void CheckAppVersion(string platform, int currentVersion, string platformType, ResultHandler handler)
        {
            Dictionary<string, object> paramList = new Dictionary<string, object>()
            {
                { "platform", platform },
                { "version", currentVersion },
                { "platformType", platformType },
            };
            
            // Same as the two-argument overload plus "platformType", sent to a different service
            // name.
            RemoteServiceRequest request = new RemoteServiceRequest("System.checkVersion1_", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
		
		/// <summary>
		/// 检查系统状态
		/// </summary>
		/// <param name="handler">获取请求结果回调</param>
		public void CheckSystemStatus(ResultHandler handler)
		{
			// No parameters; the status goes to the caller.
			RemoteServiceRequest request = new RemoteServiceRequest("System.checkSystemStatus_", null, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 获取福利（活动礼包）列表
		/// </summary>
		/// <param name="handler">获取请求结果回调</param>
		public void GetWelfareGifts(ResultHandler handler)
		{
			// The welfare list goes to the caller and is not cached.
			RemoteServiceRequest request = new RemoteServiceRequest("GiftService.loadWelfare", null, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 领取福利（活动礼包）
		/// </summary>
		/// <param name="giftType">礼包类型，系统礼包：sys， 活动礼包：activity</param>
		/// <param name="giftId">礼包唯一标识</param>
		/// <param name="handler">获取请求结果回调</param>
		public void FetchWelfareGift(string giftType, string giftId, ResultHandler handler)
		{
			// The doc expects "sys" or "activity", sent under "type" next to the gift id.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "giftId", giftId },
				{ "type", giftType },
			};
			
			RemoteServiceRequest request = new RemoteServiceRequest("GiftService.fetchWelfare", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
					// Hero rewards go through HeroInfo.AddHero with the raw dictionary, not the
					// manual loop that ReceiveRewardA1 uses.
					if(resultData.Contains("hero"))
                    {
                        GlobalData.Player.HeroInfo.AddHero(resultData.GetValue<IDictionary>("hero"));
                    }
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
        /// 获取付费后可领取的礼包ID列表
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void GetPaymentWelfareGift(ResultHandler handler)
        {
			// The payable gift ids go to the caller as is.
			RemoteServiceRequest request = new RemoteServiceRequest("GiftService.getPayGifts", null, (result) =>
            {
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

		/// <summary>
        /// 领取付费礼包
        /// </summary>
        /// <param name="giftId">礼包唯一标识</param>
        /// <param name="handler">获取请求结果回调</param>
        public void FetchPaymentWelfareGift(string giftId, ResultHandler handler)
        {
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "giftId", giftId },
			};

			// The paid gift's items are merged into the backpack.
			RemoteServiceRequest request = new RemoteServiceRequest("GiftService.fetchPaymentGift", paramList, (result) =>
            {
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}

				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
		
		/// <summary>
        /// 领取每日登录宝箱奖励
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void GetLoginGift(ResultHandler handler)
        {
			// The login box can return both items and a new login gift state; both are applied
			// before the handler runs.
			RemoteServiceRequest request = new RemoteServiceRequest("GiftService.receiveLoginGiftBox", null, (result) =>
            {
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
					// A "loginGifts" entry reinitialises the login gift state after the backpack
					// merge.
					if (resultData.Contains("loginGifts"))
					{
						GlobalData.Player.LoginGiftObj.InitData(resultData.GetValue<IDictionary>("loginGifts"));
					}
				}

				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
		
		/// <summary>
        /// 获取活动列表
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void GetActivityList(ResultHandler handler)
        {
			// The server's activity list replaces GlobalData.ActivityNoticeList on success.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.getActivityList", null, (result) =>
            {
				if (result.IsSuccess && result.Data is IDictionary)
				{
					// The list is cleared before reading, so a success without "activityList"
					// leaves it empty rather than holding stale notices.
					GlobalData.ActivityNoticeList.Clear();
					IDictionary resultData = (IDictionary)result.Data;
					List<object> activityList = resultData.GetValue<List<object>>("activityList");
					if (activityList != null)
					{
						foreach(var entryObj in activityList)
						{
							var entry = new ActivityNoticeObj();
							// Each entry must be a dictionary for the cast to succeed.
							entry.InitData((IDictionary)entryObj);
							GlobalData.ActivityNoticeList.Add(entry);
						}
					}
				}

				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
		
		/// <summary>
    /// 获取系统公告
    /// </summary>
    /// <param name="num">获取个数</param>
		/// <param name="handler">获取请求结果回调</param>
		public void GetSystemNotice(int num, ResultHandler handler)
		{
			// num sets how many notices come back; nothing is cached.
			var paramList = new Dictionary<string, object>()
			{
				{"num", num},
			};
			
			RemoteServiceRequest request = new RemoteServiceRequest("System.getSystemNotice", paramList, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 购买系统活力
		/// </summary>
		/// <param name="handler">获取请求结果回调</param>
		public void BuyAfp(ResultHandler handler)
		{
			// Only the purchase count "buyAfpTimes" is copied from the result into the player
			// model.
			RemoteServiceRequest request = new RemoteServiceRequest("PlayerService.buyAfp", null, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					GlobalData.Player.BuyAfpTimes = resultData.GetValue<int>("buyAfpTimes");
				}

				ExecuteCallback(handler, result);
			});
			
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 寻宝
		/// </summary>
		/// <param name="handler">获取请求结果回调</param>		
		public void Hermetist(ResultHandler handler)
		{
			// The server's "num" is stored as HermetistNo.
			RemoteServiceRequest request = new RemoteServiceRequest("Activity.hermetist", null, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary) result.Data;
					var hermetistNo = resultData.GetValue<int>("num");
					GlobalData.Player.HermetistNo = hermetistNo;
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 获取领地相邻玩家列表
		/// </summary>
		/// <param name="handler">获取请求结果回调</param>
		public void GetNeighbourList(ResultHandler handler)
		{
			// No parameters; the neighbour list goes to the caller.
			RemoteServiceRequest request = new RemoteServiceRequest("PlayerService.getNeighborList", null, (result) =>
            {
				ExecuteCallback(handler, result);
            });

			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
        /// 生成订单
        /// </summary>
        /// <param name="itemId">商品Id</param>
        /// <param name="handler">获取请求结果回调</param>
        public void RegOrder(string itemId, ResultHandler handler)
        {
            // The service name comes from RegisterOrderServiceName, so it follows any reassignment
            // of that field.
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add("itemId", itemId);
            RemoteServiceRequest request = new RemoteServiceRequest(RegisterOrderServiceName, paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 检查订单
        /// </summary>
        /// <param name="orderNum">订单号</param>
        /// <param name="handler">获取请求结果回调</param>
        public void CheckOrder(string orderNum, ResultHandler handler)
        {
            // The service name comes from CheckOrderServiceName.
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add("orderNum", orderNum);
            RemoteServiceRequest request = new RemoteServiceRequest(CheckOrderServiceName, paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 获取价格配置
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void GetPriceConfig(ResultHandler handler)
        {
            // No parameters; the price configuration goes to the caller without being cached.
            RemoteServiceRequest request = new RemoteServiceRequest("Payment.getPrice", null, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// 保存新手引导进度
        /// </summary>
        /// <param name="step">保存的进度</param>
        /// <param name="handler">获取请求结果回调</param>
        public void SaveGuideStep(int step, ResultHandler handler)
        {
            // The step is sent as an int; the player model is not updated here.
            Dictionary<string, object> paramList = new Dictionary<string, object>()
            {
        		{ "step", step },
            };
            RemoteServiceRequest request = new RemoteServiceRequest("PlayerService.saveUserGuideStep", paramList, (result) =>
            {
				ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }

		/// <summary>
		/// 避战
		/// </summary>
		/// <param name="type">避战天数，D1或H1，D1表示1天，H1表示1小时 。调用者确保传入的参数正确，不要传入其它。</param>
		/// <param name="handler">获取请求结果回调</param>
		public void AvoidWar(string type, ResultHandler handler)
		{
			// The doc expects "D1" or "H1"; the string is sent without checking.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "type", type },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PlayerService.protectTerritory", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
					var resultData = (IDictionary) result.Data;
					// 是否避战成功
					var avoidRes = resultData.GetValue<bool>("result");
					// Only a true "result" updates the territory: Status becomes 6 and
					// AvoidWarEndTime takes "endTime". A false result leaves both unchanged.
					if(avoidRes)
					{
						// 如果避战成功
						GlobalData.Player.Territory.Status = 6;
						GlobalData.Player.Territory.AvoidWarEndTime = resultData.GetValue<int>("endTime");
					}
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 切磋战斗
		/// </summary>
		/// <param name="playerId">切磋对象Id</param>
		/// <param name="handler">获取请求结果回调</param>
		public void QieCuoBattle(string playerId, ResultHandler handler)
		{
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "playerId", playerId },
			};
			// The opponent id is sent under "playerId".
			RemoteServiceRequest request = new RemoteServiceRequest("PVPService.qiecuoBattle", paramList, (result) =>
			{
				if (result.IsSuccess)
				{
					// Cleared on any success, so shared "player" data in later responses stops
					// refreshing the top panel until the flag is set back to true.
					AutoRefreshUserInfo = false;
				}

				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}

		/// <summary>
		/// 门票副本战斗
		/// </summary>
		/// <param name="type">装备类型，r:符文；h:英雄；s:技能；e:装备。</param>
		/// <param name="handler">获取请求结果回调</param>
		public void TicketCopyBattle(string type, ResultHandler handler)
		{
			// The doc lists "r", "h", "s" and "e" as the values for type; the task message chosen
			// below depends on it.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "type", type },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PVEService.ticketCopyBattle", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}

					// A follow-up GetAchievement request fetches updated statistics. Its own
					// callback reloads StatObj and fires the progress messages; the caller's
					// handler below does not run inside it.
					GetAchievement((res)=>
                    {
                        
                        var sObj = GlobalData.Player.StatObj;
                        // StatObj is reloaded from the achievement result before any count is read
                        // from it.
                        sObj.InitData((IDictionary)res.Data);
                        //成就-任务-门票副本次数
                        
                        TaskLib.MessageData TicketTaskdata = new TaskLib.MessageData();
                        // Chooses the daily count by type: r gives CopyRune, h gives CopyHero, e
                        // gives CopyEquip, s gives CopySkill. For any other type, DataName and
                        // DataValue stay unset and the message is still fired.
                        if ("r".Equals(type))
                        {
                            TicketTaskdata.DataName = "CopyRune";
                            TicketTaskdata.DataValue = sObj.DailyTotalTcRune;
                        }
                        if ("h".Equals(type))
                        {
                            TicketTaskdata.DataName = "CopyHero";
                            TicketTaskdata.DataValue = sObj.DailyTotalTcHero;
                        }
                        if ("e".Equals(type))
                        {
                            TicketTaskdata.DataName = "CopyEquip";
                            TicketTaskdata.DataValue = sObj.DailyTotalTcEquip;
                        }
                        if ("s".Equals(type))
                        {
                            TicketTaskdata.DataName = "CopySkill";
                            TicketTaskdata.DataValue = sObj.DailyTotalTcSkill;
                            GameLog.Log("sObj.DailyTotalTcSkill: " + sObj.DailyTotalTcSkill);
                        }
                        TaskLib.TaskManagerFactory.CurrentManager.
                            						FireTask("DailyCopyTaskHandler",TicketTaskdata);
                        //成就-任务-门票副本次数
                        TaskLib.MessageData TicketAlldata = new TaskLib.MessageData();
                        TicketAlldata.DataName = "CopyTicket";
                        // Sum of the four daily ticket counts. Example: skill 2, equip 1, hero 0
                        // and rune 3 give "6".
                        TicketAlldata.DataValue = Convert.ToString(Convert.ToInt32(sObj.DailyTotalTcSkill) +
                            														  Convert.ToInt32(sObj.DailyTotalTcEquip) + 
                            														  Convert.ToInt32(sObj.DailyTotalTcHero) + 
                            														  Convert.ToInt32(sObj.DailyTotalTcRune));
                        TaskLib.TaskManagerFactory.CurrentManager.
                            						FireTask("DailyCopyTaskHandler",TicketAlldata);
                        TaskLib.MessageData AchieveAlldata = new TaskLib.MessageData();
                        AchieveAlldata.DataName = "CopyTicket";
                        // The same sum over the all-time counts, sent to the achievement handler.
                        AchieveAlldata.DataValue = Convert.ToString(Convert.ToInt32(sObj.TotalTcSkill) + 
                            													  Convert.ToInt32(sObj.TotalTcEquip) + 
                            													  Convert.ToInt32(sObj.TotalTcHero) + 
                            													  Convert.ToInt32(sObj.TotalTcRune));
                        TaskLib.TaskManagerFactory.CurrentManager.
                            						FireTask("AchieveCopyTaskHandler",AchieveAlldata);
                    });
				}

				// The caller's handler runs after the backpack merge and after the statistics
				// request has been issued.
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 限时副本战斗
		/// </summary>
		/// <param name="type">副本类型，0：金币副本；1：铜币副本。</param>
		/// <param name="level">副本等级。</param>
		/// <param name="handler">获取请求结果回调</param>
		public void LimitedTimeCopyBattle(int type, int level, ResultHandler handler)
		{
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "type", type },
				{ "level", level },
			};
			// The doc gives type 0 as gold and 1 as coin copy; level is the copy level.
			RemoteServiceRequest request = new RemoteServiceRequest("PVEService.specialCopyBattle", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					// Turns off the top-panel auto refresh after a successful fight, as the other
					// battle methods do.
					AutoRefreshUserInfo = false;
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
                    GetAchievement((res) =>
                    {
                        var sObj = GlobalData.Player.StatObj;
                        sObj.InitData((IDictionary)res.Data);
						//成就-任务-限时副本次数
                        TaskLib.MessageData GardenTaskdata = new TaskLib.MessageData();
                        // type 0 reports CopyGold and type 1 reports CopyNethgul. Other values
                        // fire a message with no name.
                        if(0 == type)
                        {
                            GardenTaskdata.DataName = "CopyGold";
                            GardenTaskdata.DataValue = sObj.DailyTotalSpGold;
                        }
                        if(1 == type)
                        {
                            GardenTaskdata.DataName = "CopyNethgul";
                            GardenTaskdata.DataValue = sObj.DailyTotalSpNethgul;
                        }
                       
                        TaskLib.TaskManagerFactory.CurrentManager.
                            						FireTask("DailyCopyTaskHandler",GardenTaskdata);
                        TaskLib.MessageData GardenAllTaskdata = new TaskLib.MessageData();
                        GardenAllTaskdata.DataName = "CopyGarden";
                        // Daily gold plus Nethgul counts, for example 2 + 1 gives "3".
                        GardenAllTaskdata.DataValue = Convert.ToString(Convert.ToInt32(sObj.DailyTotalSpGold) + 
                            													 Convert.ToInt32(sObj.DailyTotalSpNethgul));
                        TaskLib.TaskManagerFactory.CurrentManager.
                            						FireTask("DailyCopyTaskHandler",GardenAllTaskdata);
                        TaskLib.MessageData AchieveGardenAllTaskdata = new TaskLib.MessageData();
                        AchieveGardenAllTaskdata.DataName = "CopyGarden";
                        // The same sum over the all-time counts, sent to the achievement handler.
                        AchieveGardenAllTaskdata.DataValue = Convert.ToString(Convert.ToInt32(sObj.TotalSpGold) + 
                            														Convert.ToInt32(sObj.TotalSpNethgul));
                        TaskLib.TaskManagerFactory.CurrentManager.
                            						FireTask("AchieveCopyTaskHandler",AchieveGardenAllTaskdata);
                        
                    });

				}

				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 拓展领地战斗
		/// </summary>
		/// <param name="nextLvlTerritory">扩大到领地等级。</param>
		/// <param name="handler">获取请求结果回调</param>
		public void ExtendTerritory(int nextLvlTerritory, ResultHandler handler)
		{
			// The target territory level is sent as "tid".
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "tid", nextLvlTerritory },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PVEService.occupy", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					AutoRefreshUserInfo = false;
					IDictionary resultData = (IDictionary)result.Data;
					// Progress is reported whenever "result" is present. "Extends" is sent with
					// "1" even when expansion failed, and "Scale" with the current value, which
					// changes only when result is true. Example: scale 3, request 4, result false
					// still reports Scale "3".
					if (resultData.Contains("result"))
					{
						// 领地是否拓展成功
						var res = resultData.GetValue<bool>("result");
						if(res)
						{
							GlobalData.Player.Territory.Scale = nextLvlTerritory;
						}
                        
                        //成就-任务-领地
                        TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("AchieveTerritoryTaskHandler", new TaskLib.MessageData()
			            {
			                DataName = "Extends",
			                DataValue = "1",
			            });
                        TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("AchieveTerritoryTaskHandler", new TaskLib.MessageData()
			            {
			                DataName = "Scale",
			                DataValue = Convert.ToString(GlobalData.Player.Territory.Scale),
			            });

					}
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}

		/// <summary>
        /// 掠夺玩家角色
        /// </summary>
        /// <param name="playeId">玩家ID</param>
        /// <param name="handler">获取请求结果回调</param>
		public void ReavePlayer(string playeId, ResultHandler handler)
		{
			// The target's id is sent under "robeeId".
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "robeeId", playeId },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PVPService.ReaveBattle", paramList, (result) =>
			{
				// On any success, auto refresh is turned off and statistics are fetched, even when
				// Data is not a dictionary.
				if (result.IsSuccess)
				{
					if (result.Data is IDictionary)
					{
						IDictionary resultData = (IDictionary) result.Data;
						if (resultData.Contains("backpack"))
						{
							GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
						}
					}
					AutoRefreshUserInfo = false;

					GetAchievement((res)=>
                    {
                        
                        var sObj = GlobalData.Player.StatObj;
                        sObj.InitData((IDictionary)res.Data);
                        // Four messages follow, taken straight from StatObj: daily battles, daily
                        // wins, total battles and total wins.
                        TaskLib.TaskManagerFactory.CurrentManager.
                            						FireTask("DailyRobTaskHandler",new TaskLib.MessageData()
			            {
			                DataName="DailyTotalReaveBattle",
			                DataValue = sObj.DailyTotalReaveBattle,
			            });
                        TaskLib.TaskManagerFactory.CurrentManager.
                            						FireTask("DailyRobTaskHandler",new TaskLib.MessageData()
			            {
			                DataName="DailyTotalReaveWin",
			                DataValue = sObj.DailyTotalReaveWin,
			            });
                        TaskLib.TaskManagerFactory.CurrentManager.
                            						FireTask("AchieveRobTaskHandler",new TaskLib.MessageData()
			            {
			                DataName="TotalReaveBattle",
			                DataValue = sObj.TotalReaveBattle,
			            });
                        TaskLib.TaskManagerFactory.CurrentManager.
                            						FireTask("AchieveRobTaskHandler",new TaskLib.MessageData()
			            {
			                DataName="TotalReaveWin",
			                DataValue = sObj.TotalReaveWin,
			            });
                    });
				}

				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
        /// 获取掠夺玩家列表
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
		public void GetReaveList(ResultHandler handler)
		{
			// No parameters; the list goes to the caller.
			RemoteServiceRequest request = new RemoteServiceRequest("PVPService.getReaveList", null, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
        /// 刷新掠夺玩家列表
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
		public void RefreshReaveList(ResultHandler handler)
		{
			// Asks for a fresh list; nothing is cached locally.
			RemoteServiceRequest request = new RemoteServiceRequest("PVPService.refreshReaveList", null, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}

		/// <summary>
        /// 搜索掠夺玩家
        /// </summary>
        /// <param name="playerName">玩家名称</param>
        /// <param name="handler">获取请求结果回调</param>
		public void SearchReavePlayer(string playerName, ResultHandler handler)
		{
			// The name is sent as given; matches go to the caller.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "playerName", playerName },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PVPService.searchReavePlayer", paramList, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
        /// 搜索掠夺玩家列表
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
		public void GetReaveSearchList(ResultHandler handler)
		{
			// Returns the previous search list without parameters.
			RemoteServiceRequest request = new RemoteServiceRequest("PVPService.getReaveSearchList", null, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 成就请求
		/// </summary>
		/// <param name="handler">获取请求结果回调</param>
		public void GetAchievement(ResultHandler handler)
		{
			// Fetches statistics for the battle and item methods here, which pass a lambda that
			// loads res.Data into StatObj. Its handler goes through ExecuteCallback like any
			// other.
			RemoteServiceRequest request = new RemoteServiceRequest("Achievement.getAchievement", null, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}

		/// <summary>
		/// 副本主线章挑战
		/// </summary>
		/// <param name="stageId">副本关卡。</param>
		/// <param name="handler">获取请求结果回调</param>
		public void StoryBattle(int stageId, ResultHandler handler)
		{
			// The stage id is sent under "id".
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "id", stageId },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PVEService.storyBattle", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					AutoRefreshUserInfo = false;
					IDictionary resultData = (IDictionary)result.Data;
					// The backpack is merged only when it really is a dictionary, and story
					// progress only when it is non-null.
					if (resultData.Contains("backpack") && (resultData["backpack"] is IDictionary))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
					if (resultData.Contains("storyBattle") && resultData["storyBattle"] != null)
					{
						GlobalData.Player.StoryBattleObj.InitData(resultData.GetValue<IDictionary>("storyBattle"));
					}
				}

				// Here the caller's handler runs before the task reports below. Because
				// ExecuteCallback catches handler exceptions, the reports still fire.
				ExecuteCallback(handler, result);
				
				// The tasks fire on any success, even if Data was not a dictionary, and report the
				// requested stage id.
				if (result.IsSuccess)
				{
					//成就-任务-副本挑战,任务-副本挑战
					TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("BattleTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="id",
			            DataValue=Convert.ToString(stageId),
			        });
                    TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("AchieveBattleTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="id",
			            DataValue=Convert.ToString(stageId),
			        });
				}
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}

		/// <summary>
		/// 副本主线章扫荡
		/// </summary>
		/// <param name="stageId">副本关卡。</param>
		/// <param name="sweepNum">扫荡次数。</param>
		/// <param name="handler">获取请求结果回调</param>
		public void SweepStoryBattle(int stageId, int sweepNum, ResultHandler handler)
		{
			// The stage id is sent as "storyId" here but as "id" in StoryBattle.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "storyId", stageId },
				{ "sweepNum", sweepNum },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PVEService.storyBattleSweep", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					// Only story progress is updated; sweep rewards are not merged into the
					// backpack here.
					if (resultData.Contains("storyBattle") && resultData["storyBattle"] != null)
					{
						GlobalData.Player.StoryBattleObj.InitData(resultData.GetValue<IDictionary>("storyBattle"));
					}
				}

				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 保存副本主线章对话进度
		/// </summary>
		/// <param name="stageId">点击对话按钮时副本关卡。</param>
		/// <param name="handler">获取请求结果回调</param>
		public void SaveStoryBattleDialog(int stageId, ResultHandler handler)
		{
			// The stage id is sent as "progress".
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "progress", stageId },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PVEService.saveStoryBattleDialog", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					// 是否保存成功
					if (resultData.Contains("result") && resultData.GetValue<bool>("result"))
					{
						// DialogProgress takes the requested stage id only when the server reports
						// true under "result".
						GlobalData.Player.StoryBattleObj.DialogProgress = stageId;
					}
				}

				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}

		/// <summary>
		/// 战报
		/// </summary>
		/// <param name="handler">获取请求结果回调</param>
		public void GetBattleReportList(ResultHandler handler)
		{
			// No parameters; the report list goes to the caller.
			RemoteServiceRequest request = new RemoteServiceRequest("BattleReportService.getBattleReport", null, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 查看战报
		/// </summary>
		/// <param name="reportKey">战报Id</param>
		/// <param name="handler">获取请求结果回调</param>
		public void ReadBattleReport(int reportKey, ResultHandler handler)
		{
			// The report key is an int sent under "reportKey".
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "reportKey", reportKey },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("BattleReportService.readBattleReport", paramList, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
        
        /// <summary>
        /// 领取Vip礼包
        /// </summary>
        /// <param name="giftId">礼包ID</param>
        /// <param name="handler">获取请求结果回调</param>
        public void ReceiveVipGift(int giftId, ResultHandler handler)
        {
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "giftId", giftId },
			};
			// VIP gift rewards can include heroes as well as items.
			RemoteServiceRequest request = new RemoteServiceRequest("GiftService.receiveVipGiftBox", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary) result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
                    if(resultData.Contains("hero"))
                    {
                        GlobalData.Player.HeroInfo.AddHero(resultData.GetValue<IDictionary>("hero"));
                    }
                    // The gift id is recorded on every successful dictionary result, even when no
                    // backpack or hero data came back.
                    GlobalData.Player.ReceivedVipGifts.Add(giftId);
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
        
		/// <summary>
        /// 获取消息列表
        /// </summary>
        /// <param name="msgNum">待获取新消息数量</param>
        /// <param name="handler">获取请求结果回调</param>
		public void GetMessageList(int? msgNum, ResultHandler handler)
		{
			// A null msgNum leaves out "num" and sends an empty dictionary. GetMessageList(null,
			// h) sends nothing, while GetMessageList(5, h) sends num 5.
			Dictionary<string, object> paramList = new Dictionary<string, object>();
			if (msgNum != null) paramList.Add("num", (int)msgNum);
			RemoteServiceRequest request = new RemoteServiceRequest("ChatService.getMsg2", paramList, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
        /// 发送消息
        /// </summary>
		/// <param name="messageObj">消息对象</param>
        /// <param name="handler">获取请求结果回调</param>
		public void SendMessage(ChatMessageObj messageObj, ResultHandler handler)
		{
			// Only the recipient name, type and message text are taken from the ChatMessageObj.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "to", messageObj.ToPlayerName },
				{ "type", messageObj.Type },
				{ "content", messageObj.Message },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("ChatService.sendMsg", paramList, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
        /// 获取玩家详细信息
        /// </summary>
		/// <param name="playerId">玩家Id</param>
        /// <param name="handler">获取请求结果回调</param>
		public void GetPlayerDetail(string playerId, ResultHandler handler)
		{
			// The player detail goes to the caller and is not cached.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "playerId", playerId },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("ChatService.getPlayerDetail", paramList, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
        /// 搜索好友
        /// </summary>
		/// <param name="friendName">玩家名称</param>
        /// <param name="handler">获取请求结果回调</param>
		public void SearchFriend(string friendName, ResultHandler handler)
		{
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "friendName", friendName },
			};
			// The name is sent as given.
			RemoteServiceRequest request = new RemoteServiceRequest("FriendService.searchFriend", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
					// The handler runs only for a successful dictionary result; on failure the
					// caller gets no callback.
					ExecuteCallback(handler, result);
				}
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
        /// 添加好友
        /// </summary>
		/// <param name="playerName">玩家名称</param>
		/// <param name="type">人数类型</param>
        /// <param name="handler">获取请求结果回调</param>
		public void AddFriend(string playerName, string type, ResultHandler handler)
		{
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "playerName", playerName },
				{ "type", type }
			};
			RemoteServiceRequest request = new RemoteServiceRequest("FriendService.addPlayer2List", paramList, (result) =>
			{
				// This branch checks only that Data is a dictionary, not IsSuccess.
				if(result.Data != null && result.Data is IDictionary)
				{
					var friendObj = new FriendObj();
            		// The added player's data comes from the nested "player" entry.
            		friendObj.InitData(((IDictionary) result.Data).GetValue<IDictionary>("player"));
					// type "1" adds to FriendList, "2" to EnemyList and "3" to BlackList, then
					// removes the player from the other two lists so the player moves between
					// lists. Any other type changes no list.
					if ("1".Equals(type))
					{
						GlobalData.Player.FriendList.Add(friendObj);
						GlobalUtils.DeleteFromList(GlobalData.Player.EnemyList, friendObj);
						GlobalUtils.DeleteFromList(GlobalData.Player.BlackList, friendObj);
					}
					else if ("2".Equals(type))
					{
						GlobalData.Player.EnemyList.Add(friendObj);
						GlobalUtils.DeleteFromList(GlobalData.Player.FriendList, friendObj);
						GlobalUtils.DeleteFromList(GlobalData.Player.BlackList, friendObj);
					}
					else if ("3".Equals(type))
					{
						GlobalData.Player.BlackList.Add(friendObj);
						GlobalUtils.DeleteFromList(GlobalData.Player.FriendList, friendObj);
						GlobalUtils.DeleteFromList(GlobalData.Player.EnemyList, friendObj);
					}
				}
				
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}

		/// <summary>
        /// 删除好友
        /// </summary>
		/// <param name="playerName">玩家名称</param>
		/// <param name="type">人数类型</param>
        /// <param name="handler">获取请求结果回调</param>
		public void DeleteFriend(string playerName, string type, ResultHandler handler)
		{
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "playerName", playerName },
				{ "type", type }
			};
			// The list type matches AddFriend's "1", "2", "3".
			RemoteServiceRequest request = new RemoteServiceRequest("FriendService.delPlayerFromList", paramList, (result) =>
			{
				if(result.Data != null && result.Data is IDictionary)
				{
					// Only Name is set on this temporary FriendObj; it serves only as the match
					// for DeleteFromList.
					var friendObj = new FriendObj();
            		friendObj.Name = playerName;
					if ("1".Equals(type))
					{
						GlobalUtils.DeleteFromList(GlobalData.Player.FriendList, friendObj);
					}
					else if ("2".Equals(type))
					{
						GlobalUtils.DeleteFromList(GlobalData.Player.EnemyList, friendObj);
					}
					else if ("3".Equals(type))
					{
						GlobalUtils.DeleteFromList(GlobalData.Player.BlackList, friendObj);
					}
				}
				
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
        
        /// <summary>
        /// 合成符文
        /// </summary>
        /// <param name="itemId">符文Id</param>
        /// <param name="handler">获取请求结果回调</param>
        public void CombineRune(int itemId, ResultHandler handler)
        {
            // The rune id is sent under "runeId".
            Dictionary<string, object> paramList = new Dictionary<string, object>()
            {
                { "runeId", itemId },
            };
            
            RemoteServiceRequest request = new RemoteServiceRequest("BackpackService.combineRune", paramList, (result) =>
            {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    // The whole response goes through Player.InitData.
                    GlobalData.Player.InitData((IDictionary)result.Data);

            		// Quantity progress waits for the statistics fetch, while the level handler
            		// below fires at once with "0".
            		GetAchievement((res)=>
                    {
                        
                        var sObj = GlobalData.Player.StatObj;
                        sObj.InitData((IDictionary)res.Data);

                        GameLog.Log("RemoteClient CombineRune sObj.DailyTotalCombineRune： "
                                    +sObj.DailyTotalCombineRune);

						//	任务-成就-合成
                        TaskLib.TaskManagerFactory.CurrentManager.
                            							FireTask("DailyCombineTaskHandler",
                                                         new TaskLib.MessageData()
			            {
			                DataName="Quantity",
			                DataValue = sObj.DailyTotalCombineRune,
			            });
                        TaskLib.TaskManagerFactory.CurrentManager.
                            							FireTask("AchieveCombineQuantityTaskHandler",
                                                         new TaskLib.MessageData()
			            {
			                DataName="Quantity",
			                DataValue = sObj.TotalCombineRune,
			            });
                    });
                    // Fired as soon as the combine succeeds, before the statistics arrive.
                    TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("AchieveCombineLevelTaskHandler", 
                                new TaskLib.MessageData()
			        {
			            DataName="Level",
			            DataValue="0",
			        });
                }
                
				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

		/// <summary>
		/// 丢弃物品
		/// </summary>
		/// <param name="itemId">物品Id</param>
		/// <param name="handler">获取请求结果回调</param>
		public void DropItem(int itemId, ResultHandler handler)
		{
			// The item id is sent as "itemKey". Locally it is removed by its string form, for
			// example 42 removes key "42".
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "itemKey", itemId },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("BackpackService.tossItem", paramList, (result) =>
			{
				if(result.IsSuccess)
				{
					// The item is removed on any success, without reading Data.
					GlobalData.Player.BackpackItem.Remove(itemId.ToString());
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
        /// 使用物品
        /// </summary>
        /// <param name="itemObj">物品对象</param>
        /// <param name="handler">获取请求结果回调</param>
		public void UseItem(BackpackItemObj itemObj, ResultHandler handler)
		{
			// Only the item's ItemId is sent.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "itemKey", itemObj.ItemId },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("BackpackService.useItem", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
					// Hero rewards go through HeroInfo.AddHero. The daily item message with this
					// ItemId follows at once, and the box counts wait for statistics.
					if(resultData.Contains("hero"))
                    {
                        GlobalData.Player.HeroInfo.AddHero(resultData.GetValue<IDictionary>("hero"));
                    }

                    //成就任务-召唤书次数
                    TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("DailyItemTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="ItemId",
			            DataValue=Convert.ToString(itemObj.ItemId),
			        });
                    // Box counts come from the refreshed StatObj in the achievement callback.
                    GetAchievement((res)=>
                    {
                        
                        var sObj = GlobalData.Player.StatObj;
                        sObj.InitData((IDictionary)res.Data);
                        
                        //成就任务-每日指定宝箱
                        TaskLib.MessageData DailyItemData=TaskLib.MessageData.NewInstance();
                        // Five fixed item-id keys, each carrying its daily count, all sent in one
                        // message.
                        DailyItemData.DataDic["27000"] = sObj.DailyTotalItem27000;
                        DailyItemData.DataDic["27001"] = sObj.DailyTotalItem27001;
                        DailyItemData.DataDic["27002"] = sObj.DailyTotalItem27002;
                        DailyItemData.DataDic["27003"] = sObj.DailyTotalItem27003;
                        DailyItemData.DataDic["27004"] = sObj.DailyTotalItem27004;
                        TaskLib.TaskManagerFactory.CurrentManager.
                            FireTask("DailyBoxTaskHandler",DailyItemData);
                        //成就-任务-历史指定宝箱
                        TaskLib.MessageData AchiveItemData=TaskLib.MessageData.NewInstance();
                        // The same five ids with all-time counts, sent to the achievement handler.
                        AchiveItemData.DataDic["27000"] = sObj.TotalItem27000;
                        AchiveItemData.DataDic["27001"] = sObj.TotalItem27001;
                        AchiveItemData.DataDic["27002"] = sObj.TotalItem27002;
                        AchiveItemData.DataDic["27003"] = sObj.TotalItem27003;
                        AchiveItemData.DataDic["27004"] = sObj.TotalItem27004;
                        TaskLib.TaskManagerFactory.CurrentManager.
                            FireTask("AchieveBoxTaskHandler",AchiveItemData);

					});

				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
        /// <summary>
        /// 装备镶嵌符文
        /// </summary>
        /// <param name="runeId">符文Id</param>
        /// <param name="runeIndex">符文序号</param>
        /// <param name="equipObj">装备对象</param>
        /// <param name="heroObj">英雄对象</param>
		/// <param name="handler">获取请求结果回调</param>
        public void AttachRuneToEquip(int runeId, int runeIndex, EquipObj equipObj, HeroObj heroObj, ResultHandler handler)
        {
            // heroKey is added only when the equipment is on a hero; a null heroObj means the
            // piece is in the backpack.
            Dictionary<string, object> paramList = new Dictionary<string, object>()
            {
                { "runeItemKey", runeId },
                { "runeIndex", runeIndex },
                { "equipKey", equipObj.EquipKey },
            };
            if(heroObj != null) paramList.Add("heroKey", heroObj.HeroKey);
            RemoteServiceRequest request = new RemoteServiceRequest("BackpackService.attachRune", paramList, (result) =>
            {
				if(result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					// When the server returns "equip", the local piece is reloaded from it and
					// written back into the hero's EquipDict. Otherwise the rune is recorded
					// locally in slot runeIndex with only its id.
					if (resultData.Contains("equip"))
					{
						equipObj.InitData(resultData.GetValue<IDictionary>("equip"));
						if(heroObj != null) GlobalData.Player.HeroInfo.HeroDic[heroObj.HeroKey].EquipDict[equipObj.EquipKey] = equipObj;
					}
					else
					{
						equipObj.Runes[runeIndex] = new RuneObj(){ RuneId = runeId };
					}
					// The backpack merge runs in both branches, with whatever "backpack" holds.
					GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
				}

				ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 装备树卸载符文孔
        /// </summary>
        /// <param name="runeIndex">符文序号</param>
        /// <param name="equipObj">装备对象</param>
        /// <param name="heroObj">英雄对象</param>
		/// <param name="handler">获取请求结果回调</param>
        public void DetachRuneFromEquip(int runeIndex, EquipObj equipObj, HeroObj heroObj, ResultHandler handler)
        {
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "runeIndex", runeIndex },
				{ "equipKey", equipObj.EquipKey },
			};
			// heroKey is added only for equipment worn by a hero.
			if(heroObj != null) paramList.Add("heroKey", heroObj.HeroKey);
			RemoteServiceRequest request = new RemoteServiceRequest("BackpackService.detachRune", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
                    IDictionary resultData = (IDictionary)result.Data;
                    // Without "equip" data, only slot runeIndex is removed locally.
                    if (resultData.Contains("equip"))
                    {
						equipObj.InitData(resultData.GetValue<IDictionary>("equip"));
						if(heroObj != null) GlobalData.Player.HeroInfo.HeroDic[heroObj.HeroKey].EquipDict[equipObj.EquipKey] = equipObj;
					}
					else
					{
						equipObj.Runes.Remove(runeIndex);
					}

					GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
				}
				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 装备树卸载所有符文孔
        /// </summary>
        /// <param name="equipObj">装备对象</param>
        /// <param name="heroObj">英雄对象</param>
		/// <param name="handler">获取请求结果回调</param>
        public void DetachRuneFromEquip(EquipObj equipObj, HeroObj heroObj, ResultHandler handler)
        {
			// No runeIndex is sent, so every slot on the piece is detached at once.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "equipKey", equipObj.EquipKey },
			};
			if(heroObj != null) paramList.Add("heroKey", heroObj.HeroKey);
			
			RemoteServiceRequest request = new RemoteServiceRequest("BackpackService.detachRuneOneKey", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
            		IDictionary resultData = (IDictionary)result.Data;
        			if (resultData.Contains("equip"))
        			{
						equipObj.InitData(resultData.GetValue<IDictionary>("equip"));
						if(heroObj != null) GlobalData.Player.HeroInfo.HeroDic[heroObj.HeroKey].EquipDict[equipObj.EquipKey] = equipObj;
					}
					else
					{
						// Without "equip" data, every local rune slot is cleared.
						equipObj.Runes.Clear();
					}
					GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
				}
				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 装备分解
        /// </summary>
        /// <param name="equipObj">装备对象</param>
        /// <param name="heroObj">英雄对象</param>
		/// <param name="handler">获取请求结果回调</param>
        public void DecomposeEquip(EquipObj equipObj, HeroObj heroObj, ResultHandler handler)
        {
			// heroKey is included only for equipment worn by a hero.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "equipKey", equipObj.EquipKey },
			};
			if(heroObj != null) paramList.Add("heroKey", heroObj.HeroKey);
			
			RemoteServiceRequest request = new RemoteServiceRequest("BackpackService.decomposeEquip", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
				    // The piece is removed from wherever it was, the backpack or the hero's
				    // EquipDict, before Player.InitData loads the rest of the result.
				    if(heroObj == null) GlobalData.Player.BackpackEquip.Remove(equipObj.EquipKey);
				    else heroObj.EquipDict.Remove(equipObj.EquipKey);
					GlobalData.Player.InitData((IDictionary)result.Data);
				}
				
				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 一键分解装备
        /// </summary>
		/// <param name="handler">获取请求结果回调</param>
        public void DecomposeEquipByOneKey(ResultHandler handler)
        {
			// No parameters; the server chooses which pieces to decompose.
			RemoteServiceRequest request = new RemoteServiceRequest("BackpackService.decomposeEquipByOneKey", null, (result) =>
			{
			   	if(result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					// Only when a backpack comes back: every backpack piece with Quality below 3
					// is dropped locally, then Player.InitData reloads the result. Example:
					// qualities 1, 2 and 4, so the first two are removed.
					if (resultData.Contains("backpack") && resultData["backpack"] != null)
					{						
						var decomposeKeys = from e in GlobalData.Player.BackpackEquip where e.Value.Quality < 3 select e.Key;
						// The keys are copied into an array first, so the dictionary is not
						// changed while the query still enumerates it.
						foreach (var e in decomposeKeys.ToArray())
						{
							GlobalData.Player.BackpackEquip.Remove(e);
						}
						GlobalData.Player.InitData(resultData);
					}
					// The handler runs only for a successful dictionary result; on failure the
					// caller gets no callback.
					ExecuteCallback(handler, result);
				}
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 装备洗练
        /// </summary>
        /// <param name="equipObj">装备对象</param>
        /// <param name="lockedAttrs">锁定属性</param>
        /// <param name="heroObj">英雄对象</param>
		/// <param name="handler">获取请求结果回调</param>
        public void RefineEquip(EquipObj equipObj, string[] lockedAttrs, HeroObj heroObj, ResultHandler handler)
        {
			// lockedAttrs is sent as the array given; null sends null.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "equipKey", equipObj.EquipKey },
				{ "lockAttrs", lockedAttrs },
			};
			if(heroObj != null) paramList.Add("heroKey", heroObj.HeroKey);
			
			RemoteServiceRequest request = new RemoteServiceRequest("BackpackService.refineEquip", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
            		IDictionary resultData = (IDictionary)result.Data;
            		
					// The reset runs before InitData; in this order, the values InitData loads are
					// the ones that remain.
					equipObj.ResetExtraAttributes();
					equipObj.InitData(resultData.GetValue<IDictionary>("equip"));
                    // The refined piece is written back under its key, into the backpack or the
                    // hero's EquipDict.
                    if(heroObj == null) GlobalData.Player.BackpackEquip[equipObj.EquipKey] = equipObj;
				    else GlobalData.Player.HeroInfo.HeroDic[heroObj.HeroKey].EquipDict[equipObj.EquipKey] = equipObj;
				    
				    // "freeRefineQuota" from the result replaces the local free count.
				    GlobalData.Player.FreeRefineQuota = resultData.GetValue<int>("freeRefineQuota");

                    GetAchievement((res)=>
                    {
                        
                        var sObj = GlobalData.Player.StatObj;
                        // Four messages follow: daily refine count, daily paid amount, all-time
                        // free refines as total minus paid (for example 12 − 5 gives "7"), and
                        // all-time paid amount.
                        sObj.InitData((IDictionary)res.Data);
                        
                        //成就-任务-装备每日洗练
                        TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("DailyRefineTaskHandler",new TaskLib.MessageData()
			            {
			                DataName = "Quantity",
			                DataValue = sObj.DailyTotalRefineEquip,
			            });
                        //成就-任务-洗练付费金币
                        TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("DailyRefineTaskHandler",new TaskLib.MessageData()
			            {
			                DataName = "Pay",
			                DataValue = sObj.DailyTotalRefineEquipPay,
			            });
                        //成就-任务-洗练历史免费装备次数
                        TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("AchieveRefineTaskHandler",new TaskLib.MessageData()
			            {
			                DataName = "Free",
			                DataValue = Convert.ToString(Convert.ToInt32(sObj.TotalRefineEquip) -
                                							 Convert.ToInt32(sObj.TotalRefineEquipPay)),
			            });
                        //成就-任务-洗练历史付费金币
                        TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("AchieveRefineTaskHandler",new TaskLib.MessageData()
			            {
			                DataName = "Pay",
			                DataValue = sObj.TotalRefineEquipPay,
			            });
                    });

				}
				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        
		/// <summary>
		/// 成长指引任务加载
		/// </summary>
		/// <param name="handler">获取请求结果回调</param>
		public void LoadTask(ResultHandler handler)
		{
			// No parameters; the task list goes to the caller.
			RemoteServiceRequest request = new RemoteServiceRequest("TaskService.loadTasks", null, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 保存成长指引任务
		/// </summary>
		/// <param name="tasks">任务列表</param>
		/// <param name="handler">获取请求结果回调</param>
		public void SaveTask(Dictionary<string, object> tasks, ResultHandler handler)
		{
			// The caller's dictionary is sent as the parameter list as is.
			RemoteServiceRequest request = new RemoteServiceRequest("TaskService.saveTask", tasks, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 完成任务
		/// </summary>
		/// <param name="taskId">任务ID</param>
		/// <param name="isForce">是否强制领取</param>
		/// <param name="handler">获取请求结果回调</param>
		public void CompleteTask(string taskId, bool isForce, ResultHandler handler)
		{
			// isForce is sent under the lower-case key "isforce".
			Dictionary<string, object> paramList = new Dictionary<string, object>(2)
			{
				{"taskId", taskId},
				{"isforce", isForce},
			};
			RemoteServiceRequest request = new RemoteServiceRequest("TaskService.completeTask", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}

				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 每日任务加载
		/// </summary>
		/// <param name="handler">获取请求结果回调</param>
		public void LoadDailyTask(ResultHandler handler)
		{
			// Daily tasks use their own service but follow the same load pattern.
			RemoteServiceRequest request = new RemoteServiceRequest("DailyTaskService.loadTasks", null, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 保存每日任务
		/// </summary>
		/// <param name="tasks">任务列表</param>
		/// <param name="handler">获取请求结果回调</param>
		public void SaveDailyTask(Dictionary<string, object> tasks, ResultHandler handler)
		{
			// The caller's dictionary is sent as is, as in SaveTask.
			RemoteServiceRequest request = new RemoteServiceRequest("DailyTaskService.saveTask", tasks, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 完成每日任务
		/// </summary>
		/// <param name="taskId">任务ID</param>
		/// <param name="handler">获取请求结果回调</param>
		public void CompleteDailyTask(string taskId, ResultHandler handler)
		{
			// Only the task id is sent; any rewards are merged into the backpack.
			Dictionary<string, object> paramList = new Dictionary<string, object>(1)
			{
				{"taskId", taskId},
			};
			RemoteServiceRequest request = new RemoteServiceRequest("DailyTaskService.completeTask", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
				}

				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
        /// <summary>
        /// 装备装备
        /// </summary>
        /// <param name="heroObj">英雄对象</param>
        /// <param name="equipKey">装备唯一ID</param>
		/// <param name="handler">获取请求结果回调</param>
        public void AttachEquip(HeroObj heroObj, string equipKey, ResultHandler handler)
        {
			// HeroKey and HeroId are both sent along with the equipment key.
			Dictionary<string, object> paramList = new Dictionary<string, object>(3)
			{
				{"heroKey", heroObj.HeroKey},
				{"heroId", heroObj.HeroId},
				{"equipKey", equipKey},
			};
			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.attachEquip", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
            		IDictionary resultData = (IDictionary)result.Data;
            		// The hero is looked up again in HeroDic by key, so the stored instance is
            		// updated even if heroObj is a different copy.
            		HeroObj heroObjNew = GlobalData.Player.HeroInfo.HeroDic[heroObj.HeroKey];
					if (resultData.Contains("hero"))
					{
                        heroObjNew.InitData(resultData.GetValue<IDictionary>("hero"));
                        // The "hero" entry is removed from the result after use, so
                        // Player.InitData below does not see it. Because resultData is
                        // result.Data, the caller's handler will not see it either.
                        resultData.Remove("hero");
                    }
                    // Player.InitData runs only when "backpack" is present.
                    if(resultData.Contains("backpack"))
                        GlobalData.Player.InitData(resultData);
				}

				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// 卸载装备
        /// </summary>
        /// <param name="heroObj">英雄对象</param>
        /// <param name="equipKey">装备唯一ID</param>
		/// <param name="handler">获取请求结果回调</param>
        public void DetachEquip(HeroObj heroObj, string equipKey, ResultHandler handler)
        {
			Dictionary<string, object> paramList = new Dictionary<string, object>(3)
			{
				{"heroKey", heroObj.HeroKey},
				{"heroId", heroObj.HeroId},
				{"equipKey", equipKey},
			};

			// Same parameters as AttachEquip.
			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.detachEquip", paramList, (result) =>
			{
				if(result.IsSuccess)
				{
					// On success the piece moves from the hero's EquipDict into BackpackEquip
					// under the same key. It is stored in the backpack before it is removed from
					// the hero.
					HeroObj heroObjNew = GlobalData.Player.HeroInfo.HeroDic[heroObj.HeroKey];
					EquipObj equipObj = heroObjNew.EquipDict[equipKey];
					GlobalData.Player.BackpackEquip[equipKey] = equipObj;
					heroObjNew.EquipDict.Remove(equipKey);
				}

				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 设置出战英雄
        /// </summary>
        /// <param name="battleHeroKeys">出战英雄</param>
        /// <param name="sfxId">一起进攻</param>
		/// <param name="handler">获取请求结果回调</param>
        public void SetBattleHeros(string[] battleHeroKeys, string sfxId, ResultHandler handler)
        {
			// heroKeys is sent as the array given; on success the whole result reinitialises
			// HeroInfo.
			Dictionary<string, object> paramList = new Dictionary<string, object>(2)
			{
				{"heroKeys", battleHeroKeys},
				{"sfxId", sfxId},
			};
        	string serviceName = "HeroService.setBattleHero";
			RemoteServiceRequest request = new RemoteServiceRequest(serviceName, paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
            		GlobalData.Player.HeroInfo.InitData((IDictionary)result.Data);
				}

				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 设置出战魔神
        /// </summary>
        /// <param name="battleHeroKeys">出战魔神</param>
        /// <param name="sfxId">一起进攻</param>
		/// <param name="handler">获取请求结果回调</param>
        public void SetBattleHeros1(string[] battleHeroKeys, string sfxId, ResultHandler handler)
        {
			// Same as SetBattleHeros but calls setBattleHero1.
			Dictionary<string, object> paramList = new Dictionary<string, object>(2)
			{
				{"heroKeys", battleHeroKeys},
				{"sfxId", sfxId},
			};
        	string serviceName = "HeroService.setBattleHero1";
			RemoteServiceRequest request = new RemoteServiceRequest(serviceName, paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
            		GlobalData.Player.HeroInfo.InitData((IDictionary)result.Data);
				}

				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }

		/// <summary>
		/// 学习技能
		/// </summary>
		/// <param name="skillBookKey">技能书Key</param>
        /// <param name="heroObj">学习英雄</param>
		/// <param name="lockedSkills">锁定技能</param>
		/// <param name="handler">获取请求结果回调</param>
		public void StudySkill(string skillBookKey, HeroObj heroObj, IList<SkillObj> lockedSkills,
		                       ResultHandler handler)
		{
			// Locked skills become an int array of SkillIds; null or empty sends null. Example:
			// skills with ids 101 and 205 give [101, 205].
			int[] lockedSkillIds = null;
			if (lockedSkills != null && lockedSkills.Count > 0)
			{
			    int length = lockedSkills.Count;
			    lockedSkillIds = new int[length];
                int i = 0;
                foreach(SkillObj skillObj in lockedSkills)
                    lockedSkillIds[i++] = skillObj.SkillId;
			}

			Dictionary<string, object> paramList = new Dictionary<string, object>(3)
			{
				{"skillBookKey", skillBookKey},
				{"heroKey", heroObj.HeroKey},
				{"lockedSkills", lockedSkillIds},
			};
			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.studySkill", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					// The same result dictionary initialises both the stored hero and the player
					// model.
					HeroObj heroObjNew = GlobalData.Player.HeroInfo.HeroDic[heroObj.HeroKey];
					heroObjNew.InitData(resultData);
					GlobalData.Player.InitData(resultData);

				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
        
        /// <summary>
        /// 装备附魔
        /// </summary>
        /// <param name="equipKey">装备ID</param>
        /// <param name="heroObj">英雄对象</param>
        /// <param name="toLvl">附魔等级</param>
		/// <param name="handler">获取请求结果回调</param>
        public void AppendEquip(string equipKey, HeroObj heroObj, int toLvl, ResultHandler handler)
        {
            // appendLvl is the target level toLvl; heroKey is added only for worn equipment.
            Dictionary<string, object> paramList = new Dictionary<string, object>()
            {
                { "equipKey", equipKey },
                { "appendLvl", toLvl },
            };
            if(heroObj != null) paramList.Add("heroKey", heroObj.HeroKey);
            
        	string serviceName = "BackpackService.appendEquip";
			RemoteServiceRequest request = new RemoteServiceRequest(serviceName, paramList, (result) =>
			{
				if(result.IsSuccess)
				{
				    // On success the target level is written locally without reading the result,
				    // into the backpack piece or the hero's piece by key. Two messages then report
				    // toLvl: one to the append achievement handler and one named by the equipment
				    // key.
				    if(heroObj == null) GlobalData.Player.BackpackEquip[equipKey].AppendLevel = toLvl;
				    else GlobalData.Player.HeroInfo.HeroDic[heroObj.HeroKey].EquipDict[equipKey].AppendLevel = toLvl;

					//成就-任务-附魔次数
					TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("AchieveAppendTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="Level",
			            DataValue=Convert.ToString(toLvl),
			        });

					//成就-任务-附魔装备
					TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("AppendTaskHandler",new TaskLib.MessageData()
			        {
			            DataName=equipKey,
			            DataValue=Convert.ToString(toLvl),
			        });

				}
				
				ExecuteCallback(handler, result);
			});

            RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 装备进阶
        /// </summary>
        /// <param name="equipObj">装备</param>
        /// <param name="heroObj">英雄对象</param>
		/// <param name="handler">获取请求结果回调</param>
        public void UpgradeEquip(EquipObj equipObj, HeroObj heroObj, ResultHandler handler)
        {
            // heroKey is added only for worn equipment.
            Dictionary<string, object> paramList = new Dictionary<string, object>()
            {
                { "equipKey", equipObj.EquipKey },
            };
            if(heroObj != null) paramList.Add("heroKey", heroObj.HeroKey);

			RemoteServiceRequest request = new RemoteServiceRequest("BackpackService.upgradeEquip", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
            		IDictionary resultData = (IDictionary)result.Data;
            		
					// InitData runs, then ResetItemConfig, then the piece is written back to its
					// owner, in that order.
					equipObj.InitData(resultData.GetValue<IDictionary>("equip"));
					equipObj.ResetItemConfig();
                    if(heroObj == null) GlobalData.Player.BackpackEquip[equipObj.EquipKey] = equipObj;
				    else GlobalData.Player.HeroInfo.HeroDic[heroObj.HeroKey].EquipDict[equipObj.EquipKey] = equipObj;
					
					// Player.InitData runs only with backpack data. The three achievement messages
					// that follow each carry "1".
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.InitData(resultData);
					}

					//成就-任务-装备品级升级
					TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("AchieveEquipQualityTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="Quality",
			            DataValue="1",
			        });

					//成就-任务-装备等级升级
					TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("AchieveEquipLevelTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="Level",
			            DataValue="1",
			        });

					//成就-任务-装备等级升级和品级升级
					TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("AchieveEquipTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="Quality&Level",
			            DataValue="1",
			        });
				}
				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 英雄分解
        /// </summary>
        /// <param name="heroObj">英雄</param>
		/// <param name="handler">获取请求结果回调</param>
        public void DecomposeHero(HeroObj heroObj, ResultHandler handler)
        {
            // Only the hero key is sent.
            Dictionary<string, object> paramList = new Dictionary<string, object>()
            {
                { "heroKey", heroObj.HeroKey },
            };

			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.refineHero", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
                    // The hero is removed from HeroDic before the backpack merge.
                    GlobalData.Player.HeroInfo.HeroDic.Remove(heroObj.HeroKey);
                    IDictionary resultData = (IDictionary)result.Data;
                    if (resultData.Contains("backpack"))
                    {
                        GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
                    }
				}
				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 一键英雄分解
        /// </summary>
		/// <param name="handler">获取请求结果回调</param>
        public void DecomposeHeroByOneKey(ResultHandler handler)
        {
			// No parameters; the server reports which heroes it consumed.
			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.refineHeroByOneKey", null, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
            		IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
					
					// removedHeroKeys lists the consumed heroes. Each entry is turned into a
					// string before removal, so a numeric 17 removes key "17".
					if(resultData.Contains("removedHeroKeys"))
					{
						List<object> removedHeroKeyList = resultData.GetValue<List<object>>("removedHeroKeys");
						
						foreach(object removedHeroKeyObj in removedHeroKeyList)
						{
							GlobalData.Player.HeroInfo.HeroDic.Remove(Convert.ToString(removedHeroKeyObj));
						}
					}

				}
				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 英雄融合
        /// </summary>
        /// <param name="fromHeroObj">被吸收的英雄</param>
        /// <param name="toHeroObj">融合成的英雄</param>
        /// <param name="type">0:初级融合1:高级融合</param>
        /// <param name="handler">获取请求结果回调</param>
        public void ImoHero(HeroObj fromHeroObj, HeroObj toHeroObj, int type, ResultHandler handler)
        {
            // The doc gives type 0 as basic and 1 as advanced; "from" is absorbed into "to".
            Dictionary<string, object> paramList = new Dictionary<string, object>()
            {
                { "type", type },
                { "from", fromHeroObj.HeroKey },
                { "to", toHeroObj.HeroKey },
            };

			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.imo", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
            		IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}
					if(resultData.Contains("hero"))
                    {
                        GlobalData.Player.HeroInfo.AddHero(resultData.GetValue<IDictionary>("hero"));
                    }
					
					// The absorbed hero is removed after the new hero data is added.
					GlobalData.Player.HeroInfo.HeroDic.Remove(fromHeroObj.HeroKey);
				}
				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 获取英雄转生配置
        /// </summary>
		/// <param name="handler">获取请求结果回调</param>
        public void GetReincarnationList(ResultHandler handler)
        {
			// No parameters; the configuration goes to the caller.
			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.getReincarnationConf", null, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 英雄转生
        /// </summary>
        /// <param name="heroKeysList">英雄</param>
        /// <param name="powerfulCardNum">强力卡数量</param>
		/// <param name="handler">获取请求结果回调</param>
        public void ReincarnateHero(List<string> heroKeysList, int powerfulCardNum, ResultHandler handler)
        {
            Dictionary<string, object> paramList = new Dictionary<string, object>()
            {
                { "heroKeys", heroKeysList },
                { "powerfulCardNum", powerfulCardNum},
            };

			// The first key is read before sending, so an empty list throws
			// ArgumentOutOfRangeException and no request goes out.
			string firstHeroKey = heroKeysList[0];
			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.reincarnateHero", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
            		IDictionary resultData = (IDictionary)result.Data;
					if (resultData.Contains("newHeroId"))
					{
						int newHeroId = resultData.GetValue<int>("newHeroId");
						// The first hero stays and takes the new template id; every other listed
						// hero is removed. Example: keys [a, b, c] keep a with its HeroId updated,
						// and remove b and c.
						GlobalData.Player.HeroInfo.HeroDic[firstHeroKey].HeroId = newHeroId;
					}
					foreach (string heroKey in heroKeysList)
					{
						if(heroKey != firstHeroKey)
						{
							GlobalData.Player.HeroInfo.HeroDic.Remove(heroKey);
						}
					}
                    if(resultData.Contains("backpack"))
                    {
                        IDictionary battleData = resultData.GetValue<IDictionary>("backpack");
                        GlobalData.Player.AddBackpackItem(battleData);
                    }
				}
				ExecuteCallback(handler, result);
			});

			RemoteServiceManager.Instance.InvokeService(request);
        }
        
		/// <summary>
		/// 竞技场信息
		/// </summary>
        /// <param name="handler">获取请求结果回调</param>
		public void QueryArenaInfo(ResultHandler handler)
		{
			// No parameters; the arena state is reloaded from the result.
			RemoteServiceRequest request = new RemoteServiceRequest("PVPService.getClimbList", null, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
            		IDictionary resultData = (IDictionary)result.Data;
            		
            		// The whole response loads ArenaInfo.
            		GlobalData.Player.ArenaInfo.InitData(resultData);
				}
				
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}

		/// <summary>
		/// 购买竞技场战斗配额
		/// </summary>
        /// <param name="handler">获取请求结果回调</param>
		public void BuyArenaBattleQuota(ResultHandler handler)
		{
			RemoteServiceRequest request = new RemoteServiceRequest("PVPService.buyArenaBattleQuota", null, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
            		IDictionary resultData = (IDictionary)result.Data;
            		
            		// Here the arena data is nested under "arena".
            		GlobalData.Player.ArenaInfo.InitData(resultData.GetValue<IDictionary>("arena"));
				}
				
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}

		/// <summary>
		/// 领取排名奖励
		/// </summary>
        /// <param name="handler">获取请求结果回调</param>
		public void FetchArenaReward(ResultHandler handler)
		{
			// The claim only returns to the caller; no backpack merge happens here.
			RemoteServiceRequest request = new RemoteServiceRequest("PVPService.fetchArenaReward", null, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}

		/// <summary>
		/// 竞技场战斗
		/// </summary>
        /// <param name="enemyId">对手的ClimbId</param>
        /// <param name="handler">获取请求结果回调</param>
		public void BattleInArena(string enemyId, ResultHandler handler)
		{
			// The opponent's climb id is sent under "enemyId".
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "enemyId", enemyId },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PVPService.arenaBattle", paramList, (result) =>
			{				
				if (result.IsSuccess && result.Data is IDictionary)
				{
					AutoRefreshUserInfo = false;
					IDictionary resultData = (IDictionary)result.Data;
					
					if (resultData.Contains("backpack"))
					{
						var d = resultData.GetValue<IDictionary>("backpack");
						if(d!=null)
						    GlobalData.Player.AddBackpackItem(d);
					}

                    GetAchievement((res)=>
                    {
                        
                        var sObj = GlobalData.Player.StatObj;
                        sObj.InitData((IDictionary)res.Data);
                        
                        TaskLib.MessageData DailyTaskdata = new TaskLib.MessageData();
                        // Each DataDic gets three counts. Add is used on a fresh MessageData, so
                        // no key can already be there.
                        DailyTaskdata.DataDic.Add("DailyTotalArenaBattle",sObj.DailyTotalArenaBattle);
                        DailyTaskdata.DataDic.Add("DailyTotalArenaWin",sObj.DailyTotalArenaWin);
                        DailyTaskdata.DataDic.Add("DailySuccessiveArenaWin",sObj.DailySuccessiveArenaWin);
                        
                        TaskLib.TaskManagerFactory.CurrentManager.
                            FireTask("DailyArenaTaskHandler",DailyTaskdata);
                        // All-time battle, win and streak counts go to the achievement handler.
                        TaskLib.MessageData AchievementTaskdata = new TaskLib.MessageData();
                        AchievementTaskdata.DataDic.Add("TotalArenaBattle",sObj.TotalArenaBattle);
                        AchievementTaskdata.DataDic.Add("TotalArenaWin",sObj.TotalArenaWin);
                        AchievementTaskdata.DataDic.Add("TotalSuccessiveArenaWin",sObj.TotalSuccessiveArenaWin);
                        TaskLib.TaskManagerFactory.CurrentManager.
                            FireTask("AchieveArenaTaskHandler",AchievementTaskdata);

                    });

				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}

        /// <summary>
        /// 魔塔战斗
        /// </summary>
        /// <param name="type">0：手动战斗；1：自动战斗。</param>
        /// <param name="handler">获取请求结果回调</param>
        public void TowerBattle(TowerBattleType type, ResultHandler handler)
        {
			// The enum is sent as its int value, 0 for Manual or 1 for Automatic.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "type", (int)type },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PVEService.towerBattle", paramList, (result) =>
			{				
				if (result.IsSuccess && result.Data is IDictionary)
				{
					AutoRefreshUserInfo = false;
					IDictionary resultData = (IDictionary)result.Data;
					
					// Tower progress comes under "tower", and backpack data is merged only when
					// non-null.
					if (resultData.Contains("tower"))
					{
            			IDictionary battleData = resultData.GetValue<IDictionary>("tower");
						GlobalData.Player.TowerInfo.InitData(battleData);
					}
					if (resultData.Contains("backpack"))
					{
						IDictionary backpackData = resultData.GetValue<IDictionary>("backpack");
						if(backpackData != null)
						    GlobalData.Player.AddBackpackItem(backpackData);
					}
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        
        /// <summary>
        /// 重置魔塔
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void ResetTowerProgress(ResultHandler handler)
        {
			// No parameters; the reset tower state is the whole response.
			RemoteServiceRequest request = new RemoteServiceRequest("PVEService.resetTower", null, (result) =>
			{				
				if (result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
				
					// The whole response reloads TowerInfo before the statistics request.
					GlobalData.Player.TowerInfo.InitData(resultData);

					GetAchievement((res)=>
                    {
                        
                        var sObj = GlobalData.Player.StatObj;
                        // "Pay" reports ResetTowerTimes minus one, for example 3 gives "2".
                        // TowerInfo is read when the statistics arrive.
                        sObj.InitData((IDictionary)res.Data);
                        
                        //成就-任务-重置魔塔次数
                        TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("DailyTowerTaskHandler",new TaskLib.MessageData()
			            {
			                DataName = "Quantity",
			                DataValue = sObj.DailyTotalResetTower,
			            });
                        //成就-任务-重置魔塔铜币/付费次数
                        TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("DailyTowerTaskHandler",new TaskLib.MessageData()
			            {
			                DataName = "Pay",
			                DataValue = (GlobalData.Player.TowerInfo.ResetTowerTimes - 1).ToString(),
			            });
                    });
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
		
		/// <summary>
		/// 商店刷新
		/// </summary>
		/// <param name="useCoin">是否使用铜币</param>
        /// <param name="handler">获取请求结果回调</param>
		public void RefreshShopItems(bool useCoin, ResultHandler handler)
		{
			// useCoin is sent as a bool.
			Dictionary<string, object> paramList = new Dictionary<string, object>(1)
			{
				{"useCoin", useCoin},
			};
			RemoteServiceRequest request = new RemoteServiceRequest("BuildingService.refreshShopItems", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					// The shop data is reloaded, then one "ShopRefresh" message with "1" is fired.
					GlobalData.Player.BuildingInfo.Shop.InitData((IDictionary)result.Data);

					//成就-任务-商店刷新
					TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("DailyRefreshTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="ShopRefresh",
			            DataValue="1",
			        });
				}
				
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
        
        /// <summary>
        /// 购买商店物品
        /// </summary>
        /// <param name="itemKey">物品唯一ID</param>
        /// <param name="handler">获取请求结果回调</param>
        public void BuyShopItem(int itemKey, ResultHandler handler)
        {
			// The item key is an int and is also used to clear the local slot.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "itemKey", itemKey },
			};
			
			RemoteServiceRequest request = new RemoteServiceRequest("BuildingService.buyItemsInShop", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
					IDictionary resultData = (IDictionary)result.Data;
					if(resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem((IDictionary)resultData["backpack"]);
					}
					
					// The bought slot is dropped from LastRefreshDict by itemKey.
					GlobalData.Player.BuildingInfo.Shop.LastRefreshDict.Remove(itemKey);

					//成就-任务-装备购买
					TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("AchieveEquipTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="Quality",
			            DataValue="1"
			        });
                    TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("AchieveEquipTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="Level",
			            DataValue="1"
			        });
                    TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("AchieveEquipTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="Quality&Level",
			            DataValue="1"
			        });
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 英雄升级
        /// </summary>
        /// <param name="heroKey">英雄唯一key</param>
        /// <param name="exp">魂石经验</param>
        /// <param name="handler">获取请求结果回调</param>
        public void TrainingHero(string heroKey, int exp, ResultHandler handler)
        {
			// The experience amount is sent as an int with the hero key.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "heroKey", heroKey },
				{ "exp", exp },
			};
			
			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.pourExp", paramList, (result) =>
			{
				if(result.IsSuccess && result.Data is IDictionary)
				{
					// The response reinitialises the hero under heroKey, so that key must exist in
					// HeroDic.
					GlobalData.Player.HeroInfo.HeroDic[heroKey].InitData((IDictionary)result.Data);
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 刷新铁匠铺
        /// </summary>
        /// <param name="refreshType">刷新类型，general普通刷新，advanced高级刷新</param>
        /// <param name="handler">获取请求结果回调</param>
        public void RefreshEquip(string refreshType, ResultHandler handler)
        {
             // The doc expects "general" or "advanced".
             Dictionary<string, object> paramList = new Dictionary<string, object>();
             paramList.Add("type", refreshType);
            
			RemoteServiceRequest request = new RemoteServiceRequest("BuildingService.refreshEquip", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					GlobalData.Player.BuildingInfo.Blacksmith.InitData((IDictionary)result.Data);

					TaskLib.TaskManager manager = TaskLib.TaskManagerFactory.CurrentManager;
					TaskLib.MessageData data = new TaskLib.MessageData();
					// Only "general" names the first message; other refresh types fire it with no
					// name set. The any-refresh message fires for every type.
					if ("general".Equals(refreshType))
					{
						//任务-按装备类型刷新次数
						data.DataName="DailyEquipTypeRefresh";
						data.DataValue="1";
					}
					manager.FireTask("DailyRefreshTaskHandler", data);
					//任务-装备刷新
					manager.
						FireTask("DailyRefreshTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="DailyEquipAnyRefresh",
			            DataValue="1",
			        });
					GameLog.Log(" RemoteClient DailyRefreshTaskHandler ");
				}
				
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 铁匠铺收取装备
        /// </summary>
        /// <param name="index">收取的装备的序号</param>
        /// <param name="handler">获取请求结果回调</param>
        public void FetchRefreshEquip(int index, ResultHandler handler)
        {
             // The slot index is sent as an int.
             Dictionary<string, object> paramList = new Dictionary<string, object>();
             paramList.Add("index", index);
            
			RemoteServiceRequest request = new RemoteServiceRequest("BuildingService.fetchEquip", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
			    	IDictionary resultData = (IDictionary)result.Data;
					EquipObj equipObj = new EquipObj();
					// The fetched piece is built from "backpackItem" and stored in BackpackEquip
					// under its own EquipKey.
					equipObj.InitData((IDictionary)resultData.GetValue<IDictionary>("backpackItem"));
					
					GlobalData.Player.BackpackEquip[equipObj.EquipKey] = equipObj;

                    // Quality and level achievement messages fire with "1" once statistics arrive.
                    GetAchievement((res)=>
                    {
                        
                        var sObj = GlobalData.Player.StatObj;
                        sObj.InitData((IDictionary)res.Data);
						//成就-任务-装备品级升级
						TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("AchieveEquipQualityTaskHandler",new TaskLib.MessageData()
				        {
				            DataName="Quality",
				            DataValue="1"
				        });
						
						//成就-任务-装备等级升级
						TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("AchieveEquipLevelTaskHandler",new TaskLib.MessageData()
				        {
				            DataName="Level",
				            DataValue="1"
				        });
                    });
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 铁匠铺一键收取装备
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void FetchRefreshEquipOneKey(ResultHandler handler)
        {
			// No parameters; the backpack merge brings in every fetched piece.
			RemoteServiceRequest request = new RemoteServiceRequest("BuildingService.fetchEquipOneKey", null, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
			    	IDictionary resultData = (IDictionary)result.Data;
					if(resultData.Contains("backpack"))
					{
						GlobalData.Player.AddBackpackItem(resultData.GetValue<IDictionary>("backpack"));
					}

                    // Same quality and level messages as FetchRefreshEquip.
                    GetAchievement((res)=>
                    {
                        
                        var sObj = GlobalData.Player.StatObj;
                        sObj.InitData((IDictionary)res.Data);
						//成就-任务-装备品级升级
						TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("AchieveEquipQualityTaskHandler",new TaskLib.MessageData()
				        {
				            DataName="Quality",
				            DataValue="1"
				        });
						
						//成就-任务-装备等级升级
						TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("AchieveEquipLevelTaskHandler",new TaskLib.MessageData()
				        {
				            DataName="Level",
				            DataValue="1"
				        });
                    });
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 英雄大厅刷新
        /// </summary>
        /// <param name="refreshType">刷新类型，general普通刷新，advanced高级刷新</param>
        /// <param name="handler">获取请求结果回调</param>
        public void RefreshHero(string refreshType, ResultHandler handler)
        {
             // The doc expects "general" or "advanced".
             Dictionary<string, object> paramList = new Dictionary<string, object>();
             paramList.Add("type", refreshType);
            
			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.refreshHero1", paramList, (result) =>
			{
                if (result.IsSuccess && result.Data is IDictionary)
				{
			    	IDictionary resultData = (IDictionary)result.Data;
					// HeroInfo is reinitialised from the whole result; when "grade" is present it
					// updates RefreshHeroGrade.
					GlobalData.Player.HeroInfo.InitData(resultData);
                    if(resultData.Contains("grade"))
                    {
						GlobalData.Player.RefreshHeroGrade = resultData.GetValue<int>("grade");
                    }

					//任务-按英雄类型刷新次数
					TaskLib.MessageData data = new TaskLib.MessageData();
					// As in RefreshEquip, only "general" names the first message, and the
					// any-refresh message always fires.
					if ("general".Equals(refreshType))
					{
						data.DataName="DailyHeroTypeRefresh";
						data.DataValue="1";
					}
					TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("DailyRefreshTaskHandler",data);
					//任务-英雄刷新
					TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("DailyRefreshTaskHandler",new TaskLib.MessageData()
			        {
			            DataName="DailyHeroAnyRefresh",
			            DataValue="1",
			        });
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 大厅收取英雄
        /// </summary>
        /// <param name="index">收取的英雄的序号</param>
        /// <param name="handler">获取请求结果回调</param>
        public void FetchRefreshHero(int index, ResultHandler handler)
        {
             // The slot index is sent as an int.
             Dictionary<string, object> paramList = new Dictionary<string, object>();
             paramList.Add("index", index);
            
			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.recruitHero1", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
			    	IDictionary resultData = (IDictionary)result.Data;
			    	IDictionary heroData = resultData.GetValue<IDictionary>("hero");

                    // Each recruited hero is stored under its key, and slot index is removed from
                    // LastRefreshHeroDict; after the first pass, the ContainsKey check is false.
                    foreach (DictionaryEntry entry in heroData)
                    {
                        var heroObj = new HeroObj();
                        heroObj.InitData((IDictionary)entry.Value);
                        heroObj.HeroKey = (string)entry.Key;
                        
                        HeroInfoObj heroInfo = GlobalData.Player.HeroInfo;
                        heroInfo.HeroDic[heroObj.HeroKey] = heroObj;
                        if(heroInfo.LastRefreshHeroDict.ContainsKey(index)){
                            heroInfo.LastRefreshHeroDict.Remove(index);
                        }
                        GameLog.Log("hero dic count: " + heroInfo.HeroDic.Count);
                    }

                    if (resultData.Contains("backpack"))
                    {
                        IDictionary battleData = resultData.GetValue<IDictionary>("backpack");
                        GlobalData.Player.AddBackpackItem(battleData);
                    }

                    // Quality and level achievement messages fire with "0" once statistics arrive.
                    GetAchievement((res)=>
                    {
                        
                        var sObj = GlobalData.Player.StatObj;
                        sObj.InitData((IDictionary)res.Data);
                        //成就-任务-英雄品级升级
                        TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("AchieveHeroQualityTaskHandler",new TaskLib.MessageData()
				        {
				            DataName="Quality",
				            DataValue="0"
				        });
                        //成就-任务-英雄等级升级
                        TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("AchieveHeroLevelTaskHandler",new TaskLib.MessageData()
				        {
				            DataName="Level",
				            DataValue="0"
				        });
                    });
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 大厅一键收取英雄
        /// </summary>
        /// <param name="handler">获取请求结果回调</param>
        public void FetchRefreshHeroOneKey(ResultHandler handler)
        {
			// No parameters; the server recruits every available slot.
			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.recruitHeroOneKey", null, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
			    	IDictionary resultData = (IDictionary)result.Data;
					// Recruited heroes are stored under their keys, replacing any with the same
					// key.
					if (resultData.Contains("hero"))
					{
						IDictionary heroData = resultData.GetValue<IDictionary>("hero");
						
	                    foreach (DictionaryEntry entry in heroData)
	                    {
	                        var heroObj = new HeroObj();
	                        heroObj.InitData((IDictionary)entry.Value);
	                        heroObj.HeroKey = (string)entry.Key;
	                        
	                        HeroInfoObj heroInfo = GlobalData.Player.HeroInfo;
	                        heroInfo.HeroDic[heroObj.HeroKey] = heroObj;
	                    }
					}
					
					// A null "lastRefreshList" clears every slot; otherwise slots missing from the
					// server's list are dropped. Example: local slots 0, 1 and 2 with server keys
					// {"1"} remove slots 0 and 2.
					if (resultData.Contains("lastRefreshList"))
					{
						if(resultData["lastRefreshList"] == null)
						{
							GlobalData.Player.HeroInfo.LastRefreshHeroDict.Clear();
						}
						else
						{
					        HeroInfoObj heroInfo = GlobalData.Player.HeroInfo;
							IDictionary lastRefreshHeroList = resultData.GetValue<IDictionary>("lastRefreshList");
							// The keys are copied to a list first, so removals do not touch the
							// key collection being iterated.
							IList<int> heroPosList = heroInfo.LastRefreshHeroDict.Keys.ToList();
							foreach(int pos in heroPosList)
							{
								// The int slots are compared with the server's string keys through
								// Convert.ToString.
								if(!lastRefreshHeroList.Contains(Convert.ToString(pos)))
								{
	                        		heroInfo.LastRefreshHeroDict.Remove(pos);
								}
							}
						}
					}
                    if (resultData.Contains("backpack"))
                    {
                        IDictionary battleData = resultData.GetValue<IDictionary>("backpack");
                        GlobalData.Player.AddBackpackItem(battleData);
                    }
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
        
        /// <summary>
        /// 英雄兑换
        /// </summary>
        /// <param name="heroId">英雄模板id</param>
        /// <param name="handler">获取请求结果回调</param>
        public void ExchangeHero(int heroId, ResultHandler handler)
        {
             // The hero template id is sent as an int.
             Dictionary<string, object> paramList = new Dictionary<string, object>();
             paramList.Add("heroId", heroId);
            
			RemoteServiceRequest request = new RemoteServiceRequest("HeroService.exchangeHero", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
			    	IDictionary resultData = (IDictionary)result.Data;
					// The new hero comes under "newHero" rather than "hero".
					if (resultData.Contains("newHero"))
					{
						IDictionary heroData = resultData.GetValue<IDictionary>("newHero");
						
	                    foreach (DictionaryEntry entry in heroData)
	                    {
	                        var heroObj = new HeroObj();
	                        heroObj.InitData((IDictionary)entry.Value);
	                        heroObj.HeroKey = (string)entry.Key;
	                        
	                        HeroInfoObj heroInfo = GlobalData.Player.HeroInfo;
	                        heroInfo.HeroDic[heroObj.HeroKey] = heroObj;
	                    }
					}
					
					if (resultData.Contains("grade"))
					{
						GlobalData.Player.RefreshHeroGrade = resultData.GetValue<int>("grade");
					}
				}
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
        }
		
		/// <summary>
		/// 科技升级
		/// </summary>
		/// <param name="techId">科技ID</param>
		/// <param name="handler">获取请求结果回调</param>
		public void TechUpgrade(string techId, ResultHandler handler)
		{			
			// techId is a string key into TechDict.
			Dictionary<string, object> paramList = new Dictionary<string, object>();
			paramList.Add("techId", techId);
			
			RemoteServiceRequest request = new RemoteServiceRequest("BuildingService.researchTech", paramList, (result) =>
			{	
				if (result.IsSuccess)
				{
					// On success the local level goes up by one instead of being read from the
					// result, so TechDict must already hold techId.
					GlobalData.Player.BuildingInfo.ResearchHall.TechDict[techId].Level += 1;
					
					string CurrLevel=Convert.ToString(GlobalData.Player.BuildingInfo.ResearchHall.TechDict[techId].Level);
					// 任务-升级科技
					TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("TechTaskHandler",new TaskLib.MessageData()
					    {
					        DataName=techId.ToString(),
					        DataValue=CurrLevel,
					    });
					GameLog.Log("Remote Client tech id " + techId + "  level: " + CurrLevel);
					// 金矿刷新
					if (techId.Equals(Convert.ToString(1)))
					{
						// Tech "1" reports the gold mine's current yield.
						TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("AchieveDevTaskHandler",new TaskLib.MessageData()
						    {
						        DataName="Output",
						        DataValue=Convert.ToString(GlobalData.Player.BuildingInfo.GoldMine.CurrentYield()),
						    });
					}
					//训练刷新
					if (techId.Equals(Convert.ToString(2)))
					{
						// Tech "2" reports training output divided by 24 and truncated, for
						// example 250 / 24 = 10.41 gives "10".
						TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("AchieveExpTaskHandler",new TaskLib.MessageData()
						    {
						        DataName="Output",
						        DataValue=Convert.ToString((int)(GlobalData.Player.BuildingInfo.TrainingHall.CurrOutput()/24f)),
						    });
					}
				}
			    
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 收取金币
		/// </summary>
		/// <param name="isCoin">采集方式，是否铜币，true 是</param>
		/// <param name="handler">获取请求结果回调</param>
		public void CollectGold(bool isCoin, ResultHandler handler)
		{
			// isCoin is sent under "pay".
			Dictionary<string, object> paramList = new Dictionary<string, object>();
			paramList.Add("pay", isCoin);
			
			RemoteServiceRequest request = new RemoteServiceRequest("BuildingService.collectGold", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
			    {
			        IDictionary resultData = (IDictionary)result.Data;
			        // The quota and the next collect time both come from the result.
			        GlobalData.Player.BuildingInfo.GoldMine.Quota = resultData.GetValue<int>("quota");
			        GlobalData.Player.BuildingInfo.GoldMine.NextCollectTime = resultData.GetValue<int>("next");
			    }
				
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 建筑升级
		/// </summary>
		/// <param name="building">建筑</param>
		/// <param name="handler">获取请求结果回调</param>
		public void BuildingUpgrade(BuildingBaseObj building, ResultHandler handler)
		{
			// Level is read before LevelUp, so the request carries the level before the upgrade.
			Dictionary<string, object> paramList = new Dictionary<string, object>();
			paramList.Add("level", building.Level);
			paramList.Add("type", building.Type);
			
			RemoteServiceRequest request = new RemoteServiceRequest("BuildingService.upgrade",
                                                                    paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					// LevelUp runs only for a successful dictionary result. The task message then
					// reports building.Level as it stands afterwards.
					building.LevelUp();
				}
				
				if (result.IsSuccess)
				{
					//成就-任务-建筑升级
					TaskLib.TaskManagerFactory.CurrentManager.
						FireTask("BuildingTaskHandler",new TaskLib.MessageData()
					    {
					        DataName=building.Type,
					        DataValue=Convert.ToString(building.Level),
					    });
					// 金矿刷新
					if ("goldmine".Equals(building.Type))
					{
						// Goldmine and trainingHall upgrades also report output, computed the same
						// way as in TechUpgrade.
						TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("AchieveDevTaskHandler",new TaskLib.MessageData()
						    {
						        DataName="Output",
						        DataValue=Convert.ToString(GlobalData.Player.BuildingInfo.GoldMine.CurrentYield()),
						    });
					}
					//训练刷新
					if ("trainingHall".Equals(building.Type))
					{
						TaskLib.TaskManagerFactory.CurrentManager.
							FireTask("AchieveExpTaskHandler",new TaskLib.MessageData()
						    {
						        DataName="Output",
						        DataValue=Convert.ToString((int)(GlobalData.Player.BuildingInfo.TrainingHall.CurrOutput()/24f)),
						    });
					}
				    
					// The handler runs only on success; a failed upgrade gives the caller no
					// callback.
					ExecuteCallback(handler, result);
				}
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}

        /// <summary>
        /// 获取限时捐献信息
        /// </summary>
        /// <param name="top">需要返回的前top位玩家。</param>
        /// <param name="detailRank">是否需要详细信息。</param>
        /// <param name="handler">获取请求结果回调</param>
        public void GetTimedDonationInfo(int top, bool detailRank, ResultHandler handler)
        {
            // Handled in Lua: the static function GetTimedDonationInfo on RemoteClient gets top,
            // detailRank and the handler as an object array. No request is built here.
            MonoLua.CallLuaStatic("RemoteClient", "GetTimedDonationInfo", new object[] { top, detailRank, handler });
        }
        
        /// <summary>
        /// 自动注册
        /// </summary>
        /// <param name="onRegister">注册完成回调</param>
        public void AutoRegister(ResultHandler onRegister)
        {
			// Registration with no parameters. A PlayerObj is created if needed and filled from
			// the result.
			RemoteServiceRequest request = new RemoteServiceRequest("PlayerService.autoRegister_", null, (result) =>
			{
			    if (result.IsSuccess && result.Data is IDictionary)
			    {
			    	if (GlobalData.Player == null) GlobalData.Player = new PlayerObj();
					GlobalData.Player.InitData((IDictionary)result.Data);
			    }

				ExecuteCallback(onRegister, result);
			});
            RemoteServiceManager.Instance.InvokeService(request);
        }

		/// <summary>
		/// Register the specified param.
		/// </summary>
		/// <param name="param">Parameter.</param>
		/// <param name="onRegister">Register finish handler.</param>
		public void Register(Dictionary<string, object> param, ResultHandler onRegister)
		{
			// The caller's dictionary is sent as is and no player data is stored, whereas
			// AutoRegister fills the player.
			RemoteServiceRequest request = new RemoteServiceRequest("PlayerService.register_", param, (result) =>
			{
				ExecuteCallback(onRegister, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 登陆游戏
		/// </summary>
		/// <param name="loginName">登录名（手机）</param>
		/// <param name="password">密码</param>
		/// <param name="handler">获取请求结果回调</param>
		public void Login(string loginName, string password, ResultHandler handler)
		{
			Dictionary<string, object> paramList = new Dictionary<string, object>();
			paramList.Add("loginName", loginName);
			paramList.Add("password", password);
			// Marks a login as in flight before sending, which blocks the -7 re-login in Init
			// until the login callback clears the flag. The dictionary overloads do not set it.
			_isLogining = true;
			Login(paramList, handler);
		}
		
		/// <summary>
		/// 登陆游戏
		/// </summary>
		/// <param name="param">Parameter.</param>
		/// <param name="loginFinishHandler">Login finish handler.</param>
		public void Login(Dictionary<string, object> param, ResultHandler loginFinishHandler)
		{
			// Passes null for the third handler.
			Login(param, loginFinishHandler, null);
		}

		/// <summary>
		/// Login the specified param, loginFinishHandler and fetchFreindFinishHandler.
		/// </summary>
		/// <param name="param">Parameter.</param>
		/// <param name="loginFinishHandler">Login finish handler.</param>
		/// <param name="fetchFreindFinishHandler">Fetch freind finish handler.</param>
		public void Login(Dictionary<string, object> param, ResultHandler loginFinishHandler, ResultHandler fetchFreindFinishHandler)
		{
			// Saved for the automatic re-login in Init. The reference itself is kept, so later
			// changes to the caller's dictionary would appear in a re-login.
			_loginParam = param;
			
			RemoteServiceRequest request = new RemoteServiceRequest(LoginServiceName, param, (result) =>
			{
				// Cleared on any result, success or failure.
				_isLogining = false;
				if (result.IsSuccess && result.Data is IDictionary)
				{
					if (GlobalData.Player == null) GlobalData.Player = new PlayerObj();
					GlobalData.Player.InitData((IDictionary)result.Data);
				}
				
				ExecuteCallback(loginFinishHandler, result);
			});
            RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 检查玩家昵称是否已存在
		/// </summary>
		/// <param name="playerName">玩家昵称</param>
		/// <param name="handler">获取请求结果回调</param>
		public void CheckPlayerName(string playerName, ResultHandler handler)
		{
			// The name is checked under "loginName".
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "loginName", playerName },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PlayerService.checkUserExists_", paramList, (result) =>
			{
				ExecuteCallback(handler, result);
			});
			RemoteServiceManager.Instance.InvokeService(request);
		}
		
		/// <summary>
		/// 获取用户信息
        /// </summary>
        /// <param name="serverId">服务器Id</param>
        /// <param name="getPlayerHandler">获取请求结果回调</param>
        /// <param name="loadTaskHandler">加载任务回调</param>
		public void GetPlayerInfo(int serverId, ResultHandler getPlayerHandler, ResultHandler loadTaskHandler = null)
		{
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "serverId", serverId },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PlayerService.loginToServer", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					// CurrServerId is set only on success.
					GlobalData.CurrServerId = serverId;
					if (GlobalData.Player == null) GlobalData.Player = new PlayerObj();
					GlobalData.Player.InitData((IDictionary)result.Data);
					GameLog.Log(GlobalData.Player);
				}

				ExecuteCallback(getPlayerHandler, result);
			});
			
			// Task progress is loaded in the same batch. On success it creates the task manager
			// from the "task" config, and the methods here that call it without a null check
			// depend on that.
			RemoteServiceRequest taskRequest = new RemoteServiceRequest("TaskService.loadTasks", null, (result) =>
			{
				if (result.IsSuccess)
				{
					//成就任务
                    TaskLib.TaskManagerFactory.CreateManager(new TaskLib.TaskManagerConfig()
			        {
			           TasksConfig = ConfigUtil.GetConfig<List<object>>("task").Cast<IDictionary>().ToList(),
			           TaskProgress = (IDictionary)result.Data,
			           TaskTransport = new TaskTransport(),
			           RegisterTypeDict = GlobalUtils.GetTaskRegisterDict(),
			        });
				}

				ExecuteCallback(loadTaskHandler, result);
			});
			
			// The player request goes first in the batch, then the task request.
			RemoteServiceManager.Instance.InvokeServiceBatch(new List<RemoteServiceRequest>(){ request, taskRequest });
		}
		
		/// <summary>
		/// 角色创建
        /// </summary>
        /// <param name="userName">角色名称</param>
        /// <param name="heroId">选择第一个英雄Id</param>
        /// <param name="handler">获取请求结果回调</param>
		public void CreateRole(string userName, int heroId, ResultHandler handler)
		{
			// The role name is sent as "playerName" with the first hero's id.
			Dictionary<string, object> paramList = new Dictionary<string, object>()
			{
				{ "playerName", userName },
				{ "heroId", heroId },
			};
			RemoteServiceRequest request = new RemoteServiceRequest("PlayerService.createRole", paramList, (result) =>
			{
				if (result.IsSuccess && result.Data is IDictionary)
				{
					if (GlobalData.Player == null) GlobalData.Player = new PlayerObj();
					GlobalData.Player.InitData((IDictionary)result.Data);
				}
				ExecuteCallback(handler, result);
			});

            RemoteServiceManager.Instance.InvokeService(request);
		}

        /// <summary>
        /// Tower battle mode, sent as its int value by TowerBattle.
        /// </summary>
        public enum TowerBattleType
        {
            Manual = 0,
            Automatic = 1,
        }
	}
}
