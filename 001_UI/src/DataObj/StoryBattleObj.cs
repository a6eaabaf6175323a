/*
 * Holds the player's story progress and the per-stage details for every stage reported by the
 * server. `InitData` always loads config-derived values first, then merges optional server fields.
 * It builds a `StoryBattleDtlObj` for each "detail" entry, and `Stage.Grade` and `Stage.Quota`
 * later look these up by stage id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;

namespace DataObj
{
    public class StoryBattleObj
    {
        public int Progress;
        public int TotalStoryCount;
        public int DialogProgress;
        public int AfpPerStage;
        public List<int> StageQuota;

        public IDictionary<int, StoryBattleDtlObj> StoryDtlObj = new Dictionary<int, StoryBattleDtlObj>();

        public StoryBattleObj()
        {
        }

        public void InitData(IDictionary data)
        {
            // Config values load before the null check, so they are set even when there is no
            // player data.
            AfpPerStage = ConfigUtil.GetConfig<int>("main/storyBattleAfp");
            TotalStoryCount = ConfigUtil.GetConfig<IList>("story").Count;
            StageQuota =
                    ConfigUtil.GetConfig<List<object>>("main/storyStageQuota")
                              .Select(p => Convert.ToInt32(p))
                              .ToList();

            if (data == null)
                return;

            if (data.Contains("progress"))
                Progress = data.GetValue<int>("progress");

            if (data.Contains("detail"))
            {
                var detail = data.GetValue<IDictionary>("detail");
                foreach (DictionaryEntry entry in detail)
                {
                    // Detail keys arrive as strings or boxed numbers and are converted to int; Id
                    // is assigned before InitData because the quota fallback reads it.
                    var storyDtlObj = new StoryBattleDtlObj { Id = Convert.ToInt32(entry.Key) };
                    storyDtlObj.InitData((IDictionary) entry.Value);
                    // Existing entries are overwritten by id, but entries missing from this
                    // payload are kept.
                    StoryDtlObj[storyDtlObj.Id] = storyDtlObj;
                }
            }

            if (data.Contains("dialogProgress"))
                DialogProgress = data.GetValue<int>("dialogProgress");
        }

        public bool ShouldShowDialog
        {
            get
            {
                // Re-reads the config list on every access. For example, with conf [3, 5],
                // Progress 2 and DialogProgress 2, nextIdx is 3 and the result is true; once
                // DialogProgress reaches 3 it is false.
                var conf = ConfigUtil.GetConfig<List<object>>("main/storyBattleDialogConf")
                          .Select(p => Convert.ToInt32(p)).ToList();
                var nextIdx = Progress + 1;
                return conf.Contains(nextIdx) && DialogProgress < nextIdx;
            }
        }
    }
}
