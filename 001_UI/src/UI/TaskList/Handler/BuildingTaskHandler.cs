/*
 * Tracks building levels. The task's DataName picks one of seven buildings, OnStart sends that
 * building's Level as text through FilterTask, and GetProgressStr shows the same level capped at
 * DataValue.
 */
using System;
using TaskLib;
using TaskLib.Tasks;

namespace UI.TaskList.Handler
{
    public class BuildingTaskHandler : SimpleTask
    {
        public BuildingTaskHandler()
        {
        }

        /// <summary>
        /// Names are matched case-sensitively, so "TownHall" matches nothing. An unmatched name
        /// still calls FilterTask, with DataValue left as the new MessageData had it.
        /// </summary>
        public override void OnStart()
        {
            var md = new MessageData();
            md.DataName = DataName;
            switch (DataName)
            {
                case "blacksmith":
                    md.DataValue = Common.GlobalData.Player.BuildingInfo.Blacksmith.Level.ToString();
                    break;
                case "goldmine":
                    md.DataValue = Common.GlobalData.Player.BuildingInfo.GoldMine.Level.ToString();
                    break;
                case "trainingHall":
                    md.DataValue = Common.GlobalData.Player.BuildingInfo.TrainingHall.Level.ToString();
                    break;
                case "inn":
                    md.DataValue = Common.GlobalData.Player.BuildingInfo.Inn.Level.ToString();
                    break;
                case "townhall":
                    md.DataValue = Common.GlobalData.Player.BuildingInfo.TownHall.Level.ToString();
                    break;
                case "researchHall":
                    md.DataValue = Common.GlobalData.Player.BuildingInfo.ResearchHall.Level.ToString();
                    break;
                case "shop":
                    md.DataValue = Common.GlobalData.Player.BuildingInfo.Shop.Level.ToString();
                    break;
            }
            FilterTask(MsgType, md);
        }

        /// <summary>
        /// Reads the level again from GlobalData rather than using the value OnStart sent, so each
        /// call reflects the level at that moment.
        /// </summary>
        public override string GetProgressStr(string join)
        {
            var progress = string.Empty;
            // The case list must stay the same as the one in OnStart. An unmatched name leaves
            // progress empty, which counts as zero below.
            switch (DataName)
            {
                case "blacksmith":
                    progress = Common.GlobalData.Player.BuildingInfo.Blacksmith.Level.ToString();
                    break;
                case "goldmine":
                    progress = Common.GlobalData.Player.BuildingInfo.GoldMine.Level.ToString();
                    break;
                case "trainingHall":
                    progress = Common.GlobalData.Player.BuildingInfo.TrainingHall.Level.ToString();
                    break;
                case "inn":
                    progress = Common.GlobalData.Player.BuildingInfo.Inn.Level.ToString();
                    break;
                case "townhall":
                    progress = Common.GlobalData.Player.BuildingInfo.TownHall.Level.ToString();
                    break;
                case "researchHall":
                    progress = Common.GlobalData.Player.BuildingInfo.ResearchHall.Level.ToString();
                    break;
                case "shop":
                    progress = Common.GlobalData.Player.BuildingInfo.Shop.Level.ToString();
                    break;
            }
            if (string.IsNullOrEmpty(progress))
            {
                progress = "0";
            }
            // Caps progress at the goal. For DataName "inn" with Inn at level 5, DataValue "3" and
            // join "/", the result is "3/3"; Inn at level 2 gives "2/3". A DataValue that
            // Convert.ToInt32 cannot parse throws here.
            if (Convert.ToInt32(progress) > Convert.ToInt32(DataValue))
            {
                progress = DataValue;
            }
            return progress + join + DataValue;
        }
    }
}
