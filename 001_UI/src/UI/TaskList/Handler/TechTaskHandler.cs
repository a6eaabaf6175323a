/*
 * Tracks research tech levels. DataName selects a ResearchTechType by the text of its
 * GetHashCode(). Both OnStart and GetProgressStr then look up that tech's Level in the research
 * hall.
 */
using System;
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class TechTaskHandler : SimpleTask
    {
        public TechTaskHandler()
        {

        }

        public override void OnStart()
        {
            TaskLib.MessageData md = new TaskLib.MessageData();
            md.DataName = DataName;
            // The loop does not stop at a match, so if several members share the same hash text
            // the last one wins. No match leaves DataValue as the new message had it.
            foreach (DataObj.ResearchTechType tech in Enum.GetValues(typeof(DataObj.ResearchTechType)))
            {
                if (tech.GetHashCode().ToString().Equals(DataName))
                {
                    md.DataValue = Common.GlobalData.Player.BuildingInfo.ResearchHall.GetTech(tech).Level.ToString();
                }
            }
            GameLog.Log("TechTaskHandler OnStart: data name " + md.DataName + "， dtavalue " + md.DataValue);
            FilterTask(MsgType, md);
        }

        public override string GetProgressStr(string join)
        {
            var progress = string.Empty;
            // If no tech matches, progress stays empty and counts as zero below.
            foreach (DataObj.ResearchTechType tech in Enum.GetValues(typeof(DataObj.ResearchTechType)))
            {
                if (tech.GetHashCode().ToString().Equals(DataName))
                {
                    progress = Common.GlobalData.Player.BuildingInfo.ResearchHall.GetTech(tech).Level.ToString();
                }
            }
            if (string.IsNullOrEmpty(progress))
            {
                progress = "0";
            }
            // For example, a tech level of 4 with DataValue "3" and join "/" gives "3/3"; level 1
            // gives "1/3".
            if (Convert.ToInt32(progress) > Convert.ToInt32(DataValue))
            {
                progress = DataValue;
            }
            return progress + join + DataValue;
        }
    }
}
