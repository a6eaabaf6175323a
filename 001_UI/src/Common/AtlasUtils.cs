/*
 * Maps attribute keys to sprite names for icons. A public table is keyed by config strings, and a
 * private table is keyed by AttributeType and read through GetAttrIconByType. Both tables share
 * the same sprite names, and only the enum table has an entry for BattlePower.
 */
using System.Collections.Generic;
using Common;

namespace Common
{
    public class AtlasUtils
    {
        public static Dictionary<string, string> TypeConfigVal2AttrIconDict = new Dictionary<string, string>()
        {
            {"atk", "Icon_Attack"},
            {"def", "Icon_Defence"},
            {"hp", "Icon_Hp"},
            {"intelligence", "Icon_Intelligence"},
            {"stamina", "Icon_Stamina"},
            {"strength", "Icon_Strength"},
            {"agile", "Icon_Agility"}
        };

        private static readonly IDictionary<AttributeType, string> attrSpriteNameMap = new Dictionary<AttributeType, string>
        {
            {AttributeType.Attack, "Icon_Attack"},
            {AttributeType.Defense, "Icon_Defence"},
            {AttributeType.Hp, "Icon_Hp"},
            {AttributeType.Intelligence, "Icon_Intelligence"},
            {AttributeType.Stamina, "Icon_Stamina"},
            {AttributeType.Strength, "Icon_Strength"},
            {AttributeType.Agile, "Icon_Agility"},
            {AttributeType.BattlePower, "Icon_BattlePower"}
        };

        public static string GetAttrIconByType(AttributeType typeIcon)
        {
            // The indexer throws KeyNotFoundException for any type that has no entry.
            return attrSpriteNameMap[typeIcon];
        }
    }
}
