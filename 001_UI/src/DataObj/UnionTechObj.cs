/*
 * Wraps a union technology by Id and level. Its name, icon, description and per-level rate come
 * from "main/unionTechList/{Id}", cached after the first read. Its upgrade costs and unlock
 * requirement are read from other config paths on every access.
 */
namespace DataObj
{
    using System.Collections;
    using System.Linq;
    using Common;

    public class UnionTechObj
    {
        public int Level;
        public string Id;
        private IDictionary _itemConfig;

        public IDictionary ItemConfig
        {
            get
            {
                if (_itemConfig == null && string.IsNullOrEmpty(Id) == false)
                {
                    _itemConfig = ConfigUtil.GetConfig<IDictionary>("main/unionTechList/" + Id);
                }
                return _itemConfig;
            }
        }

        //名字
        public string Name
        {
            get { return ItemConfig.GetValue<string>("name"); }
        }

        //图标
        public string Icon
        {
            get { return ItemConfig.GetValue<string>("icon"); }
        }

        //描述
        public string Desc
        {
            get { return ItemConfig.GetValue<string>("desc"); }
        }

        //每级加成
        public double RatePreLevel
        {
            get { return ItemConfig.GetValue<double>("rate"); }
        }

        //当前加成
        public double CurrRate
        {
            // The rate grows linearly: level 3 with rate 0.02 gives 0.06 here and 0.08 for
            // NextRate.
            get { return Level * RatePreLevel; }
        }

        //下级加成
        public double NextRate
        {
            get { return (Level + 1) * RatePreLevel; }
        }

        //最大等级
        public int MaxLevel
        {
            get 
            {
                // The max level is the number of entries in this tech's upgrade cost map, re-read
                // on each access.
                var dic = ConfigUtil.GetConfig<IDictionary>(string.Format("main/unionTechUpgLvlCostMap/{0}", Id));
                return dic.Count;
            }
        }

        //升级所需物品
        public IDictionary NextUpgradeReq
        {
            // Reads the cost entry of the next level, e.g. level 3 reads ".../{Id}/4".
            get { return ConfigUtil.GetConfig<IDictionary>(string.Format("main/unionTechUpgLvlCostMap/{0}/{1}", Id, Level + 1)); }
        }

        //解锁条件
        public int UnionRequired
        {
            get { return ConfigUtil.GetConfig<int>("main/unionTechOpenConf/" + Id); }
        }

        //合并数据
        public void InitData(IDictionary data)
        {
            // Only the level is merged; Id is not set here and has to be assigned for the config
            // getters to find anything.
            if (data.Contains("level"))
            {
                Level = data.GetValue<int>("level");
            }
        }
    }
}
