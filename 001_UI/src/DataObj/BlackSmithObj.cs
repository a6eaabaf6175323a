/*
 * Blacksmith building data. On top of the base level it keeps the last refreshed equipment list,
 * keyed by integer, plus the refresh quotas and the next refresh time.
 */
using Common;
using System.Collections;
using System.Collections.Generic;

namespace DataObj
{
	public class BlackSmithObj : BuildingBaseObj
	{
		public Dictionary<int, EquipObj> LastRefreshDict = new Dictionary<int, EquipObj>();
		public int FreeQuota;
		public int GeneralQuota;
		public int AdvanceQuota;
		public int NextRefreshTime;

		public BlackSmithObj() : base("铁匠铺", "blacksmith")
		{
		}

		public override void InitData(IDictionary data)
		{
			base.InitData(data);
			if (data.Contains("lastRefreshList") && data["lastRefreshList"] is IDictionary)
			{
				// The dictionary is cleared only when a new list arrives, so a payload without
				// "lastRefreshList" keeps the previous entries.
				LastRefreshDict.Clear();
				IDictionary lastDic = IDictionaryExtention.GetValue<IDictionary>(data, "lastRefreshList");
				foreach (DictionaryEntry de in lastDic)
				{
					EquipObj equip = new EquipObj();
					equip.InitData((IDictionary)de.Value);
					// Keys arrive as strings and are parsed to int, so a non-numeric key throws.
					LastRefreshDict[int.Parse((string)de.Key)] = equip;
				}
			}
			if (data.Contains("quota") && data["quota"] != null)
			{
				IDictionary quotaDic = IDictionaryExtention.GetValue<IDictionary>(data, "quota");
				FreeQuota = IDictionaryExtention.GetValue<int>(quotaDic, "free");
				GeneralQuota = IDictionaryExtention.GetValue<int>(quotaDic, "general");
				AdvanceQuota = IDictionaryExtention.GetValue<int>(quotaDic, "advance");
				NextRefreshTime = IDictionaryExtention.GetValue<int>(quotaDic, "next");
			}
		}
	}
}
