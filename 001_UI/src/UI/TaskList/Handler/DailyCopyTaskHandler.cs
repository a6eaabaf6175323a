/*
 * Checks daily counts chosen by DataName. OnStart works out the count for that name and sends it
 * through FilterTask, and GetProgressStr recomputes the same count and shows it capped at
 * DataValue. Six of the names map to one StatObj field each, while CopyGarden and CopyTicket add
 * several fields together.
 */
using System;
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class DailyCopyTaskHandler : SimpleTask
    {
        public DailyCopyTaskHandler()
        {

        }

        /// <summary>
        /// The ifs are separate rather than chained, but the names are distinct, so at most one
        /// branch runs. An unmatched name sends md with no name or value set here.
        /// </summary>
        public override void OnStart()
        {
            if (string.IsNullOrEmpty(DataName)) return;

            DataObj.StatisticsObj player_statObj = Common.GlobalData.Player.StatObj;
            TaskLib.MessageData md = new TaskLib.MessageData();
            if ("CopyGarden".Equals(DataName))
            {
                md.DataName = "CopyGarden";
                // Convert.ToInt32 turns a null field into 0 and throws on non-numeric text, so a
                // missing total counts as zero in the sum. For example, SpGold "3" and SpNethgul
                // "2" give "5".
                md.DataValue = Convert.ToString(Convert.ToInt32(player_statObj.DailyTotalSpGold) + Convert.ToInt32(player_statObj.DailyTotalSpNethgul));
            }
            if ("CopyGold".Equals(DataName))
            {
                md.DataName = "CopyGold";
                md.DataValue = player_statObj.DailyTotalSpGold;
            }
            if ("CopyNethgul".Equals(DataName))
            {
                md.DataName = "CopyNethgul";
                md.DataValue = player_statObj.DailyTotalSpNethgul;
            }
            if ("CopyTicket".Equals(DataName))
            {
                md.DataName = "CopyTicket";
                // Sums all four Tc totals: Equip "1", Hero "2", Skill "0" and Rune "4" give "7".
                md.DataValue = Convert.ToString(Convert.ToInt32(player_statObj.DailyTotalTcEquip) + Convert.ToInt32(player_statObj.DailyTotalTcHero) + Convert.ToInt32(player_statObj.DailyTotalTcSkill) + Convert.ToInt32(player_statObj.DailyTotalTcRune));
            }
            if ("CopyHero".Equals(DataName))
            {
                md.DataName = "CopyHero";
                md.DataValue = player_statObj.DailyTotalTcHero;
            }
            if ("CopyRune".Equals(DataName))
            {
                md.DataName = "CopyRune";
                md.DataValue = player_statObj.DailyTotalTcRune;
            }
            if ("CopySkill".Equals(DataName))
            {
                md.DataName = "CopySkill";
                md.DataValue = player_statObj.DailyTotalTcSkill;
            }
            if ("CopyEquip".Equals(DataName))
            {
                md.DataName = "CopyEquip";
                md.DataValue = player_statObj.DailyTotalTcEquip;
            }
            FilterTask(MsgType, md);
        }

        protected override bool CheckTask(TaskLib.MessageData msg)
        {
            GameLog.Log(string.Format("DailyCopyTaskHandler DataName: {0}, DataValue: {1}", msg.DataName, msg.DataValue));
            return base.CheckTask(msg);
        }

        public override string GetProgressStr(string join)
        {
            DataObj.StatisticsObj player_statObj = Common.GlobalData.Player.StatObj;
            // Starts from Conditions.quantity, so a DataName matching none of the eight names
            // shows that quantity instead of a stat.
            var progress = Convert.ToString(Conditions.quantity);
            if ("CopyGarden".Equals(DataName))
            {
                progress = Convert.ToString(Convert.ToInt32(player_statObj.DailyTotalSpGold) + Convert.ToInt32(player_statObj.DailyTotalSpNethgul));
            }
            if ("CopyGold".Equals(DataName))
            {
                progress = player_statObj.DailyTotalSpGold;
            }
            if ("CopyNethgul".Equals(DataName))
            {
                progress = player_statObj.DailyTotalSpNethgul;
            }
            if ("CopyTicket".Equals(DataName))
            {
                progress = Convert.ToString(Convert.ToInt32(player_statObj.DailyTotalTcEquip) + Convert.ToInt32(player_statObj.DailyTotalTcHero) + Convert.ToInt32(player_statObj.DailyTotalTcSkill) + Convert.ToInt32(player_statObj.DailyTotalTcRune));
            }
            if ("CopyHero".Equals(DataName))
            {
                progress = player_statObj.DailyTotalTcHero;
            }
            if ("CopyRune".Equals(DataName))
            {
                progress = player_statObj.DailyTotalTcRune;
            }
            if ("CopySkill".Equals(DataName))
            {
                progress = player_statObj.DailyTotalTcSkill;
            }
            if ("CopyEquip".Equals(DataName))
            {
                progress = player_statObj.DailyTotalTcEquip;
            }
            if (string.IsNullOrEmpty(progress))
            {
                progress = "0";
            }
            // Caps the shown count at the goal. A CopyTicket sum of "7" with DataValue "5" and
            // join "/" gives "5/5"; a count of "2" gives "2/5".
            if (Convert.ToInt32(progress) > Convert.ToInt32(DataValue))
            {
                progress = DataValue;
            }
            return progress + join + DataValue;
        }
    }
}
