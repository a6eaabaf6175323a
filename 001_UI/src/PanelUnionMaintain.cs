/*
 * Switches among four union tabs: info, members, welfare and activity. Each Display method
 * activates one tab's GameObject, deactivates the other three, and then calls that tab's Display,
 * so exactly one tab is active after any call.
 */
using UnityEngine;

public class PanelUnionMaintain : MonoBehaviour {
	public CategoryUnionInfo UnionInfo;
	public CategoryUnionMember UnionMember;
	public CategoryWelfare UnionWelfare;
  	public CategoryActivity UnionActivity;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void DisplayUnionInfo()
	{
		UnionInfo.gameObject.SetActive(true);
		UnionMember.gameObject.SetActive(false);
		UnionWelfare.gameObject.SetActive(false);
		UnionActivity.gameObject.SetActive(false);
		// Display is called after SetActive(true), so the tab's object is already active when it
		// fills itself.
		UnionInfo.Display();
	}
	
	public void DisplayUnionMembers()
	{
		UnionInfo.gameObject.SetActive(false);
		UnionMember.gameObject.SetActive(true);
		UnionWelfare.gameObject.SetActive(false);
		UnionActivity.gameObject.SetActive(false);
		UnionMember.Display();
	}
	
	public void DisplayUnionWelfare()
	{
		UnionInfo.gameObject.SetActive(false);
		UnionMember.gameObject.SetActive(false);
		UnionWelfare.gameObject.SetActive(true);
		UnionActivity.gameObject.SetActive(false);
		UnionWelfare.Display();
	}

	public void DisplayUnionActivity()
	{
		UnionInfo.gameObject.SetActive(false);
		UnionMember.gameObject.SetActive(false);
		UnionWelfare.gameObject.SetActive(false);
		UnionActivity.gameObject.SetActive(true);
		UnionActivity.Display();
	}



}
