/*
 * Lays out the activity main screen for three screen ratios by writing fixed local positions,
 * scales, grid row heights and a panel clip range into transforms wired in the Inspector. Each
 * override stands alone, so the last one applied decides the layout, and the 4x3 override changes
 * nothing. Background width stays 768 while its height shrinks from 1000 (16x9) through 915 to 810
 * (3x2).
 */
using UnityEngine;
using Common;

public class ScreenRate_ActivityMain : ScreenRateHandler 
{
    public Transform SpriteBgAll;
    public Transform SpriteBg2;
    public Transform TopPanel;
    public UIGrid Grid;
    public Transform TotalOffset;

    public Transform BackButton;
    public Transform BackToMainButton;

	protected override void On16x9Rate()
	{
		SpriteBgAll.localScale = new Vector3(768, 1000, 1);
		SpriteBgAll.localPosition = new Vector3(0, 0, 5);

		SpriteBg2.localScale = new Vector3(730, 880, 1);
		SpriteBg2.localPosition = new Vector3(0, -34, -1);

		TopPanel.localPosition = new Vector3(-360, 436, -1);

		TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
		Grid.cellHeight = 250;
		// Reposition runs after cellHeight is set so the child rows are laid out with the new
		// height.
		Grid.Reposition();
		// Only this ratio writes the grid's 1.1 scale; the other overrides leave whatever scale
		// the grid already has.
		Grid.gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		Grid.gameObject.transform.localPosition = new Vector3(0, 270, -2);
		// NGUI clipRange is center x, center y, width, height: here a 730 by 725 window centered
		// 270 below the panel origin.
		Grid.transform.GetComponent<UIPanel>().clipRange = new Vector4(0, -270, 730, 725);

		BackButton.localPosition = new Vector3(305, 443, 0);
		BackToMainButton.localPosition = new Vector3(305, 463, -2);
	}

	protected override void On5x3Rate()
	{
		SpriteBgAll.localScale = new Vector3(768, 915, 1);
		SpriteBgAll.localPosition = new Vector3(0, 0, 5);

		SpriteBg2.localScale = new Vector3(730, 800, 1);
		SpriteBg2.localPosition = new Vector3(-3, -37, -1);

		TopPanel.localPosition = new Vector3(-360, 389, -1);

		TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
		Grid.cellHeight = 250;
		Grid.Reposition();
		Grid.gameObject.transform.localPosition = new Vector3(0, 222, -2);
		Grid.transform.GetComponent<UIPanel>().clipRange = new Vector4(0, -250, 730, 725);

		BackButton.localPosition = new Vector3(307, 406, 0);
		BackToMainButton.localPosition = new Vector3(307, 421, -2);
	}

	protected override void On3x2Rate()
	{
		SpriteBgAll.localScale = new Vector3(768, 810, 1);
		SpriteBgAll.localPosition = new Vector3(0, 0, 5);

		SpriteBg2.localScale = new Vector3(730, 698, 1);
		SpriteBg2.localPosition = new Vector3(0, -38, -1);

		TopPanel.localPosition = new Vector3(-360, 345, -1);

		// Unlike the other ratios this uses an explicit 50-unit downward offset instead of
		// Constants.DEFAULT_PAGE_OFFSET.
		TotalOffset.localPosition = new Vector3(0, -50, 0);
		Grid.cellHeight = 230;
		Grid.Reposition();
		Grid.gameObject.transform.localPosition = new Vector3(0, 200, -2);
		Grid.transform.GetComponent<UIPanel>().clipRange = new Vector4(0, -250, 730, 700);

		BackButton.localPosition = new Vector3(305, 353, 0);
		BackToMainButton.localPosition = new Vector3(305, 368, -2);
	}

	protected override void On4x3Rate()
	{
	}
}
