/*
 * Repositions and rescales the shop page's parts for each screen aspect ratio, with one override
 * per ratio that the ScreenRateHandler base calls. Taller screens get a taller background, and the
 * title area is pushed further up: background height is 1000 at 16:9, 920 at 5:3 and 825 at 3:2.
 * The 4:3 override changes nothing, so the prefab's layout stands at that ratio.
 */
using UnityEngine;

public class ScreenRate_Shop : ScreenRateHandler {
	public Transform TotalOffset;
	public Transform SpriteBg;
	public Transform SpriteLine1;
	public Transform SpriteBgTitle;
	public Transform TitleLabel;
	public Transform NameLine;
	public Transform Header;
	public Transform PanelMain; 
	public Transform ItemPanel;

	protected override void On16x9Rate() {
		TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
		SpriteBg.localScale = new Vector3(768, 1000, 1);
		NameLine.localPosition = new Vector3(0, 25, 0);
		SpriteBgTitle.localPosition = new Vector3(-2, 395, 0);
		SpriteBgTitle.localScale = new Vector3(730, 170, 1);
		Header.localPosition = new Vector3(0, 360, 0);
		SpriteLine1.localPosition = new Vector3(0, 300, 0);
		
		PanelMain.localPosition = new Vector3(-24, 95, -1);
		
		// At 16:9 the item list is shown whole instead of scrolled. Clipping and dragging are
		// switched off, and the grid is re-laid with 220-unit rows.
		ItemPanel.localPosition = new Vector3(-252, 23, 0);	
		ItemPanel.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.None;
		ItemPanel.GetComponent<UIDraggablePanel>().enabled = false;
		var grid = ItemPanel.GetComponent<UIGrid>();
		grid.cellHeight = 220;
		grid.repositionNow = true;

	}
	
	protected override void On5x3Rate() {
		TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
		SpriteBg.localScale = new Vector3(768, 920, 1);
		NameLine.localPosition = new Vector3(0, 20, 0);
		SpriteBgTitle.localPosition = new Vector3(-2, 364, 0);
		SpriteBgTitle.localScale = new Vector3(730, 154, 1);
		Header.localPosition = new Vector3(0, 330, 0);
		SpriteLine1.localPosition = new Vector3(0, 280, 0);
		
		PanelMain.localPosition = new Vector3(-24, 93, -1);
		
		// Here the list stays a scrolling clipped panel. The clip range is centre x, centre y,
		// width and height, so 5:3 shows a window 635 units high.
		ItemPanel.GetComponent<UIPanel>().clipRange = new Vector4(275.5f, -250, 745, 635);
	}

	protected override void On3x2Rate() {
		TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
		SpriteBg.localScale = new Vector3(768, 825, 1);
		SpriteLine1.localPosition = new Vector3(0, 245, 0);
		NameLine.localPosition = new Vector3(0, 15, 0);
		SpriteBgTitle.localPosition = new Vector3(0, 322, 0);
		SpriteBgTitle.localScale = new Vector3(730, 145, 1);
		Header.localPosition = new Vector3(0, 290, 0);

		PanelMain.localPosition = new Vector3(-24, 55, -1);
		
		ItemPanel.GetComponent<UIPanel>().clipRange = new Vector4(275.5f, -208, 745, 550);
		
	}
	
	protected override void On4x3Rate() {
	}
}
