/*
 * Aggregates the player's seven building objects. Each is created once and filled in place from
 * server data. InitData sends each sub-dictionary, by its string key, to the matching building's
 * InitData. It reads the nested "buildings" map first and then the top-level keys, so a top-level
 * entry is applied last. GetBuildingByType maps the enum to these same instances. A static table
 * gives the building each type depends on.
 */
using System.Collections;
using System.Collections.Generic;
using Common;

namespace DataObj
{
	public class BuildingInfoObj
	{
		/// <summary>
		/// Values run from 1 to 7 in declaration order.
		/// </summary>
		public enum BuildingType
		{
			TownHall = 1,
			GoldMine,
			Inn,
			Blacksmith,
			TrainingHall,
			ResearchHall,
			Shop
		}

		public BuildingInfoObj()
		{
		}

		public TownHallObj TownHall = new TownHallObj();
		public InnObj Inn = new InnObj();
		public TrainingHallObj TrainingHall = new TrainingHallObj();
		public GoldMineObj GoldMine = new GoldMineObj();
		public ResearchHallObj ResearchHall = new ResearchHallObj();
		public BlackSmithObj Blacksmith = new BlackSmithObj();
		public ShopObj Shop = new ShopObj();
		/// <summary>
		/// Every entry maps to TownHall except TownHall itself, which maps to ResearchHall.
		/// </summary>
		private static IDictionary<BuildingType, BuildingType> BuildingDependence = new Dictionary<BuildingType, BuildingType>
		{
			{ BuildingType.TownHall, BuildingType.ResearchHall },
			{ BuildingType.GoldMine, BuildingType.TownHall },
			{ BuildingType.Inn, BuildingType.TownHall },
			{ BuildingType.Blacksmith, BuildingType.TownHall },
			{ BuildingType.TrainingHall, BuildingType.TownHall },
			{ BuildingType.ResearchHall, BuildingType.TownHall },
			{ BuildingType.Shop, BuildingType.TownHall }
		};

		public static BuildingType GetDependenceBuilding(BuildingType type)
		{
			// The indexer throws KeyNotFoundException for any value outside the seven members,
			// such as a cast 0.
			return BuildingDependence[type];
		}

		public BuildingBaseObj GetBuildingByType(BuildingType type)
		{
			// Stays null for any type the switch does not match.
			BuildingBaseObj buildingObj = null;
			switch (type)
			{
				case BuildingType.TownHall:
					buildingObj = TownHall;
					break;
				case BuildingType.GoldMine:
					buildingObj = GoldMine;
					break;
				case BuildingType.Inn:
					buildingObj = Inn;
					break;
				case BuildingType.Blacksmith:
					buildingObj = Blacksmith;
					break;
				case BuildingType.TrainingHall:
					buildingObj = TrainingHall;
					break;
				case BuildingType.ResearchHall:
					buildingObj = ResearchHall;
					break;
				case BuildingType.Shop:
					buildingObj = Shop;
					break;
			}
			return buildingObj;
		}

		public void InitData(IDictionary data)
		{
			if (data.Contains("buildings"))
			{
				// The nested map is read as string keys to dictionaries. Keys not named in the
				// switch are ignored.
				IDictionary<string, IDictionary> buildingList = IDictionaryExtention.GetValue<IDictionary<string, IDictionary>>(data, "buildings");
				foreach (KeyValuePair<string, IDictionary> dic in buildingList)
				{
					string key = dic.Key;
					switch (key)
					{
						case "blacksmith":
							Blacksmith.InitData(dic.Value);
							break;
						case "goldmine":
							GoldMine.InitData(dic.Value);
							break;
						case "trainingHall":
							TrainingHall.InitData(dic.Value);
							break;
						case "inn":
							Inn.InitData(dic.Value);
							break;
						case "townhall":
							TownHall.InitData(dic.Value);
							break;
						case "researchHall":
							ResearchHall.InitData(dic.Value);
							break;
						case "shop":
							Shop.InitData(dic.Value);
							break;
					}
				}
			}

			// These checks run after the nested loop. If a building appears in both places, its
			// InitData runs twice and the top-level call comes last.
			if (data.Contains("blacksmith"))
			{
				Blacksmith.InitData(IDictionaryExtention.GetValue<IDictionary>(data, "blacksmith"));
			}

			if (data.Contains("goldmine"))
			{
				GoldMine.InitData(IDictionaryExtention.GetValue<IDictionary>(data, "goldmine"));
			}

			if (data.Contains("trainingHall"))
			{
				TrainingHall.InitData(IDictionaryExtention.GetValue<IDictionary>(data, "trainingHall"));
			}

			if (data.Contains("inn"))
			{
				Inn.InitData(IDictionaryExtention.GetValue<IDictionary>(data, "inn"));
			}

			if (data.Contains("townhall"))
			{
				TownHall.InitData(IDictionaryExtention.GetValue<IDictionary>(data, "townhall"));
			}

			if (data.Contains("researchHall"))
			{
				ResearchHall.InitData(IDictionaryExtention.GetValue<IDictionary>(data, "researchHall"));
			}

			if (data.Contains("shop"))
			{
				Shop.InitData(IDictionaryExtention.GetValue<IDictionary>(data, "shop"));
			}
		}

		public override string ToString()
		{
			// The shop is not part of this string.
			return string.Format("town hall:{0},research hall:{1},inn:{2},training hall:{3},gold mine:{4},blacksmith:{5}", TownHall, ResearchHall, Inn, TrainingHall, GoldMine, Blacksmith);
		}
	}
}
