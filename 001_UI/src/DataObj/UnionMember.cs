/*
 * Holds one union member's id, last login, name, level, grade in the union and VIP level, copied
 * from the keys present in a server dictionary.
 */
using System.Collections;
using Common;

namespace DataObj
{
    public class UnionMember
    {
        public string Id;
        public int LastLoginTime;
        public string Name;
        public int Level;
        public int UnionGrade;
        public int VipLevel;

        public UnionMember()
        {
        }

        public void InitData(IDictionary data)
        {
            // There is no null check, so data must not be null. Absent keys leave earlier values
            // in place.
            if (data.Contains("_id"))
                Id = data.GetValue<string>("_id");

            if (data.Contains("lastLoginTime"))
                LastLoginTime = data.GetValue<int>("lastLoginTime");

            if (data.Contains("name"))
                Name = data.GetValue<string>("name");

            if (data.Contains("level"))
                Level = data.GetValue<int>("level");

            if (data.Contains("unionGrade"))
                UnionGrade = data.GetValue<int>("unionGrade");

            // VipLevel is read from the key "vip".
            if (data.Contains("vip"))
                VipLevel = data.GetValue<int>("vip");
        }
    }
}
