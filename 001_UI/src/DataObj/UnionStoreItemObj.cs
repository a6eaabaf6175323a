/*
 * Represents a union store entry. InitData copies the item id, count and price from a dictionary.
 * The other properties read the item's config from "item/{ItemId}", which is fetched on first use
 * of ItemConfig and then cached. Level, Name, Quality and Icon fall back to 0 or an empty string
 * when there is no config. DisplayName, TypeName and RuneAttrType are built on top of these config
 * reads.
 */
namespace DataObj
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Common;

    public class UnionStoreItemObj
    {
        public string ItemId;
        public int ItemNum;
        public int Price;
        public int Key;
        private IDictionary _itemConfig;

        public void InitData(IDictionary data)
        {
            if (data == null)
            {
                return;
            }
            // Only present keys are copied, and Key is not set here.
            if (data.Contains("itemId"))
            {
                ItemId = data.GetValue<string>("itemId");
            }
            if (data.Contains("itemNum"))
            {
                ItemNum = data.GetValue<int>("itemNum");
            }
            if (data.Contains("price"))
            {
                Price = data.GetValue<int>("price");
            }
        }

        public int Level
        {
            get
            {
                int level = 0;
                // Without an item config the level is 0; Quality and Icon below use the same kind
                // of fallback.
                if (ItemConfig != null)
                {
                    level = ItemConfig.GetValue<int>("level");
                }
                return level;
            }
        }

        public string Type
        {
            get { return ItemConfig.GetValue<string>("type"); }
        }

        public string TypeName
        {
            // Looks up the display name for the config type, e.g. type "rune" reads
            // "main/itemTypeNameMap/rune".
            get { return ConfigUtil.GetConfig<string>("main/itemTypeNameMap/" + Type); }
        }

        public string Desc
        {
            get { return ItemConfig.GetValue<string>("desc"); }
        }

        public Common.AttributeType RuneAttrType
        {
            get
            {
                var retType = Common.AttributeType.Unknown;
                // Maps the config "cat" value to an attribute type, e.g. "atk" gives Attack; any
                // other value, including null, stays Unknown.
                switch (Category)
                {
                    case "intelligence":
                        retType = Common.AttributeType.Intelligence;
                        break;
                    case "stamina":
                        retType = Common.AttributeType.Stamina;
                        break;
                    case "strength":
                        retType = Common.AttributeType.Strength;
                        break;
                    case "agile":
                        retType = Common.AttributeType.Agile;
                        break;
                    case "atk":
                        retType = Common.AttributeType.Attack;
                        break;
                    case "def":
                        retType = Common.AttributeType.Defense;
                        break;
                    case "hp":
                        retType = Common.AttributeType.Hp;
                        break;
                }
                return retType;
            }
        }

        public int BaseAttrVal
        {
            get { return ItemConfig.GetValue<int>("v"); }
        }

        public bool IsRune
        {
            // Compares the raw type string, so only an exact, case-sensitive "rune" counts.
            get { return ItemConfig.GetValue<string>("type") == "rune"; }
        }

        public string Category
        {
            get { return ItemConfig.GetValue<string>("cat"); }
        }

        public string Name
        {
            get
            {
                string name = string.Empty;
                if (ItemConfig != null)
                {
                    name = ItemConfig.GetValue<string>("name");
                }
                return name;
            }
        }

        public string DisplayName
        {
            get
            {
                // Concatenates the color string for Quality, then "Lv", Level and Name: level 5
                // and name "Sword" give that color string followed by "Lv5Sword".
                return string.Format("{0}Lv{1}{2}", Common.GlobalUtils.GetColorByQuality(Quality), Level, Name);
            }
        }

        public int Quality
        {
            get
            {
                int quality = 0;
                if (ItemConfig != null)
                {
                    quality = ItemConfig.GetValue<int>("quality");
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
                    icon = ItemConfig.GetValue<string>("icon");
                }
                return icon;
            }
        }

        public IDictionary ItemConfig
        {
            get
            {
                // The config is fetched only while the cache is empty and ItemId is set. Once
                // filled it is never reloaded, so a later change of ItemId keeps the old item's
                // config.
                if (_itemConfig == null && string.IsNullOrEmpty(ItemId) == false)
                {
                    _itemConfig = ConfigUtil.GetConfig<IDictionary>("item/" + ItemId);
                }
                return _itemConfig;
            }
        }
    }
}
