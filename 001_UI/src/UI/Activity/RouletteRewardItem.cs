/*
 * Holds one wheel slot's image, selected background, button and name label; SetImg only assigns
 * the icon bundle and asset names without calling ShowImg.
 */
using UnityEngine;
namespace UI.Activity
{
	public class RouletteRewardItem : MonoBehaviour 
	{
		public AssetBundleTexture	Img;
		public GameObject			BgSelected;
		public UIButton				Button;
		public UILabel				NameLabel;

		public void SetName(string name)
		{
			// This sets the label's displayed text.
			NameLabel.text = name;
		}
		public void SetImg(string icon)
		{
			Img.AssetBundleName = "icon_item";
			Img.AssetName = icon;
		}

		public void SetSelected(bool isSelected)
		{
			BgSelected.SetActive(isSelected);
		}
	}
}
