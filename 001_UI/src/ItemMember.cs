/*
 * Shows one union member row and runs the actions on it: promote or demote, add friend, view
 * donation history, and kick or leave. RefreshVal sets the labels and button states from
 * MemberInfo together with GlobalData.Player (Union, Id and FriendList), so
 * GlobalData.Player.Union must be set before MemberInfo is assigned. After a successful promote,
 * demote or kick, the union dictionary returned by the server replaces GlobalData.Player.Union.
 * Only then is the parent told through SendMessageUpwards, and CategoryUnionMember either redraws
 * the summary and every row or drops this row.
 */
using UnityEngine;
using System.Collections;
using DataObj;

using Common;
using fastJSON;
using RemoteService;

public class ItemMember : MonoBehaviour 
{
	public GameObject Vip;
	public UILabel LabelMemberName;
	public UILabel LabelScore;
	public UILabel LabelLastLoginTime;
	
	public DynamicButton PromotionBtn;
	public DynamicButton AddFriendBtn;
	public DynamicButton DonateHistoryBtn;
	public DynamicButton KickBtn;
	
	#region local variable
	/// <summary>
	/// Set only through MemberInfo, so that assigning new data always redraws the row.
	/// </summary>
	private UnionMember _memberInfo;
	#endregion
	
	#region property
	public UnionMember MemberInfo
	{
		get{
			return _memberInfo;
		}
		set{
			_memberInfo = value;
			RefreshVal();
		}
	}
	#endregion
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	#region private method
	/// <summary>
	/// Order matters here. The role branch picks the promotion sprite first, and then a viewer who
	/// is not president gets '_0' appended to it and the button disabled. The later self branch
	/// overrides the friend and kick states set before it.
	/// </summary>
	public void RefreshVal()
	{
		MonoLua.CallLuaBehaviour(Vip, "RefreshUi", MemberInfo.VipLevel);
		LabelMemberName.text = string.Format("Lv{0} {1}", MemberInfo.Level, MemberInfo.Name);
		LabelScore.text = MemberInfo.UnionGrade.ToString();
		LabelLastLoginTime.text = "最后登录: " + GlobalUtils.ConvertServerTimestamp2DateTime(MemberInfo.LastLoginTime).ToString("yyyy-MM-dd HH:mm");
		
		var unionObj = GlobalData.Player.Union;
		// Check if promotion available
		if(MemberInfo.Id == unionObj.PresidentId){
			// Disable promotion button
			PromotionBtn.ButtonBg = "Bg_Btn_1_0";
			PromotionBtn.isEnabled = false;
			KickBtn.ButtonBg = "Bg_Btn_3_0";
			KickBtn.isEnabled = false;
		}else if(MemberInfo.Id == unionObj.VicePresidentId){
			PromotionBtn.ButtonBg = "Bg_Btn_3";
			PromotionBtn.ButtonText = "降 职";
		}else{
			PromotionBtn.ButtonBg = "Bg_Btn_1";
			PromotionBtn.ButtonText = "升 职";
		}
		if(!unionObj.AmIPresident) {
			PromotionBtn.ButtonBg = PromotionBtn.ButtonBg + "_0";
			PromotionBtn.isEnabled = false;
		}
		// Check if add friend available
		if(IsFriend()){
			AddFriendBtn.ButtonText = "已是好友";
			AddFriendBtn.ButtonBg = "Bg_Btn_1_0";
			AddFriendBtn.isEnabled = false;
		}
		// If myself
		if(MemberInfo.Id == GlobalData.Player.Id){
			AddFriendBtn.ButtonText = "当前玩家";
			AddFriendBtn.ButtonBg = "Bg_Btn_1_0";
			AddFriendBtn.isEnabled = false;
			AddFriendBtn.gameObject.SetActive(false);
			// Donate history
			DonateHistoryBtn.transform.localPosition = new Vector3(0, -50, 0);
			// Kick button becomes the leave union button
			KickBtn.ButtonText = "离开公会";
			// 会长不能离开公会
			if(unionObj.AmIPresident){
				KickBtn.isEnabled = false;
			}
		}else{
			// Only president or vice president can dismiss other member
			if(!unionObj.AmIPresident && !unionObj.AmIVicePresident){
				KickBtn.ButtonBg = "Bg_Btn_3_0";
				KickBtn.isEnabled = false;
			}
		}
	}
	
	/// <summary>
	/// A linear scan of GlobalData.Player.FriendList that matches by member id.
	/// </summary>
	private bool IsFriend()
	{
		var id = MemberInfo.Id;
		foreach(var friend in GlobalData.Player.FriendList){
			if(friend.Id == id){
				return true;
			}
		}
		return false;
	}
	#endregion
	#region UI event handler
	private void OnPromotionBtnClick()
	{
		// The Waiting overlay is removed in each callback whatever the result. The tracking event
		// below is sent at click time, not after the reply.
		Waiting.Display(-1);
		UnionObj unionObj = GlobalData.Player.Union;
		if(MemberInfo.Id == unionObj.VicePresidentId){
			RemoteClient.Instance.DemotionMember(MemberInfo.Id, GlobalData.Player.UnionId, (RemoteService.RemoteServiceResponseResult result) => {
				Waiting.RemoveAll();
				if(result.IsSuccess){
					// Get union object
					IDictionary unionInfo = result.Data as IDictionary;
					unionObj = new UnionObj();
					unionObj.InitData(unionInfo);
					// Set global data
					GlobalData.Player.Union = unionObj;
					RefreshVal();
					// The parent's OnPromoteBtnClick redraws the summary and calls RefreshVal on
					// every listed row, because a role change here also alters the buttons and
					// labels on the other rows.
					SendMessageUpwards("OnPromoteBtnClick");
				}
			});
		}else{
			RemoteClient.Instance.PromptUnionMember(MemberInfo.Id, GlobalData.Player.UnionId, (RemoteService.RemoteServiceResponseResult result) => {
				Waiting.RemoveAll();
				if(result.IsSuccess){
					// Get union object
					IDictionary unionInfo = result.Data as IDictionary;
					unionObj = new UnionObj();
					unionObj.InitData(unionInfo);
					// Set global data
					GlobalData.Player.Union = unionObj;
					RefreshVal();
					SendMessageUpwards("OnPromoteBtnClick");
				}
			});
		}
		DataTracking.SendBtnClickEvent("升职降职", TrackingModule.公会);
	}
	
