/*
 * Arranges the event page for each aspect ratio. It sets the background scale, the title and back
 * button, the position of the event list, the spacing of its table rows, and the clip areas of
 * both the list panel and the detail panel. TotalOffset always goes to
 * Common.Constants.DEFAULT_PAGE_OFFSET, whatever the ratio, and the taller ratios get larger
 * paddings and clip heights.
 */
using UnityEngine;

public class ScreenRate_Event : ScreenRateHandler {

	public Transform SpriteBgAll;
	public Transform TitleBg;
	public Transform TitleLabel;
	public Transform ListPanel;
	public UITable Table;
	public Transform BackBtn;
	public Transform DetailPanel;
	public Transform TotalOffset;
	
	protected override void On16x9Rate(){
		SpriteBgAll.localScale = new Vector3(768f, 1000f, 1f);
		SpriteBgAll.localPosition = new Vector3 (0f, 0f, 5f);
		TitleBg.localPosition = new Vector3(0.5f, 470f, -1f);
		TitleLabel.localPosition = new Vector3(0f, 470f, -10f);
		TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
		ListPanel.localPosition = new Vector3(-360, 356f, -2f);
		// Padding alone does not move rows that are already laid out, so Reposition is called
		// right after it to apply the new vertical gap of 16 between rows.
		Table.padding = new Vector2 (0, 16);
		Table.Reposition ();
		UIPanel ps = ListPanel.GetComponent<UIPanel> ();
		// The clip's centre x of 360 cancels the list panel's x of -360, so the visible area, 720
		// wide, is centred on the page; its height of 845 shrinks to 787 in 5x3 and 660 in 3x2.
		ps.clipRange = new UnityEngine.Vector4 (360f, -380f, 720, 845f);
		DetailPanel.GetComponent<UIPanel> ().clipRange = new UnityEngine.Vector4 (0, -5f, 720, 847f);
		BackBtn.localPosition = new Vector3 (305f, 463f, 0f);
	}

	protected override void On5x3Rate(){
		SpriteBgAll.localScale = new Vector3(768f, 920f, 1f);
		SpriteBgAll.localPosition = new Vector3 (0f, 0f, 5f);
		TitleBg.localPosition = new Vector3(0.5f, 431f, -1f);
		TitleLabel.localPosition = new Vector3(0f, 431f, -10f);
		TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
		ListPanel.localPosition = new Vector3(-360f, 327f, -2f);
		Table.padding = new Vector2 (0, 12);
		Table.Reposition ();
		UIPanel ps = ListPanel.GetComponent<UIPanel> ();
		ps.clipRange = new UnityEngine.Vector4 (360f, -279f, 720, 787f);
		// The detail clip is the same in 16x9 and 5x3; only 3x2 shortens it, to a height of 693.
		DetailPanel.GetComponent<UIPanel> ().clipRange = new UnityEngine.Vector4 (0, -5f, 720, 847f);
		BackBtn.localPosition = new Vector3 (305f, 423f, 0f);
	}

	protected override void On3x2Rate(){
		SpriteBgAll.localScale = new Vector3(768f, 825f, 1f);
		SpriteBgAll.localPosition = new Vector3 (0f, 0f, 5f);
		TitleBg.localPosition = new Vector3(0.5f, 384f, -1f);
		TitleLabel.localPosition = new Vector3(0f, 384f, -10f);
		TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
		ListPanel.localPosition = new Vector3(-360f, 260f, -2f);
		Table.padding = new Vector2 (0, 10f);
		Table.Reposition ();
		UIPanel ps = ListPanel.GetComponent<UIPanel> ();
		ps.clipRange = new UnityEngine.Vector4 (360f, -279f, 720, 660f);
		DetailPanel.GetComponent<UIPanel> ().clipRange = new UnityEngine.Vector4 (0, -5f, 720, 693f);
		BackBtn.localPosition = new Vector3 (305f, 376f, 0f);
	}

	protected override void On4x3Rate(){

	}
}
