/*
 * Search dialog that sends the typed union name to SearchUnion. On success it passes the result
 * dictionary to PanelUnionApply, hides itself and switches that panel to the Search status.
 */
using UnityEngine;
using System.Collections;
using Common;

using RemoteService;
using fastJSON;

public class WindowSearchUnion : MonoBehaviour 
{
	#region property
	public UIInput InputUnionName;
	public DynamicButton DynamicBtn;
	
	public PanelUnionApply UnionApply;
	#endregion
	
	void Awake()
	{
	}
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	#region UI event handler
	private void OnSearchBtnClick()
	{
		// The name is sent untrimmed. The tracking event fires at click time, before any reply
		// arrives.
		var unionName = InputUnionName.text;
		if(string.IsNullOrEmpty(unionName)){
			MessageBox.PopupMessage("请输入公会名称");
			return;
		}
		Waiting.Display(-1);
		// View union information
		RemoteClient.Instance.SearchUnion(unionName, (RemoteService.RemoteServiceResponseResult result) => {
			Waiting.RemoveAll();
			if(result.IsSuccess){
				UnionApply.DisplaySearchResult(result.Data as IDictionary);
				// Close current window
				gameObject.SetActive(false);
				UnionApply.Status = ApplyStatus.Search;
			}
		});
		DataTracking.SendBtnClickEvent("搜索公会", TrackingModule.公会);
	}
	
	private void OnCloseBtnClick()
	{
		gameObject.SetActive(false);
	}

	#endregion
}
