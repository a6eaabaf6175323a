/*
 * One union tech row. It shows the tech's level and effect plus three next-level requirements:
 * union level, the count of item "31005" ("nethgul" in NextUpgradeReq) and union score ("grade").
 * UpdateUI enables the button first and then disables it for each unmet item or score requirement.
 * OnUpgradeBtnClick repeats the checks in a fixed order before sending the request. On success it
 * subtracts the score, redraws, and raises TechUpgradeEvent for the hall controller.
 */
using UnityEngine;
using System.Collections;
using Common;
using DataObj;
using RemoteService;
using System.Collections.Generic;
using UI.ResearchHall;
using System;
using LuaInterface;

public class UnionTechItemController : MonoBehaviour {

	public UILabel LabelTitle;
	public UILabel LabelCurrDesc;
	public UILabel LabelNextDesc;
	public UILabel LabelXingHunNum;
	public UILabel LabelReqUnionScore;
	public DynamicButton ButtonUpgrade;
	public UISprite SpriteTechReqIcon;
	public UISprite SpriteTechIcon;
	public GameObject GoNextReqInfo;

	private UnionTechObj _tech;

	public event EventHandler<EventArgs> TechUpgradeEvent;
	
	protected virtual void OnTechUpgradeEvent()
	{
		if (TechUpgradeEvent != null)
		{
			TechUpgradeEvent(this, EventArgs.Empty);
		}
	}

	public UnionTechObj Tech 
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

	/// <summary>
	/// Checks run in order: max level, union level (a null Union counts as unmet), item count, then
	/// union score. The first failure shows a popup and stops.
	/// </summary>
	void OnUpgradeBtnClick()
	{
		if (_tech == null)
		{
			return;
		}
		if (_tech.Level >= _tech.MaxLevel)
		{
			string text = string.Format ("{0} 已经最高级", _tech.Name);
			MessageBox.PopupMessage(text);
			return;
		}

		int nextReqUnionLevel = _tech.UnionRequired;
		GameLog.Log("需要公会等级： " + nextReqUnionLevel);
		if (GlobalData.Player.Union == null || nextReqUnionLevel > GlobalData.Player.Union.Level)
		{
			MessageBox.PopupMessage(string.Format("需要公会等级: {0}级", nextReqUnionLevel));
			return;
		}

		IDictionary nextReq = _tech.NextUpgradeReq;
		int xingHunNeed = IDictionaryExtention.GetValue<int>(nextReq, "nethgul");
		IDictionary<string, BackpackItemObj> bpi = GlobalData.Player.BackpackItem;
		if (bpi.ContainsKey("31005") == false || bpi["31005"].Num < xingHunNeed)
		{
			int ownedNum = bpi.ContainsKey("31005") ? bpi["31005"].Num : 0;
			string text = string.Format ("星魂不足, 升级需要星魂{0}个, 背包星魂{1}个", xingHunNeed, ownedNum);
			MessageBox.PopupMessage(text);
			return;
		}
		int nextReqUnionGrade = IDictionaryExtention.GetValue<int>(nextReq, "grade");
		if (GlobalData.Player.UnionGrade < nextReqUnionGrade)
		{
			string text = "公会积分不足";
			MessageBox.PopupMessage(text);
			return;
		}

		Waiting.Display(-1);
		RemoteClient.Instance.ResearchUnionTech(_tech.Id, delegate (RemoteServiceResponseResult result) {
			Waiting.RemoveAll();
			if (result.IsSuccess)
			{
				// Only UnionGrade is adjusted locally before the redraw.
				GlobalData.Player.UnionGrade -= nextReqUnionGrade;
				RefreshUI();
				OnTechUpgradeEvent();
			}
		});
		Common.DataTracking.SendBtnClickEvent("升级公会科技", Common.TrackingModule.研究院);
		// Sent as soon as the request is issued, regardless of its outcome.
		Common.EventDespatcher.Instance.despatch("gui_research_tech_upgrade", new object());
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
		// The button starts enabled; each failing requirement below turns it off, so one shortfall
		// is enough to disable it.
		ButtonUpgrade.isEnabled = true;
		ButtonUpgrade.gameObject.SetActive(true);
		LabelTitle.text = string.Format ("Lv{0} {1}", _tech.Level, _tech.Name);
		LabelCurrDesc.text = string.Format(_tech.Desc, _tech.CurrRate, _tech.CurrRate);
		if (_tech.Level >= _tech.MaxLevel)
		{
			GoNextReqInfo.SetActive (false);
			LabelNextDesc.text = "目前已经是最高级";
			ButtonUpgrade.isEnabled = false;
			ButtonUpgrade.gameObject.SetActive (false);
			// With the next-level text gone, the current description is moved to a fixed spot.
			LabelCurrDesc.transform.localPosition = new Vector3 (-130, -16, 0);
		}
		else
		{
			LabelNextDesc.text = "下一级" + string.Format(_tech.Desc, _tech.NextRate, _tech.NextRate);
		}
		SpriteTechReqIcon.spriteName = "item_31005";
		SpriteTechIcon.spriteName = _tech.Icon;
		int nextReqUnionLevel = _tech.UnionRequired;
		// An unmet union level only changes the button text; it does not disable the button, so
		// the click handler's own check catches it.
		if (GlobalData.Player.Union == null || nextReqUnionLevel > GlobalData.Player.Union.Level)
		{
			ButtonUpgrade.ButtonText = "未开启";
		}
		// Read even at max level; the button is already hidden then, so only the labels show these
		// values.
		IDictionary nextReq = _tech.NextUpgradeReq;
		int xingHunNeed = IDictionaryExtention.GetValue<int>(nextReq, "nethgul");
		if (GlobalData.Player.BackpackItem.ContainsKey("31005") == false || GlobalData.Player.BackpackItem["31005"].Num < xingHunNeed)
		{
			LabelXingHunNum.text = Constants.ColorWarning + xingHunNeed;
			ButtonUpgrade.isEnabled = false;
		}
		else
		{
			LabelXingHunNum.text = xingHunNeed.ToString();
		}
		int nextReqUnionGrade = IDictionaryExtention.GetValue<int>(nextReq, "grade");
		// For example, a score of 50 against a grade of 80 colours the label as a warning and
		// disables the button.
		if (GlobalData.Player.UnionGrade < nextReqUnionGrade)
		{
			LabelReqUnionScore.text = Constants.ColorWarning + nextReqUnionGrade;
			ButtonUpgrade.isEnabled = false;
		}
		else
		{
			LabelReqUnionScore.text = nextReqUnionGrade.ToString();
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	
}
