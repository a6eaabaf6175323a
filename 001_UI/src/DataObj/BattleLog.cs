/*
 * Top of the battle replay tree: the log is an array of arrays, and each inner array becomes an
 * OutterRound, which splits further into InnerRound and OneRound entries.
 */
using System.Collections;
using System.Collections.Generic;

namespace DataObj
{

    public class BattleLog
    {
        public List<OutterRound> OutterRounds { get; private set; }

        public BattleLog(IList battleLog)
        {
            this.OutterRounds = new List<OutterRound>();
            foreach (IList outterLog in battleLog)
            {
                OutterRound outterRound = new OutterRound(outterLog);
                this.OutterRounds.Add(outterRound);
            }
        }
    }
}
