/*
 * Keeps a player's hero roster built from a loosely typed payload: HeroObj instances keyed by
 * string, the keys picked for battle, a refresh map, recruit counters and an sfx id. InitData
 * rebuilds a section only when its key is present (and, except for sfxId, non-null), so a partial
 * payload leaves the other sections as they were. AddHero replaces single heroes by key and keeps
 * the rest. TotalBattlePower and the count helpers read live values from the HeroObj entries at
 * call time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;

namespace DataObj
{
    public class HeroInfoObj
    {
        public Dictionary<string, HeroObj> HeroDic = new Dictionary<string, HeroObj>();
        /// <summary>
        /// Filled from the string keys of heroRefreshList, each parsed with Int32.Parse; a
        /// non-numeric key throws FormatException after the dictionary has already been cleared.
        /// </summary>
        public Dictionary<int, int> LastRefreshHeroDict = new Dictionary<int, int>();
        public IList<string> BattleHeroList = new List<string>();

        public string SfxId;

        public int FreeQuota; //免费次数
        public int GeneralQuota; //普通招募次数
        public int AdvanceQuota; //高级招募次数
        public int NextReFreshTime;

        public int TotalBattlePower
        {
            get
            {
                // Every key in BattleHeroList must also be in HeroDic, or the indexer throws
                // KeyNotFoundException; an empty battle list gives 0.
                return BattleHeroList.Sum(heroKey => HeroDic[heroKey].BattlePower);
            }
        }

        public void InitData(IDictionary data)
        {
            if (data == null)
                return;

            if (data.Contains("heroRefreshList") && data["heroRefreshList"] != null)
            {
                LastRefreshHeroDict.Clear();
                var heroList = data.GetValue<IDictionary<string, object>>("heroRefreshList");
                foreach (var hero in heroList)
                {
                    LastRefreshHeroDict[Int32.Parse(hero.Key)] = Convert.ToInt32(hero.Value);
                }
            }
            if (data.Contains("heroList") && data["heroList"] != null)
            {
                var heroList = data.GetValue<IDictionary<string, object>>("heroList");
                HeroDic.Clear();
                foreach (var hero in heroList)
                {
                    var h = new HeroObj();
                    h.InitData((IDictionary)hero.Value);
                    h.HeroKey = hero.Key;
                    HeroDic.Add(hero.Key, h);
                }
            }
            if (data.Contains("battleHeroList") && data["battleHeroList"] != null)
            {
                var battleHeroList = data.GetValue<IList<object>>("battleHeroList");
                BattleHeroList.Clear();
                foreach (var hero in battleHeroList)
                {
                    BattleHeroList.Add((string)hero);
                }
            }
            if (data.Contains("quota") && data["quota"] != null)
            {
                var heroData = data.GetValue<IDictionary>("quota");
                FreeQuota = heroData.GetValue<int>("free");
                GeneralQuota = heroData.GetValue<int>("general");
                AdvanceQuota = heroData.GetValue<int>("advance");
                NextReFreshTime = heroData.GetValue<int>("next");
            }
            if (data.Contains("sfxId"))
            {
                SfxId = data.GetValue<string>("sfxId");
            }
        }

        public void AddHero(IDictionary heroDict)
        {
            if (heroDict == null)
                return;

            // 合并武将数据，因为后端传过来的是部分数据，所以需要用添加修改的方式
            foreach (DictionaryEntry hero in heroDict)
            {
                var heroKey = (string)hero.Key;
                var h = new HeroObj();
                h.InitData((IDictionary)hero.Value);
                h.HeroKey = heroKey;
                // The indexer replaces the whole HeroObj with one built only from the incoming
                // entry, so fields absent from that partial entry start at defaults instead of
                // keeping old values; heroes not in heroDict stay.
                HeroDic[heroKey] = h;
            }
        }

        public int GetHeroQtyByQuality(int quality)
        {
            // Counts heroes at or above the threshold, e.g. qualities 2, 3 and 5 with quality 3
            // give 2.
            return HeroDic.Values.Sum(c=>c.Quality >= quality ? 1 : 0);
        }

        public int GetHeroQtyByLevel(int level)
        {
            return HeroDic.Values.Sum(c=>c.Level >= level ? 1 : 0);
        }
    }
}
