/*
 * Placeholder row for an empty equipment list. Awake starts it blank, with the border and type
 * sprite hidden. ShowInfo turns the hint text, border and type sprite on or off together, and
 * EquipType picks the type background sprite from a one-letter category code.
 */
using UnityEngine;

/// <summary>
/// 装备列表空项
/// </summary>
public class EmptyListItem : MonoBehaviour
{
	/// <summary>
	///  提示信息
	/// </summary>
	public UILabel LabelInfo;

	/// <summary>
	/// 边框
	/// </summary>
	public UISprite Border;

	/// <summary>
	/// 装备类型
	/// </summary>
	public UISprite SpriteEquipType;

	/// <summary>
	/// 装备类型
	/// </summary>
    private string equipType;

	void Awake()
	{
		LabelInfo.text = string.Empty;
		Border.gameObject.SetActive(false);
		SpriteEquipType.gameObject.SetActive(false);
	}

	void Start()
	{

	}

	void Update()
	{

	}

	/// <summary>
	/// 显示信息
	/// </summary>
	public bool ShowInfo
	{
		set
		{
			if (value)
			{
				// The bracketed hex tags are NGUI colour markup, and [-] ends a colour span.
				LabelInfo.text = "当前没有这种类型的装备，[ffff00]5[-]级后你可以到[00ff00]铁匠铺[-]试试运气";
				Border.gameObject.SetActive(true);
				SpriteEquipType.gameObject.SetActive(true);
			}
			else
			{
				LabelInfo.text = string.Empty;
				Border.gameObject.SetActive(false);
				SpriteEquipType.gameObject.SetActive(false);
			}
		}
	}

	public string EquipType
	{
		set
		{
			equipType = value;
			// Receives the same category code that EquipList filters by. An unrecognised code
			// leaves the sprite name as it was.
			switch (equipType)
			{
				case "h":  //头盔
					SpriteEquipType.spriteName = "Bg_Helmet";
					break;
				case "a":  //武器
					SpriteEquipType.spriteName = "Bg_Weapon";
					break;
				case "d":  //首饰
					SpriteEquipType.spriteName = "Bg_Ring";
					break;
				case "b":  //衣服
					SpriteEquipType.spriteName = "Bg_Cloth";
					break;
				case "t":  //盔甲
					SpriteEquipType.spriteName = "Bg_Defence";
					break;
				case "f":  //附身
					SpriteEquipType.spriteName = "Bg_Buff";
					break;
				default:
					break;
			}
		}
	}
}
