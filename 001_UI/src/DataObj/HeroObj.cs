/*
 * Represents one hero: id, level, exp, equipment and skills taken from server payloads, plus stats
 * derived on demand from the hero's config entry. Changing HeroId drops the cached config, so
 * HeroConfig reloads hero/{HeroId} lazily on the next read. Each stat property recomputes from a
 * level growth formula on every call; the Naked variants leave out equipment and runes, attack,
 * defense and hp add research tech bonuses from GlobalData.Player, and Atk also applies a
 * camp-based union tech multiplier. BattlePower sums the five stats plus skill grades. Static
 * helpers turn config ids into asset names.
 */
using UnityEngine;
using System;
using Common.Linq;
using System.Collections;
using Common;
using System.Collections.Generic;

namespace DataObj
{
    public class HeroObj
    {
        // key from fast json
        public string HeroKey;

        /// <summary>
        /// Backing field for HeroId; the setter clears _heroConfig only when the value actually
        /// changes, so reassigning the same id keeps the cached config.
        /// </summary>
        private int _heroId;

        public int HeroId
        {
            get
            {
                return _heroId;
            }
            set
            {
                if (_heroId != value)
                {
                    _heroId = value;
                    _heroConfig = null;
                }
            }
        }

        public int Exp;
        public int Level;

        // summary of properties
        public int NakedAtk
        {
            get
            {
                // NakedStrenth already carries the skill 23 multiplier, so the skill 28 factor
                // multiplies on top of it.
                var atk = (float) NakedStrenth*2;
                atk *= 1 + GetSkillPromote(28);
                // 研究所科技对进攻的提升
                var tech = GlobalData.Player.BuildingInfo.ResearchHall.GetTech(ResearchTechType.进攻术);
                if (tech != null)
                {
                    var base_str = GetConfigVal<int>("str");
                    var str_G = GetConfigVal<float>("strG");
                    // The tech bonus uses the unhalved growth value rather than strength and is
                    // added after the skill factor: level 3, str 10, strG 2 gives 3*2*2/2+10 = 16,
                    // so a CurrRate of 0.1 adds 1.6.
                    var current_str = Level*(Level - 1)*(float) str_G/2 + (float) base_str;
                    atk += (float) (tech.CurrRate*current_str);
                }
                return Mathf.RoundToInt(atk);
            }
        }

        public int Atk
        {
            get
            {
                // Strength already includes equipment and rune strength; equipment and rune Atk
                // are then added on top before the skill 28 factor.
                var atk = (float)Strength*2 + EquipDict.Values.Sum(p => p.Atk + p.Runes.Values.Sum(c=>c.Atk));
                atk *= 1 + GetSkillPromote(28);

                // 研究所科技对进攻的提升
                var tech = GlobalData.Player.BuildingInfo.ResearchHall.GetTech(ResearchTechType.进攻术);
                if (tech != null)
                {
                    var baseStr = GetConfigVal<int>("str");
                    var strG = GetConfigVal<float>("strG");
                    var currentStr = Level*(Level - 1)*strG/2 + baseStr;
                    atk += (float) (tech.CurrRate*currentStr);
                }

                // The camp factor scales the whole total, tech bonus included; Def, Hp and the
                // Naked values get no such factor.
                atk *= (1 + GetUnionTechEnhanceRate); //阵营科技对士兵万的加成
                // Mathf.RoundToInt sends halfway values to the even integer, so 2.5 becomes 2.
                return Mathf.RoundToInt(atk);
            }
        }

        /// <summary>
        /// Maps Camp 1 to 5 to keys of GlobalData.Player.UnionTechDict and returns that entry's
        /// CurrRate as a float; any other camp yields 0, leaving Atk unscaled. The table is rebuilt
        /// on every read.
        /// </summary>
        float GetUnionTechEnhanceRate
        {
            get
            {
                var techTypeIds = new Dictionary<int, string>()
                {
                    { 1, "104" },
                    { 2, "105" },
                    { 3, "106" },
                    { 4, "107" },
                    { 5, "108" }
                };
                if (!techTypeIds.ContainsKey(Camp))
                {
                    return 0;
                }
                var curTechId = techTypeIds[Camp];

                return Convert.ToSingle(GlobalData.Player.UnionTechDict[curTechId].CurrRate);
            }
        }

        public int NakedDef
        {
            get
            {
                // Mirrors NakedAtk for stamina: NakedStamina already has the skill 26 factor,
                // skill 29 multiplies on top, and the 防御术 bonus is based on the unhalved stamina
                // growth value.
                var def = (float) NakedStamina*2;
                def *= 1 + GetSkillPromote(29);
                NormalTechObj tech = GlobalData.Player.BuildingInfo.ResearchHall.GetTech(ResearchTechType.防御术);
                if (tech != null)
                {
                    var baseSta = GetConfigVal<int>("sta");
                    var staG = GetConfigVal<float>("staG");
                    var currentSta = Level*(Level - 1)*(float) staG/2 + (float) baseSta;
                    def += (float) (tech.CurrRate*currentSta);
                }
                return Mathf.RoundToInt(def);
            }
        }

