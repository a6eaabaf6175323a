/*
 * Holds the player's lifetime and daily activity counters exactly as strings from a server
 * payload, with no parsing. `InitData` reads two optional sub-dictionaries in order: "statis"
 * feeds the Total* fields and "daily" feeds the Daily* fields. Each field is assigned only when
 * its key is present, so repeated calls merge new values over old ones. A field whose key never
 * arrives stays null.
 */
using System.Collections;
using Common;

namespace DataObj
{
    public class StatisticsObj
    {
        /// <summary>
        /// Counters are kept as raw strings, so callers must convert them before doing arithmetic
        /// or comparisons.
        /// </summary>
        public string TotalArenaBattle;
        public string TotalArenaWin;
        /// <summary>
        /// Filled from key "successiveArenaWin", which has no "total" prefix; TotalSuccessReaveWin
        /// likewise comes from "successReaveWin".
        /// </summary>
        public string TotalSuccessiveArenaWin;
        public string TotalCombineRune;
        public string TotalRefineEquip;
        public string TotalRefineEquipPay;
        public string TotalReaveBattle;
        public string TotalReaveWin;
        public string TotalSuccessReaveWin;
        public string TotalSpGold;
        public string TotalSpNethgul;
        public string TotalTowerWin;
        /// <summary>
        /// The five TotalItem fields map to keys of the form "total_ITEM-" plus the same number.
        /// Adding another item needs both a field and its own Contains/GetValue pair in InitData.
        /// </summary>
        public string TotalItem27000;
        public string TotalItem27001;
        public string TotalItem27002;
        public string TotalItem27003;
        public string TotalItem27004;
        public string TotalTcRune;
        public string TotalTcHero;
        public string TotalTcEquip;
        public string TotalTcSkill;
        /// <summary>
        /// TotalEquip3 through TotalGetGold, together with TotalTowerWin, have no Daily counterpart
        /// and are read only from "statis".
        /// </summary>
        public string TotalEquip3;
        public string TotalEquip4;
        public string TotalHero3;
        public string TotalHero4;
        public string TotalGetGold;
        /// <summary>
        /// The Daily fields use the same key names as the totals but read them from the "daily"
        /// sub-dictionary. The daily set adds item counters 26000–26002 and DailyTotalResetTower,
        /// which have no lifetime field.
        /// </summary>
        public string DailyTotalRefineEquip;
        public string DailyTotalRefineEquipPay;
        public string DailySuccessiveArenaWin;
        public string DailySuccessReaveWin;
        public string DailyTotalItem26000;
        public string DailyTotalItem26001;
        public string DailyTotalItem26002;
        public string DailyTotalCombineRune;
        public string DailyTotalItem27000;
        public string DailyTotalItem27001;
        public string DailyTotalItem27002;
        public string DailyTotalItem27003;
        public string DailyTotalItem27004;
        public string DailyTotalSpGold;
        public string DailyTotalSpNethgul;
        public string DailyTotalReaveBattle;
        public string DailyTotalReaveWin;
        public string DailyTotalArenaBattle;
        public string DailyTotalArenaWin;
        public string DailyTotalResetTower;
        public string DailyTotalTcRune;
        public string DailyTotalTcHero;
        public string DailyTotalTcEquip;
        public string DailyTotalTcSkill;

