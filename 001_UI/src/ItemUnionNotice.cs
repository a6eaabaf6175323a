/*
 * Shows the union notice and, only to the president or vice president, a button that opens a popup
 * for editing it. Setting UnionInfo redraws the label and the button. After a successful edit, the
 * popup's new union data is sent up as a RefreshUnionInfo message for an ancestor to reassign.
 */
using UnityEngine;
using Common;
using DataObj;

public class ItemUnionNotice : MonoBehaviour {
	public UILabel LabelNotice;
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
		string unionNotice = UnionInfo.UnionNotice;
		// A null or empty notice falls back to a fixed placeholder text.
		if(string.IsNullOrEmpty(unionNotice))
		{
			unionNotice = "暂无公告";
		}
		LabelNotice.text = unionNotice;
		
		var title = UnionInfo.GetMyRoleTitle();
		// Only these two titles see the edit button; every other title hides it.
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
		GlobalUtils.LoadGameObject("Prefab/Union/PopupAlterUnionNotice", delegate(Object o) {
			popupWindow(o);
		}, true);
		DataTracking.SendBtnClickEvent("修改公告", TrackingModule.公会);
	}
	
	private void popupWindow(Object o)
	{
		GameObject go = Object.Instantiate(o) as GameObject;
		GlobalUtils.AddGameObjectChild(go, GlobalUtils.GetStretchGameObject(), Constants.POPUP_WINDOW_CENTER);
		GlobalUtils.DisplayGameObject(go);
		WindowAlterUnionNotice spWin = go.GetComponent<WindowAlterUnionNotice>();
		// The edit field opens holding the current notice.
		spWin.DefaultMsg = UnionInfo.UnionNotice;
		spWin.onChangeComplete = delegate(UnionObj unionInfo) {
			// SendMessageUpwards calls RefreshUnionInfo on this GameObject and on every ancestor
			// that has it.
			SendMessageUpwards("RefreshUnionInfo", unionInfo);
		};
		MessageBox.ShowPopupWindow(spWin);
	}
}
