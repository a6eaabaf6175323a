/*
 * Shows the arena screen and drives challenges against ranked opponents. Start loads the
 * win-reward tiers from config, and UpdateContent then queries the server to fill the opponent
 * list, the rank labels, the remaining attempts and the reward panel. A challenge goes through
 * StartAtk. It opens a lineup view, a buy-attempts dialog or a cooldown confirm before DoAtk runs
 * the battle. A win rebuilds the whole list. A loss stores the new cooldown end and starts a
 * once-per-second countdown that rewrites the attempts label until it expires. Most values are
 * read back from GlobalData.Player.ArenaInfo, which the remote calls update.
 */
using Battle;
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Linq;
using UI.Activity;
using UnityEngine;
using Common;
using PopupWindows;
using RemoteService;

/// <summary>
/// 竞技场
/// </summary>
public class ArenaMainController : MonoBehaviour {
    public UIPanel ClipPanel;
    public GameObject ListTable;
    public UILabel TopRank,TopBestRank,TopAtkTimes,TopAtkDoneTimes,TopAtkWinTimes;

    /// <summary>
    /// Remaining challenges today. It is recomputed from server data after each query or purchase
    /// and decremented locally after a lost battle.
    /// </summary>
    public int AtkTimes;
    public UILabel BottomRankItemReward, BottomRankItemReward2;
    public UIButton BottomRankRewardClaimButton;

    /// <summary>
    /// Last arena snapshot read from GlobalData.Player.ArenaInfo. Methods refresh it before use
    /// instead of relying on it being current.
    /// </summary>
    public DataObj.ArenaInfoObj ArenaObj;

    public GameObject ListItemGo;

    private bool _isClaimed = true;
	/// <summary>
	/// Maps a required win count, stored as a string key, to its reward text. It is filled from
	/// config in Start.
	/// </summary>
	private IDictionary _winDict;
    private IList<int> _keyList = new List<int>();
	/// <summary>
	/// Highest win-count tier in _winDict. Win counts at or above it have no further tier to reach.
	/// </summary>
	private int _maxKey;
	/// <summary>
	/// Seconds left on the cooldown, written by ShowFreezeTimeDown. StartAtk reads it to build the
	/// cooldown prompt.
	/// </summary>
	private int _timeSpan;
    
	void Start() {
		_winDict = ConfigUtil.GetConfig<IDictionary>("main/arenaBattleWinReward");
		
		// Config keys arrive as objects, so each is turned into a string and then parsed as an int
		// to find the highest tier.
		foreach (DictionaryEntry entry in _winDict) {
            _keyList.Add(Convert.ToInt32(Convert.ToString(entry.Key)));
		}

        _maxKey = _keyList.Max();
        GameLog.Log("_maxKey: " + _maxKey);

        UpdateContent();
    }

    void Update()
    {
    }

    void Awake()
    {
        this.gameObject.SetActive(true);
    }


