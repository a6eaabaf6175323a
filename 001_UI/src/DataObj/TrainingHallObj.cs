/*
 * Computes training hall output from the level's daily config value, raised by a tech rate and a
 * VIP bonus.
 */
using Common;
using UnityEngine;

namespace DataObj
{
	public class TrainingHallObj : BuildingBaseObj
	{
		public TrainingHallObj() : base("训练场", "trainingHall")
		{
		}

		public int CurrOutput()
		{
			int baseOutput = ConfigUtil.GetConfig<int>("main/trainingHallDailyOutputMap/" + Level);
			double techRate = GlobalData.Player.BuildingInfo.ResearchHall.GetTech(ResearchTechType.招魂术).CurrRate;
			float vipExp = VipUtils.GetVipTraningHallExpMapNum();
			// For example, base 1000, tech 0.2 and VIP 0.1 give 1300, rounded to the nearest
			// integer.
			int currOutput = Mathf.RoundToInt((float)(baseOutput * (1 + techRate + vipExp)));
			return currOutput;
		}
	}
}
