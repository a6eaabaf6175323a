/*
 * Shows a union's level, name, member count against the member limit for its level, and its
 * experience progress toward the next level. The member limit and the level thresholds are read
 * from config. The donate button first checks the player's donation quota, then opens a popup for
 * gold and diamonds. A successful donation closes the popup and sends the player's union data up
 * as RefreshUnionInfo. A second button opens a contribution ranking popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using DataObj;

public class ItemUnionSummary : MonoBehaviour {
	public UILabel LabelUnionName;
	public UILabel LabelMemberNum;
	public UISlider SliderExp;
	public UILabel LabelExpInfo;
	public UILabel LabelMaxLevel;
	
	private UnionObj _unionInfo;

	// Use this for initialization
	void Start () {
		LabelMaxLevel.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void RefreshVal()
	{
		LabelUnionName.text = string.Format("Lv{0} {1}", UnionInfo.Level, UnionInfo.UnionName);
		
		// The config path ends with the level; level 3 reads "main/unionLvlMemberLimit/3".
		var memberLimit = ConfigUtil.GetConfig<int>("main/unionLvlMemberLimit/" + UnionInfo.Level);
		LabelMemberNum.text = string.Format("{0}/{1}", UnionInfo.MemberAmount, memberLimit);
		
		RefreshSliderVal(UnionInfo.Level, UnionInfo.UnionExp);
	}
	
	private void RefreshSliderVal(int level, int exp)
	{
		var expMap = ConfigUtil.GetConfig<System.Collections.IDictionary>("main/unionLvmExpMap");
		// A level equal to or above the map's entry count counts as max level. The slider is
		// hidden and the max-level label is shown. For example, with 10 entries, level 10 takes
		// this branch.
		if(expMap.Count <= level) 
		{
			SliderExp.gameObject.SetActive(false);
			LabelMaxLevel.gameObject.SetActive(true);
			return;
		} 
		// Thresholds are keyed by level as strings. Progress is the share of the way from this
		// level's threshold to the next one. For example, thresholds 100 and 300 with exp 200 give
		// (200-100)/(300-100) = 0.5, and the label reads "200/300".
		int minExp = expMap.GetValue<int>(level.ToString());
		int maxExp = expMap.GetValue<int>((level + 1).ToString());
		float val = (float)(exp - minExp) / (maxExp - minExp);
		SliderExp.sliderValue = val;
		LabelExpInfo.text = string.Format("{0}/{1}", exp, maxExp);
	}

	public UnionObj UnionInfo
	{
		get
		{
			return _unionInfo;
		}
		set
		{
			this._unionInfo = value;
			RefreshVal();
		}
	}
	
	private void OnBtnClick()
	{
		var quota = GlobalData.Player.Union.DonationQuota;
		// A non-empty message means donating is not allowed right now, so it is shown and no popup
		// opens.
		string msg = GlobalUtils.GetDonateCheckMsg(quota);
		if(!string.IsNullOrEmpty(msg))
		{
			MessageBox.PopupMessage(msg);
			return;
		}
		
		GlobalUtils.LoadGameObject("Prefab/Union/PopupDonate", delegate(Object o) {
			popupWindow(o);
		}, true);
		DataTracking.SendBtnClickEvent("点捐献", TrackingModule.公会);
	}
	
	// 限时捐献排行榜
	private void OnContributionBtnClick()
	{
		GlobalUtils.LoadGameObject("Prefab/Union/PopupContribution", delegate(Object o) {
			MessageBox.ShowPopupWindow((Object.Instantiate(o) as GameObject).GetComponent<Contribution>());
		}, true);
	}
	
	private void popupWindow(Object o)
	{
		GameObject go = Object.Instantiate(o) as GameObject;
		GlobalUtils.AddGameObjectChild(go, GlobalUtils.GetStretchGameObject(), Constants.POPUP_WINDOW_CENTER);
		GlobalUtils.DisplayGameObject(go);
		WindowDonate spWin = go.GetComponent<WindowDonate>();
		spWin.Type = WindowDonate.DonateType.Both;
		spWin.GoldMinStep = 10000;
		spWin.CoinMinStep = 10;
		spWin.GoldDefaultValue = 10000;
		spWin.CoinDefaultValue = 10;
		var quota = GlobalData.Player.Union.DonationQuota;
		// The maximums come from the quota's "gold" and "coin" entries. WindowDonate rounds them
		// down to the steps, so the steps must already be set above.
		spWin.GoldMaxValue = quota.GetValue<int>("gold");
		spWin.CoinMaxValue = quota.GetValue<int>("coin");
		spWin.onDonateBtnClick = delegate(int gold, int coin) {
			// These checks run against the player's current balances before any request. A
			// donation where both amounts are zero or less is rejected.
			if(gold > GlobalData.Player.Gold)
			{
				MessageBox.PopupMessage("金币不足");
				return;
			}
			if(coin > GlobalData.Player.CoinAll)
			{
				MessageBox.PopupMessage("钻石不足");
				return;
			}
			if(gold <= 0 && coin <= 0)
			{
				MessageBox.PopupMessage("捐献金额无效, 请查看捐献说明");
				return;
			}
			Waiting.Display();
			RemoteClient.Instance.UnionDonateExp(gold, coin, (result) => {
				Waiting.RemoveAll();
				if(result.IsSuccess)
				{
					spWin.OnCloseBtnClick();
					// Only a dictionary payload triggers the refresh. GlobalData.Player.Union is
					// passed up, not the payload itself.
					if(result.Data is System.Collections.IDictionary)
					{
						SendMessageUpwards("RefreshUnionInfo", GlobalData.Player.Union);
					}
				}
			});
		};
	}
}
