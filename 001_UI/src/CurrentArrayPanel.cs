/*
 * Builds a row of hero slots for the player's lineup from a list of hero keys. Assigning HeroKeys
 * clears the old slots and rebuilds every one of them from the HeroImgInfo template. Each slot
 * becomes a filled hero, an empty slot or a locked slot with its unlock level. The current
 * selection from MyArrayPage is marked, and the total battle power and lineup effect labels are
 * updated. Subclasses reach the built slots through HeroArrayCompList.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Common;

public class CurrentArrayPanel : MonoBehaviour
{
    public delegate void OnHeroSelected(string heroKey);
    public OnHeroSelected onHeroSelected;
    public bool DisplaySelectedBg = false;
    public bool CanChangeOrder = false;
    public GameObject HeroImgInfo;
    public UILabel LabelArrayInfo;
    public UILabel LabelArraySfx;

    /// <summary>
    /// Slot components in creation order (left to right), rebuilt on every refresh and shared with
    /// subclasses.
    /// </summary>
    protected IList<HeroImgInfoComp> HeroArrayCompList = new List<HeroImgInfoComp>();
    
    private IList<string> heroKeys;

    /// <summary>
    /// Slot i is placed at x = -270 + i * 120, so five slots sit at -270, -150, -30, 90 and 210.
    /// </summary>
    private Vector3 origentPos = new Vector3(-270f, 0f, 0f);
    private int offX = 120;
    private int maxHeroNum = 5;
    /// <summary>
    /// Read when the component is created and again each time the slots are rebuilt.
    /// </summary>
    private int heroQuota = GlobalUtils.GetPlayerHeroQuota();

    void Start()
    {
        HeroImgInfo.SetActive(false);
    }

    void Update()
    {

    }

    public IList<string> HeroKeys
    {
        set
        {
            heroKeys = value;
            RefreshVal();
        }
    }

    private void Clear()
    {
        foreach (HeroImgInfoComp comp in HeroArrayCompList)
        {
            DestroyImmediate(comp.gameObject);
        }
        HeroArrayCompList.Clear();
    }

    /// <summary>
    /// With 3 keys, a quota of 4 and 5 slots, slots 0-2 show heroes, slot 3 is empty, and slot 4 is
    /// locked with the level that unlocks a quota of 5. Every key in heroKeys must exist in
    /// HeroDic.
    /// </summary>
    private void RefreshVal()
    {
        Clear();
        heroQuota = GlobalUtils.GetPlayerHeroQuota();

        for (int i = 0; i < maxHeroNum; i++)
        {
            GameObject item = Instantiate(HeroImgInfo) as GameObject;
            item.transform.parent = transform;
            item.SetActive(true);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = new Vector3(origentPos.x + i * offX, origentPos.y, origentPos.z);

            HeroImgInfoComp comp = item.GetComponent<HeroImgInfoComp>();
            comp.DisplayDetailOnClick = false;

            if (i < heroKeys.Count)
            {
                string key = heroKeys[i];
                comp.HeroInfo = GlobalData.Player.HeroInfo.HeroDic[key];
                comp.HeroKey = key;
                SelectedComp selComp = item.GetComponent<SelectedComp>();
                selComp.DispSelectedBg = DisplaySelectedBg;
                comp.ShowLevel = true;
            }
            else if (i < heroQuota)
            {
                comp.CurrType = HeroImgInfoComp.CompType.Empty;
            }
            else
            {
                // The slot index is zero-based, so slot i needs the level that grants a quota of i
                // + 1.
                int needLevel = getNeedLevelByQuota(i + 1);
                comp.IsLocked = true;
                comp.LockInfo = "Lv" + needLevel + "开启";
            }
            
			// Slots whose type reports Lock get no drag behaviour. The drag scale of (1, 0, 0)
			// lets items move only horizontally.
			if(CanChangeOrder && comp.CurrType != HeroImgInfoComp.CompType.Lock)
			{
	            UIDragObject dragObj = item.AddComponent<UIDragObject>();
	            dragObj.scale = new Vector3(1f, 0f, 0f);
	            dragObj.target = item.transform;

	            PostionChangeItem sortComp = item.AddComponent<PostionChangeItem>();
			}

            HeroArrayCompList.Add(comp);

        }

        // Runs only after every slot exists, so each one can be compared against the current hero
        // key.
        SetSelectedHeroBg();

        if (LabelArrayInfo != null)
        {
            LabelArrayInfo.text = Common.Constants.ColorGolden + "总战力： " + Common.GlobalData.Player.HeroInfo.TotalBattlePower;
        }

        if (LabelArraySfx != null)
        {
            string sfxId = Common.GlobalData.Player.HeroInfo.SfxId;
            // The lineup effect name comes from config by the player's SfxId. A missing or empty
            // name is shown as "无".
            string sfxName = Common.ConfigUtil.GetConfig<IDictionary>("main/lineupSFX1/" + sfxId).GetValue<string>("name");
            if (string.IsNullOrEmpty(sfxName))
            {
                sfxName = "无";
            }
            LabelArraySfx.text = sfxName;
        }

    }

    private void SetSelectedHeroBg()
    {
        // Without a MyArrayPage instance, no slot's selection state is changed.
        if (MyArrayPage.Instance != null)
        {
            string currsHeroKey = MyArrayPage.Instance.CurrHeroKey;
            foreach (HeroImgInfoComp comp in HeroArrayCompList)
            {
                SelectedComp selectedComp = comp.GetComponent<SelectedComp>();
                selectedComp.IsSelected = (comp.HeroKey == currsHeroKey);
            }
        }
    }

    /// <summary>
    /// Sends a tracking event before navigating to the hero lineup view.
    /// </summary>
    private void OnClick()
    {
        DataTracking.SendBtnClickEvent("查看英雄", TrackingModule.大本营);
        Navigation.Instance.DisplayHeroArray();
    }

    private void OnCompClick(GameObject go)
    {
        HeroImgInfoComp comp = go.GetComponent<HeroImgInfoComp>();
        if (onHeroSelected != null)
        {
            onHeroSelected(comp.HeroKey);
        }
    }

    /// <summary>
    /// The config maps player level to hero quota. This returns the first level, in enumeration
    /// order, whose quota equals the one requested, and 999 when none matches. Keys and values must
    /// parse as integers.
    /// </summary>
    private int getNeedLevelByQuota(int quota)
    {
        IDictionary dict = ConfigUtil.GetConfig<IDictionary>("main/playerLvlBattleHeroMap");
        foreach (DictionaryEntry d in dict)
        {
            int key = int.Parse(d.Key.ToString());
            int value = int.Parse(d.Value.ToString());
            if (quota == value)
            {
                return key;
            }
        }
        return 999;
    }
}