    /// <summary>
    /// Rows are added on every call and never removed here. A caller that refreshes must clear
    /// ListTable first, as DoAtk does on a win.
    /// </summary>
    private void UpdateContent() {

        // The waiting overlay stays up until the server replies, whether or not the query
        // succeeds.
        Waiting.Display();
        RemoteClient.Instance.QueryArenaInfo((result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                ArenaObj = GlobalData.Player.ArenaInfo;
                List<DataObj.ArenaPlayerSummaryObj> arenaPlayerSummaryObjList = ArenaObj.RankList;
                if (arenaPlayerSummaryObjList != null && arenaPlayerSummaryObjList.Count > 0)
                {
                    for (int i = 0, size = arenaPlayerSummaryObjList.Count; i < size; i++)
                    {
                        DataObj.ArenaPlayerSummaryObj arenaPlayerSummaryObj = arenaPlayerSummaryObjList[i];
                        // Null entries are skipped, so the list can have fewer rows than RankList
                        // has entries.
                        if (arenaPlayerSummaryObj == null)
                        {
                            continue;
                        }
                        GameObject itemGO = Instantiate(ListItemGo) as GameObject;
                        itemGO.SetActive(true);
                        GlobalUtils.AddGameObjectChild(itemGO, ListTable, false);
                        ArenaListItem listItem = itemGO.GetComponent<ArenaListItem>();
                        listItem.initItem(arenaPlayerSummaryObj);
                        
                        // Opponents this player may only inspect get a "lineup" button, and all
                        // others get a "challenge" button.
                        if (isViewArrayStatus(arenaPlayerSummaryObj))
                        {
                            listItem.SetViewButtonLabel("阵容"); 
                        }
                        else
                        {
                            listItem.SetViewButtonLabel("挑战");
                        }
                    }

                    // Scrolling waits half a second so the new rows are laid out before
                    // MoveToBottom measures the content bounds.
                    Invoke("MoveToBottom", .5f);
                    
                    InvokeRepeating("ShowFreezeTimeDown", 1f, 1f);
                }

                TopRank.text = "当前排名: " + ArenaObj.PlayerRank;
                TopBestRank.text = "历史最高排名: " + ArenaObj.BestRank + "   " + ArenaObj.BestRankDt;
                
                // Worked example: 2 bought extra attempts plus a VIP quota of 5, minus 4 already
                // used, leaves 3.
                AtkTimes = ArenaObj.ArenaDaily.ExtraTimes + VipUtils.GetVipArenaMapNum() -
                           ArenaObj.ArenaDaily.ChallengeTimes;
                TopAtkTimes.text = "[FFFFCC]今日还可挑战: " + AtkTimes;
                TopAtkDoneTimes.text = "[FFFFCC]今日已挑战: " + ArenaObj.ArenaDaily.ChallengeTimes;
                TopAtkWinTimes.text = "[FFFFCC]今日累计胜利: " + ArenaObj.ArenaDaily.SuccessTimes;

                UpdateBottomPanel();
            }
        });
    }

    /// <summary>
    /// Scrolls the clipped list so its bottom lines up with the bottom of the clip area. For
    /// example, content 1000 high in a 400-high clip moves the panel up by 600. The spring then
    /// clamps the list back inside the panel bounds when it finishes.
    /// </summary>
    private void MoveToBottom() {
        var relativeBounds = NGUIMath.CalculateRelativeWidgetBounds(ClipPanel.transform, ClipPanel.transform);
        var panelPos=ClipPanel.transform.localPosition;
        var pClipRange = ClipPanel.clipRange;
        panelPos.y += relativeBounds.size.y - pClipRange.w;

        var sp = SpringPanel.Begin(ClipPanel.gameObject, panelPos, 8f);
        sp.onFinished = () => ClipPanel.ConstrainTargetToBounds(ListTable.transform, true);
    }

    private void UpdateBottomPanel()
    {
        GameLog.Log("UpdateBottomPanel");

        ArenaObj = GlobalData.Player.ArenaInfo;
        // Both values come from the same next-tier search, so the reward shown is the one for the
        // win count that moreNum reaches.
        string reward = GetItemReward(ArenaObj.ArenaDaily.SuccessTimes);
        int moreNum = GetNeedMoreWinNum(ArenaObj.ArenaDaily.SuccessTimes);
        // int.MaxValue is the marker from GetNeedMoreWinNum for reaching the top tier.
        if (moreNum == int.MaxValue)
        {
            BottomRankItemReward.text = "已全部获得本日累积胜利奖励";
        }
        else
        {
            BottomRankItemReward.text = string.Format("本日再胜[00FF00]{0}[-]场可获得：[00FF00]{1}[-]",moreNum,reward);
        }
        
        // The second line always advertises the top tier, whatever today's win count is.
        string reward2 = GetItemReward(_maxKey);
        if (string.IsNullOrEmpty(reward2))
        {
            BottomRankItemReward2.text = string.Empty;
        }
        else
        {
            BottomRankItemReward2.text = string.Format("本日累积胜利[00FF00]{0}[-]场可获得：[00FF00]{1}[-]", _maxKey, reward2);
        }
    }

    private void addAtkTimes() {
        DataTracking.SendBtnClickEvent("竞技场_购买次数_点击",TrackingModule.秘境);
        // Cost grows with each purchase and stops growing at the tenth. The 4th purchase (BuyTimes
        // 3) costs 8, and any purchase from the 10th on costs 20.
        int buyTimes = GlobalData.Player.ArenaInfo.ArenaDaily.BuyTimes + 1;
        int neededCoin = 2 * (buyTimes > 10 ? 10 : buyTimes);

		// The balance is checked on the client before asking for confirmation. The server call is
		// made only after the player confirms.
		if (GlobalData.Player.CoinAll < neededCoin)
		{
			MessageBox.PopupMessage(string.Format("您的钻石不足, 需花费{0}个钻石",neededCoin));
		}
		else
		{
            MessageBox.PopupConfirmableMessage(string.Format("确认花费{0}钻石购买挑战次数?",neededCoin), 
                (buttonType) => {
			        if (buttonType == MessageBox.ButtonType.Confirm) {
                        Waiting.Display();
                        RemoteClient.Instance.BuyArenaBattleQuota((result) =>
                        {
                            Waiting.RemoveAll();
                            if (result.IsSuccess)
                            {
                                MessageBox.PopupMessage("购买挑战次数成功!");
                                ArenaObj = GlobalData.Player.ArenaInfo;
                                GameLog.Log("ArenaObj.ArenaDaily.ExtraTimes: " + ArenaObj.ArenaDaily.ExtraTimes);
                                GameLog.Log("ArenaObj.ArenaDaily.ChallengeTimes: " + ArenaObj.ArenaDaily.ChallengeTimes);
                                GameLog.Log("getAtkTimeByVIP(GlobalData.Player.Vip): " + GetAtkTimeByVIPCfg(GlobalData.Player.Vip));
                                // Same attempts formula as UpdateContent, recomputed from the data
                                // returned by the purchase.
                                AtkTimes = ArenaObj.ArenaDaily.ExtraTimes + GetAtkTimeByVIPCfg(GlobalData.Player.Vip) - ArenaObj.ArenaDaily.ChallengeTimes;
                                TopAtkTimes.text = "[FFFFCC]今日还可挑战: " + System.Convert.ToString(AtkTimes);
                            }
                        });
			        } 
                }, null);
		}
    }


    /// <summary>
    /// True only when the player's own rank is worse than 11 and the opponent is in the top 10.
    /// Such opponents can be viewed but not challenged.
    /// </summary>
    private bool isViewArrayStatus(DataObj.ArenaPlayerSummaryObj apso)
    {
        DataObj.ArenaInfoObj ArenaObj = GlobalData.Player.ArenaInfo;
        if(ArenaObj.PlayerRank > 11 && apso.Rank <= 10)
         return true;
       return false;
    }

    
	/// <summary>
	/// A FreezeEndTime of 0 or less means no cooldown. Otherwise the server timestamp is turned
	/// into a DateTime and compared with the current UTC time.
	/// </summary>
	public bool IsInFreeze()
	{
		int freezeEndTime = GlobalData.Player.ArenaInfo.ArenaDaily.FreezeEndTime;
		if (freezeEndTime > 0)
		{
			return GlobalUtils.ConvertServerTimestamp2DateTime(freezeEndTime).CompareTo(DateTime.UtcNow) > 0;
		}
		
		return false;
	} 

    /// <summary>
    /// The checks run in a fixed order: lineup-only opponents, then no attempts left, which opens
    /// the purchase flow, then an active cooldown, and only then the actual battle.
    /// </summary>
    private void StartAtk(DataObj.ArenaPlayerSummaryObj apso) {
        DataTracking.SendBtnClickEvent("竞技场_挑战_点击",TrackingModule.秘境);
        
        ArenaObj = GlobalData.Player.ArenaInfo;

        if (isViewArrayStatus(apso))
        {
             PopupHeroArr(apso);
            return;
        }

        if (AtkTimes <= 0)
        {
            addAtkTimes();
			return;
        }

		if (IsInFreeze())
		{
			// Seconds are rounded up to whole minutes, so a 61-second cooldown gives 2. The number
			// shown in the prompt comes from this.
			int min = Mathf.CeilToInt(_timeSpan / 60.0f);
			MessageBox.PopupConfirmableMessage(string.Format("挑战冷却中，确认花费{0}钻石消除冷却吗？", min), (btn) =>
			{
				if (btn == MessageBox.ButtonType.Confirm)
				{
					DoAtk(apso);
				}
			});
			
			return;
		}

        DoAtk(apso);
    }

    private void DoAtk(DataObj.ArenaPlayerSummaryObj apso)
    {
        Waiting.Display();
        RemoteClient.Instance.BattleInArena(apso.Id, (result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                // Nothing happens unless the reply carries a dictionary. In that case the battle
                // does not play and the waiting overlay is simply removed.
                IDictionary data = result.Data as System.Collections.IDictionary;
                if (data != null)
                {
                    DataObj.BattleResultObj battleResult = DataObj.BattleResultObj.NewResultWithoutLog(data);
                    
                    if (battleResult.Result)
                    {
                        //挑战成功时重置arena界面
                        int childCnt = ListTable.transform.childCount;
                        // Children are destroyed from the last index down. Destroy takes effect at
                        // the end of the frame, so the childCount logged next still shows the old
                        // count.
                        for (int i = childCnt - 1; i >= 0; i--)
                        {
                            GameLog.Log("destroy list child cnt: " + i);
                            Destroy(ListTable.transform.GetChild(i).gameObject);
                        }
                        GameLog.Log("destroy list child: " + ListTable.transform.childCount);
                        // A win can change the rankings, so the list and labels are rebuilt from a
                        // fresh query.
                        UpdateContent();
                    }
                    else
                    {
                        // A loss updates only the local labels. The used count is shown as the
                        // snapshot value plus one, with no new server query.
                        TopAtkDoneTimes.text = "[FFFFCC]今日已挑战: " + (ArenaObj.ArenaDaily.ChallengeTimes + 1);
                        IDictionary battleDr = data.GetValue<IDictionary>("arenaDr");
                        int freezeEndTime = battleDr.GetValue<int>("freezeEndTime");
                        GameLog.Log("freezeEndTime : " + freezeEndTime);
						GlobalData.Player.ArenaInfo.ArenaDaily.FreezeEndTime = freezeEndTime;
						                        
						// Starts the per-second countdown for the new cooldown read from
						// "arenaDr".
						InvokeRepeating("ShowFreezeTimeDown", 1f, 1f);
                        AtkTimes--;
                    }

                    // The reward dialog opens from the playback callback, so it appears after the
                    // battle is shown or skipped, and only for a win with items.
                    BattleLoader.Instance.StartBattle(battleResult, delegate(bool isSkipped)
                    {
                        if (battleResult.Result)
                        {
                            if (battleResult.RewardItems.Count > 0)
                            {
                                List<RewardItemObj> rewardItmObjs = battleResult.RewardItems.Select(keyValuePair => RewardItemObj.CreateFromItem(keyValuePair.Key, keyValuePair.Value)).ToList();
                                MessageBox.PopupRewardDialog(rewardItmObjs);
                            }
                        }
                    }, null);

                    // Daily counters are replaced with the values returned in the battle result.
                    GlobalData.Player.ArenaInfo.ArenaDaily = battleResult.ArenaDailyObj;
                    
                    TaskLib.TaskManagerFactory.CurrentManager.FireTask("AchieveArenaTaskHandler",
                        new TaskLib.MessageData
                        {
                            DataName = "Rank", 
                            DataValue = System.Convert.ToString((GlobalData.Player.ArenaInfo.PlayerRank))
                        });
                }
            }
        });
    }

	/// <summary>
	/// Runs once per second through InvokeRepeating. For example, 125 seconds left shows "02:05".
	/// When the time passes the end, it clears the stored cooldown, restores the attempts label and
	/// stops repeating itself.
	/// </summary>
	void ShowFreezeTimeDown()
	{
		int curTime = RemoteServiceManager.Instance.GetCurrServerTimestamp();
		int timeSpan = GlobalData.Player.ArenaInfo.ArenaDaily.FreezeEndTime - curTime;

		_timeSpan = timeSpan;

		if (timeSpan >= 0)
		{
			TopAtkTimes.text = "[FFFFCC]冷却时间: " + string.Format("{0:D2}:{1:D2}", timeSpan / 60, timeSpan % 60);
		}
		else
		{
			GlobalData.Player.ArenaInfo.ArenaDaily.FreezeEndTime = 0;
			TopAtkTimes.text = "[FFFFCC]今日还可挑战: " + AtkTimes;
			
			CancelInvoke("ShowFreezeTimeDown");
		}
	}

	/// <summary>
	/// Finds the reward for the next tier above winNum. For keys {3,5,10}, winNum 3 skips its own
	/// tier and finds 5, and winNum 4 also finds 5. At or above _maxKey it returns the top tier's
	/// reward.
	/// </summary>
	private string GetItemReward(int winNum)
	{
		string itemReward = string.Empty;

        if (winNum >= _maxKey)
        {
            itemReward = _winDict.GetValue<string>(Convert.ToString(_maxKey));
        }
        else
        {
            if (_winDict.Contains(Convert.ToString(winNum)))
            {
                winNum++;
            }

            while (!_winDict.Contains(Convert.ToString(winNum)))
            {
                winNum++;
            }

            itemReward = _winDict.GetValue<string>(Convert.ToString(winNum));
        }
        

		return itemReward;
	}

    /// <summary>
    /// Returns how many more wins are needed to reach the next tier, with the same search as
    /// GetItemReward. With keys {3,5,10}, winNum 3 gives 2 and winNum 4 gives 1. At or above
    /// _maxKey it returns int.MaxValue.
    /// </summary>
    private int GetNeedMoreWinNum(int winNum)
    {
        GameLog.Log("GetNeedMoreWinNum: winNum" + winNum);
        int moreNum = 0;
        if (winNum >= _maxKey)
        {
            moreNum = int.MaxValue;
            GameLog.Log("GetNeedMoreWinNum: winNum > _maxKey");
        }
        else
        {
            int tmpWinNum = winNum;
            if (_winDict.Contains(Convert.ToString(tmpWinNum)))
            {
                tmpWinNum++;
            }

            while (!_winDict.Contains(Convert.ToString(tmpWinNum)))
            {
                tmpWinNum++;
            }

            moreNum = tmpWinNum - winNum;
        }
        return moreNum;
    }

	/// <summary>
	/// Returns the same VIP arena quota that UpdateContent uses. The vip argument is not read.
	/// </summary>
	private int GetAtkTimeByVIPCfg(int vip)
	{
        return VipUtils.GetVipArenaMapNum();
	}

    public void ShowRewardDetail() {
        PopupArenaWinRewardDetail();
        DataTracking.SendBtnClickEvent("竞技场_奖励详情点击",TrackingModule.秘境);
    }

    /// <summary>
    /// Static so other screens can open it. The unload handler is added after the caller's
    /// callback, so the prefab is released when the popup closes, after the caller has been
    /// notified.
    /// </summary>
    public static void PopupArenaWinRewardDetail(MessageBox.PopupClosed callback = null)
    {
        Waiting.Display();

        ResourceLoader.LoadAsync("ArenaRewardDetail", delegate(UnityEngine.Object o)
        {
            Waiting.RemoveAll();

            GameObject popupGO = Instantiate(o) as GameObject;

            ArenaRewardDetailController c = popupGO.GetComponent<ArenaRewardDetailController>();
            c.Callback = callback;
            c.Callback += delegate(MessageBox.ButtonType button)
            {
                ResourceLoader.UnloadImmediate("ArenaRewardDetail");
            };

            MessageBox.ShowPopupWindow(c);
        });
    }

    /// <summary>
    /// Loads the lineup popup asynchronously and initialises it with the opponent summary. The
    /// popup resource is unloaded on close in the same way as the reward detail.
    /// </summary>
    public static void PopupHeroArr(DataObj.ArenaPlayerSummaryObj apso ,MessageBox.PopupClosed callback = null)
    {
        Waiting.Display();

        ResourceLoader.LoadAsync("HeroArrayView", delegate(UnityEngine.Object o)
        {
            Waiting.RemoveAll();

            GameObject popupGO = Instantiate(o) as GameObject;

            HeroArrViewController c = popupGO.GetComponent<HeroArrViewController>();
            c.Init(apso);
            c.Callback = callback;
            c.Callback += delegate(MessageBox.ButtonType button)
            {
                ResourceLoader.UnloadImmediate("HeroArrayView");
            };

            MessageBox.ShowPopupWindow(c);
        });
    }
}