        public int Def
        {
            get
            {
                // Equipment and rune Def are added before the skill factor, on top of the gear
                // stamina already inside Stamina.
                var def = (float) Stamina*2 + EquipDict.Values.Sum(p => p.Def+p.Runes.Values.Sum(c=>c.Def));
                def *= 1 + GetSkillPromote(29);

                NormalTechObj tech = GlobalData.Player.BuildingInfo.ResearchHall.GetTech(ResearchTechType.防御术);
                if (tech != null)
                {
                    var baseSta = GetConfigVal<int>("sta");
                    var staG = GetConfigVal<float>("staG");
                    var currentSta = Level * (Level - 1) * staG / 2 + baseSta;
                    def += (float)(tech.CurrRate * currentSta);
                }
                return Mathf.RoundToInt(def);
            }
        }

        public String HeroName
        {
            get { return GetConfigVal<String>("name"); }
        }

        public String Desc
        {
            get { return GetConfigVal<String>("desc"); }
        }

        public String AbHeroFull
        {
            get { return GetAbHeroFull(HeroId); }
        }

        public String AbHeroCard
        {
            get { return GetAbHeroCard(HeroId); }
        }

        public String AbHeroHalf
        {
            get { return GetAbHeroHalf(HeroId); }
        }

        public string AbHeroIcon
        {
            get { return GetAbHeroIcon; }
        }

        public String AssetHeroIcon
        {
            get { return GetAssetHeroIcon(HeroId); }
        }

        public IDictionary FullImgOffset1
        {
            get
            {
                // Looks up the image offset under the hero's configured full id; when that entry
                // is missing, a fallback with x 0, y 0 and s 0.6 is built fresh on each call.
                var fullId = GetConfigVal<int>("full");
                var img1 = ConfigUtil.GetConfig<IDictionary>("heroImg/" + fullId + "/img1");
                if (img1 == null)
                {
                    img1 = new Dictionary<String, float>();
                    img1.Add("x", 0f);
                    img1.Add("y", 0f);
                    img1.Add("s", 0.6f);
                }
                return img1;
            }
        }

        public int NextExp
        {
            get
            {
                // Reads the exp map at Level+1, passing Int32.MaxValue as the fallback for a level
                // with no entry.
                return ConfigUtil.GetConfig("main/heroLvlExpMap/" + (Level + 1), Int32.MaxValue);
            }
        }

        public int CurrLevelExp
        {
            get
            {
                return ConfigUtil.GetConfig<int>("main/heroLvlExpMap/" + Level);
            }
        }

        public int Quality
        {
            get { return GetConfigVal<int>("quality"); }
        }

        public int Camp
        {
            get { return GetConfigVal<int>("camp"); }
        }

        // summary of properties
        public int NakedStrenth
        {
            get
            {
                int baseStr = GetConfigVal<int>("str");
                var strG = GetConfigVal<float>("strG");
                // Growth adds Level*(Level-1)/2 steps of strG to the base, then halves: level 3,
                // str 10, strG 2 gives (6+10)/2 = 8 before the skill 23 factor. Level 0 or 1
                // leaves only half the base.
                var currentStr = (Level * (Level - 1) * strG / 2 + baseStr)/2;
                return Mathf.RoundToInt(currentStr * (1f + GetSkillPromote(23)));
            }
        }

        // summary of properties
        public int Strength
        {
            get
            {
                int baseStr = GetConfigVal<int>("str");
                var strG = GetConfigVal<float>("strG");
                var currentStr = (Level * (Level - 1) * strG / 2 + baseStr) / 2;
                // Equipment and rune strength join before the skill multiplier, so the skill
                // percentage also scales gear.
                currentStr += EquipDict.Values.Sum(p => p.Strength + p.Runes.Values.Sum(c=>c.Strength));
                return Mathf.RoundToInt(currentStr * (1f + GetSkillPromote(23)));
            }
        }

        public int NakedStamina
        {
            get
            {
                int baseSta = GetConfigVal<int>("sta");
                var staG = GetConfigVal<float>("staG");
                var currentSta = (Level * (Level - 1) * staG / 2 + baseSta) / 2;
                return Mathf.RoundToInt(currentSta * (1f + GetSkillPromote(26)));
            }
        }

        public int Stamina
        {
            get
            {
                int baseSta = GetConfigVal<int>("sta");
                var staG = GetConfigVal<float>("staG");
                var currentSta = (Level * (Level - 1) * staG / 2 + baseSta) / 2;
                currentSta += EquipDict.Values.Sum(p => p.Stamina + p.Runes.Values.Sum(c=>c.Stamina));
                return Mathf.RoundToInt(currentSta * (1f + GetSkillPromote(26)));
            }
        }