        /// <summary>
        /// Safe to call again on partial payloads: only keys present in this call overwrite fields,
        /// and nothing is ever cleared.
        /// </summary>
        public void InitData(IDictionary data)
        {
            // A null payload leaves every field unchanged.
            if (data == null)
                return;

            // The two sections are independent, so a payload may carry "statis", "daily", both or
            // neither.
            if (data.Contains("statis"))
            {
                // Logs a fixed marker each time a "statis" section is processed.
                GameLog.Log("statis");
                var statis = data.GetValue<IDictionary>("statis");
                // This return exits the whole method, not just this block. If "statis" exists but
                // holds null, the "daily" section is skipped even when it is present.
                if (statis == null)
                    return;

                // Checking Contains before GetValue keeps a field's previous value when the key is
                // absent, instead of replacing it with whatever GetValue returns for a missing
                // key.
                if (statis.Contains("totalArenaBattle"))
                    TotalArenaBattle = statis.GetValue<string>("totalArenaBattle");
                if (statis.Contains("totalArenaWin"))
                    TotalArenaWin = statis.GetValue<string>("totalArenaWin");
                if (statis.Contains("successiveArenaWin"))
                    TotalSuccessiveArenaWin = statis.GetValue<string>("successiveArenaWin");
                if (statis.Contains("totalCombineRune"))
                    TotalCombineRune = statis.GetValue<string>("totalCombineRune");
                if (statis.Contains("totalRefineEquip"))
                    TotalRefineEquip = statis.GetValue<string>("totalRefineEquip");
                if (statis.Contains("totalRefineEquipPay"))
                    TotalRefineEquipPay = statis.GetValue<string>("totalRefineEquipPay");
                if (statis.Contains("totalReaveBattle"))
                    TotalReaveBattle = statis.GetValue<string>("totalReaveBattle");
                if (statis.Contains("totalReaveWin"))
                    TotalReaveWin = statis.GetValue<string>("totalReaveWin");
                if (statis.Contains("successReaveWin"))
                    TotalSuccessReaveWin = statis.GetValue<string>("successReaveWin");
                // Gold and nethgul keys use an underscore ("totalSp_gold", "totalSp_nethgul"),
                // unlike the field names.
                if (statis.Contains("totalSp_gold"))
                    TotalSpGold = statis.GetValue<string>("totalSp_gold");
                if (statis.Contains("totalSp_nethgul"))
                    TotalSpNethgul = statis.GetValue<string>("totalSp_nethgul");
                if (statis.Contains("totalTowerWin"))
                    TotalTowerWin = statis.GetValue<string>("totalTowerWin");
                if (statis.Contains("total_ITEM-27000"))
                    TotalItem27000 = statis.GetValue<string>("total_ITEM-27000");
                if (statis.Contains("total_ITEM-27001"))
                    TotalItem27001 = statis.GetValue<string>("total_ITEM-27001");
                if (statis.Contains("total_ITEM-27002"))
                    TotalItem27002 = statis.GetValue<string>("total_ITEM-27002");
                if (statis.Contains("total_ITEM-27003"))
                    TotalItem27003 = statis.GetValue<string>("total_ITEM-27003");
                if (statis.Contains("total_ITEM-27004"))
                    TotalItem27004 = statis.GetValue<string>("total_ITEM-27004");
                if (statis.Contains("totalTC_rune"))
                    TotalTcRune = statis.GetValue<string>("totalTC_rune");
                if (statis.Contains("totalTC_hero"))
                    TotalTcHero = statis.GetValue<string>("totalTC_hero");
                if (statis.Contains("totalTC_equip"))
                    TotalTcEquip = statis.GetValue<string>("totalTC_equip");
                if (statis.Contains("totalTC_skill"))
                    TotalTcSkill = statis.GetValue<string>("totalTC_skill");
                if (statis.Contains("totalEquip3"))
                    TotalEquip3 = statis.GetValue<string>("totalEquip3");
                if (statis.Contains("totalEquip4"))
                    TotalEquip4 = statis.GetValue<string>("totalEquip4");
                if (statis.Contains("totalHero3"))
                    TotalHero3 = statis.GetValue<string>("totalHero3");
                if (statis.Contains("totalHero4"))
                    TotalHero4 = statis.GetValue<string>("totalHero4");
                if (statis.Contains("totalGetGold"))
                    TotalGetGold = statis.GetValue<string>("totalGetGold");
            }
            // Reached only when "statis" was absent or held a non-null dictionary.
            if (data.Contains("daily"))
            {
                var daily = data.GetValue<IDictionary>("daily");
                // A null "daily" entry simply ends the method, since nothing follows this block.
                if (daily == null)
                    return;

                // Daily keys are read in a different order than the fields are declared; each
                // assignment is independent, so the order has no effect.
                if (daily.Contains("totalRefineEquip"))
                    DailyTotalRefineEquip = daily.GetValue<string>("totalRefineEquip");
                if (daily.Contains("totalRefineEquipPay"))
                    DailyTotalRefineEquipPay = daily.GetValue<string>("totalRefineEquipPay");
                if (daily.Contains("successReaveWin"))
                    DailySuccessReaveWin = daily.GetValue<string>("successReaveWin");
                if (daily.Contains("successiveArenaWin"))
                    DailySuccessiveArenaWin = daily.GetValue<string>("successiveArenaWin");
                if (daily.Contains("total_ITEM-26000"))
                    DailyTotalItem26000 = daily.GetValue<string>("total_ITEM-26000");
                if (daily.Contains("total_ITEM-26001"))
                    DailyTotalItem26001 = daily.GetValue<string>("total_ITEM-26001");
                if (daily.Contains("total_ITEM-26002"))
                    DailyTotalItem26002 = daily.GetValue<string>("total_ITEM-26002");
                if (daily.Contains("totalCombineRune"))
                    DailyTotalCombineRune = daily.GetValue<string>("totalCombineRune");
                if (daily.Contains("total_ITEM-27000"))
                    DailyTotalItem27000 = daily.GetValue<string>("total_ITEM-27000");
                if (daily.Contains("total_ITEM-27001"))
                    DailyTotalItem27001 = daily.GetValue<string>("total_ITEM-27001");
                if (daily.Contains("total_ITEM-27002"))
                    DailyTotalItem27002 = daily.GetValue<string>("total_ITEM-27002");
                if (daily.Contains("total_ITEM-27003"))
                    DailyTotalItem27003 = daily.GetValue<string>("total_ITEM-27003");
                if (daily.Contains("total_ITEM-27004"))
                    DailyTotalItem27004 = daily.GetValue<string>("total_ITEM-27004");
                if (daily.Contains("totalSp_gold"))
                    DailyTotalSpGold = daily.GetValue<string>("totalSp_gold");
                if (daily.Contains("totalSp_nethgul"))
                    DailyTotalSpNethgul = daily.GetValue<string>("totalSp_nethgul");
                if (daily.Contains("totalReaveBattle"))
                    DailyTotalReaveBattle = daily.GetValue<string>("totalReaveBattle");
                if (daily.Contains("totalReaveWin"))
                    DailyTotalReaveWin = daily.GetValue<string>("totalReaveWin");
                if (daily.Contains("totalArenaBattle"))
                    DailyTotalArenaBattle = daily.GetValue<string>("totalArenaBattle");
                if (daily.Contains("totalArenaWin"))
                    DailyTotalArenaWin = daily.GetValue<string>("totalArenaWin");
                if (daily.Contains("totalResetTower"))
                    DailyTotalResetTower = daily.GetValue<string>("totalResetTower");
                if (daily.Contains("totalTC_rune"))
                    DailyTotalTcRune = daily.GetValue<string>("totalTC_rune");
                if (daily.Contains("totalTC_hero"))
                    DailyTotalTcHero = daily.GetValue<string>("totalTC_hero");
                if (daily.Contains("totalTC_equip"))
                    DailyTotalTcEquip = daily.GetValue<string>("totalTC_equip");
                if (daily.Contains("totalTC_skill"))
                    DailyTotalTcSkill = daily.GetValue<string>("totalTC_skill");
            }
        }
    }
}
