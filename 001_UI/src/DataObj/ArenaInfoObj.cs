/*
 * Builds the arena overview from one dictionary. Scalar rank values are copied when present, the
 * "rankList" array becomes a list of player summaries, and the "dr" sub-dictionary becomes an
 * ArenaDailyObj.
 */
using Common.Linq;
using System.Collections.Generic;
using System.Collections;
using Common;

namespace DataObj
{
	public class ArenaInfoObj {
		
		public List<ArenaPlayerSummaryObj> RankList;
		public int PlayerRank;
		public int BestRank;
		public string BestRankDt;
		public int RewardRank;
		public int LastFetchRewardDate;

        public ArenaDailyObj ArenaDaily;
		
		public ArenaInfoObj (){}
		
		public void InitData(IDictionary data)
		{
			if(data == null) {
				return;
			}
			
			if(data.Contains("playerRank")) {
				this.PlayerRank = data.GetValue<int>("playerRank");
			}
			
			// The "bestScore" key feeds BestRank.
			if(data.Contains("bestScore")) {
				this.BestRank = data.GetValue<int>("bestScore");
			}
			
			if(data.Contains("bestScore")) {
				this.BestRankDt = data.GetValue<string>("bestScoreDt");
			}
			
			if(data.Contains("rewardRank")){
				this.RewardRank = data.GetValue<int>("rewardRank");
			}
			
			// The type test skips a rankList that is not an array, leaving RankList as it was.
			// Every element must be a dictionary, since each is cast to IDictionary and parsed
			// into its own summary object, and the server's order is kept.
			if(data.Contains("rankList") && data["rankList"] is IList) {
				this.RankList = data.GetValue<IList<object>>("rankList").Select( dict => {
					ArenaPlayerSummaryObj obj = new ArenaPlayerSummaryObj();
					obj.InitData((IDictionary)dict);
					return obj;
				}).ToList();
			}
			
			if(data.Contains("lastFetchRewardDate")) {
				this.LastFetchRewardDate = data.GetValue<int>("lastFetchRewardDate");
			}

            // A fresh ArenaDailyObj is created on each call, so counters from an earlier call are
            // not carried over.
            if (data.Contains("dr"))
            {
                this.ArenaDaily = new ArenaDailyObj();
                this.ArenaDaily.InitData(data.GetValue<IDictionary>("dr"));
            }
		}

    }
}
