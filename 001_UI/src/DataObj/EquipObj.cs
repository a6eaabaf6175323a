/*
 * Represents one equipment item. Server data fills the id, key, four extra attributes, append
 * level and runes. Everything else comes from the item configuration, which is loaded from the id
 * on first access and cached. Name, quality, icon, category and the single main attack, defense or
 * HP stat all read that config, so they stay empty or zero while the id is not positive.
 * ResetItemConfig drops the cache so the next access loads again.
 */
using Common;
using System.Collections;
using System.Collections.Generic;

namespace DataObj
{
	public class EquipObj
	{
		public string EquipKey;
		public int EquipId;
		public int Intelligence;
		public int Stamina;
		public int Strength;
		public int Agile;
		public int AppendLevel;
		/// <summary>
		/// Keyed by the integer parsed from each rune entry's key in InitData.
		/// </summary>
		public Dictionary<int, RuneObj> Runes = new Dictionary<int, RuneObj>();
		private IDictionary _itemConfig;

		public EquipObj()
		{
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

		/// <summary>
		/// Only positive stats get an entry, so an item with all four at zero returns an empty
		/// dictionary.
		/// </summary>
		public Dictionary<AttributeType, int> GetExtraAttributeDict()
		{
			Dictionary<AttributeType, int> retVal = new Dictionary<AttributeType, int>();
			if (Intelligence > 0)
			{
				retVal.Add(AttributeType.Intelligence, Intelligence);
			}
			if (Stamina > 0)
			{
				retVal.Add(AttributeType.Stamina, Stamina);
			}
			if (Strength > 0)
			{
				retVal.Add(AttributeType.Strength, Strength);
			}
			if (Agile > 0)
			{
				retVal.Add(AttributeType.Agile, Agile);
			}
			return retVal;
		}

		public string Category
		{
			get
			{
				return IDictionaryExtention.GetValue<string>(ItemConfig, "cat");
			}
		}

		public string TypeName
		{
			get
			{
				string typeName = string.Empty;
				if (ItemConfig != null)
				{
					// An unrecognised category code leaves the empty string.
					switch (Category)
					{
						case "h":
							typeName = "防具";
							break;
						case "b":
							typeName = "胸甲";
							break;
						case "a":
							typeName = "武器";
							break;
						case "d":
							typeName = "饰品";
							break;
						case "t":
							typeName = "宝物";
							break;
					}
				}
				return typeName;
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
				// For example, Level 5, Name X and AppendLevel 2 give the quality prefix followed
				// by "Lv5 X+2". With AppendLevel 0 the "+" suffix is dropped.
				string name = string.Format("{0}Lv{1} {2}", GlobalUtils.GetColorByQuality(Quality), Level, Name);
				if (AppendLevel > 0)
				{
					name = name + "+" + AppendLevel;
				}
				return name;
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

		public void ResetExtraAttributes()
		{
			Intelligence = 0;
			Strength = 0;
			Stamina = 0;
			Agile = 0;
		}

		public void InitData(IDictionary data)
		{
			if (data.Contains("id"))
			{
				EquipId = IDictionaryExtention.GetValue<int>(data, "id");
			}
			if (data.Contains("key"))
			{
				EquipKey = IDictionaryExtention.GetValue<string>(data, "key");
			}
			if (data.Contains("intelligence"))
			{
				Intelligence = IDictionaryExtention.GetValue<int>(data, "intelligence");
			}
			if (data.Contains("stamina"))
			{
				Stamina = IDictionaryExtention.GetValue<int>(data, "stamina");
			}
			if (data.Contains("strength"))
			{
				Strength = IDictionaryExtention.GetValue<int>(data, "strength");
			}
			if (data.Contains("agile"))
			{
				Agile = IDictionaryExtention.GetValue<int>(data, "agile");
			}
			if (data.Contains("appendLvl"))
			{
				AppendLevel = IDictionaryExtention.GetValue<int>(data, "appendLvl");
			}
			if (data.Contains("runes") && data["runes"] is IDictionary)
			{
				// Runes are cleared only when a "runes" dictionary is present; otherwise the old
				// runes stay.
				Runes.Clear();
				IDictionary<string, object> runesDic = IDictionaryExtention.GetValue<IDictionary<string, object>>(data, "runes");
				foreach (KeyValuePair<string, object> dic in runesDic)
				{
					RuneObj rune = new RuneObj();
					// Each value is converted to int for the rune, and each string key is parsed
					// to the int dictionary key.
					rune.InitData(System.Convert.ToInt32(dic.Value));
					Runes[int.Parse(dic.Key)] = rune;
				}
			}
		}

		public IDictionary ItemConfig
		{
			get
			{
				// The config is loaded at most once per cache. An id of 0 or less gives null. A
				// later EquipId change reloads only after ResetItemConfig.
				if (_itemConfig == null && EquipId > 0)
				{
					_itemConfig = ConfigUtil.GetConfig<IDictionary>("item/" + EquipId);
				}
				return _itemConfig;
			}
		}

		public void ResetItemConfig()
		{
			_itemConfig = null;
		}

		public AttributeType GetAttrType()
		{
			// Maps the config "pa" code. Any other code, or a missing config, gives Unknown.
			AttributeType attrType = AttributeType.Unknown;
			if (ItemConfig != null)
			{
				string preAttrName = IDictionaryExtention.GetValue<string>(ItemConfig, "pa");
				switch (preAttrName)
				{
					case "def":
						attrType = AttributeType.Defense;
						break;
					case "atk":
						attrType = AttributeType.Attack;
						break;
					case "hp":
						attrType = AttributeType.Hp;
						break;
				}
			}
			return attrType;
		}

		public int GetAttrBaseValue()
		{
			if (ItemConfig == null)
			{
				return 0;
			}
			// The result is "i" plus "v" times AppendLevel. For example, i 100, v 10 and
			// AppendLevel 3 give 130.
			return IDictionaryExtention.GetValue<int>(ItemConfig, "i") + IDictionaryExtention.GetValue<int>(ItemConfig, "v") * AppendLevel;
		}

		public int Atk
		{
			get
			{
				// The base value is returned only when "pa" matches, so at most one of Atk, Def
				// and Hp is non-zero.
				if (ItemConfig == null || GetAttrType() != AttributeType.Attack)
				{
					return 0;
				}
				return GetAttrBaseValue();
			}
		}

		public int Def
		{
			get
			{
				if (ItemConfig == null || GetAttrType() != AttributeType.Defense)
				{
					return 0;
				}
				return GetAttrBaseValue();
			}
		}

		public int Hp
		{
			get
			{
				if (ItemConfig == null || GetAttrType() != AttributeType.Hp)
				{
					return 0;
				}
				return GetAttrBaseValue();
			}
		}
	}
}
