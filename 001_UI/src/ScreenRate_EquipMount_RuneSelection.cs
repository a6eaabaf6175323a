/*
 * Places the rune selection page's title, back button and scrolling rune panel at fixed local
 * positions, one set per aspect-ratio override, and resizes the rune panel's clip area to match. A
 * clipRange is (centre x, centre y, width, height) in panel space, so in 16x9 the panel clips y
 * from -814 to 66.
 */
using UnityEngine;

public class ScreenRate_EquipMount_RuneSelection : ScreenRateHandler {
	public Transform LabelTitle;
	public Transform BackBtn;
	public Transform RunesPanel;

	protected override void On16x9Rate() {
		LabelTitle.localPosition = new Vector3(0f, 470.5f + 0.5f, -10f);
		BackBtn.localPosition = new Vector3(305f, 463f, 0f);
		RunesPanel.localPosition = new Vector3(0f, 335.5f + 0.5f, -1f);
		RunesPanel.GetComponent<UIPanel>().clipRange = new Vector4(17, -374, 735, 880);
	}

	protected override void On5x3Rate() {
		LabelTitle.localPosition = new Vector3(0f, 430f + 0.5f, -10f);
		BackBtn.localPosition = new Vector3(305f, 424f, 0f);
		RunesPanel.localPosition = new Vector3(0f, 294f+1f, -1f);
		RunesPanel.GetComponent<UIPanel>().clipRange = new Vector4(17, -336, 735, 792);
	}

	protected override void On3x2Rate() {
		if ( MyArrayPage.Instance==null ) {
			
			LabelTitle.localPosition = new Vector3(0f, 383f+0.5f, -10f);
			BackBtn.localPosition = new Vector3(305f, 376f, 0f);
			RunesPanel.localPosition = new Vector3(0f, 247f+1f, -1f);
			RunesPanel.GetComponent<UIPanel>().clipRange = new Vector4(17, -289, 735, 696);
			
		} else {
			
			// With MyArrayPage.Instance present, the 3x2 layout reuses the 5x3 panel position and
			// clip, with the title and back button half a pixel or one pixel off from it.
			LabelTitle.localPosition = new Vector3(0f, 430.5f + 0.5f, -10f);
			BackBtn.localPosition = new Vector3(305f, 423f, 0f);
			RunesPanel.localPosition = new Vector3(0f, 294f + 1f, -1f);
			RunesPanel.GetComponent<UIPanel>().clipRange = new Vector4(17, -336, 735, 792);
			
		}
	}

	protected override void On4x3Rate() {
		if ( MyArrayPage.Instance==null ) {
			
		} else {
			
			LabelTitle.localPosition = new Vector3(0f, 371f, -10f);
			BackBtn.localPosition = new Vector3(305f, 363f, 0f);
			RunesPanel.localPosition = new Vector3(0f, 242f, -1f);
			RunesPanel.GetComponent<UIPanel>().clipRange = new Vector4(17, -279, 735, 680);
			
		}
	}
}
