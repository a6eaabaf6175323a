/*
 * One normal tech row. It shows the tech's level, current and next effect, and the count of item
 * "31005" needed for the next level, with a warning colour when the backpack holds too few. The
 * upgrade button checks the research hall level cap and the item count, then sends the upgrade
 * request. On success it subtracts the cost locally, redraws, and raises TechUpgradeEvent so the
 * hall controller refreshes.
 */
using UnityEngine;
using System.Collections;
using Common;
using DataObj;
using RemoteService;
using System.Collections.Generic;
using System;
using LuaInterface;

namespace UI.ResearchHall
{
public class TechItemController : MonoBehaviour {
	
	public UILabel LabelTitle;
	public UILabel LabelCurrDesc;
	public UILabel LabelNextDesc;
	public UILabel LabelXingHunNum;
	public UIButton ButtonUpgrade;
	public UISprite SpriteTechReqIcon;
	public UISprite SpriteTechIcon;
	public GameObject GoNextInfo;
	
	private NormalTechObj _tech;
	
	public event EventHandler<EventArgs> TechUpgradeEvent;
	
	protected virtual void OnTechUpgradeEvent()
	{
		if (TechUpgradeEvent != null)
		{
			TechUpgradeEvent(this, EventArgs.Empty);
		}
	}
	
	/// <summary>
	/// Assigning a non-null tech redraws immediately. Assigning null keeps the old labels.
	/// </summary>
	public NormalTechObj Tech 
	{
		get { return _tech; }
		set {
			_tech = value;
			if (_tech != null)
			{
				UpdateUI();
			}
		}
	}
	
	void OnUpgradeBtnClick()
	{
		if (_tech == null)
		{
			return;
		}
		// A tech cannot reach the research hall's own level; with the hall at 10, a tech already
		// at 10 is refused.
		if (_tech.Level >= GlobalData.Player.BuildingInfo.ResearchHall.Level)
		{
			string text = string.Format ("{0}的等级不能高于研究院的等级", _tech.Name);
			MessageBox.PopupMessage(text);
			return;
		}
		// The cost is captured before the request, so the callback subtracts the same amount the
		// check used.
		int nextReq = _tech.NextUpgradeReq();
		IDictionary<string, BackpackItemObj> bpi = GlobalData.Player.BackpackItem;
		if (bpi.ContainsKey("31005") == false || bpi["31005"].Num < nextReq)
		{
			int ownedNum = bpi.ContainsKey("31005") ? bpi["31005"].Num : 0;
			string text = string.Format ("星魂不足, 升级需要星魂{0}个, 背包星魂{1}个", nextReq, ownedNum);
			MessageBox.PopupMessage(text);
			return;
		}
		Waiting.Display(-1);
		RemoteClient.Instance.TechUpgrade(_tech.Id, delegate (RemoteServiceResponseResult result) {
				Waiting.RemoveAll();
				if (result.IsSuccess)
				{
					GameLog.Log("TechId: " + _tech.Id + ", level: " + _tech.Level);
					bpi["31005"].Num -= nextReq;
					RefreshUI();
					OnTechUpgradeEvent();
				}
		});
		// Dispatched right after the request is sent, without waiting for the server result.
		Common.EventDespatcher.Instance.despatch("gui_research_tech_upgrade", new object());
		Common.DataTracking.SendBtnClickEvent("升级科技", Common.TrackingModule.研究院);
	}
	
	public void RefreshUI()
	{
		if (_tech != null)
		{
			UpdateUI();
		}
	}
	
	void UpdateUI()
	{
		ButtonUpgrade.isEnabled = true;
		ButtonUpgrade.gameObject.SetActive(true);
		LabelTitle.text = string.Format ("Lv{0} {1}", _tech.Level, _tech.Name);
		// Desc is a format string; both placeholders {0} and {1} receive the same rate.
		LabelCurrDesc.text = string.Format(_tech.Desc, _tech.CurrRate, _tech.CurrRate);
		LabelNextDesc.text = "下一级" + string.Format(_tech.Desc, _tech.NextRate, _tech.NextRate);
		SpriteTechReqIcon.spriteName = "item_31005";
		SpriteTechIcon.spriteName = _tech.Icon;
		int nextReq = _tech.NextUpgradeReq();
		if (GlobalData.Player.BackpackItem.ContainsKey("31005") == false || GlobalData.Player.BackpackItem["31005"].Num < nextReq)
		{
			LabelXingHunNum.text = Constants.ColorWarning + nextReq;
		}
		else
		{
			LabelXingHunNum.text = nextReq.ToString();
		}
		
		// At level 60 the next-level info and the upgrade button are hidden. The label values set
		// above are overwritten or hidden.
		if (_tech.Level >= 60)
		{
			GoNextInfo.SetActive(false);
			LabelNextDesc.text = "目前已经是最高级";
			ButtonUpgrade.gameObject.SetActive(false);
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
}
}
