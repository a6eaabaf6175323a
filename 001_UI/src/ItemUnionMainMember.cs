/*
 * Shows the president's and vice president's names from UnionInfo, redrawing each time UnionInfo
 * is set.
 */
using UnityEngine;
using Common;
using DataObj;

public class ItemUnionMainMember : MonoBehaviour {
	public UILabel LabelPresident;
	public UILabel LabelVicePresident;
	
	private UnionObj _unionInfo;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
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
	
	private void RefreshVal()
	{
		LabelPresident.text = UnionInfo.PresidentName;
		
		string vpName = UnionInfo.VicePresidentName;
		// With no vice president name, a fixed placeholder is shown instead of an empty label.
		if(string.IsNullOrEmpty(vpName))
		{
			vpName = "无";
		}
		LabelVicePresident.text = vpName;
	}
}
