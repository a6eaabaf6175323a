/*
 * Turns the tip sprite on at start and on each RefreshTips call; nothing here turns it off.
 */
using UnityEngine;
using Common;

public class TaskTips : MonoBehaviour
{
	public UISprite SpriteTip;
	
	void Start () {
		RefreshTips();
	}
	
	void Update () {
		
	}
	
	public void RefreshTips()
	{
		NGUITools.SetActive(SpriteTip.gameObject, true);
	}
}
