/*
 * Parses the setup of one battle: both sides' fighting power, the enemy name and two battler
 * arrays. Entries of "battler1" become Player battlers on the left of a PairList, and entries of
 * "battler2" become Enemy battlers on the right; Players and Enemies expose those two sides.
 */
using System.Collections;
using System.Collections.Generic;
using Battle;
using Common;

namespace DataObj
{
    public class BattleData {
        public int FightingPower1 { get; private set; }
        public int FightingPower2 { get; private set; }
        public string EnemyName { get; private set; }
        public PairList<Battler, Battler> BPairList { get; private set; }

        /// <summary>
        /// There is no null or Contains guard here, so the dictionary must carry both battler
        /// arrays, and every element of each must be a dictionary.
        /// </summary>
        public BattleData(IDictionary battleData)
        {
            this.BPairList = new PairList<Battler, Battler>();
            this.FightingPower1 = battleData.GetValue<int>("fightingPower1");
            this.FightingPower2 = battleData.GetValue<int>("fightingPower2");
            this.EnemyName = battleData.GetValue<string>("battler2Name");
            List<object> btl1Data = battleData.GetValue<List<object>>("battler1");
            foreach (IDictionary battlerData in btl1Data)
            {
                Battler battler = new Battler(battlerData, Battler.BattlerType.Player);
                this.BPairList.AddLeft(battler);
            }
            List<object> btl2Data = battleData.GetValue<List<object>>("battler2");
            foreach (IDictionary battlerData in btl2Data)
            {
                Battler battler = new Battler(battlerData, Battler.BattlerType.Enemy);
                this.BPairList.AddRight(battler);
            }
        }

        public List<Battler> Players { get {return BPairList.Left;} }

        public List<Battler> Enemies { get { return BPairList.Right; } }
    }
}
