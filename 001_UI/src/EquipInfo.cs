/*
 * Shows one equipment slot. Assigning EquipDataInfo redraws the icon, level, stars and border. A
 * click either does nothing, shows a notice for category "f", or asks a parent to open the
 * equipment page for this slot's category.
 */
using UnityEngine;
using Common;

public class EquipInfo : MonoBehaviour
{
	/// <summary>
	/// 装备边框
	/// </summary>
	public UISprite SpriteBorder;

	/// <summary>
	/// 装备图表
	/// </summary>
	public UISprite SpriteIcon;

	/// <summary>
	/// 装备等级
	/// </summary>
	public UILabel LabelLevel;

	/// <summary>
	/// 装备星级
	/// </summary>
	public StarComp Star;

	/// <summary>
	/// 装备图片
	/// </summary>
	public AssetBundleTexture ItemImg;

	/// <summary>
	/// 装备类型
	/// </summary>
	private string category;

	/// <summary>
	/// 装备信息
	/// </summary>
	private DataObj.EquipObj equipInfo;
    public bool IsCanClick = true;

	void Start()
	{

	}

	void Update()
	{

	}

	/// <summary>
	/// 当前位置装备类型
	/// </summary>
	public string Category
	{
		get
		{
			return category;
		}
		set
		{
			category = value;
		}
	}

	/// <summary>
	/// 装备信息
	/// </summary>
	public DataObj.EquipObj EquipDataInfo
	{
		set
		{
			equipInfo = value;
			RefreshVal();
		}
	}

	private void RefreshVal()
	{
		// An empty slot hides the image, level and stars and uses the quality-0 border.
		if (equipInfo == null)
		{
			ItemImg.gameObject.SetActive(false);
			NGUITools.SetActive(LabelLevel.gameObject, false);
			NGUITools.SetActive(Star.gameObject, false);
			SpriteBorder.spriteName = "Border_Equip_0";
		}
		else
		{
			ItemImg.gameObject.SetActive(true);
			NGUITools.SetActive(LabelLevel.gameObject, true);
			NGUITools.SetActive(Star.gameObject, true);
			ItemImg.AssetBundleName = "icon_item";
			ItemImg.AssetName = equipInfo.Icon;
			ItemImg.ShowImg();
			LabelLevel.text = "Lv" + equipInfo.Level;
			Star.StarNum = equipInfo.Quality;
			// The border and the star count both follow quality, e.g. quality 3 selects
			// "Border_Equip_3".
			SpriteBorder.spriteName = "Border_Equip_" + equipInfo.Quality;
		}
	}

	void OnClick()
    {
        if (!IsCanClick)
        {
            return;
        }

	    if (Category == "f")    //Buff装备暂时没有开放
	    {
	        MessageBox.PopupMessage("Buff功能未开放");
	        return;
	    }
	    // SendMessageUpwards calls DisplayEquipPage, with the category, on components of this
	    // object and its ancestors.
	    SendMessageUpwards("DisplayEquipPage", Category);
	}
}