        public int NakedAgile
        {
            get
            {
                int baseAgi = GetConfigVal<int>("agi");
                var agiG = GetConfigVal<float>("agiG");
                var currentAgi = (Level * (Level - 1) * agiG / 2 + baseAgi) / 2;
                return Mathf.RoundToInt(currentAgi * (1f + GetSkillPromote(24)));
            }
        }

        public int Agile
        {
            get
            {
                int baseAgi = GetConfigVal<int>("agi");
                var agiG = GetConfigVal<float>("agiG");
                var currentAgi = (Level * (Level - 1) * agiG / 2 + baseAgi) / 2;
                currentAgi += EquipDict.Values.Sum(p => p.Agile + p.Runes.Values.Sum(c=>c.Agile));
                return Mathf.RoundToInt(currentAgi * (1f + GetSkillPromote(24)));
            }
        }

        public int NakedIntelligence
        {
            get
            {
                int baseInt = GetConfigVal<int>("int");
                var intG = GetConfigVal<float>("intG");
                var currentInt = (Level * (Level - 1) * intG / 2 + baseInt) / 2;
                return Mathf.RoundToInt(currentInt * (1f + GetSkillPromote(25)));
            }
        }

        public int Intelligence
        {
            get
            {
                int baseInt = GetConfigVal<int>("int");
                var intG = GetConfigVal<float>("intG");
                var currentInt = (Level * (Level - 1) * intG / 2 + baseInt) / 2;
                currentInt += EquipDict.Values.Sum(p => p.Intelligence + p.Runes.Values.Sum(c=>c.Intelligence));
                return Mathf.RoundToInt(currentInt * (1f + GetSkillPromote(25)));
            }
        }

        public int NakedHp
        {
            get
            {
                int baseHp = GetConfigVal<int>("hp");
                var hpG = GetConfigVal<float>("hpG");
                // Unlike the other four stats, hp growth is not halved; casting Level first makes
                // the whole product float.
                var currentHp = (float)Level * (Level - 1) * hpG / 2 + baseHp;

                var hp = currentHp;
                hp *= 1 + GetSkillPromote(30);

                // 研究所科技对血量的提升.
                var tech = GlobalData.Player.BuildingInfo.ResearchHall.GetTech(ResearchTechType.生命专精);
                if (tech != null)
                {
                    // The 生命专精 bonus is based on the bare growth value, without the skill factor.
                    hp += (float)(tech.CurrRate*currentHp);
                }

                return Mathf.RoundToInt(hp);
            }
        }

        public int Hp
        {
            get
            {
                int baseHp = GetConfigVal<int>("hp");
                var hpG = GetConfigVal<float>("hpG");
                var currentHp = (float)Level * (Level - 1) * hpG / 2 + baseHp;
                // Gear hp is added before the skill factor, but the tech bonus below still uses
                // only currentHp, so gear does not raise it.
                var hp = currentHp + EquipDict.Values.Sum(p => p.Hp + p.Runes.Values.Sum(c=>c.Hp));
                hp *= 1 + GetSkillPromote(30);

                // 研究所科技对血量的提升.
                var tech = GlobalData.Player.BuildingInfo.ResearchHall.GetTech(ResearchTechType.生命专精);
                if (tech != null)
                {
                    hp += (float)(tech.CurrRate * currentHp);
                }

                return Mathf.RoundToInt(hp);
            }
        }

        /// <summary>
        /// Keyed by the equip key from the payload; InitData replaces it only when the equips value
        /// is a dictionary.
        /// </summary>
        public IDictionary<String, EquipObj> EquipDict = new Dictionary<String, EquipObj>();
        public IList<SkillObj> Skills = new List<SkillObj>();

        public EquipObj GetEquipObjByCat(String category)
        {
            foreach (var equipObj in EquipDict)
            {
                // category must not be null, since Equals is called on it; the first match in
                // enumeration order is returned, or null when none matches.
                if (category.Equals(equipObj.Value.Category))
                    return equipObj.Value;
            }
            return null;
        }

        float GetSkillPromote(int skillId)
        {
            // Returns the SkillPromoteVal of the first skill with this id, or 0 when the hero
            // lacks it, so a missing skill leaves that multiplier at 1.
            if (HasSkill(skillId))
                return Skills.First(p => p.SkillId == skillId).SkillPromoteVal;
            else
                return 0;
        }

        public void FillDefaultSkills()
        {
            // Appends a level 1 SkillObj for each id in the config's skills list without clearing
            // Skills, so a second call, or a call on a hero that already has skills, adds
            // duplicates.
            var skillIds = (GetConfigVal<List<object>>("skills")).Select(p=>Convert.ToInt32(p));
            foreach (var skillId in skillIds)
            {
                Skills.Add(new SkillObj() { SkillId = skillId, Lvl = 1 });
            }

        }

