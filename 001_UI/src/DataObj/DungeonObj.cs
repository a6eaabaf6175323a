/*
 * Holds one entry read from a dictionary entry. The entry's key becomes actKey, and its value
 * dictionary supplies dates, texts, a limit and a clickable flag. Fields missing from the value
 * keep their previous contents.
 */
using System.Collections;
using Common;

namespace DataObj
{
	public class DungeonObj
	{
		public string actKey;
		public string startDt;
		public string endDt;
		public string name;
		public string desc;
		public string afp;
		public string help;
		public int limit;
		public bool clickable;

		public DungeonObj()
		{
		}

		public void InitData(DictionaryEntry data)
		{
			// The key is stored before the value check, so actKey is set even when the value is
			// not a dictionary and the method returns early.
			actKey = data.Key.ToString();

			IDictionary dataDict = data.Value as IDictionary;
			if (dataDict == null)
			{
				return;
			}

			if (dataDict.Contains("startDt"))
			{
				startDt = IDictionaryExtention.GetValue<string>(dataDict, "startDt");
			}
			if (dataDict.Contains("endDt"))
			{
				endDt = IDictionaryExtention.GetValue<string>(dataDict, "endDt");
			}
			if (dataDict.Contains("name"))
			{
				name = IDictionaryExtention.GetValue<string>(dataDict, "name");
			}
			if (dataDict.Contains("desc"))
			{
				desc = IDictionaryExtention.GetValue<string>(dataDict, "desc");
			}
			if (dataDict.Contains("afp"))
			{
				afp = IDictionaryExtention.GetValue<string>(dataDict, "afp");
			}
			if (dataDict.Contains("help"))
			{
				help = IDictionaryExtention.GetValue<string>(dataDict, "help");
			}
			if (dataDict.Contains("limit"))
			{
				limit = IDictionaryExtention.GetValue<int>(dataDict, "limit");
			}
			if (dataDict.Contains("clickable"))
			{
				clickable = IDictionaryExtention.GetValue<bool>(dataDict, "clickable");
			}
		}
	}
}
