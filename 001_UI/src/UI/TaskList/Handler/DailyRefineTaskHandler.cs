/*
 * Checks daily equipment refining. DataName "Quantity" selects DailyTotalRefineEquip and "Pay"
 * selects DailyTotalRefineEquipPay. OnStart sends the matching total through FilterTask, and
 * GetProgressStr shows it capped at DataValue.
 */
using System;
using TaskLib;
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class DailyRefineTaskHandler : SimpleTask
    {
        public DailyRefineTaskHandler()
        {

        }

        /// <summary>
        /// Any other non-empty DataName still calls FilterTask, with no name or value set on the
        /// message here.
        /// </summary>
        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;

            DataObj.StatisticsObj player_statObj = Common.GlobalData.Player.StatObj;
            var md = TaskLib.MessageData.NewInstance();
            if ("Quantity".Equals(DataName))
            {
                md.DataName = "Quantity";
                md.DataValue = player_statObj.DailyTotalRefineEquip;
            }
            if ("Pay".Equals(DataName))
            {
                md.DataName = "Pay";
                md.DataValue = player_statObj.DailyTotalRefineEquipPay;
            }

            FilterTask(MsgType, md);
        }

        public override string GetProgressStr(string join)
        {
            DataObj.StatisticsObj player_statObj = Common.GlobalData.Player.StatObj;
            var progress = string.Empty;
            if ("Quantity".Equals(DataName))
            {
                progress = player_statObj.DailyTotalRefineEquip;
            }
            if ("Pay".Equals(DataName))
            {
                progress = player_statObj.DailyTotalRefineEquipPay;
            }
            if (string.IsNullOrEmpty(progress))
            {
                progress = "0";
            }
            // For example, a Pay total of "9" with DataValue "6" and join "/" gives "6/6"; an
            // unmatched name or an empty total shows "0/6".
            if (Convert.ToInt32(progress) > Convert.ToInt32(DataValue))
            {
                progress = DataValue;
            }
            return progress + join + DataValue;
        }
    }
}
