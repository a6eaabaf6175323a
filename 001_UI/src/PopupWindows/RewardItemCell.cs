/*
 * Shows one reward item: quality colour and border, name, quantity and a bundle icon. AddTo builds
 * one cell per item from a hidden template.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace PopupWindows
{
	/// <summary>
	/// 奖励物品格子: 图标, 品质边框, 带品质颜色的名称, 数量.
	/// </summary>
	public class RewardItemCell : MonoBehaviour
	{
		public AssetBundleTexture Icon;
		public UISprite Border;
		public UILabel NameLabel;
		public UILabel QuantityLabel;

		public void Show(RewardItemObj item)
		{
			NameLabel.text = GlobalUtils.GetColorByQuality(item.Quality) + item.Name;
			QuantityLabel.text = "x" + item.Quantity;
			Border.spriteName = GlobalUtils.GetBorderSpriteName(item.Quality);
			Icon.AssetBundleName = item.AssetBundleName;
			Icon.AssetName = item.Icon;
			// Set last, after the bundle name and asset name it depends on.
			Icon.Show = true;
		}

		/// <summary>
		/// 隐藏模板, 每个物品克隆一个格子放进 grid 并排好.
		/// </summary>
		public static void AddTo(UIGrid grid, RewardItemCell template, IEnumerable<RewardItemObj> items)
		{
			// Hidden first, so clones start inactive and the template itself never shows in the
			// grid.
			template.gameObject.SetActive(false);
			foreach (RewardItemObj item in items)
			{
				// Null entries are skipped without leaving a gap.
				if (item == null)
					continue;
				GameObject each = (GameObject)Instantiate(template.gameObject);
				GlobalUtils.AddGameObjectChild(each, grid.gameObject);
				each.SetActive(true);
				each.GetComponent<RewardItemCell>().Show(item);
			}
			// Laid out once, after every cell has been added.
			grid.Reposition();
		}
	}
}
