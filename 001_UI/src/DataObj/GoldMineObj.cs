/*
 * Gold mine data. Besides the base level, it keeps the server's collect quota and next collect
 * time, and reads two alchemy factors from config on each InitData. The yield methods scale the
 * level's daily config output by a research tech rate.
 */
using Common;
using System.Collections;

namespace DataObj
{
	public class GoldMineObj : BuildingBaseObj
	{
		public int NextCollectTime;
		public int Quota;

		public GoldMineObj() : base("金矿", "goldmine")
		{
		}

		public float AlchemyMaxFactor { get; private set; }

		public float AlchemyMinFactor { get; private set; }

		public override void InitData(IDictionary data)
		{
			base.InitData(data);
			AlchemyMaxFactor = ConfigUtil.GetConfig<float>("main/hermetistUc");
			AlchemyMinFactor = ConfigUtil.GetConfig<float>("main/hermetistLc");
			if (data.Contains("collectQuota") && data["collectQuota"] != null)
			{
				IDictionary qutoDic = IDictionaryExtention.GetValue<IDictionary>(data, "collectQuota");
				object quotaObj = IDictionaryExtention.GetValue<object>(qutoDic, "quota");
				Quota = System.Convert.ToInt32(quotaObj);

				object nextObj = IDictionaryExtention.GetValue<object>(qutoDic, "next");
				NextCollectTime = System.Convert.ToInt32(nextObj);
			}
		}

		public int CurrentYield()
		{
			int baseYield = ConfigUtil.GetConfig<int>(string.Format("main/goldmineLvlDailyOutputMap/{0}", Level));
			NormalTechObj tech = GlobalData.Player.BuildingInfo.ResearchHall.GetTech(ResearchTechType.淘金术);
			// 每小时产量
			int yield = (int)((baseYield * (1 + tech.CurrRate)) / 24);
			return yield;
		}

		public int CurrentCollection()
		{
			int baseYield = ConfigUtil.GetConfig<int>(string.Format("main/goldmineLvlDailyOutputMap/{0}", Level));
			NormalTechObj tech = GlobalData.Player.BuildingInfo.ResearchHall.GetTech(ResearchTechType.掘金术);
			// A different tech is used here and the result is divided by 10. For example, base
			// 2400 and rate 0.25 give 300.
			int yield = (int)((baseYield * (1 + tech.CurrRate)) / 10);
			return yield;
		}
	}
}
