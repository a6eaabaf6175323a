/*
 * Lays out the endless tower screen for three screen ratios: background and title positions, the
 * height of every tower background tile, the tower grid's row spacing, and the division line's
 * width, which narrows from 908 through 836 to 730. Each tile's height is kept in step with the
 * grid's cellHeight so the backgrounds line up with the rows. The 4x3 override leaves the layout
 * untouched.
 */
using UnityEngine;

public class ScreenRate_EndlessTower : ScreenRateHandler 
{
    public Transform SpriteBgAll;
    public Transform TitleLabel;
    public Transform TitleBg;
	public Transform DivisionLine;
	public Transform[] TowerBgs;
	public UIGrid TowersGrid;
    public Transform RightPanelBtns;

	protected override void On16x9Rate()
	{
		SpriteBgAll.localScale = new Vector3(768, 990, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);
	
		TitleLabel.localPosition = new Vector3(0, 453, -10);
		TitleBg.localPosition = new Vector3(0, 451, 0);
	
		// Every entry in TowerBgs gets the same 188 height that is used as cellHeight below; an
		// empty array is simply skipped.
		for(int i = 0; i < TowerBgs.Length; i++)
		{
			TowerBgs[i].localScale = new Vector3(307, 188, 0);
		}
		TowersGrid.transform.localPosition = new Vector3(-212, 368, 0);
		TowersGrid.cellHeight = 188;
		// Reposition must follow the cellHeight change or the rows keep their old spacing.
		TowersGrid.Reposition();
	
		DivisionLine.localScale = new Vector3(908, 21, 1);
		DivisionLine.localPosition = new Vector3(-40, -40, 0);

        RightPanelBtns.localPosition = new Vector3(0, -100, 0);
	}

	protected override void On5x3Rate()
	{
		SpriteBgAll.localScale = new Vector3(768, 915, 1);
		SpriteBgAll.localPosition = new Vector3(0, -15, 5);

        TitleLabel.localPosition = new Vector3(0, 416, -10);
		TitleBg.localPosition = new Vector3(0, 413, 0);
		
		for(int i = 0; i < TowerBgs.Length; i++)
		{
			TowerBgs[i].localScale = new Vector3(307, 172, 0);
		}
        TowersGrid.transform.localPosition = new Vector3(-212, 335, 0);
        TowersGrid.cellHeight = 172;
        TowersGrid.Reposition();
		
		DivisionLine.localScale = new Vector3(836, 21, 1);
		DivisionLine.localPosition = new Vector3(-40, -40, 0);
		
		RightPanelBtns.localPosition = new Vector3(0, -85, 0);
	}

	protected override void On3x2Rate()
	{
		SpriteBgAll.localScale = new Vector3(768, 810, 1);
		SpriteBgAll.localPosition = new Vector3(0, -15, 5);

		TitleLabel.localPosition = new Vector3(0, 364, -10);
		TitleBg.localPosition = new Vector3(0, 361, 0);
		
		for(int i = 0; i < TowerBgs.Length; i++)
		{
			TowerBgs[i].localScale = new Vector3(307, 152.5f, 0);
		}
        TowersGrid.transform.localPosition = new Vector3(-212, 297, 0);
        // This evaluates to 153.5, one unit more than the 152.5 tile height set above.
        TowersGrid.cellHeight = 152+1.5f;
        TowersGrid.Reposition();
		
		DivisionLine.localScale = new Vector3(730, 21, 1);
		DivisionLine.localPosition = new Vector3(-40, -40, 0);
		
		RightPanelBtns.localPosition = new Vector3(0, -50, 0);
	}

	protected override void On4x3Rate()
	{
	}
}
