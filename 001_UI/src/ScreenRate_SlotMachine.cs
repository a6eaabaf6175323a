/*
 * Lays out the slot machine screen for three aspect ratios by overriding ScreenRateHandler hooks.
 * Each override writes fixed local positions and scales to transforms assigned in the inspector.
 * The three layouts keep the same structure and shrink as the background gets shorter, so a value
 * changed in one usually needs a matching change in the others. On4x3Rate changes nothing, so the
 * transforms keep whatever layout they already have.
 */
using UnityEngine;

public class ScreenRate_SlotMachine : ScreenRateHandler {
	
	public Transform SpriteBgAll;
	
	public Transform TitleBg;
	
	public Transform TitleLabel;
	
	public Transform TopPanel;
	
	public Transform BottomPanel;
	
	public Transform MiddlePanel;
	
	public Transform Label1;
	public Transform Label2;
	
	public Transform TotalOffset;
	
	protected override void On16x9Rate()
	{
		// The background is always 768 wide, and its height sets the frame: 1000 here, 920 for 5x3
		// and 825 for 3x2.
		SpriteBgAll.localScale    = new Vector3(768, 1000, 1);
		SpriteBgAll.localPosition = new Vector3(0, 0, 0);
		
		// The title sits about 29 units below the top edge of the background: 1000/2 - 471 = 29,
		// and likewise 920/2 - 431 = 29.
		TitleBg.localPosition    = new Vector3(0, 471, -1);
		// The label shares the background's x and y but uses z -10 against -1, which keeps the two
		// at distinct depths.
		TitleLabel.localPosition = new Vector3(0, 471, -10);
		
		
		//上面的文字描述
		TopPanel.localPosition   = new Vector3(0, 350, 0);
		
		//概率图标
		
		Label1.localScale = new Vector3(50, 50, 1);
		// Both rate labels always get the same scale, which steps down 50, 45 and 40 across the
		// three layouts.
		Label2.localScale = new Vector3(50, 50, 1);
		
		
		//中间图片
		MiddlePanel.localPosition = new Vector3(0, -26, 0);
		// The middle panel stays at y = -26 in every layout; only its scale changes.
		MiddlePanel.localScale = new Vector3(1.4f,1.4f,1.4f);
		
		//底部按钮
		BottomPanel.localPosition   = new Vector3(0, -450, 0);
		// The bottom panel sits 50 units above the background's bottom edge: 1000/2 - 450 = 50.
		BottomPanel.localScale = new Vector3(1.3f,1.3f,1.3f);
		
		
		//总体滑动
		TotalOffset.localPosition   = new Vector3(0, -133, 0);
	}

	protected override void On5x3Rate()
	{
			// Same structure as On16x9Rate, with a 920-tall background and everything moved 40
			// units toward the centre.
			SpriteBgAll.localScale    = new Vector3(768, 920, 1);
		SpriteBgAll.localPosition = new Vector3(0, 0, 0);
		
		TitleBg.localPosition    = new Vector3(0, 431, -1);
		TitleLabel.localPosition = new Vector3(0, 431, -10);
		
		
		//上面的文字描述
		TopPanel.localPosition   = new Vector3(0, 316, 0);
			
		//概率图标
		
		Label1.localScale = new Vector3(45, 45, 1);
		Label2.localScale = new Vector3(45, 45, 1);
		
		
		//中间图片
		MiddlePanel.localPosition = new Vector3(0, -26, 0);
		MiddlePanel.localScale = new Vector3(1.3f,1.3f,1.3f);
		
		//底部按钮
		BottomPanel.localPosition   = new Vector3(0, -410, 0);
		BottomPanel.localScale = new Vector3(1.2f,1.2f,1.2f);
		
		//总体滑动
		TotalOffset.localPosition   = new Vector3(0, -85, 0);		
	}

	protected override void On3x2Rate()
	{
		// For the 825-tall frame, the title lands at 825/2 - 383 = 29.5 below the top.
		SpriteBgAll.localScale    = new Vector3(768, 825, 1);
		SpriteBgAll.localPosition = new Vector3(0, 0, 0);
		
		TitleBg.localPosition    = new Vector3(0, 383, -1);
		TitleLabel.localPosition = new Vector3(0, 383, -10);
		
		
		//上面的文字描述
		TopPanel.localPosition   = new Vector3(0, 280, 0);
		
		//概率图标
		
		Label1.localScale = new Vector3(40, 40, 1);
		Label2.localScale = new Vector3(40, 40, 1);
		
		
		//中间图片
		MiddlePanel.localPosition = new Vector3(0, -26, 0);
		MiddlePanel.localScale = new Vector3(1.2f,1.2f,1.2f);
		
		//底部按钮
		BottomPanel.localPosition   = new Vector3(0, -366, 0);
		// The bottom panel keeps the 5x3 scale of 1.2 and moves to y = -366.
		BottomPanel.localScale = new Vector3(1.2f,1.2f,1.2f);
		
		
		//总体滑动
		TotalOffset.localPosition   = new Vector3(0, -55, 0);
	}

	/// <summary>
	/// Empty: the 4x3 case leaves every transform untouched.
	/// </summary>
	protected override void On4x3Rate()
	{
	}
}
