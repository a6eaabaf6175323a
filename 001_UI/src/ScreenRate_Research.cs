/*
 * Places the research screen's sprites, panels and labels for each supported aspect ratio. The
 * ScreenRateHandler base picks which override runs. Each override writes hard-coded local
 * positions and scales to the Transforms assigned in the inspector, so every field used by an
 * override must be set.
 */
using UnityEngine;

/// <summary>
/// Screen rate_ research.
/// 科技研究 处理不同分辨率的位置
/// </summary>
public class ScreenRate_Research : ScreenRateHandler
{
	public Transform TotalOffset;
	public Transform SpriteBgAll;
	public Transform TitleLabel;
	public Transform NameLine;
	public Transform SpriteBg1;
	public Transform Header1;
	public Transform SpriteLine1;
	public Transform PanelMain;
	public Transform PanelOffset;
	public Transform Navigation;
	public Transform ResearchInfo;
	
	/// <summary>
	/// The tallest layout. It is the only override that moves TotalOffset to the shared page offset
	/// constant and places PanelMain at y 72.
	/// </summary>
	protected override void On16x9Rate()
	{
		TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
		SpriteBgAll.localScale = new Vector3(768, 1000, 1);
		
		Header1.localPosition = new Vector3(6,370,-2);
		SpriteBg1.localPosition = new Vector3(0,400,0);
		SpriteBg1.localScale = new Vector3(742,160,1);
		
		SpriteLine1.localPosition = new Vector3(0,322,-1);
		
		NameLine.localPosition = new Vector3(0,10,0);
		
		PanelMain.localPosition = new Vector3(0, 72, 0);
		
		Navigation.localPosition = new Vector3(-211, 205, 0);
		ResearchInfo.localPosition = new Vector3 (0,40,0);
		
		PanelOffset.localPosition = new Vector3(-364, 124, 0);
		// NGUI clipRange is (centre x, centre y, width, height). This clips a 748 by 674 area
		// whose centre sits about half its height (674 / 2 = 337) below the panel origin, so the
		// list scrolls downward from PanelOffset.
		PanelOffset.GetComponent<UIPanel>().clipRange = new Vector4(365, -338, 748, 674);
	}
	
	/// <summary>
	/// Shorter screens shift everything down and shrink the background height from 1000 to 950. The
	/// clip height drops to 606, with its centre at -302.
	/// </summary>
	protected override void On5x3Rate()
	{
		TotalOffset.localPosition = new Vector3(0, -38, 0);
		SpriteBgAll.localScale = new Vector3(768, 950, 1);
		
		Header1.localPosition = new Vector3(6, 345, -2);
		SpriteBg1.localPosition = new Vector3(0, 373, 0);
		SpriteBg1.localScale = new Vector3(742, 170, 1);
		
		SpriteLine1.localPosition = new Vector3(0, 295, -1);
		
		NameLine.localPosition = new Vector3(0,10,0);
		
		PanelMain.localPosition = new Vector3(0, 50, 0);

		Navigation.localPosition = new Vector3(-211, 200, 0);

		ResearchInfo.localPosition = new Vector3 (0,30,0);
		
		PanelOffset.localPosition = new Vector3(-364, 102, 0);
		PanelOffset.GetComponent<UIPanel>().clipRange = new Vector4(365, -302, 748, 606);
	}
	
	/// <summary>
	/// TotalOffset and PanelMain are not touched here, so they keep whatever position they already
	/// have.
	/// </summary>
	protected override void On3x2Rate()
	{
		SpriteBgAll.localScale = new Vector3(768, 950, 1);
		
		Header1.localPosition = new Vector3(6, 352, -2);
		SpriteBg1.localPosition = new Vector3(0, 378, 0);
		SpriteBg1.localScale = new Vector3(742, 156, 1);
		
		SpriteLine1.localPosition = new Vector3(0, 300, -1);
		
		NameLine.localPosition = new Vector3(0,10,0);

		Navigation.localPosition = new Vector3(-211, 200, 0);

		ResearchInfo.localPosition = new Vector3 (0,35,0);
		
		PanelOffset.localPosition = new Vector3(-364, 114, 0);
		PanelOffset.GetComponent<UIPanel>().clipRange = new Vector4(365, -309, 748, 616);
	}
	
	
	/// <summary>
	/// Only the divider line moves for 4:3. Every other Transform keeps its current placement.
	/// </summary>
	protected override void On4x3Rate()
	{
		SpriteLine1.localPosition = new Vector3(0, 254.5f, -1);
	}
}
