/*
 * Parses a battle result in two stages. The static factory logs the raw dictionary as JSON, keeps
 * it, and at once copies the reward, grade and outcome fields plus the optional arena counters and
 * tower state. The bulky battle setup and round log stay unparsed until InitLog is called, so
 * callers that need the replay chain the two. OutterRounds works only after InitLog has found a
 * "battleLog" key.
 */
using System.Collections.Generic;
using System.Collections;
using Common;


namespace DataObj
{
    public class BattleResultObj
    {
        public bool FirstAttack;
        /// <summary>
        /// Initialized here so it is empty, not null, when the result has no reward items.
        /// </summary>
        public IDictionary<string, int> RewardItems = new Dictionary<string, int>();
        public int RewardGold;
        public int RewardPlayerExp;
        public int RewardHeroExp;
        public bool Result;
        public int BattleGrade;
        public BattleData BtlData;
        public BattleLog BtlLog;
        public ArenaDailyObj ArenaDailyObj;
        public TowerInfoObj TowerObj;

        /// <summary>
        /// Raw server dictionary, kept so that InitLog can parse the battle data and log later.
        /// </summary>
        private IDictionary _jsonData;

        /// <summary>
        /// Private so that every instance is created through NewResultWithoutLog.
        /// </summary>
        private BattleResultObj(IDictionary jsonData)
        {
            GameLog.Log(fastJSON.JSON.Instance.ToJSON(jsonData));
            this._jsonData = jsonData;
            InitData();
        }

        public List<OutterRound> OutterRounds
        {
            get { return BtlLog.OutterRounds; }
        }

        public static BattleResultObj NewResultWithoutLog(IDictionary data)
        {
            return new BattleResultObj(data);
        }

        /// <summary>
        /// Returns this so it can be chained onto the factory. Each call builds new BattleData and
        /// BattleLog objects; an absent key leaves the matching field as before, which is null on
        /// the first call.
        /// </summary>
        public BattleResultObj InitLog()
        {
            if (this._jsonData.Contains("battleData"))
            {
                this.BtlData = new BattleData(this._jsonData.GetValue<IDictionary>("battleData"));
            }
            if (this._jsonData.Contains("battleLog"))
            {
                this.BtlLog = new BattleLog(this._jsonData.GetValue<IList>("battleLog"));
            }
            return this;
        }

        private void InitData()
        {
            // A null dictionary is logged and leaves every field at its default.
            if(this._jsonData == null) {
                GameLog.LogError("NULL OBJECT");
                return;
            }
            if (this._jsonData.Contains("firstAttack"))
            {
                this.FirstAttack = this._jsonData.GetValue<bool>("firstAttack");
            }
            if (this._jsonData.Contains("rewardGold"))
            {
                this.RewardGold = this._jsonData.GetValue<int>("rewardGold");
            }
            // A key holding null is skipped, the same as a missing key.
            if (this._jsonData.Contains("rewardItems") && this._jsonData["rewardItems"] != null)
            {
                IDictionary data = this._jsonData.GetValue<IDictionary>("rewardItems");
                foreach (DictionaryEntry kv in data)
                {
                    // Keys are turned into strings and counts into ints, so a server entry 1001: 3
                    // is stored under "1001" with the value 3.
                    this.RewardItems[System.Convert.ToString(kv.Key)] = System.Convert.ToInt32(kv.Value);
                }
            }
            if (this._jsonData.Contains("rewardPlayerExp"))
            {
                this.RewardPlayerExp = this._jsonData.GetValue<int>("rewardPlayerExp");
            }
            if (this._jsonData.Contains("rewardHeroExp"))
            {
                this.RewardHeroExp = this._jsonData.GetValue<int>("rewardHeroExp");
            }
            if (this._jsonData.Contains("grade"))
            {
                this.BattleGrade = this._jsonData.GetValue<int>("grade");
            }
            if (this._jsonData.Contains("result"))
            {
                this.Result = this._jsonData.GetValue<bool>("result");
            }

            if (this._jsonData.Contains("arenaDr"))
            {
                this.ArenaDailyObj = new ArenaDailyObj();
                this.ArenaDailyObj.InitData(this._jsonData.GetValue<IDictionary>("arenaDr"));
            }

            if (this._jsonData.Contains("tower"))
            {
                this.TowerObj = new TowerInfoObj();
                this.TowerObj.InitData(this._jsonData.GetValue<IDictionary>("tower"));
            }
        }

    }
}
