using UnityEngine;
using Common;

public class CategoryUnionInfo : MonoBehaviour 
{
	// Main member list
	public ItemUnionMainMember ItemMainMember;
	// Union summary
	public ItemUnionSummary ItemSummary;
	// Union aim
	public ItemUnionAim ItemAim;
	// Golden lib
	public ItemUnionGoldLib ItemGoldLib;
	// Enemy
	public ItemUnionEnemy ItemEnemy;
	// Notice
	public ItemUnionNotice ItemNotice;
	
	void Awake()
	{
		// A ratio below 1.5 hides the main member list. Otherwise it is shown.
		var heightWidthRate = GlobalUtils.GetGameScreenHeightWidthRate();
		if(heightWidthRate < 1.5f){
			ItemMainMember.gameObject.SetActive(false);
		}else{
			ItemMainMember.gameObject.SetActive(true);
		}
	}
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	// Refresh information
	private void RefreshUnionInfo(DataObj.UnionObj unionObj)
	{
		// All six items share the same UnionObj instance.
		ItemMainMember.UnionInfo = unionObj;
		ItemSummary.UnionInfo = unionObj;
		ItemAim.UnionInfo = unionObj;
		ItemGoldLib.UnionInfo = unionObj;
		ItemEnemy.UnionInfo = unionObj;
		ItemNotice.UnionInfo = unionObj;
	}
	
	#region public method
	
	// Display all groups
	public void Display()
	{	
		var unionId = GlobalData.Player.UnionId;
		Waiting.Display(-1);
		// The response data is not read. The panel is filled from GlobalData.Player.Union, as it
		// stands when the callback runs.
		RemoteClient.Instance.GetUnionInfo(unionId, (RemoteService.RemoteServiceResponseResult result) =>{
			Waiting.RemoveAll();
			if(result.IsSuccess){
				RefreshUnionInfo(GlobalData.Player.Union);
			}
		});
	}
	
	#endregion
}
