/*
 * Lays out the system notice popup for each screen aspect ratio. The background height, the title,
 * the two divider lines, the OK button and the scrolling content panel move together. They spread
 * widest at 16:9 (background 1270 high, lines at 520 and -486) and narrowest at 3:2, while 4:3
 * keeps the prefab layout.
 */
using UnityEngine;

public class ScreenRate_SystemNotice : ScreenRateHandler {
	public Transform BgAll;
	public Transform Title;
	public Transform BtnOk;
	public Transform Content;
	public Transform Line1;
	public Transform Line2;

    protected override void On16x9Rate()
    {
		BgAll.localScale = new Vector3(760, 1270, 1);
		
		Title.localPosition = new Vector3(0, 85, 0);
		
		Line1.localPosition = new Vector3(0, 520, 0);
		Line2.localPosition = new Vector3(0, -486, 0);
		
		BtnOk.localPosition = new Vector3(0, -536, 0);
		
		Content.localPosition = new Vector3(0, 100, -3);
		
		// The clip range is centre x, centre y, width and height of the visible text window. Its
		// height shrinks with the background, from 980 at 16:9 down to 865 at 3:2.
		Content.GetComponent<UIPanel>().clipRange = new Vector4(0, -85, 710, 980); 
    }

    protected override void On5x3Rate()
    {
		BgAll.localScale = new Vector3(760, 1200, 1);
		
		Title.localPosition = new Vector3(0, 42, 0);
		
		Line1.localPosition = new Vector3(0, 481, 0);
		Line2.localPosition = new Vector3(0, -443, 0);
		
		BtnOk.localPosition = new Vector3(0, -500, 0);
		
		Content.localPosition = new Vector3(0, 61, -3);
		
		Content.GetComponent<UIPanel>().clipRange = new Vector4(0, -43, 710, 895); 
    }

    protected override void On3x2Rate()
    {
		BgAll.localScale = new Vector3(760, 1100, 1);
		
		Title.localPosition = new Vector3(0, 17, 0);
		
		Line1.localPosition = new Vector3(0, 465, 0);
		Line2.localPosition = new Vector3(0, -420, 0);
		
		BtnOk.localPosition = new Vector3(0, -465, 0);
		
		Content.localPosition = new Vector3(0, 50, -3);
		
		Content.GetComponent<UIPanel>().clipRange = new Vector4(0, -26, 710, 865); 
    }

    protected override void On4x3Rate()
    {
    }
}
