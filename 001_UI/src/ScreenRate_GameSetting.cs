/*
 * Lays out the game-settings panel for each screen shape the base ScreenRateHandler selects,
 * setting background size, title position and the settings grid. Each override counts how many
 * GoArr entries are active and picks a grid cell height from that count, so fewer visible options
 * get wider spacing. Counts outside 1–4 keep the shape's default height. Grid.Reposition then
 * re-lays the grid's children with the new height.
 */
using UnityEngine;

public class ScreenRate_GameSetting : ScreenRateHandler 
{
	public Transform SpriteBgAll;
	public Transform TitleLabel;		
	public Transform TitleBg;
	public UIGrid  Grid;
	public GameObject[] GoArr;
	public Transform TotalOffset;
	protected override void On16x9Rate()
	{
		SpriteBgAll.localScale=new Vector3(768,1000,1);
		SpriteBgAll.localPosition=new Vector3(0,0,5);		
		TitleBg.localPosition = new Vector3(0,471,-1);
		TitleLabel.localPosition = new Vector3(0,471,-10);
		TotalOffset.localPosition=Vector3.zero;
		Grid.gameObject.transform.localPosition=new Vector3(0,221,-2);
		Grid.transform.localScale=new Vector3(1.2f,1.2f,1);
		Grid.cellHeight=130;
		// Example for this shape: with three active entries the grid moves to y=63 and uses
		// 160-unit cells. With four it sits at y=136 with 150-unit cells. With zero, or five or
		// more, the y=221 position and 130 height set above remain.
		int activeItemNum=GetActiveItemNum();
		switch(activeItemNum)
		{
			case 4:
				Grid.gameObject.transform.localPosition=new Vector3(0,136,-2);
				Grid.cellHeight=150;
				break;
			case 1:
			case 2:
			case 3:
				Grid.gameObject.transform.localPosition=new Vector3(0,63,-2);
				Grid.cellHeight=160;
				break;
		}
		
		Grid.Reposition();
	}
	
	protected override void On5x3Rate()
	{
		SpriteBgAll.localScale=new Vector3(768,920,1);
		SpriteBgAll.localPosition=new Vector3(0,0,5);		
		TitleBg.localPosition = new Vector3(0,431,-1);
		TitleLabel.localPosition = new Vector3(0,431,-10);
		TotalOffset.localPosition=Vector3.zero;
		Grid.cellHeight=116;
		int activeItemNum=GetActiveItemNum();
		switch(activeItemNum)
		{
			case 4:
				Grid.cellHeight=130;
				break;
			case 1:
			case 2:
			case 3:
				Grid.cellHeight=150;
				break;
		}
		Grid.Reposition();
		Grid.gameObject.transform.localPosition=new Vector3(0,124,-2);
		Grid.transform.localScale=new Vector3(1.2f,1.2f,1);
	}
	
	protected override void On3x2Rate()
	{
		SpriteBgAll.localScale=new Vector3(768,825,1);
		SpriteBgAll.localPosition=new Vector3(0,0,5);		
		TitleBg.localPosition = new Vector3(0,384,-1);
		TitleLabel.localPosition = new Vector3(0,384,-10);
		TotalOffset.localPosition=Vector3.zero;
		Grid.cellHeight=120;
		int activeItemNum=GetActiveItemNum();
		switch(activeItemNum)
		{
			case 4:
				Grid.cellHeight=140;
				break;
			case 1:
			case 2:
			case 3:
				Grid.cellHeight=150;
				break;
		}
		Grid.Reposition();
		Grid.gameObject.transform.localPosition=new Vector3(0,124,-2);
	}
	
	/// <summary>
	/// Counts by activeInHierarchy, so an entry under an inactive parent counts as hidden. If the
	/// whole panel is inactive when this runs, the result is 0 and the default cell height is kept.
	/// </summary>
	private int GetActiveItemNum()
	{
		int max=0;
		foreach(GameObject go in GoArr)
		{
			if(go.activeInHierarchy)
			{
				max++;
			}
		}
		return max;
	}
	
	/// <summary>
	/// For this shape only the grid spacing changes; background, title and grid position stay as
	/// set in the scene.
	/// </summary>
	protected override void On4x3Rate()
	{
		int activeItemNum=GetActiveItemNum();
		Grid.cellHeight=110;
		switch(activeItemNum)
		{
			case 4:
				Grid.cellHeight=120;		
				break;
			case 1:
			case 2:
			case 3:
				Grid.cellHeight=150;				
				break;
		}
		Grid.Reposition();
	}
}
