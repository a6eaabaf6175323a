/*
 * Represents one shop entry. Server data sets the item id, count, and gold and coin amounts, and
 * the owning shop sets Key. Every descriptive value comes from the item config, which is loaded
 * from ItemId on first access and cached. This includes rune values such as the attribute type
 * mapped from the category.
 */
using System.Collections;
using Common;
using System.Collections.Generic;

namespace DataObj
{
	public class ShopItemObj
	{
		public string ItemId;
		public int ItemNum;
		public int Gold;
		public int Coin;
		public int Key;
		private IDictionary _itemConfig;

		public ShopItemObj()
		{
		}

		public void InitData(IDictionary data)
		{
			if (data == null)
			{
				return;
			}
			if (data.Contains("itemId"))
			{
				ItemId = IDictionaryExtention.GetValue<string>(data, "itemId");
			}
			if (data.Contains("itemNum"))
			{
				ItemNum = IDictionaryExtention.GetValue<int>(data, "itemNum");
			}
			if (data.Contains("gold"))
			{
				Gold = IDictionaryExtention.GetValue<int>(data, "gold");
			}
			if (data.Contains("coin"))
			{
				Coin = IDictionaryExtention.GetValue<int>(data, "coin");
			}
		}

		public int Level
		{
			get
			{
				int level = 0;
				if (ItemConfig != null)
				{
					level = IDictionaryExtention.GetValue<int>(ItemConfig, "level");
				}
				return level;
			}
		}

		public string Type
		{
			get
			{
				return IDictionaryExtention.GetValue<string>(ItemConfig, "type");
			}
		}

		public string TypeName
		{
			get
			{
				// The config type string is appended to the path to look up its display name.
				return ConfigUtil.GetConfig<string>("main/itemTypeNameMap/" + Type);
			}
		}

		public Common.AttributeType RuneAttrType
		{
			get
			{
				Common.AttributeType attrType = Common.AttributeType.Unknown;
				// Rune categories use full words such as "strength". An unmatched or null category
				// gives Unknown.
				switch (Category)
				{
					case "intelligence":
						attrType = Common.AttributeType.Intelligence;
						break;
					case "stamina":
						attrType = Common.AttributeType.Stamina;
						break;
					case "strength":
						attrType = Common.AttributeType.Strength;
						break;
					case "agile":
						attrType = Common.AttributeType.Agile;
						break;
					case "atk":
						attrType = Common.AttributeType.Attack;
						break;
					case "def":
						attrType = Common.AttributeType.Defense;
						break;
					case "hp":
						attrType = Common.AttributeType.Hp;
						break;
				}
				return attrType;
			}
		}

		public string RuneTypeName
		{
			get
			{
				return Common.GlobalUtils.GetRuneTypeName(Category);
			}
		}

		public int BaseAttrVal
		{
			get
			{
				// Returns the config "v" value directly, with no append-level scaling.
				return IDictionaryExtention.GetValue<int>(ItemConfig, "v");
			}
		}

		public bool IsRune
		{
			get
			{
				return IDictionaryExtention.GetValue<string>(ItemConfig, "type") == "rune";
			}
		}

		public string Category
		{
			get
			{
				return IDictionaryExtention.GetValue<string>(ItemConfig, "cat");
			}
		}

		public string Name
		{
			get
			{
				string name = string.Empty;
				if (ItemConfig != null)
				{
					name = IDictionaryExtention.GetValue<string>(ItemConfig, "name");
				}
				return name;
			}
		}

		public string DisplayName
		{
			get
			{
				// There is no space between the level and the name, so Level 3 gives the prefix,
				// then "Lv3", then the name.
				return string.Format("{0}Lv{1}{2}", GlobalUtils.GetColorByQuality(Quality), Level, Name);
			}
		}

		public int Quality
		{
			get
			{
				int quality = 0;
				if (ItemConfig != null)
				{
					quality = IDictionaryExtention.GetValue<int>(ItemConfig, "quality");
				}
				return quality;
			}
		}

		public string Icon
		{
			get
			{
				string icon = string.Empty;
				if (ItemConfig != null)
				{
					icon = IDictionaryExtention.GetValue<string>(ItemConfig, "icon");
				}
				return icon;
			}
		}

		public string Desc
		{
			get
			{
				return IDictionaryExtention.GetValue<string>(ItemConfig, "desc");
			}
		}

		public IDictionary ItemConfig
		{
			get
			{
				// The config loads only when nothing is cached and ItemId is non-empty. Nothing
				// here clears the cache, so a changed ItemId keeps the old config.
				if (_itemConfig == null && !string.IsNullOrEmpty(ItemId))
				{
					_itemConfig = ConfigUtil.GetConfig<IDictionary>("item/" + ItemId);
				}
				return _itemConfig;
			}
		}
	}
}
