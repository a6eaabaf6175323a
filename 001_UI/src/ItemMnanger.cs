/*
 * Row view for the donation ranking. Each setter stores its value and writes it to a label, with
 * the diamond count prefixed by x. UserId has no label and is used to find the player's row.
 */
using UnityEngine;

public class ItemMnanger : MonoBehaviour
{
	public UILabel ItemRankCountLab;
	public UILabel ItemUserNameLab;
	public UILabel ItemDiamondCountLab;
	private int _rankCount;
	private string _userName;
	private int _diamondCount;
	private string _userId;

	public string UserId
	{
		get { return _userId; }
		set { _userId = value; }
	} 
	public int RankCount
	{
		get { return _rankCount; }
		set
		{
			_rankCount = value;
			ItemRankCountLab.text = _rankCount.ToString();
		}
	}
	public string UserName
	{
		get { return _userName; }
		set
		{
			_userName = value;
			ItemUserNameLab.text = _userName;
		}
	}
	public int DiamondCount
	{
		get { return _diamondCount; }
		set
		{
			_diamondCount = value;
			ItemDiamondCountLab.text = "x" + _diamondCount;
		}
	}
}
