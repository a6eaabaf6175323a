/*
 * Six research technologies; their values 1 to 6 are their config ids.
 */
namespace DataObj
{
    /// <summary>
    /// 研究院科技，数值为科技id(main/techList的key)
    /// </summary>
    public enum ResearchTechType
    {
        进攻术 = 1,
        防御术 = 2,
        生命专精 = 3,
        淘金术 = 4,
        掘金术 = 5,
        招魂术 = 6
    }
}
