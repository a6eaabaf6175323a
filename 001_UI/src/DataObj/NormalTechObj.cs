/*
 * Describes one research tech by Id and Level. Its name, icon, description and per-level rate come
 * from config entry main/techList/{Id}, which is loaded lazily and cached. Rates grow linearly:
 * level 3 with rate 0.05 gives CurrRate 0.15 and NextRate 0.2. HeroObj adds CurrRate times a
 * stat's growth value to attack, defense and hp.
 */
using System;
using System.Collections;
using Common;

namespace DataObj
{
    /// <summary>
    /// 科技对象
    /// </summary>
    public class NormalTechObj
    {
        /// <summary>
        /// 科技等级
        /// </summary>
        public int Level;
        /// <summary>
        /// 项目ID
        /// </summary>
        public string Id;
        /// <summary>
        /// 项目配置
        /// </summary>
        IDictionary _itemConfig;
        /// <summary>
        /// 类型配置.
        /// </summary>
        /// <value>The item config.</value>
        public IDictionary ItemConfig
        {
            get
            {
                // The cache is not cleared if Id changes later, so Id must be set before the first
                // read; an empty Id leaves it null.
                if (_itemConfig == null && !String.IsNullOrEmpty(Id))
                    _itemConfig = ConfigUtil.GetConfig<IDictionary>("main/techList/" + Id);
                return _itemConfig;
            }
        }
        /// <summary>
        /// 名字
        /// </summary>
        public string Name
        {
            get { return ItemConfig.GetValue<string>("name"); }
        }

        public string Icon
        {
            get { return ItemConfig.GetValue<string>("icon"); }
        }

        public string Desc
        {
            get { return ItemConfig.GetValue<string>("desc"); }
        }

        public double RatePreLevel
        {
            get { return ItemConfig.GetValue<double>("rate"); }
        }

        public double CurrRate
        {
            get { return Level * RatePreLevel; }
        }

        public double NextRate
        {
            get { return (Level + 1) * RatePreLevel; }
        }

        /// <summary>
        /// 升级需要的资源。
        /// </summary>
        /// <returns></returns>
        public int NextUpgradeReq()
        {
            int reqResource = ConfigUtil.GetConfig("main/techUpgradeLvlCostMap/" + (Level + 1), Int32.MaxValue);
            double techTypeRate = ConfigUtil.GetConfig<double>("main/techUpgradeRateMap/" + Id);
            // The cost is the Level+1 entry of the cost map times the per-tech multiplier, rounded
            // with Math.Round's default half-to-even rule: 1000 times 1.25 gives 1250.
            return (Int32)Math.Round((reqResource * techTypeRate), 0);
        }

        public void InitData(IDictionary data)
        {
            // Only Level is read from the payload; Id must be assigned separately.
            if (data.Contains("level"))
            {
                Level = data.GetValue<int>("level");
            }
        }
    }
}
