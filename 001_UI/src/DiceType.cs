/// <summary>
/// 骰子点数(数值即骰子面的序号)
/// </summary>
public enum DiceType
{
    绿剑 = 0,
    钻石 = 1,
    紫剑 = 2,
    熊爪 = 3,
    红心 = 4,
    金币 = 5
}
