/*
 * Holds the player's tower progress, reset quota and reset count from the "dr" sub-dictionary,
 * plus the highest available floor from "maxFloorN". It also compares progress against that floor.
 */
using System.Collections;
using Common;

namespace DataObj
{
    public class TowerInfoObj
    {
        public int Progress;
        public int ResetTowerQuota;
        public int ResetTowerTimes;
        public int MaxFloor;
        
        public TowerInfoObj()
        {
        }

        public void InitData(IDictionary data)
        {
            if (data == null)
                return;

            if (data.Contains("dr") && data["dr"]!=null)
            {
                var dr = data.GetValue<IDictionary>("dr");
                // These three reads have no Contains checks, so each one takes GetValue's result
                // for a missing key.
                Progress = dr.GetValue<int>("progress");
                ResetTowerQuota = dr.GetValue<int>("resetTowerQuota");
                ResetTowerTimes = dr.GetValue<int>("resetTowerTimes");
            }

            if (data.Contains("maxFloorN"))
                MaxFloor = data.GetValue<int>("maxFloorN");
        }

        /// <summary>
        /// 遗迹是否已经达到可挑战的最高楼层
        /// </summary>
        public bool IsReachedMaxFloor()
        {
            // Exact equality: both fields default to 0, which gives true before any data arrives,
            // and a Progress beyond MaxFloor gives false.
            return MaxFloor == Progress;
        }
    }
}
