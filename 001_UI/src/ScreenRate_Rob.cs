/*
 * Positions the rob screen's background, title, list panels and buttons for each screen shape the
 * base ScreenRateHandler selects; the 4x3 override leaves the scene layout untouched. The normal
 * list and the search list have parallel panels, bottom bars and back buttons, and each shape
 * moves both sets together. As a result, switching between the two lists keeps the bars and back
 * button in the same spot. Each list panel's clip window is resized with it so the scrollable area
 * fits between the top and bottom bars.
 */
using UnityEngine;
using Common;
public class ScreenRate_Rob :ScreenRateHandler 
{		
	public Transform SpriteBgAll;
	public Transform TitleBg;
	public Transform TitleLabel;	
	public Transform BottomPanel;
	public Transform ListPanel;
	public Transform SearchBottomPanel;
	public Transform SearchListPanel;
	public Transform TotalOffset;
	public Transform BackToMainBtn;
	public Transform TopPanel;
	public Transform SearchListBackBtn;
	public Transform Tips;
	
	protected override void On16x9Rate()
	{
		SpriteBgAll.localScale=new Vector3(768,1000,1);
		SpriteBgAll.localPosition=new Vector3(0,0,5);		
		TitleBg.localPosition = new Vector3(0,467,-1);
		// Title background and label share x and y and differ only in z, which keeps the label in
		// front of its background.
		TitleLabel.localPosition = new Vector3(0,467,-10);
		BottomPanel.localPosition=new Vector3(0,-450,0);		
		SearchBottomPanel.localPosition=new Vector3(0,-450,0);		
		TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
		ListPanel.localPosition=new Vector3(-360,85,0);
		UIPanel panel=ListPanel.GetComponent<UIPanel>();
		// NGUI clipRange is (centre x, centre y, width, height). The panel sits at x=-360, so a
		// clip centre of 360 keeps the 720-wide window centred on the page. This assumes ListPanel
		// carries a UIPanel.
		panel.clipRange=new Vector4(360,-150,720,730);
		SearchListPanel.localPosition=new Vector3(-360,143,0);
		UIPanel panel2=SearchListPanel.GetComponent<UIPanel>();
		// The search list gets its own taller clip window (846 here against 730) and a higher
		// panel position, so the two lists are sized independently.
		panel2.clipRange=new Vector4(360,-145,720,846);
		BackToMainBtn.localPosition = new Vector3(305,463,0);
		SearchListBackBtn.localPosition = new Vector3(305,463,0);
		TopPanel.localPosition = new Vector3(0,363,0);
		Tips.localPosition = new Vector3(-247,453,-1);
	}
	
	protected override void On5x3Rate()
	{
		SpriteBgAll.localScale=new Vector3(768,920,1);
		SpriteBgAll.localPosition=new Vector3(0,0,5);		
		TitleBg.localPosition = new Vector3(0,427,-1);
		TitleLabel.localPosition = new Vector3(0,427,-10);
		BottomPanel.localPosition=new Vector3(0,-410,0);		
		SearchBottomPanel.localPosition=new Vector3(0,-410,0);		
		TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
		ListPanel.localPosition=new Vector3(-360,40,0);
		UIPanel panel=ListPanel.GetComponent<UIPanel>();
		panel.clipRange=new Vector4(360,-100,720,630);
		SearchListPanel.localPosition=new Vector3(-360,105,0);
		UIPanel panel2=SearchListPanel.GetComponent<UIPanel>();
		panel2.clipRange=new Vector4(360,-113,720,770);
		BackToMainBtn.localPosition = new Vector3(305,423,0);
		SearchListBackBtn.localPosition = new Vector3(305,423,0);
		TopPanel.localPosition = new Vector3(0,316,0);
		Tips.localPosition = new Vector3(-247,412,-1);
	}
	
	protected override void On3x2Rate()
	{
		SpriteBgAll.localScale=new Vector3(768,825,1);
		SpriteBgAll.localPosition=new Vector3(0,0,5);		
		TitleBg.localPosition = new Vector3(0,382,-1);
		TitleLabel.localPosition = new Vector3(0,382,-10);
		BottomPanel.localPosition=new Vector3(0,-366,0);		
		SearchBottomPanel.localPosition=new Vector3(0,-366,0);		
		TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
		ListPanel.localPosition=new Vector3(-360,3,0);
		UIPanel panel=ListPanel.GetComponent<UIPanel>();
		panel.clipRange=new Vector4(360,-65,720,560);
		SearchListPanel.localPosition=new Vector3(-360,50,0);
		UIPanel panel2=SearchListPanel.GetComponent<UIPanel>();
		panel2.clipRange=new Vector4(360,-50,720,658);
		BackToMainBtn.localPosition = new Vector3(305,376,0);
		SearchListBackBtn.localPosition = new Vector3(305,376,0);
		TopPanel.localPosition = new Vector3(0,280,0);
		Tips.localPosition = new Vector3(-247,368,-1);
	}
	protected override void On4x3Rate()
	{
	}
}
