/*
 * Tracks two families of counters from StatObj. "CopyGarden" sums TotalSpGold and TotalSpNethgul.
 * Any other DataName sums the four ticket totals TotalTcSkill, TotalTcEquip, TotalTcHero and
 * TotalTcRune. OnStart sends the sum under a fixed name for its branch. CheckTask passes messages
 * through unchanged. GetProgressStr recomputes the same sum and caps it at DataValue.
 */
using System;
using TaskLib.Tasks;
using TaskLib;
using DataObj;
using Common;

namespace UI.TaskList.Handler
{
    public class AchieveCopyTaskHandler : SimpleTask
    {
        public AchieveCopyTaskHandler() : base() { }

        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;
            StatisticsObj obj = GlobalData.Player.StatObj;
            MessageData msg = new MessageData();
            // The comparison is ordinal and case-sensitive, so "copygarden" falls into the ticket
            // branch.
            if ("CopyGarden".Equals(DataName))
            {
                msg.DataName = "CopyGarden";
                // Convert.ToInt32 turns a null counter into 0 but throws on an empty string. For
                // example, 3 gold and 4 nethgul give "7".
                msg.DataValue = Convert.ToString(Convert.ToInt32(obj.TotalSpGold) + Convert.ToInt32(obj.TotalSpNethgul));
            }
            else
            {
                // Every DataName other than "CopyGarden" is sent as "CopyTicket", so the message
                // name can differ from the task's own DataName.
                msg.DataName = "CopyTicket";
                msg.DataValue = Convert.ToString(Convert.ToInt32(obj.TotalTcSkill) + Convert.ToInt32(obj.TotalTcEquip)
                    + Convert.ToInt32(obj.TotalTcHero) + Convert.ToInt32(obj.TotalTcRune));
            }
            FilterTask(MsgType, msg);
        }

        

        protected override bool CheckTask(MessageData msg)
        {
            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            string value = string.Empty;
            StatisticsObj obj = GlobalData.Player.StatObj; 
            if ("CopyGarden".Equals(DataName))
            {
                value = Convert.ToString(Convert.ToInt32(obj.TotalSpGold) + Convert.ToInt32(obj.TotalSpNethgul));
            }
            else
            {
                value = Convert.ToString(Convert.ToInt32(obj.TotalTcSkill) + Convert.ToInt32(obj.TotalTcEquip)
                     + Convert.ToInt32(obj.TotalTcHero) + Convert.ToInt32(obj.TotalTcRune));
            }
            if (string.IsNullOrEmpty(value))
            {
                value = "0";
            }
            // A sum of 12 against a target of 10 displays as "10" + join + "10".
            if (Convert.ToInt32(value) > Convert.ToInt32(DataValue))
            {
                value = DataValue;
            }

            return value + join + DataValue;
        }
    }
}
