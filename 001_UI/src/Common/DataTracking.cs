/*
 * Reports analytics to TalkingData: payments, item purchases and uses, missions, filtered custom
 * events, and account data taken from remote service responses. The static helpers call
 * TalkingData directly. Init adds one instance of this component to the global game object so that
 * Unity runs Start, which opens the session and subscribes to every finished remote request. That
 * handler binds the account, reports coin rewards and pushes level changes. Custom events pass
 * through SendEvent, which drops modules that are not in the configured tracking list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using RemoteService;
using UnityEngine;
using fastJSON;
using BaiduPushNotification;

namespace Common
{
public class DataTracking : MonoBehaviour
{
	public static string TalkingDataAppId = "YOUR_TALKINGDATA_APP_ID";

	public static string ChannelId = "应用宝";

	private static bool _isInited;
	/// <summary>
	/// Guarded by _isInited so the component is added, and the request handler subscribed, at most
	/// once; a second component would report every response twice.
	/// </summary>
	public static void Init()
	{
		if (_isInited)
		{
			return;
		}
		_isInited = true;
		GlobalData.GlobalGameObject.AddComponent<DataTracking>();
	}

	public static void StartChargeRequest(String orderNum, String itemId, double amt, int gameCash, String paymentChnl)
	{
		// The order id is prefixed with the current server id, so server 5 and order A17 give
		// "5_A17". CompleteCharge builds the same string so that TalkingData can pair the request
		// with its success.
		TDGAVirtualCurrency.OnChargeRequest(string.Format("{0}_{1}", GlobalData.CurrServerId, orderNum), itemId, amt, "CNY", gameCash, paymentChnl);
	}

	public static void CompleteCharge(String orderNum)
	{
		TDGAVirtualCurrency.OnChargeSuccess(string.Format("{0}_{1}", GlobalData.CurrServerId, orderNum));
	}

	public static void PurchaseItem(String itemId, int itemNum, double price)
	{
		// The absolute value is sent, so a price of -30 is reported as 30.
		TDGAItem.OnPurchase(itemId, itemNum, Math.Abs(price));
	}
	
	public static class TrackingItem
	{
		public static string RefreshHeroGeneral = "RefreshHeroGeneral";
        public static string RefreshHeroAdvance = "RefreshHeroAdvance";
        public static string RefreshEquipGeneral = "RefreshEquipGeneral";
        public static string RefreshEquipAdvance = "RefreshEquipAdvance";
        public static string RefreshShopItem = "RefreshShopItem";
        public static string EquipmentUpgrade = "EquipmentUpgrade";
        public static string EquipmentRefine = "EquipmentRefine";
        public static string GoldMineAlchemy = "GoldMineAlchemy";
        public static string GoldMineCollectGold = "GoldMineCollectGold";
        public static string SkillStudy = "SkillStudy";
	}
	
	private static IList<int> _trackList;

	/// <summary>
	/// Loaded lazily from the main/dataTrackingConf config, with each entry parsed as an int module
	/// id. When the config is missing, null is returned and nothing is cached, so the load is tried
	/// again on the next call.
	/// </summary>
	private static IList<int> trackingList
	{
		get
		{
			if (_trackList == null)
			{
				var config = (IList)ConfigUtil.GetConfig<IList>("main/dataTrackingConf");
				if (config == null)
				{
					return null;
				} 
				_trackList = new List<int>();
				foreach (var o in config)
				{
					_trackList.Add(int.Parse(o.ToString()));
				}
			}
			return _trackList;
		}
	}
	
	public static void SendBtnClickEvent(string btnName, TrackingModule moduleName = TrackingModule.跟踪)
	{
		SendEvent(btnName, TrackingParam.button, "Button_Click", moduleName);
	}
	
	public static void SendTrackingEvent(string trackName, TrackingParam trackParm, TrackingModule moduleName = TrackingModule.跟踪)
	{
		// Events tagged with this parameter are sent only while a player exists at level 3 or
		// lower.
		if (trackParm == TrackingParam.跟踪3级)
		{
			if (GlobalData.Player == null || GlobalData.Player.Level > 3)
			{
				return;
			}
		}
		SendEvent(trackName, trackParm, "Data_Track", moduleName);
	}

	private static void SendEvent(string trackName, TrackingParam trackParm, string trackId, TrackingModule moduleName)
	{
		var m = (int)moduleName;
		// A null list means no filtering, so every module is sent.
		if (trackingList != null && !_trackList.Contains(m))
		{
			GameLog.Log("不跟踪模块" + moduleName);
			return;
		}
		var dict = new Dictionary<string, object>();
		// The single entry is keyed by the parameter name and holds the module and event names
		// joined by a dot. A click on "Ok" in module M is sent under Button_Click as {button:
		// "M.Ok"}.
		dict.Add(trackParm.ToString(), moduleName.ToString() + "." + trackName);
		TalkingDataGA.OnEvent(trackId, dict);
    }

	//道具消耗
    public static void UseItem(String itemId, int itemNum)
    {
		TDGAItem.OnUse(itemId, itemNum);
    }

    public static void MissionBegin(String missionId)
    {
		TDGAMission.OnBegin(missionId);
    }

    public static void MissionComplete(String missionId)
    {
		TDGAMission.OnCompleted(missionId);
    }

    public static void MissionFailed(String missionId, String reasonId)
    {
		TDGAMission.OnFailed(missionId, reasonId);
    }

    //记录玩家等级
    private int _lastUserLevel = -1;

    void Start()
    {
		TalkingDataGA.OnStart(TalkingDataAppId, ChannelId);

        //绑定捕获请求服务结束的事件
        RemoteServiceManager.Instance.RequestFinishedEvent += (object sender, InvoteEndEventArgs args) =>
        {
			//是否取消且有正确返回
            if (!args.Cancel && args.ResponsePackage.ErrorCode == 0)
            {
				foreach(RemoteServiceRequest request in args.RequestPackage.RequestList)
				{
					// Returning here leaves the whole handler, so no later request and no level
					// update is processed until a player with an id exists.
					if(GlobalData.Player == null || string.IsNullOrEmpty(GlobalData.Player.Id))
						return;
					
					IDictionary responseData = args.ResponsePackage.Result.GetValue<IDictionary>(request.ServicerName);
					String id = GlobalData.Player.Id;
					if(responseData.Contains("Data") && responseData["Data"] is IDictionary
						&& ((IDictionary)responseData["Data"]).Contains("rewardItems"))
					{
						object rewardItemsObj = ((IDictionary)responseData["Data"])["rewardItems"];
						if(rewardItemsObj is IDictionary)
						{
                            IDictionary rewardItems = (IDictionary)rewardItemsObj;
							// Only the coin item is reported as a virtual-currency reward, tagged
							// with the service that granted it.
							if(rewardItems.Contains(Constants.ItemIdCoin))
							{
								TDGAVirtualCurrency.OnReward(rewardItems.GetValue<int>(Constants.ItemIdCoin), "奖励:" + request.ServicerName);
							}
						}
					}
                    
	                // Seeded with the first level seen, so the starting level is not reported as a
	                // gain; only later increases reach SetLevel below.
	                if (_lastUserLevel < 0)
	                {
	                    _lastUserLevel = GlobalData.Player.Level;
	                }
	                
					TDGAAccount account = null;
                    //Login TalkingData
                    switch(request.ServicerName)
                    {
						case "PlayerService.loginToServer":
							//如果动作是登录，则执行登录过程，把用户的信息绑定过去
	                        // 设置账户
							account = TDGAAccount.SetAccount(id);
	                        account.SetGameServer(GlobalData.CurrServerName);
                            // The push tags are the channel, the server name, and both joined as
                            // "channel:server".
                            BaiduPushNotificationApi.Instance.SetTags(new string[]{ChannelId, GlobalData.CurrServerName, string.Format("{0}:{1}", ChannelId, GlobalData.CurrServerName)});
	                        break;
						case "PlayerService.autoRegister_":
	                        // 设置账户为匿名账户
							account = TDGAAccount.SetAccount(id);
							account.SetAccountType(AccountType.ANONYMOUS);
	                        break;
						case "PlayerService.register_":
	                        // 设置账户为注册账户
							account = TDGAAccount.SetAccount(id);
	                        account.SetAccountType(AccountType.REGISTERED);
	                        break;
						case "PlayerService.createRole":
							account = TDGAAccount.SetAccount(id);
	                        account.SetAccountName(GlobalData.Player.Name);
							// The starting bound coin balance is reported as the registration
							// reward.
							if(GlobalData.Player.BoundCoin > 0)
								TDGAVirtualCurrency.OnReward(GlobalData.Player.BoundCoin, "注册奖励");
	                        break;
                    }
				}
				
                // Runs once per response, after all its requests, so several level-ups in one
                // response report only the final level.
                if (GlobalData.Player != null && _lastUserLevel < GlobalData.Player.Level)
                {
                    _lastUserLevel = GlobalData.Player.Level;
                    TDGAAccount account = TDGAAccount.SetAccount(GlobalData.Player.Id);
					account.SetLevel(_lastUserLevel);
                }
            }
        };
    }

    void OnApplicationPause(bool pause)
    {
        // Pausing ends the TalkingData session, and resuming starts a new one with the same app id
        // and channel.
        if (pause)
        {
            TalkingDataGA.OnEnd();
        }
        else
        {
            TalkingDataGA.OnStart(TalkingDataAppId, ChannelId);
        }
    }

    void OnApplicationQuit()
    {
        TalkingDataGA.OnEnd();
    }
}
}
