/*
 * Gives the player's battle hero list to the formation panel once, when the page starts.
 */
using Common;
using UnityEngine;

/// <summary>
/// 战斗阵型面板(大本营页面标签).
/// </summary>
public class TownHallPage : MonoBehaviour
{
    public CurrentArrayPanel ArrayPanel;

	void Start()
	{
	    ArrayPanel.HeroKeys = GlobalData.Player.HeroInfo.BattleHeroList;
	}

	void Update ()
	{
	}

}
