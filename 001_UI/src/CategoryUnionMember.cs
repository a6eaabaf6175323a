using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using DataObj;
using fastJSON;

/// <summary>
/// Member tab: a summary header plus one cloned ItemMember row per member. Rows report kicks,
/// promotions and donate history back here through SendMessageUpwards.
/// </summary>
public class CategoryUnionMember : MonoBehaviour {

	// Container of member
	public Transform MemberListContainer;
	// Item of member information
	public ItemMember MemberItem;
	// Union member summary
	public ItemMemberSummary MemberSummary;
	// Donate history
	public WindowDonateHistory DonateHistory;
	#region local variable
	private IList<ItemMember> memberList = new List<ItemMember>();
	#endregion

	// Use this for initialization
	void Start () {
		// The template row stays inactive. Only clones made in ShowMemberList are shown.
		MemberItem.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	#region private method

	private void ClearMember()
	{
		for(int i = 0; i < memberList.Count; i++){
			var item = memberList[i];
			// Deactivate first, because Destroy only takes effect at the end of the frame and
			// UITable would otherwise still lay out the row.
			item.gameObject.SetActive(false);
			GameObject.Destroy(item.gameObject);
		}
		memberList.Clear();
	}
	#endregion

	#region public
	internal void Display ()
	{
		// Request union data from logic server
		MemberSummary.Display();
		// Old rows are cleared before the request, so the list stays empty until the response
		// arrives, and stays empty on failure.
		ShowMemberList();
	}
	#endregion

	#region messge handler
	/// <summary>
	/// Raises the promote button click event.
	/// </summary>
	private void OnPromoteBtnClick ()
	{
		// Promotion and demotion have already replaced GlobalData.Player.Union, so the header and
		// every row redraw from it without refetching.
		MemberSummary.Display();
		// Refresh member list
		RefreshMemberList();
	}
	
	private void RefreshMemberList()
	{
		foreach(var member in memberList){
			member.RefreshVal();
		}
	}
	
	private void OnApprovedComplete()
	{
		Display();
	}

	
	/// <summary>
	/// Raises the kick member complete event.
	/// </summary>
	/// <param name="itemObj">Member object.</param>
	private void OnKickMemberComplete(ItemMember itemObj)
	{
		// The row destroys itself after sending this. Here it is only dropped from the list and
		// the table is re-laid out.
		memberList.Remove(itemObj);
		MemberSummary.Display();
		MemberListContainer.GetComponent<UITable>().repositionNow = true;
	}
	
	private void OnFetchDonateHistoryComplete(string content)
	{
		DonateHistory.gameObject.SetActive(true);
		DonateHistory.Content = content;
	}
	#endregion

	#region private method
	private void ShowMemberList()
	{
		ClearMember();
		// Requests at most 100 members starting at offset 0. Members beyond that are not listed.
		RemoteClient.Instance.GetUnionMemberList(GlobalData.Player.UnionId, 100, 0, (RemoteService.RemoteServiceResponseResult result) => {
			if(result.IsSuccess){
				// Get member list
				IDictionary dict = result.Data as IDictionary;
				IList members = dict.GetValue<IList>("memberList");
				for(int i = 0; i < members.Count; i++){
					IDictionary memberDict = members[i] as IDictionary;
					UnionMember member = new UnionMember();
					member.InitData(memberDict);
					// Create member object
					GameObject memberObj = Object.Instantiate(this.MemberItem.gameObject) as GameObject;
					GlobalUtils.AddGameObjectChild(memberObj, MemberListContainer.gameObject, false);
					memberObj.SetActive(true);
					ItemMember item = memberObj.GetComponent<ItemMember>();
					item.MemberInfo = member;
					memberList.Add(item);
				}
				// Reposition container
				MemberListContainer.GetComponent<UITable>().repositionNow = true;
			}
		});
	}
	#endregion
}
