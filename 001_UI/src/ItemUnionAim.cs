/*
 * Shows a union's aim text and, only to the president or vice president, a button that opens a
 * popup for editing it. Setting UnionInfo redraws both the label and the button. When the popup
 * reports a successful change, the new union data goes up the hierarchy as a RefreshUnionInfo
 * message, so an ancestor can assign it again.
 */
using UnityEngine;
using DataObj;
using Common;

public class ItemUnionAim : MonoBehaviour {
	public UILabel LabemUnionAim;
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
		string unionAim = UnionInfo.UnionAim;
		// A null or empty aim is replaced by a fixed placeholder text.
		if(string.IsNullOrEmpty(unionAim))
		{
			unionAim = "暂无宗旨";
		}
		LabemUnionAim.text = unionAim;
		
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
			// Every assignment redraws at once, so assigning null makes RefreshVal throw when it
			// reads UnionInfo.
			RefreshVal();
		}
	}
	
	private void OnBtnClick()
	{
		GlobalUtils.LoadGameObject("Prefab/Union/PopupAlterUnionAim", delegate(Object o) {
			popupWindow(o);
		}, true);
		DataTracking.SendBtnClickEvent("修改宗旨", TrackingModule.公会);
	}
	
	private void popupWindow(Object o)
	{
		GameObject go = Object.Instantiate(o) as GameObject;
		GlobalUtils.AddGameObjectChild(go, GlobalUtils.GetStretchGameObject(), Constants.POPUP_WINDOW_CENTER);
		GlobalUtils.DisplayGameObject(go);
		WindowAlterUnionAim spWin = go.GetComponent<WindowAlterUnionAim>();
		// The popup's input starts out holding the current aim.
		spWin.DefaultMsg = UnionInfo.UnionAim;
		spWin.onChangeComplete = delegate(UnionObj unionInfo) {
			SendMessageUpwards("RefreshUnionInfo", unionInfo);
		};
		MessageBox.ShowPopupWindow(spWin);
	}
}