	private void OnAddFriendBtnClick()
	{
		Waiting.Display(-1);
		RemoteClient.Instance.AddFriend(MemberInfo.Name, "1", (RemoteService.RemoteServiceResponseResult result) => {
			Waiting.RemoveAll();
			if(result.IsSuccess){
				RefreshVal();
				MessageBox.PopupMessage("添加好友成功");
			}
		});
		DataTracking.SendBtnClickEvent("加好友", TrackingModule.公会);
	}
	
	private void OnDonateHistoryBtnClick()
	{
		var targetId = MemberInfo.Id;
		var unionId = GlobalData.Player.UnionId;
		Waiting.Display(-1);
		RemoteClient.Instance.GetDonateHistory(targetId, unionId, 10, (RemoteService.RemoteServiceResponseResult result) => {
			Waiting.RemoveAll();
			GameLog.Log("donate history: " + fastJSON.JSON.Instance.ToJSON(result));
			if(result.IsSuccess){
				var historyList = result.Data as IList;
				var content = GetDonateHistory(historyList);
				// The parent's OnFetchDonateHistoryComplete opens WindowDonateHistory with this
				// text.
				SendMessageUpwards("OnFetchDonateHistoryComplete", content);
			}
		});
		DataTracking.SendBtnClickEvent("捐献历史", TrackingModule.公会);
	}
	
	/// <summary>
	/// A null list gives a placeholder text. Otherwise each record adds a create_dt line and a line
	/// holding coin_a and gold_a inside NGUI colour tags; for example, coin_a 5 and gold_a 1000
	/// show as highlighted x5 and x1000.
	/// </summary>
	private string GetDonateHistory(IList hisList)
	{
		if(null == hisList){
			return "无捐献信息";
		}
		var donateHis = string.Empty;
		foreach(IDictionary his in hisList){
			var betCoin = his.GetValue<int>("coin_a");
			var betGold = his.GetValue<int>("gold_a");
			var time = his.GetValue<string>("create_dt");
			donateHis += string.Format("{0}\n捐赠: 钻石[f1d727]x{1}[-], 金币[f1d727]x{2}[-]\n", time, betCoin, betGold);
		}
		return donateHis;
	}
	
	private void OnDismissBtnClick()
	{
		var unionId = GlobalData.Player.UnionId;
		UnionObj unionObj = GlobalData.Player.Union;
		// Returns early when there is no union, because the role checks below read it.
		if(unionObj == null){
			return;
		}
		// 会长不能离开公会
		if(MemberInfo.Id == GlobalData.Player.Id && unionObj.AmIPresident){
			MessageBox.PopupMessage("会长不能离开公会");
			return;
		}
		if(MemberInfo.Id == GlobalData.Player.Id){
			// If quit union
			MessageBox.PopupConfirmableMessage("确定离开公会吗?", delegate(MessageBox.ButtonType button) {
				if(button == MessageBox.ButtonType.Confirm){
					DataTracking.SendBtnClickEvent("离开公会", TrackingModule.公会);
					Waiting.Display(-1);
					RemoteClient.Instance.QuitUnion(unionId, (RemoteService.RemoteServiceResponseResult result) => {
						Waiting.RemoveAll();
						if(result.IsSuccess){
							MessageBox.PopupMessage("已退出公会");
							// A UnionId of -1 and a null Union mark the player as having no union.
							GlobalData.Player.UnionId = -1;
							GlobalData.Player.Union = null;
							SendMessageUpwards("OnQuitUnionComplete");
						}
					});
				}
			}, null, null);
		}else if(unionObj.AmIPresident || unionObj.AmIVicePresident){
			MessageBox.PopupConfirmableMessage(string.Format("确定将【{0}】踢出公会吗?", MemberInfo.Name), delegate(MessageBox.ButtonType button) {
				if(button == MessageBox.ButtonType.Confirm){
					DataTracking.SendBtnClickEvent("踢出公会", TrackingModule.公会);
					Waiting.Display(-1);
					RemoteClient.Instance.KickUnionMember(MemberInfo.Id, GlobalData.Player.UnionId, (RemoteService.RemoteServiceResponseResult result) => {
						Waiting.RemoveAll();
						if(result.IsSuccess){
							// Get union object
							IDictionary unionInfo = result.Data as IDictionary;
							unionObj = new UnionObj();
							unionObj.InitData(unionInfo);
							// Set global data
							GlobalData.Player.Union = unionObj;
							// Remove member
							SendMessageUpwards("OnKickMemberComplete", this);
							gameObject.SetActive(false);
							GameObject.Destroy(gameObject);
						}
					});
				}
			}, null, null);
		}
	}
	#endregion
}
