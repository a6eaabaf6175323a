/*
 * Lays out the special dungeon screen for three screen ratios by setting the background and title,
 * the grid's position and row height, and the scroll panel's clip window; the 4x3 override changes
 * nothing.
 */
using UnityEngine;

public class ScreenRate_SpecialDungeon : ScreenRateHandler 
{
    public Transform SpriteBgAll;
    public Transform TitleLabel;
    public Transform TitleBg;
    public UIPanel Panel;
    public UIGrid Grid;

	protected override void On16x9Rate()
	{
        SpriteBgAll.localScale = new Vector3(768, 990, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);

		TitleLabel.localPosition = new Vector3(0, 453, -10);
		TitleBg.localPosition = new Vector3(0, 451, 0);

		Grid.transform.localPosition = new Vector3(0, 115, 0);
        Grid.cellHeight = 140;
		// Reposition follows the cellHeight change so the rows are spaced by the new value.
		Grid.Reposition();

        // NGUI clipRange is center x, center y, width, height; the center stays 240 below the
        // origin while the visible height drops from 836 through 783 to 695.
        Panel.clipRange = new Vector4(0, -240, 722, 836);
	}

    protected override void On5x3Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 915, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);

        TitleLabel.localPosition = new Vector3(0, 416, -10);
        TitleBg.localPosition = new Vector3(0, 413, 0);

        Grid.transform.localPosition = new Vector3(0, 90, 0);
        Grid.cellHeight = 130;
        Grid.Reposition();

        Panel.clipRange = new Vector4(0, -240, 722, 783);
    }

    protected override void On3x2Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 810, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);

        TitleLabel.localPosition = new Vector3(0, 364, -10);
        TitleBg.localPosition = new Vector3(0, 361, 0);

        Grid.transform.localPosition = new Vector3(0, 45, 0);
        Grid.cellHeight = 130;
        Grid.Reposition();

        Panel.clipRange = new Vector4(0, -240, 722, 695);
    }

	protected override void On4x3Rate()
	{
	}
}
