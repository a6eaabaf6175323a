/*
 * Holds one story stage's grade and today's remaining quota. It falls back to a configured
 * per-stage quota when the server map has no entry for the current server date. Id must be set
 * before calling InitData.
 */
using System;
using System.Collections;
using Common;

namespace DataObj
{
    public class StoryBattleDtlObj
    {
        public int Id;
        public int Grade;
        public int Quota;

        public StoryBattleDtlObj()
        {
        }

        public void InitData(IDictionary data)
        {
            if(data.Contains("grade"))
                Grade = data.GetValue<int>("grade");

            if (data.Contains("quota"))
            {
                var quotaMap = data.GetValue<IDictionary>("quota");
                var serverTime = GlobalUtils.GetServerDateTime();
                // The quota map is keyed by the server date formatted as two-digit year, month and
                // day; entries for other days are ignored.
                var currentDateIdxStr = serverTime.ToString("yyMMdd");
                Quota = quotaMap.Contains(currentDateIdxStr)
                                ? quotaMap.GetValue<int>(currentDateIdxStr)
                                : ConfigUtil.GetConfig<int>("main/storyBattleQuotaMap/" + Id);
            }
        }
    }
}
