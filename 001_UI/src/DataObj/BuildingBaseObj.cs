/*
 * Shared base for building data: a display name and type key set by each subclass, and a level
 * read from server data.
 */
using System;
using System.Collections;
using Common;

namespace DataObj
{
	public class BuildingBaseObj
	{
		public string Type;
		public string Name;
		private int _level;

		protected BuildingBaseObj(string name, string buildingType)
		{
			Name = name;
			Type = buildingType;
		}

		public int Level
		{
			get
			{
				// Level never reads below 1, so a missing or zero level shows as 1.
				return Math.Max(_level, 1);
			}

			set
			{
				_level = value;
			}
		}

		public virtual void InitData(IDictionary data)
		{
			if (data.Contains("level"))
			{
				Level = IDictionaryExtention.GetValue<int>(data, "level");
			}
		}

		public void LevelUp()
		{
			// This goes through the clamped getter, so a stored 0 becomes 2, not 1.
			Level++;
		}

		public override string ToString()
		{
			return string.Format("level:{0},buildingType:{1}", Level, Type);
		}
	}
}
