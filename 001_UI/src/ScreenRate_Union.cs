/*
 * Repositions and resizes the union page's background, navigation bar, apply list, operation
 * buttons, member panel and welfare table for three aspect ratios. Each override writes fixed
 * values into the same inspector-assigned objects. Taller ratios get a larger background, more
 * apply rows per page and bigger clip areas.
 */
using UnityEngine;

public class ScreenRate_Union : ScreenRateHandler {
	
	public Transform TotalOffset;
	public Transform SpriteBgAll;
	public Transform Navigation;
	public Transform PanelOffset;
	public PanelUnionApply UnionApply;
	public Transform ApplyList;
	public Transform OperationBtns;
	public UITable CategoryUnionInfo;
	public UIPanel MemberPanel;
	public Transform UnionWelfareMainPage;
	public UITable UnionWelfareTable;

	protected override void On16x9Rate() {
		SpriteBgAll.localScale = new Vector3(768, 1000, 1);
		Navigation.localPosition = new Vector3(0, 60, 0);

		PanelOffset.localPosition = new Vector3(0, 180, 0);
		UnionApply.MaxItemPerPage = 7;
		OperationBtns.localPosition = new Vector3(-350, -590, 0);
		ApplyList.GetComponent<UIGrid>().cellHeight = 110;
		// In NGUI, clipRange is centre x, centre y, width, height. The apply list's visible height
		// is 800 here and 720 and 650 on the shorter ratios, alongside page sizes of 7, 6 and 6.
		ApplyList.GetComponent<UIPanel>().clipRange = new Vector4(0, -345, 750, 800);

		this.CategoryUnionInfo.padding.y = 8;
		this.MemberPanel.clipRange = new Vector4(361, -350, 736, 704);
		this.UnionWelfareTable.padding.y = 8;
		// Setting repositionNow makes the UITable lay out its children again, so the new padding
		// takes effect.
		this.UnionWelfareTable.repositionNow = true;
	}

	protected override void On5x3Rate() {
		SpriteBgAll.localScale = new Vector3(768, 920, 1);
		Navigation.localPosition = new Vector3(0, 20, 0);

		PanelOffset.localPosition = new Vector3(0, 130, 0);
		UnionApply.MaxItemPerPage = 6;
		OperationBtns.localPosition = new Vector3(-350, -500, 0);
		ApplyList.GetComponent<UIGrid>().cellHeight = 110;
		ApplyList.GetComponent<UIPanel>().clipRange = new Vector4(0, -306, 750, 720);

		this.CategoryUnionInfo.padding.y = 5;
		this.MemberPanel.clipRange = new Vector4(361, -265, 736, 535);
		this.UnionWelfareTable.padding.y = 6;
		this.UnionWelfareTable.repositionNow = true;
	}

	protected override void On3x2Rate() {
		SpriteBgAll.localScale = new Vector3(768, 825, 1);
		Navigation.localPosition = new Vector3(0, -20, 0);

		PanelOffset.localPosition = new Vector3(0, 100, 0);
		UnionApply.MaxItemPerPage = 6;
		OperationBtns.localPosition = new Vector3(-350, -428, 0);
		// cellHeight is not written here, so the grid keeps whatever value it already has.
		ApplyList.GetComponent<UIPanel>().clipRange = new Vector4(0, -274, 750, 650);

		this.CategoryUnionInfo.padding.y = 2.5f;
		this.MemberPanel.clipRange = new Vector4(361, -265, 736, 535);
		this.UnionWelfareTable.padding.y = 4;
		this.UnionWelfareTable.repositionNow = true;
	}

	/// <summary>
	/// Left empty, so on this ratio every object keeps its current layout.
	/// </summary>
	protected override void On4x3Rate() {
	}
}
