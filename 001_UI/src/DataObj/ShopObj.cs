/*
 * Shop building data: level, the last refreshed items keyed by integer, and the last refresh time.
 */
using Common;
using System.Collections;
using System.Collections.Generic;

namespace DataObj
{
	public class ShopObj : BuildingBaseObj
	{
		public Dictionary<int, ShopItemObj> LastRefreshDict = new Dictionary<int, ShopItemObj>();

		public int LastRefreshTime;

		public ShopObj()
			: base("神秘商店", "shop")
		{
		}

		public override void InitData(IDictionary data)
		{
			// A null input returns before the base call, so even the level stays unchanged.
			if (data == null)
			{
				return;
			}
			base.InitData(data);
			if (data.Contains("lastRefreshList") && data["lastRefreshList"] is IDictionary)
			{
				IDictionary listDic = IDictionaryExtention.GetValue<IDictionary>(data, "lastRefreshList");
				// The dictionary is not cleared, so keys missing from a new list keep their old
				// items while matching keys are replaced.
				foreach (DictionaryEntry de in listDic)
				{
					int key = System.Convert.ToInt32(de.Key);
					ShopItemObj shopItem = new ShopItemObj() { Key = key };
					shopItem.InitData((IDictionary)de.Value);
					LastRefreshDict[key] = shopItem;
				}
			}
			if (data.Contains("lastRefreshTime"))
			{
				LastRefreshTime = IDictionaryExtention.GetValue<int>(data, "lastRefreshTime");
			}
		}
	}
}
