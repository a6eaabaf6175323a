/*
 * Fits the union activity screen to three aspect ratios. It moves and scales the second
 * background, moves the back button, and resizes the scroll view's grid cells and clip area. The
 * 4:3 override changes nothing.
 */
using UnityEngine;

public class ScreenRate_UnionActivity : ScreenRateHandler {

	public Transform ScrollView;
	public Transform Bg2;
	public Transform BackButton;
	
	protected override void On16x9Rate() {
		this.Bg2.localPosition = new Vector3(-1, -175, -1);
		this.Bg2.localScale = new Vector3(728, 850, 1);
		this.ScrollView.localPosition = new Vector3(-235, 103, -2);
		// The grid and its clipping panel both sit on the ScrollView object, so cell height and
		// clip area are set together: 270-high cells in an 822-high area here, 250 in 740 and 240
		// in 691 on the shorter ratios.
		UIGrid grid = this.ScrollView.GetComponent<UIGrid>();
		grid.cellHeight = 270;
		UIPanel panel = grid.GetComponent<UIPanel>();
		panel.clipRange = new Vector4(235, -293, 730, 822);
		this.BackButton.localPosition = new Vector3(304, 332, -2);
	}
	
	protected override void On5x3Rate() {
		this.Bg2.localPosition = new Vector3(-1, -128, -1);
		this.Bg2.localScale = new Vector3(728, 770, 1);
		this.ScrollView.localPosition = new Vector3(-235, 119, -2);
		UIGrid grid = this.ScrollView.GetComponent<UIGrid>();
		grid.cellHeight = 250;
		UIPanel panel = grid.GetComponent<UIPanel>();
		panel.clipRange = new Vector4(235, -238, 730, 740);
		this.BackButton.localPosition = new Vector3(307, 339, -2);
	}
	
	protected override void On3x2Rate() {
		this.Bg2.localPosition = new Vector3(-1, -92, -1);
		this.Bg2.localScale = new Vector3(730, 695, 1);
		this.ScrollView.localPosition = new Vector3(-235, 148, -2);
		UIGrid grid = this.ScrollView.GetComponent<UIGrid>();
		grid.cellHeight = 240;
		UIPanel panel = grid.GetComponent<UIPanel>();
		panel.clipRange = new Vector4(235, -238, 730, 691);
		this.BackButton.localPosition = new Vector3(306, 323, -2);
	}
	
	protected override void On4x3Rate() {
	}
}
