/*
 * Describes a rune by its id and reads everything else lazily from the item config at "item/" plus
 * that id. ItemConfig loads that config once and caches it, and RuneType and BaseAttrVal cache
 * single fields from it. Each attribute property returns the rune's base value only when its
 * category matches, so a rune adds to at most one attribute. RuneProperty maps the same category
 * to an AttributeType.
 */
using Common;
using System.Collections;
using System.Collections.Generic;

namespace DataObj
{
    public class RuneObj
    {
        public int RuneId;
        private string _runeType;
        private int _baseAttrVal;
        private IDictionary _itemConfig;

        /// <summary>
        /// Only sets the id; the config is fetched on the first access to ItemConfig, not here.
        /// </summary>
        public void InitData(int runeId)
        {
            this.RuneId = runeId;
        }

        #region 武将符号相关
        public string RuneType
        {
            get
            {
                // Caches the "cat" value on first read; a null result is not cached and is looked
                // up again on the next read.
                return _runeType ?? (_runeType = ItemConfig.GetValue<string>("cat"));
            }
        }

        public int BaseAttrVal
        {
            get
            {
                // Zero doubles as the not-yet-loaded marker, so a configured value of 0 is read
                // from config on every access.
                if (_baseAttrVal == 0)
                {
                    _baseAttrVal = ItemConfig.GetValue<int>("v");
                }
                return _baseAttrVal;
            }
        }

        public int Intelligence
        {
            get
            {
                // Returns 0 when there is no config or the category is not "intelligence"; the six
                // properties below follow the same pattern for their own category.
                return ItemConfig == null ? 0 : (RuneType == "intelligence" ? BaseAttrVal : 0);
            }
        }

        public int Stamina
        {
            get
            {
                return ItemConfig == null ? 0 : (RuneType == "stamina" ? BaseAttrVal : 0);
            }
        }

        public int Strength
        {
            get
            {
                return ItemConfig == null ? 0 : (RuneType == "strength" ? BaseAttrVal : 0);
            }
        }

        public int Agile
        {
            get
            {
                return ItemConfig == null ? 0 : (RuneType == "agile" ? BaseAttrVal : 0);
            }
        }

        public int Atk
        {
            get
            {
                return ItemConfig == null ? 0 : (RuneType == "atk" ? BaseAttrVal : 0);
            }
        }

        public int Def
        {
            get
            {
                return ItemConfig == null ? 0 : (RuneType == "def" ? BaseAttrVal : 0);
            }
        }

        public int Hp
        {
            get
            {
                return ItemConfig == null ? 0 : (RuneType == "hp" ? BaseAttrVal : 0);
            }
        }

        private static Dictionary<string, int> zu;

        public string RuneIcon
        {
            get
            {
                return ItemConfig.GetValue<string>("icon");
            }
        }

        /// <summary>
        /// 武将符号是增加的属性方面
        /// </summary>
        public AttributeType RuneProperty
        {
            get
            {
                // Any category outside the seven listed leaves the result as
                // AttributeType.Unknown.
                AttributeType att = AttributeType.Unknown;
                switch (RuneType)
                {
                    case "intelligence":
                        att = AttributeType.Intelligence;
                        break;
                    case "stamina":
                        att = AttributeType.Stamina;
                        break;
                    case "strength":
                        att = AttributeType.Strength;
                        break;
                    case "agile":
                        att = AttributeType.Agile;
                        break;
                    case "atk":
                        att = AttributeType.Attack;
                        break;
                    case "def":
                        att = AttributeType.Defense;
                        break;
                    case "hp":
                        att = AttributeType.Hp;
                        break;
                }
                return att;
            }
        }

        public string Name
        {
            get
            {
                return ItemConfig.GetValue<string>("name");
            }
        }

        public int Level
        {
            get
            {
                return ItemConfig.GetValue<int>("level");
            }
        }
        #endregion
        public IDictionary ItemConfig
        {
            get
            {
                // An id of zero or below never triggers a lookup and leaves the config null, which
                // the attribute properties turn into 0.
                if (this._itemConfig == null && RuneId > 0)
                {
                    _itemConfig = ConfigUtil.GetConfig<IDictionary>("item/" + RuneId);
                }
                return _itemConfig;
            }
        }
    }
}
