/*
 * On click, asks its parent objects to show the help detail for Idx, then records the click.
 */
using Common;
using UnityEngine;

public class HelpListItem : MonoBehaviour
{
	public UILabel TitleLabel;

	public int	Idx;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnClick()
	{
		// Unity calls ShowHelpDetail on this object and every ancestor, and logs an error if no
		// receiver exists.
		SendMessageUpwards("ShowHelpDetail",Idx);
        DataTracking.SendBtnClickEvent("查看_" + Idx, TrackingModule.攻略);
	}
}
