/*
 * Window for founding a union. On Start it reads the coin and gold costs from the createUnionLimit
 * config and marks each as met or not met against the player's balance. The create handler
 * validates the name and the balance, runs the bad-word filter, and then sends CreateUnion. On
 * success it hides itself and sends OnCreateUnionComplete upwards.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;

using RemoteService;
using fastJSON;

public class WindowCreateUnion : MonoBehaviour 
{
	#region property
	public UIInput InputCreateUnion;
	public UILabel LabelDesc1;
	public UILabel LabelDesc2;
	
	#endregion

	#region local var

	private int coin;
	private int gold;
	
	#endregion
	
	void Awake()
	{
	}
	// Use this for initialization
	void Start () 
	{
		// The costs are cached in coin and gold so that OnCreateBtnClick checks the same values
		// the labels show.
		var limitObj = ConfigUtil.GetConfig<IDictionary>("main/createUnionLimit");
		coin = limitObj.GetValue<int>("coin");
		gold = limitObj.GetValue<int>("gold");
		var COLOR_SATISFY = "[fe8311]已满足[-]";
		var COLOR_UNSATISFY = "[f91c1c]未满足[-]";
		LabelDesc1.text = string.Format("建立公会需要花费钻石x{0}({1})", coin, GlobalData.Player.CoinAll >= coin ? COLOR_SATISFY : COLOR_UNSATISFY);
		LabelDesc2.text = string.Format("需要花费金币x{0}({1})", gold, GlobalData.Player.Gold >= gold ? COLOR_SATISFY : COLOR_UNSATISFY);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	#region UI event handler
	private void OnCreateBtnClick()
	{
		DataTracking.SendBtnClickEvent("点创建公会", TrackingModule.公会);
		var unionName = InputCreateUnion.text;
		// Valid name
		if(string.IsNullOrEmpty(unionName)){
			MessageBox.PopupMessage("请输入公会名称");
			return;
		}
		// Trimming happens after the empty check, so the 16-character limit applies to the trimmed
		// name.
		unionName = unionName.Trim();
		if(coin > GlobalData.Player.CoinAll){
			MessageBox.PopupMessage("钻石不足");
			return;
		}
		if(gold > GlobalData.Player.Gold){
			MessageBox.PopupMessage("金币不足");
			return;
		}
		if(unionName.Length > 16){
			MessageBox.PopupMessage("公会名称最长16个字符");
			return;
		}
		var filter = FilterWord.BadWordFilter;
		// Illegal words are masked with '*', and any match aborts with a message listing the
		// offending words.
		unionName = filter.Filter(unionName, '*');
		var illegalWords = filter.IllegalWords;
		if(illegalWords.Count > 0){
			MessageBox.PopupMessage(string.Format("含有非法字符: {0}", filter.IllegalWordsText));
			return;
		}
		// Create new union
		RemoteClient.Instance.CreateUnion(unionName, (RemoteService.RemoteServiceResponseResult result) =>{
			if(result.IsSuccess){
				MessageBox.PopupMessage("创建成功");
				// Close current window
				gameObject.SetActive(false);
				// Notify to refresh informations
				SendMessageUpwards("OnCreateUnionComplete");
			}
		});
	}

	private void OnCloseBtnClick()
	{
		gameObject.SetActive(false);
	}
	#endregion

}
