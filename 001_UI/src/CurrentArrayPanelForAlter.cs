/*
 * Lets the player edit a lineup by clicking heroes. A click toggles the hero: out of its slot if
 * present, otherwise into the first empty slot. Each change notifies the parent with
 * "OnArrayChanged". CurrHeroKeys reads the final order from the slots' horizontal positions, so
 * drag reordering is included.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;

public class CurrentArrayPanelForAlter : CurrentArrayPanel
{
    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// A hero already in a slot is removed. Otherwise the hero fills the first empty slot. If the
    /// hero is absent and no slot is empty, nothing happens and no message is sent.
    /// </summary>
    public void OnHeroItemClicked(string key)
    {
        foreach (HeroImgInfoComp comp in HeroArrayCompList)
        {
            if (key.Equals(comp.HeroKey))
            {
                comp.ShowLevel = false;
                comp.CurrType = HeroImgInfoComp.CompType.Empty;
                transform.parent.SendMessage("OnArrayChanged");
                return;
            }
        }

        foreach (HeroImgInfoComp comp in HeroArrayCompList)
        {
            if (comp.CurrType == HeroImgInfoComp.CompType.Empty)
            {
                comp.ShowLevel = true;
                comp.HeroInfo = GlobalData.Player.HeroInfo.HeroDic[key];
                comp.HeroKey = key;
                transform.parent.SendMessage("OnArrayChanged");
                return;
            }
        }
    }

    /// <summary>
    /// Sorts by local x instead of list order, because dragging moves slots without reordering
    /// HeroArrayCompList. Only Normal slots are returned.
    /// </summary>
    public IList<string> CurrHeroKeys
    {
        get
        {
            IList<string> heroKeys = new List<string>();
            IList<HeroImgInfoComp> orderArrayList = HeroArrayCompList.OrderBy(
                obj => obj.transform.localPosition.x
            ).ToList();
            foreach (HeroImgInfoComp comp in orderArrayList)
            {
                if (comp.CurrType == HeroImgInfoComp.CompType.Normal)
                {
                    heroKeys.Add(comp.HeroKey);
                }
            }
            return heroKeys;
        }
    }
}
