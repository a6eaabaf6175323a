using UnityEngine;
using System.Collections;
using Common;
using DataObj;

using fastJSON;
using RemoteService;

/// <summary>
/// One join-request row. The id read from ApplicantInfo is the key sent to ApproveJoin and
/// RemoveJoinRequest.
/// </summary>
public class ItemApplicant : MonoBehaviour 
{
	public GameObject Vip;
	public UILabel LabelApplicantName;

	#region local val
	IDictionary _applicantInfo;
	int _id;
	#endregion

	#region property

	public IDictionary ApplicantInfo
	{
		get{
			return _applicantInfo;
		}
		set{
			_applicantInfo = value;
			InitVal();
		}
	}

	#endregion
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	#region private method
	private void InitVal()
	{
		// Read once when ApplicantInfo is assigned. Later edits to the dictionary are not
		// reflected.
		_id = ApplicantInfo.GetValue<int>("id");
		MonoLua.CallLuaBehaviour(Vip, "RefreshUi", ApplicantInfo.GetValue<string>("vip"));
		LabelApplicantName.text = string.Format("Lv{0} {1}", ApplicantInfo.GetValue<int>("level"), ApplicantInfo.GetValue<string>("name"));
	}
	#endregion
	#region UI event handler
	
	private void OnApprovedBtnClick()
	{
		// Send operation to logical server
		RemoteClient.Instance.ApproveJoin(_id, (RemoteService.RemoteServiceResponseResult result) => {
			if(result.IsSuccess){
				// Approval returns the updated guild, which replaces GlobalData.Player.Union.
				var unionInfo = result.Data as IDictionary;
				var unionObj = new UnionObj();
				unionObj.InitData(unionInfo);
				// Set to global data
				GlobalData.Player.Union = unionObj;
				// Hide element
				gameObject.SetActive(false);
				// Hidden before Destroy so the row disappears this frame.
				Destroy(this.gameObject);
				// Notified parent to refresh UI
				SendMessageUpwards("ApprovedComplete");
			}
		});
	}
	
	private void OnRejectBtnClick()
	{
		var unionId = GlobalData.Player.UnionId;
		// Send operation to logical server
		RemoteClient.Instance.RemoveJoinRequest(_id, unionId, (RemoteService.RemoteServiceResponseResult result) => {
			// Rejection counts only if the payload is the boolean true. Anything else leaves the
			// row in place.
			if(result.IsSuccess && result.Data is bool && (bool)result.Data){
				// Hide element
				gameObject.SetActive(false);
				Destroy(this.gameObject);
				// Notified parent to refresh UI
				SendMessageUpwards("RejectComplete");
			}
		});
	}

	#endregion
}
