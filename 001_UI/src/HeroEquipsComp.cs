/*
 * Fills six fixed equipment slots for the hero selected in MyArrayPage, one per category code. It
 * runs on Start and whenever ArrayHeroDetail refreshes.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;

public class HeroEquipsComp : MonoBehaviour
{
    public EquipInfo[] Equips;

    void Start()
    {
        RefreshVal();
    }

    void Update()
    {

    }

    /// <summary>
    /// Equips needs at least six entries, in the order h, a, d, b, t, f, and CurrHeroKey must be a
    /// key in HeroDic.
    /// </summary>
    public void RefreshVal()
    {
        DataObj.HeroObj hObj = GlobalData.Player.HeroInfo.HeroDic[MyArrayPage.Instance.CurrHeroKey];
        IDictionary<string, DataObj.EquipObj> EquipInfo = hObj.EquipDict;

        Equips[0].Category = "h";
        Equips[0].EquipDataInfo = hObj.GetEquipObjByCat("h");

        Equips[1].Category = "a";
        Equips[1].EquipDataInfo = hObj.GetEquipObjByCat("a");

        Equips[2].Category = "d";
        Equips[2].EquipDataInfo = hObj.GetEquipObjByCat("d");

        Equips[3].Category = "b";
        Equips[3].EquipDataInfo = hObj.GetEquipObjByCat("b");

        Equips[4].Category = "t";
        Equips[4].EquipDataInfo = hObj.GetEquipObjByCat("t");

        Equips[5].Category = "f";
        Equips[5].EquipDataInfo = hObj.GetEquipObjByCat("f");
    }
}
