/*
 * Research hall data. It creates one tech object per id in the configured tech list, then fills
 * the ones named in the server's "tech" map.
 */
using Common;
using System.Collections;
using System.Collections.Generic;

namespace DataObj
{
	public class ResearchHallObj : BuildingBaseObj
	{
		public Dictionary<string, NormalTechObj> TechDict = new Dictionary<string, NormalTechObj>();

		public ResearchHallObj() : base("研究院", "researchHall")
		{
		}

		public NormalTechObj GetTech(ResearchTechType type)
		{
			// The key is the enum's integer as a string. A type with no configured tech throws
			// KeyNotFoundException.
			return TechDict[((int)type).ToString()];
		}

		public override void InitData(System.Collections.IDictionary data)
		{
			base.InitData(data);
			IDictionary techConfigs = ConfigUtil.GetConfig<IDictionary>("main/techList");
			foreach (System.Collections.DictionaryEntry de in techConfigs)
			{
				string techId = (string)de.Key;
				if (!TechDict.ContainsKey(techId))
				{
					TechDict[techId] = new NormalTechObj() { Id = techId };
				}
			}
			if (data.Contains("tech"))
			{
				IDictionary techList = IDictionaryExtention.GetValue<IDictionary>(data, "tech");
				foreach (System.Collections.DictionaryEntry de in techList)
				{
					// Server tech ids that are not in the config list are skipped.
					if (TechDict.ContainsKey((string)de.Key))
					{
						TechDict[(string)de.Key].InitData((System.Collections.IDictionary)de.Value);
					}
				}
			}
		}
	}
}
