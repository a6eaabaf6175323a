/*
 * Town hall building with only the shared name, type key and level.
 */
namespace DataObj
{
	public class TownHallObj : BuildingBaseObj
	{
		public TownHallObj() : base("大本营", "townhall")
		{
		}
	}
}
