/*
 * Shows the union header: president and vice president names, level, and member count against the
 * configured cap for that level. It also shows the applicant-list and dismiss-or-leave buttons
 * according to the viewer's role. Display calls Init and then fills the labels from
 * GlobalData.Player.Union, which must be non-null. The applicant button opens a popup prefab with
 * the pending list, and when that popup closes, the parent is asked to rebuild through
 * OnApprovedComplete. The dismiss button sends the president into dismissing the union and
 * everyone else into leaving it.
 */
using UnityEngine;
using System.Collections;
using Common;
using DataObj;
using fastJSON;
using RemoteService;

public class ItemMemberSummary : MonoBehaviour 
{
	public UILabel LabelPresidentName;
	public UILabel LabelVicePresidentName;
	public UILabel LabelUnionLv;
	public UILabel LabelMemberNum;
	
	/// <summary>
	/// The apply list.
	/// </summary>
	public UIButton ViewApplicantBtn;
	/// <summary>
	/// The dismiss union.
	/// </summary>
	public DynamicButton DismissUnionBtn;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Both buttons are hidden first. Then the president gets applicants plus dismiss, the vice
	/// president gets applicants plus leave, and other members get leave only.
	/// </summary>
	private void Init()
	{
		//Hide this button
		ViewApplicantBtn.gameObject.SetActive(false);
		DismissUnionBtn.gameObject.SetActive(false);
		
		//获取公会对象，判断当前玩家是否公会会长
		UnionObj unionObj = GlobalData.Player.Union;
		GameLog.Log("unionObj is president: " + unionObj.AmIPresident);
		if(unionObj.AmIPresident)
		{
			ViewApplicantBtn.gameObject.SetActive(true); 
			DismissUnionBtn.gameObject.SetActive(true);
			DismissUnionBtn.ButtonText = "解散公会";  
		}
		else if(unionObj.AmIVicePresident)
		{
			ViewApplicantBtn.gameObject.SetActive(true);
			DismissUnionBtn.gameObject.SetActive(true);
			// If not president
			DismissUnionBtn.ButtonText = "离开公会";
		}
		else
		{
			ViewApplicantBtn.gameObject.SetActive(false);
			DismissUnionBtn.gameObject.SetActive(true); 
			DismissUnionBtn.ButtonText = "离开公会";
		}
	}
	
	public void Display()
	{
		Init();
		UnionObj unionObj = GlobalData.Player.Union;
		LabelPresidentName.text = unionObj.PresidentName;
		var vicePresidentName = unionObj.VicePresidentName;
		if(string.IsNullOrEmpty(vicePresidentName)){
			vicePresidentName = "无";
		}
		LabelVicePresidentName.text = vicePresidentName;
		LabelUnionLv.text = string.Format("Lv {0}", unionObj.Level);
		// For example, Level 3 reads the key main/unionLvlMemberLimit/3, and with 12 members and a
		// limit of 30 the label reads 12/30.
		var memberLimit = ConfigUtil.GetConfig<int>("main/unionLvlMemberLimit/"+unionObj.Level);
		LabelMemberNum.text = string.Format("{0}/{1}", unionObj.MemberAmount, memberLimit);
	}
	#region UI event handler
	/// <summary>
	/// Raises the apply list button click event.
	/// </summary>
	private void OnApplyListBtnClick()
	{
		var unionId = GlobalData.Player.UnionId;
		Waiting.Display(-1);
		RemoteClient.Instance.GetPendingApproveList(unionId, 100, 0, (RemoteService.RemoteServiceResponseResult result) => {
			Waiting.RemoveAll();
			if(result.IsSuccess){
				IList applicantList = result.Data as IList;
				// A null or empty reply only shows a message and opens no popup.
				if(null == applicantList || applicantList.Count <=0){
					MessageBox.PopupMessage("暂无申请信息");
					return ;
				}
				GlobalUtils.LoadGameObject("Prefab/Union/PopupAppliedList", delegate(UnityEngine.Object o) {
					GameObject gameObject = Instantiate(o) as GameObject;
					gameObject.transform.parent = GlobalUtils.GetStretchGameObject().transform;
					gameObject.transform.localScale = MessageBox.InitialScale;
					gameObject.transform.localPosition = Constants.POPUP_WINDOW_CENTER;
					var compt = gameObject.GetComponent<WindowAppliedList>();
					compt.ApplicantList = applicantList;
					compt.onCloseBack = delegate() {
						// Skips the call if this summary was destroyed or hidden while the popup
						// was open. SendMessage reaches only the direct parent, not any object
						// further up.
						if(null != this && null != this.gameObject && this.gameObject.activeInHierarchy){
							this.transform.parent.SendMessage("OnApprovedComplete");
						}
					};
					GlobalUtils.DisplayGameObject (gameObject);
				}, true);
			}
		});
		DataTracking.SendBtnClickEvent("申请列表点击", TrackingModule.公会);
	}
	
	private void DismissProcess()
	{
		// Validate no any other members
		if(GlobalData.Player.Union.MemberAmount > 1){
			MessageBox.PopupMessage("当前公会还有其他成员, 不能解散");
			return ;
		}
		MessageBox.PopupConfirmableMessage("确定要解散公会吗?", delegate(MessageBox.ButtonType button) {
			if(button == MessageBox.ButtonType.Confirm){
				// Unlike QuitProcess, no Waiting overlay is shown during this request.
				RemoteClient.Instance.DismissUnion(GlobalData.Player.UnionId, (RemoteService.RemoteServiceResponseResult result) => {
					if(result.IsSuccess){
						GlobalData.Player.UnionId = -1;
						GlobalData.Player.Union = null;
						SendMessageUpwards("OnDismissUnionComplete");
					}
				});
			}
		}, null, null);
	}
	
	private void QuitProcess()
	{
		MessageBox.PopupConfirmableMessage("确定离开公会吗?", delegate(MessageBox.ButtonType button) {
			if(button == MessageBox.ButtonType.Confirm){
				Waiting.Display(-1);
				RemoteClient.Instance.QuitUnion(GlobalData.Player.UnionId, (RemoteService.RemoteServiceResponseResult result) => {
					Waiting.RemoveAll();
					if(result.IsSuccess){
						MessageBox.PopupMessage("已退出公会");
						GlobalData.Player.UnionId = -1;
						GlobalData.Player.Union = null;
						SendMessageUpwards("OnQuitUnionComplete");
					}
				});
			}
		}, null, null);
	}
	
	/// <summary>
	/// Init shows this button for every role, so the click is routed purely by AmIPresident.
	/// </summary>
	private void OnDismissBtnClick()
	{
		UnionObj unionObj = GlobalData.Player.Union;
		if(unionObj.AmIPresident){
			DismissProcess();
		}else{
			QuitProcess();
		}
	}
	#endregion
}
