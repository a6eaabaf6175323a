/*
 * Decides whether every stage of a story has been cleared with at least a given grade. The story
 * id comes from DataName and the required grade from DataValue. Both CheckTask and GetProgressStr
 * build the story with Story.NewStory and look up each stage's result in
 * StoryBattleObj.StoryDtlObj by stage Id. CheckTask reports all-or-nothing. GetProgressStr counts
 * the qualifying stages out of the story's total.
 */
using System;
using TaskLib.Tasks;
using TaskLib;
using Common;
using DataObj;

namespace UI.TaskList.Handler
{
    public class AchieveBattleTaskHandler : SimpleTask
    {
        public AchieveBattleTaskHandler() : base() { }

        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;

            MessageData msg = new MessageData();
            msg.DataName = DataName;

            FilterTask(MsgType, msg);
        }

        protected override bool CheckTask(MessageData msg)
        {
            msg.DataName = DataName;
            int grade = Convert.ToInt32(DataValue);
            Story story = Story.NewStory(Convert.ToInt32(DataName));
            // check starts false, so a story with no stages reports "0".
            bool check = false;
            foreach (Stage stage in story.Stages)
            {
                // A stage with no recorded result fails the whole story at once, and the loop
                // stops.
                if (!GlobalData.Player.StoryBattleObj.StoryDtlObj.ContainsKey(stage.Id))
                {
                    check = false;
                    break;
                }
                StoryBattleDtlObj dtl = GlobalData.Player.StoryBattleObj.StoryDtlObj[stage.Id];
                if (dtl.Grade >= grade)//过关
                {
                    check = true;
                }
                else
                {
                    check = false;
                    break;
                }
            }
            // On success the message carries DataValue, the grade itself. For example, with grade
            // 3 and stages at grades 3 and 2, check ends false and "0" is sent.
            msg.DataValue = check ? DataValue : "0";

            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            int grade = Convert.ToInt32(DataValue);
            Story story = Story.NewStory(Convert.ToInt32(DataName));
            int count = 0;

            // Unlike CheckTask, this loop does not stop at the first miss; it counts every
            // qualifying stage.
            foreach (Stage stage in story.Stages)
            {
                if (GlobalData.Player.StoryBattleObj.StoryDtlObj.ContainsKey(stage.Id))
                {
                    StoryBattleDtlObj dtl = GlobalData.Player.StoryBattleObj.StoryDtlObj[stage.Id];
                    if (dtl.Grade >= grade)
                    {
                        ++count;
                    }
                }
            }

            // The total shown is the stage count, not DataValue, because DataValue holds the grade
            // here. With 5 stages and 3 at the required grade, the result is "3" + join + "5".
            int value = story.Stages.Count;
            if (count > value)
            {
                count = value;
            }
            return count + join + value;
        }
    }
}
