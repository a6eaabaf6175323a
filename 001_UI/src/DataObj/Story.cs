/*
 * Builds a story chapter and its ordered stages from configuration, then tracks each stage's
 * status to work out progress. `Story.NewStory` checks the id against
 * `StoryBattleObj.TotalStoryCount` before loading config entry id − 1. `Stage` reads its grade and
 * quota from the player's `StoryBattleObj`, so that object must be initialised before these
 * properties are read. `ActivateNextStage`, `CurrentProgress` and `CurrentStage` all depend on the
 * list order and on at most one stage being in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;

namespace DataObj
{
    public class Story
    {
        /// <summary>
        /// Story ids are 1-based while config entries are 0-based; for example, id 1 reads
        /// "story/0/name", "story/0/levelLimit" and "story/0/stages".
        /// </summary>
        private Story(int id)
        {
            Id = id;

            var robustId = Id - 1;

            Name = ConfigUtil.GetConfig<string>(string.Format("story/{0}/name", robustId));
            LevelLimit = ConfigUtil.GetConfig<int>(string.Format("story/{0}/levelLimit", robustId));
            
            Stages = new List<Stage>();

            var stages = ConfigUtil.GetConfig<List<object>>(string.Format("story/{0}/stages", robustId));

            // Each config element is cast to IDictionary by the foreach, so a non-dictionary
            // element throws InvalidCastException. Stage order follows config order, and
            // ActivateNextStage depends on that order.
            foreach (IDictionary stage in stages)
            {
                Stages.Add(Stage.NewStage(stage));
            }
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public int LevelLimit { get; private set; }

        public bool IsLimitedByLevel
        {
            // True while the player is below the limit; for example, limit 20 at level 19 is true,
            // and at level 20 it is false.
            get { return LevelLimit > GlobalData.Player.Level; }
        }

        public List<Stage> Stages { get; private set; }

        public Stage CurrentProgress
        {
            // Returns the last completed stage in list order, or null when none is completed.
            get { return Stages.LastOrDefault(p => p.Status == Stage.StageStatus.Completed); }
        }

        public Stage CurrentStage
        {
            // SingleOrDefault throws if two stages are InProgressing, so at most one stage may
            // hold that status.
            get { return Stages.SingleOrDefault(p => p.Status == Stage.StageStatus.InProgressing); }
        }

        public bool IsCompleted
        {
            // An empty stage list counts as completed, because 0 == 0.
            get { return Stages.Count(p => p.Status == Stage.StageStatus.Completed) == Stages.Count; }
        }

        public void ActivateNextStage()
        {
            if (CurrentProgress == null)
            {
                // With nothing completed, the first stage is activated; an empty stage list makes
                // this index throw.
                Stages[0].Status = Stage.StageStatus.InProgressing;
            }
            else
            {
                // For statuses [Completed, Completed, NotActivated], the last completed index is
                // 1, so stage 2 is activated. If every stage is completed, the index equals
                // Stages.Count and the indexer throws, so check IsCompleted before calling.
                var nextStageIdx = Stages.IndexOf(CurrentProgress) + 1;
                Stages[nextStageIdx].Status = Stage.StageStatus.InProgressing;
            }
        }

        public static Story NewStory(int id)
        {
            // TotalStoryCount is set by StoryBattleObj.InitData from the length of the "story"
            // config list. For example, with 5 stories, id 6 returns null instead of reading a
            // missing config entry.
            if (id > GlobalData.Player.StoryBattleObj.TotalStoryCount)
            {
                GameLog.Log("Congrats, all stories are complated");
                return null;
            }
            var st = new Story(id);
            return st;
        }
    }

    public class Stage
    {
        public enum StageStatus
        {
            NotActivated,
            InProgressing,
            Completed
        }

        private Stage(IDictionary stage)
        {
            Id = stage.GetValue<int>("id");
            Alias = stage.GetValue<string>("alias");
            Name = stage.GetValue<string>("name");
            StageType = stage.GetValue<int>("type");
            Exp = stage.GetValue<int>("exp");
            Gold = stage.GetValue<int>("gold");

            // RewardItems is filled only when StageType is positive; otherwise it stays null.
            if (StageType > 0)
            {
                var rewards = stage.GetValue<List<object>>("rewardItems").Select(p => Convert.ToString(p));
                RewardItems = rewards.Select(p => PopupWindows.RewardItemObj.CreateFromItem(p)).ToArray();
            }

            // New stages always start NotActivated; only Story.ActivateNextStage or direct
            // assignments to Status move them on.
            Status = StageStatus.NotActivated;
        }

        public int Id { get; private set; }
        public string Alias { get; private set; }
        public string Name { get; private set; }

        public int StageType { get; private set; }
        public int Exp { get; private set; }
        public int Gold { get; private set; }
        public PopupWindows.RewardItemObj[] RewardItems { get; private set; }

        public bool Completed
        {
            // Grade is positive only when Status is Completed and the stored grade is above 0, so
            // Completed and Status can disagree.
            get { return Grade > 0; }
        }

        public StageStatus Status { get; set; }
        /// <summary>
        /// For a completed stage, the StoryDtlObj lookup throws KeyNotFoundException if the player
        /// data has no entry for this stage Id.
        /// </summary>
        public int Grade { get { return Status == StageStatus.Completed ? GlobalData.Player.StoryBattleObj.StoryDtlObj[Id].Grade : 0; } }

        public int Quota
        {
            get
            {
                // A completed stage uses its stored per-stage quota; any other stage uses the
                // default quota list, indexed by StageType.
                return Status == StageStatus.Completed
                               ? GlobalData.Player.StoryBattleObj.StoryDtlObj[Id].Quota
                               : GlobalData.Player.StoryBattleObj.StageQuota[StageType];
            }
        }

        public static Stage NewStage(IDictionary stage)
        {
            return new Stage(stage);
        }
    }
}
