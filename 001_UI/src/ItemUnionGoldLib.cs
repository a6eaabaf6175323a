/*
 * Shows the union's gold amount against a fixed cap of 1,000,000 and redraws whenever UnionInfo is
 * set. The button click only pops up a fixed message.
 */
using UnityEngine;
using Common;
using DataObj;

public class ItemUnionGoldLib : MonoBehaviour {
	public UILabel LabelUnionGold;
	public UILabel LabelDesc;
	public UIButton OperationBtn;
	
	private UnionObj _unionInfo;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void RefreshVal()
	{
		// For example, 250000 gold is shown as "250000/1000000".
		LabelUnionGold.text = string.Format("{0}/{1}", UnionInfo.UnionGoldAmount, 1000000);
		LabelDesc.text = "提供金币供公会竞拍公会战资格";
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
		
		MessageBox.PopupMessage("功能即将开启");
	}
	
	/// <summary>
	/// Builds a gold-only donation popup with a 10,000 step and sends the entered gold and coin to
	/// the server with no result callback.
	/// </summary>
	private void popupWindow(Object o)
	{
		GameObject go = Object.Instantiate(o) as GameObject;
		GlobalUtils.AddGameObjectChild(go, GlobalUtils.GetStretchGameObject(), Constants.POPUP_WINDOW_CENTER);
		GlobalUtils.DisplayGameObject(go);
		WindowDonate spWin = go.GetComponent<WindowDonate>();
		spWin.Type = WindowDonate.DonateType.Gold;
		spWin.GoldMinStep = 10000;
		spWin.onDonateBtnClick = delegate(int gold, int coin) {
			RemoteClient.Instance.UnionDonateExp(gold, coin, null);
		};
	}
}