        public Boolean HasSkill(int skillId)
        {
            return Skills.Any(sObj => sObj.SkillId == skillId);
        }

        IDictionary _heroConfig;

        public IDictionary HeroConfig
        {
            get
            {
                // Loads and caches hero/{HeroId} on first use; with HeroId 0 or below it stays
                // null, and a lookup that returns null is tried again on the next read.
                if (_heroConfig == null && HeroId > 0)
                    _heroConfig = ConfigUtil.GetConfig<IDictionary>("hero/" + HeroId);
                return _heroConfig;
            }
        }

        public T GetConfigVal<T>(String key)
        {
            // Name, quality, camp and every stat base pass through here, so each derived property
            // depends on HeroId being set first.
            return HeroConfig.GetValue<T>(key);
        }


        public int NakedBattlePower
        {
            get
            {
                // Sum of the five gear-free stats plus each skill's Grade, with the same shape as
                // BattlePower, which HeroInfoObj.TotalBattlePower adds up for the battle list.
                return this.NakedAtk + NakedDef + NakedIntelligence + NakedAgile + NakedHp + Skills.Sum(p => p.Grade);
            }
        }
        
        public int BattlePower
        {
            get
            {
                return this.Atk + Def + Intelligence + Agile + Hp + Skills.Sum(p => p.Grade);
            }
        }

        public void InitData(IDictionary data)
        {
           
            // Each section is applied only when its key is present, so partial updates keep
            // earlier values; data must not be null because Contains is called on it.
            if (data.Contains("equips"))
            {
                // A present but non-dictionary equips value leaves the current equipment
                // untouched.
                if (data["equips"] is IDictionary)
                {
                    var equips = data.GetValue<IDictionary>("equips");
                    EquipDict.Clear();
                    foreach (DictionaryEntry pair in equips)
                    {
                        var equipObj = new EquipObj();
                        equipObj.InitData(pair.Value as IDictionary);
                        string key = (string)pair.Key;
                        equipObj.EquipKey = key;
                        EquipDict[key] = equipObj;
                    }
                }
            }

            if (data.Contains("skills"))
            {
                if (data["skills"] != null)
                {
                    Skills.Clear();
                    var skills = data.GetValue<List<object>>("skills");
                    // The foreach casts each element to IDictionary, so a non-dictionary entry
                    // throws InvalidCastException after Skills has already been cleared.
                    foreach (IDictionary skill in skills)
                    {
                        var skillObj = new SkillObj();
                        skillObj.InitData(skill);
                        Skills.Add(skillObj);
                    }
                }
            }

            if (data.Contains("heroId"))
            {
                // Assigning through the property clears the cached config when the id differs.
                HeroId = data.GetValue<int>("heroId");
            }
            if (data.Contains("exp"))
            {
                Exp = data.GetValue<int>("exp");
            }
            if (data.Contains("level"))
            {
                Level = data.GetValue<int>("level");
            }
        }

        /// <summary>
        /// 武将大图资源编号
        /// </summary>
        /// <returns>The hero full.</returns>
        /// <param name="heroId">Hero identifier.</param>
        public static String GetAbHeroFull(int heroId)
        {

            // Reads the numeric image id stored at hero/{heroId}/full and formats it into an asset
            // name, e.g. image id 12 gives hero_full_12.
            var fullId = ConfigUtil.GetConfig<int>(String.Format("hero/{0}/full", heroId));
            return String.Format("hero_full_{0}", fullId);
        }

        /// <returns>The hero card.</returns>
        /// <param name="heroId">Hero identifier.</param>
        public static String GetAbHeroCard(int heroId)
        {
            var cardfullId = ConfigUtil.GetConfig<int>(String.Format("hero/{0}/card", heroId));
            return String.Format("hero_card_{0}", cardfullId);
        }

        /// <returns>The hero half.</returns>
        /// <param name="heroId">Hero identifier.</param>
        public static String GetAbHeroHalf(int heroId)
        {
            var half = ConfigUtil.GetConfig<int>(String.Format("hero/{0}/half", heroId));
            return String.Format("hero_half_{0}", half);
        }

        public static String GetAssetHeroIcon(int heroId)
        {
            var icon = ConfigUtil.GetConfig<int>(String.Format("hero/{0}/icon", heroId));
            return String.Format("hero_icon_{0}", icon);
        }

        public static String GetHeroName(int heroId)
        {
            return ConfigUtil.GetConfig<String>(String.Format("hero/{0}/name", heroId));
        }

        /// <summary>
        /// The same name for every hero, independent of HeroId.
        /// </summary>
        public static String GetAbHeroIcon
        {
            get { return "icon_hero"; }
        }
    }
}
