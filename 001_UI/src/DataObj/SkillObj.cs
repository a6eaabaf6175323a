/*
 * Holds a skill id and level and reads the skill's descriptive fields from the "skill/" config for
 * that id, which is loaded on first use and cached per instance. Grade and SkillPromoteVal combine
 * the level with tables from the main config.
 */
using Common;
using Common.Linq;
using System.Collections;

namespace DataObj
{
    public class SkillObj
    {
        public int SkillId;
        public int Lvl;
        private IDictionary _skillConfig;
        private IDictionary _skillPromoteConfig;

        public int SkillClass
        {
            get
            {
                return this.getConfigVal<int>("class");
            }
        }

        public string SkillName
        {
            get
            {
                return this.getConfigVal<string>("name");
            }
        }

        public string SkillDesc
        {
            get
            {
                return this.getConfigVal<string>("desc");
            }
        }

        public string IconName
        {
            get
            {
                return this.getConfigVal<string>("skillIcon");
            }
        }

        public int Quality
        {
            get
            {
                return this.getConfigVal<int>("quality");
            }
        }

        public int TriggerStatus
        {
            get
            {
                return this.getConfigVal<int>("triggerStatus");
            }
        }

        public bool IsCrashing
        {
            get
            {
                return this.getConfigVal<bool>("crashing");
            }
        }

        public int Type
        {
            get
            {
                return this.getConfigVal<int>("type");
            }
        }

        public bool IsMagic
        {
            get
            {
                return this.getConfigVal<bool>("magic");
            }
        }

        public int TargetType
        {
            get
            {
                return this.getConfigVal<int>("targetType");
            }
        }

        public int Grade
        {
            get
            {
                // Looks up the grade for the skill's quality in main/skillGradeMap and multiplies
                // it by the level; e.g. a map value of 10 with Lvl 3 gives 30.
                return ConfigUtil.GetConfig<int>("main/skillGradeMap/" + this.Quality) * this.Lvl;
            }
        }

        public void InitData(IDictionary data)
        {
            // Keys missing from data leave SkillId and Lvl unchanged.
            if (data.Contains("skillId")) this.SkillId = data.GetValue<int>("skillId");
            if (data.Contains("lvl")) this.Lvl = data.GetValue<int>("lvl");
        }

        public IDictionary SkillConfig
        {
            get
            {
                // Loads only for an id of -1 or a positive id; 0 and ids below -1 leave the config
                // null.
                if (this._skillConfig == null && SkillId > -2 && SkillId != 0)
                {
                    _skillConfig = ConfigUtil.GetConfig<IDictionary>("skill/" + SkillId);
                }
                return _skillConfig;
            }
        }

        public IDictionary SkillPromoteConfig
        {
            get
            {
                // Cached per instance, so each SkillObj fetches main/skillPromoteConf once.
                if (this._skillPromoteConfig == null)
                {
                    _skillPromoteConfig = ConfigUtil.GetConfig<IDictionary>("main/skillPromoteConf");
                }
                return _skillPromoteConfig;
            }
        }

        public float SkillPromoteVal
        {
            get
            {
                // Two-level lookup: first by the skill id as a string, then by the level as a
                // string, e.g. entry "1001" and then key "2" for level 2.
                return SkillPromoteConfig.GetValue<IDictionary>(SkillId.ToString()).GetValue<float>(Lvl.ToString());
            }
        }

        #region private methods

        /// <summary>
        /// Every descriptive property above reads through this helper, so each one uses the cached
        /// SkillConfig.
        /// </summary>
        private T getConfigVal<T>(string key)
        {
            return this.SkillConfig.GetValue<T>(key);
        }
        #endregion private methods
    }
}
