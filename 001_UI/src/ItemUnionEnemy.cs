/*
 * Shows fixed placeholder texts for the union's enemy slot. Its button is shown only to the
 * president or vice president, and clicking it only pops up a fixed message.
 */
using UnityEngine;
using DataObj;
using Common;

public class ItemUnionEnemy : MonoBehaviour {
	public UILabel LabelEmemyName;
	public UILabel LabelDesc;
	public UIButton OperationBtn;
	
	private UnionObj _unionInfo;
	// Use this for initialization
	void Start () {
		OperationBtn.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void RefreshVal()
	{
		// Both labels are fixed texts; the role title is the only part of UnionInfo that is read.
		LabelEmemyName.text = "暂无";
		LabelDesc.text = "设定一周后可重新设置";
		
		var title = UnionInfo.GetMyRoleTitle();
		OperationBtn.gameObject.SetActive(title == UnionObj.RoleTitle.President || title == UnionObj.RoleTitle.VicePresident);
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
}
