/*
 * Inn building with only the shared name, type key and level.
 */
namespace DataObj
{
	public class InnObj : BuildingBaseObj
	{
		public InnObj() : base("酒馆", "inn")
		{
		}
	}
}
