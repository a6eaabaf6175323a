/*
 * Holds a friend's id, level, VIP level, name and fight power, read from a server dictionary. A
 * null dictionary leaves every field unchanged.
 */
using Common;
using System.Collections;

namespace DataObj
{
	public class FriendObj
	{
		public string Id;
		public int Level;
		public int Vip;
		public string Name;
		public string FightPower;

		public FriendObj()
		{
		}

		public void InitData(IDictionary data)
		{
			if (data == null)
			{
				return;
			}
			if (data.Contains("id"))
			{
				Id = IDictionaryExtention.GetValue<string>(data, "id");
			}
			// "_id" is read after "id", so when both are present the "_id" value wins.
			if (data.Contains("_id"))
			{
				Id = IDictionaryExtention.GetValue<string>(data, "_id");
			}
			if (data.Contains("level"))
			{
				Level = IDictionaryExtention.GetValue<int>(data, "level");
			}
			if (data.Contains("vip"))
			{
				Vip = IDictionaryExtention.GetValue<int>(data, "vip");
			}
			if (data.Contains("name"))
			{
				Name = IDictionaryExtention.GetValue<string>(data, "name");
			}
			if (data.Contains("fightPower"))
			{
				// Fight power is read as a string, not a number.
				FightPower = IDictionaryExtention.GetValue<string>(data, "fightPower");
			}
		}
	}
}
