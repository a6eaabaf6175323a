/*
 * Turns one inner round of the battle log, an array of dictionaries, into OneRound objects in the
 * same order.
 */
using System.Collections;
using System.Collections.Generic;

namespace DataObj
{
    public class InnerRound
    {
        public List<OneRound> OneRounds { get; private set; }

        public InnerRound(IList innerLog)
        {
            OneRounds = new List<OneRound>();
            foreach (IDictionary oneRoundDict in innerLog)
            {
                OneRound oneRound = new OneRound(oneRoundDict);
                OneRounds.Add(oneRound);
            }
        }
    }

}
