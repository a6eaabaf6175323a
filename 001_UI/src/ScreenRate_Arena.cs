/*
 * Positions the arena screen's background, title, top and bottom panels and tips for three screen
 * ratios. It also shrinks the hero list's visible clip height from 580 through 500 to 400 as the
 * screen gets shorter, and the 4x3 override does nothing.
 */
using UnityEngine;

public class ScreenRate_Arena : ScreenRateHandler 
{
    public Transform SpriteBgAll;
    public Transform TitleLabel;
    public Transform TitleBg;
    public Transform TopPanel;
    public Transform HeroListPanel;
    public Transform BottomPanel;
    public Transform Tips;

	protected override void On16x9Rate()
	{
		SpriteBgAll.localScale = new Vector3(768, 990, 1);
		SpriteBgAll.localPosition = new Vector3(0, -15, 5);
	
		// The label sits two units above its background at z -10; the 5x3 and 3x2 ratios use a
		// three-unit gap instead.
		TitleLabel.localPosition = new Vector3(0, 452 + 1, -10);
		TitleBg.localPosition = new Vector3(0, 450 + 1, 0);
	
		TopPanel.localPosition = new Vector3(0, 384, -1);
		// Only the height changes between ratios; the clip window stays 720 wide and centered on
		// the panel origin.
		HeroListPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 720, 580);
	
		BottomPanel.localPosition = new Vector3(0, -424, -2);
        Tips.localPosition = new Vector3(-247, 433, -2);
	}

	protected override void On5x3Rate()
	{
		SpriteBgAll.localScale = new Vector3(768, 915, 1);
		SpriteBgAll.localPosition = new Vector3(0, -15, 5);
	
		TitleLabel.localPosition = new Vector3(0, 415 + 1, -10);
		TitleBg.localPosition    = new Vector3(0, 413, 0);
	
		TopPanel.localPosition = new Vector3(0, 340, -1);
		HeroListPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 720, 500);
	
		BottomPanel.localPosition = new Vector3(0, -380, -2);
        Tips.localPosition = new Vector3(-247, 391, -2);
	}

	protected override void On3x2Rate()
	{
		SpriteBgAll.localScale = new Vector3(768, 810, 1);
		SpriteBgAll.localPosition = new Vector3(0, -15, 5);

		TitleLabel.localPosition = new Vector3(0, 364, -10);
		TitleBg.localPosition    = new Vector3(0, 361, 0);
		
		TopPanel.localPosition = new Vector3(0, 293, -1);
		HeroListPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 720, 400);
		
		BottomPanel.localPosition = new Vector3(0, -335, -2);
        Tips.localPosition = new Vector3(-247, 340, -2);
	}

	protected override void On4x3Rate()
	{
	}
}
