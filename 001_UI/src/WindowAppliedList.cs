/*
 * Lists pending join applications. Assigning ApplicantList creates one copy of the hidden
 * ApplicantItem template per entry inside a UIGrid and re-lays out the grid. ApprovedComplete and
 * RejectComplete re-lay out the grid; approvals are also counted, so closing calls onCloseBack
 * only if at least one was approved. Reject-all sends one request and closes the window on
 * success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using DataObj;

public class WindowAppliedList : MonoBehaviour {
	public UnityEngine.Transform ListContainer;
	public GameObject ApplicantItem;
    public OnCloseBack onCloseBack;
	
	private IList _applicantList;
	// Use this for initialization
	void Start () {
		ApplicantItem.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public IList ApplicantList
	{
		set
		{
			_applicantList = value;
			InitVal();
		}
	}
	
	private void InitVal()
	{
		// A null list draws nothing. Each assignment adds items to any already in the container.
		if(_applicantList == null) return;
		// Each entry must be an IDictionary, or the foreach cast throws InvalidCastException.
		foreach(System.Collections.IDictionary info in _applicantList)
		{
			GameObject go = Object.Instantiate(ApplicantItem.gameObject) as GameObject;
			GlobalUtils.AddGameObjectChild(go, ListContainer.gameObject, false);
			go.SetActive(true);
			ItemApplicant item = go.GetComponent<ItemApplicant>();
			item.ApplicantInfo = info;
		}
		ListContainer.GetComponent<UIGrid>().repositionNow = true;
	}

    private void OnBackBtnClick()
    {
        // The callback fires only if an approval happened while this window was open.
        if (onCloseBack != null && approvedNum > 0)
        {
            onCloseBack();
        }
		GlobalUtils.UnloadGameObject("Prefab/Union/PopupAppliedList");
		GlobalUtils.DestroyGameObject(this.gameObject);
    }
	
	/// <summary>
	/// Counts approvals; it only increases and is checked on close.
	/// </summary>
	private int approvedNum = 0;
	
	private void ApprovedComplete()
	{
		approvedNum++;
		ListContainer.GetComponent<UIGrid>().repositionNow = true;
	}
	
	private void RejectComplete()
	{
		ListContainer.GetComponent<UIGrid>().repositionNow = true;
	}
	
	private void OnekeyRejectBtnClick()
	{
		MessageBox.PopupConfirmableMessage("确定要清空所有的申请吗?", delegate(MessageBox.ButtonType button) {
			if(button == MessageBox.ButtonType.Confirm)
			{
				Waiting.Display();
				RemoteClient.Instance.RemoveJoinRequest(-1, GlobalData.Player.UnionId, result=>{
					Waiting.RemoveAll();
					// The window closes only on success with a true result; Data must be a bool or
					// the cast throws.
					if(result.IsSuccess && (bool)result.Data)
					{
						OnBackBtnClick();
					}
				});
			}
		});
	}
	
	public delegate void OnCloseBack();
}
