/*
 * Turns one outer round of the battle log, an array of arrays, into InnerRound objects, keeping
 * their order.
 */
using System.Collections;
using System.Collections.Generic;

namespace DataObj
{
    public class OutterRound
    {
        public List<InnerRound> InnerRounds { get; private set; }
        public OutterRound(IList outterLog)
        {
            InnerRounds = new List<InnerRound>();
            foreach (IList innerLog in outterLog)
            {
                InnerRound innerRound = new InnerRound(innerLog);
                InnerRounds.Add(innerRound);
            }
        }
    }
}
