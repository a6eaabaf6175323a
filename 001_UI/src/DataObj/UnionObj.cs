/*
 * Holds a union's identity, leaders, funds, exp values and store from a server dictionary. It also
 * works out the local player's role by comparing `GlobalData.Player.Id` against the leader ids.
 * The store, tech and rune levels are recomputed from their exp on every read, while the union
 * level is stored and only derived from exp when the server sends none. `InitData` merges only the
 * keys present and replaces `UnionStore` whenever a "store" section arrives.
 */
using System.Collections;
using Common;

namespace DataObj
{
    public class UnionObj
    {
        public enum RoleTitle
        {
            President,
            VicePresident,
            Member,
        }
        
        public int UnionId;

        /// <summary>
        /// 会长的角色id
        /// </summary>
        public string PresidentId;
        /// <summary>
        /// 会长的姓名
        /// </summary>
        public string PresidentName;
        /// <summary>
        /// 副会长的角色id
        /// </summary>
        public string VicePresidentId;
        /// <summary>
        /// 副会长的姓名
        /// </summary>
        public string VicePresidentName;
        /// <summary>
        /// 军团等级
        /// </summary>
        public int Level;
        /// <summary>
        /// 成员人数
        /// </summary>
        public int MemberAmount;
        /// <summary>
        /// 军团主旨
        /// </summary>
        public string UnionAim;
        /// <summary>
        /// 军团公告
        /// </summary>
        public string UnionNotice;
        /// <summary>
        /// 军团名称
        /// </summary>
        public string UnionName;
        /// <summary>
        /// 军团经验值
        /// </summary>
        public int UnionExp;
        /// <summary>
        /// 军团资金
        /// </summary>
        public int UnionGoldAmount;
        /// <summary>
        /// 军团创建日期
        /// </summary>
        public int CreateDate;
        /// <summary>
        /// 对面板的自身捐献次数
        /// </summary>
        public IDictionary DonationQuota;

        /// <summary>
        /// The raw payload of the most recent InitData call, kept by reference.
        /// </summary>
        public IDictionary DictData;

        /// <summary>
        /// Only these exp values are stored; the matching level properties convert them through
        /// GlobalUtils on each access.
        /// </summary>
        public int UnionStoreExp;
        public int UnionTechExp;
        public int UnionRuneExp;
        public UnionStoreObj UnionStore;

        public UnionObj()
        {
        }

        public int UnionStoreLevel
        {
            // calc level by exp
            get { return GlobalUtils.GetUnionStoreLevelByExp(UnionStoreExp); }
        }

        public int UnionTechLevel
        {
            // calc level by exp
            get { return GlobalUtils.GetUnionTechLevelByExp(UnionTechExp); }
        }

        public int UnionRuneLevel
        {
            // calc level by exp
            get { return GlobalUtils.GetUnionRuneLevelByExp(UnionRuneExp); }
        }

        /// <summary>
        /// I am who in this union?
        /// </summary>
        public RoleTitle GetMyRoleTitle()
        {
            // President is checked first, so if one id matched both leader fields the player would
            // be reported as President.
            var myId = GlobalData.Player.Id;
            if (myId == PresidentId)
            {
                return RoleTitle.President;
            }
            if (myId == VicePresidentId)
            {
                return RoleTitle.VicePresident;
            }
            return RoleTitle.Member;
        }

        public bool AmIPresident
        {
            get { return GlobalData.Player.Id == PresidentId; }
        }

        public bool AmIVicePresident
        {
            get { return GlobalData.Player.Id == VicePresidentId; }
        }

        public void InitData(IDictionary data)
        {
            // There is no null check here, so data must not be null.
            DictData = data;

            if (data.Contains("_id"))
                UnionId = data.GetValue<int>("_id");

            if (data.Contains("president"))
                PresidentId = data.GetValue<string>("president");

            if (data.Contains("presidentM"))
                PresidentName = data.GetValue<string>("presidentM");

            if (data.Contains("vicePresident"))
                VicePresidentId = data.GetValue<string>("vicePresident");

            if (data.Contains("vicePresidentM"))
                VicePresidentName = data.GetValue<string>("vicePresidentM");

            if (data.Contains("memberAmount"))
                MemberAmount = data.GetValue<int>("memberAmount");

            if (data.Contains("aim"))
                UnionAim = data.GetValue<string>("aim");

            if (data.Contains("notice"))
                UnionNotice = data.GetValue<string>("notice");

            if (data.Contains("name"))
                UnionName = data.GetValue<string>("name");

            if (data.Contains("exp"))
                UnionExp = data.GetValue<int>("exp");

            // update level
            if (data.Contains("level"))
                Level = data.GetValue<int>("level");

            // Exp is read above, so a missing or non-positive "level" is derived from the new exp.
            // A positive Level from an earlier call is kept when "level" is absent.
            if (Level <= 0)
                RefreshLevel();

            if (data.Contains("vaultAmount"))
                UnionGoldAmount = data.GetValue<int>("vaultAmount");

            if (data.Contains("createDt"))
                CreateDate = data.GetValue<int>("createDt");

            // store exp, store level will calc by config
            if (data.Contains("store"))
            {
                var storeMap = data.GetValue<IDictionary>("store");
                if (storeMap.Contains("exp"))
                    UnionStoreExp = storeMap.GetValue<int>("exp");
                // A new store object replaces any previous one. If "items" is absent, its InitData
                // is never called and its own exp stays 0, so UnionStore.Level can differ from
                // UnionStoreLevel.
                UnionStore = new UnionStoreObj();
                if (storeMap.Contains("items"))
                    UnionStore.InitData(storeMap);
            }

            // tech exp, tech level will calc by config
            if (data.Contains("tech"))
            {
                var techMap = data.GetValue<IDictionary>("tech");
                if (techMap.Contains("exp"))
                    UnionTechExp = techMap.GetValue<int>("exp");
            }

            // rune exp, rune level will calc by config
            if (data.Contains("rune"))
            {
                var runeMap = data.GetValue<IDictionary>("rune");
                if (runeMap.Contains("exp"))
                    UnionRuneExp = runeMap.GetValue<int>("exp");
            }

            if (data.Contains("donationQuota"))
                DonationQuota = data.GetValue<IDictionary>("donationQuota");
        }

        public void RefreshLevel()
        {
            // Overwrites Level from UnionExp even when the server had sent an explicit level.
            Level = GlobalUtils.GetUnionLevelByExp(UnionExp);
        }
    }
}
