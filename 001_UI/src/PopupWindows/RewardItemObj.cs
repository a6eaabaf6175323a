/*
 * Holds the display data for one reward entry: name, quality, quantity, icon sprite and the asset
 * bundle that icon lives in. CreateFromItem builds an entry from an id by reading config, treating
 * any id containing "|" as a hero and anything else as a plain item.
 */
using System;
using System.Collections;
using Common;
using DataObj;

namespace PopupWindows
{
	public class RewardItemObj
	{
		public string Name;
		public int Quality;
		public int Quantity;
		public string Icon;
		/// <summary>
		/// Plain items use this bundle unless a constructor or CreateFromItem supplies another.
		/// </summary>
		public string AssetBundleName = "icon_item";

		public RewardItemObj()
		{
		}

		public RewardItemObj(string name, int quality, int quantity, string icon)
		{
			Name = name;
			Quality = quality;
			Quantity = quantity;
			Icon = icon;
		}

		public RewardItemObj(string name, int quality, int quantity, string icon, string bundleName)
		{
			Name = name;
			Quality = quality;
			Quantity = quantity;
			Icon = icon;
			AssetBundleName = bundleName;
		}

		public static RewardItemObj CreateFromItem(string itemId, int quantity = 1)
		{
			string name;
			int quality;
			string icon, bundleName;
			// Any "|" selects the hero path, and only the "hero|" prefix is stripped: "hero|12"
			// becomes "12", loads config "hero/12" and asks GetAssetHeroIcon(12) for the icon. The
			// remainder must parse as an integer for Convert.ToInt32.
			if (itemId.IndexOf("|") >= 0)
			{
				string heroId = itemId.Replace("hero|", string.Empty);
				IDictionary heroConfig = ConfigUtil.GetConfig<IDictionary>(string.Format("hero/{0}", heroId));
				name = IDictionaryExtention.GetValue<string>(heroConfig, "name");
				quality = IDictionaryExtention.GetValue<int>(heroConfig, "quality");
				bundleName = HeroObj.GetAbHeroIcon;
				icon = HeroObj.GetAssetHeroIcon(Convert.ToInt32(heroId));
			}
			else
			{
				// Item ids are appended as-is, so "1001" reads config "item/1001".
				IDictionary itemConfig = ConfigUtil.GetConfig<IDictionary>("item/" + itemId);
				name = IDictionaryExtention.GetValue<string>(itemConfig, "name");
				quality = IDictionaryExtention.GetValue<int>(itemConfig, "quality");
				bundleName = "icon_item";
				icon = IDictionaryExtention.GetValue<string>(itemConfig, "icon");
			}
			return new RewardItemObj(name, quality, quantity, icon, bundleName);
		}
	}
}
