namespace Common
{
    /// <summary>
    /// 属性类型
    /// </summary>
    public enum AttributeType
    {
        Unknown,
        Strength,       // 力量
        Agile,          // 敏捷
        Stamina,        // 耐力
        Intelligence,   // 智力
        Attack,         // 攻击
        Defense,        // 防御
        Hp,             // 生命
        BattlePower     // 战斗力
    }
}
