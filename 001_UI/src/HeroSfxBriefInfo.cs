/*
 * Lists the names of the lineup effects that include a hero and opens the detail panel when
 * clicked. Setting HeroKey looks the hero up in the player's hero dictionary and forwards its id
 * to HeroId. The HeroId setter scans the lineupSFX1 config and appends each matching effect name
 * to LabelSfx. The name whose config key equals the player's current effect id is shown in the
 * success color.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;
using Common.Linq;
using System;

public class HeroSfxBriefInfo : MonoBehaviour
{
    public UILabel LabelSfx;
    public HeroSfxDetailInfo SfxDetailInfo;
    private string heroKey;
    private int heroId;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public string HeroKey
    {
        set
        {
            heroKey = value;
            // The key drives the whole refresh: it resolves to an id, and the HeroId setter then
            // rebuilds the label.
            HeroId = GlobalData.Player.HeroInfo.HeroDic[heroKey].HeroId;
        }
    }

    public int HeroId
    {
        set
        {
            heroId = value;
            RefreshVal(heroId);
        }
    }

    private void OnClick()
    {
        // The detail panel's HeroId setter rebuilds its text before the panel is activated and
        // fades in.
        SfxDetailInfo.HeroId = heroId;
        SfxDetailInfo.gameObject.SetActive(true);
        DataTracking.SendBtnClickEvent("阵容特效", TrackingModule.英雄详情);
    }
	
    private void RefreshVal(int heroId)
    {
        GameLog.Log("hero id is: "+heroId);
        string sfxId = GlobalData.Player.HeroInfo.SfxId;
        IDictionary dic = ConfigUtil.GetConfig<IDictionary>("main/lineupSFX1");
        foreach (DictionaryEntry de in dic)
        {
            IDictionary cfg = de.Value as IDictionary;
            // Each entry of the heros list may join several ids with '|'; the entries are turned
            // into strings so matchOneOfIds can split them.
            IList idLists = cfg.GetValue<IList>("heros");
            IList<string> ids = new List<string>();
            foreach (object item in idLists)
            {
                ids.Add(item.ToString());
            }

            if (matchOneOfIds(ids, heroId))
            {
                // [-] is the NGUI tag that ends a color, so names that are not highlighted use the
                // label's default color.
                string color = "[-]" ;
                // Compares the config entry key with the player's effect id; when sfxId is null,
                // no name is highlighted.
                if(sfxId != null && sfxId.Equals(de.Key)){
                    color = Common.Constants.ColorSuccess;
                }
                LabelSfx.text += color + cfg.GetValue<string>("name") + "\n";
            }
        }

        // The no-effect message is written only when the label holds no text at all after the
        // scan.
        if (LabelSfx.text.Length <= 0)
        {
            LabelSfx.text = "该英雄无阵容特效";
        }

    }


    //determine whether the hero with specified hero id in id lists
    private bool matchOneOfIds(IList<string> idLists, int heroId)
    {
        foreach (string idLine in idLists)
        {
            // Example: the line "12|15" with heroId 15 splits into "12" and "15" and matches,
            // while a line "115" would not, because whole tokens are compared.
            string[] ids = idLine.Split('|');
            if (ids.Contains(heroId.ToString()))
            {
                return true;
            }
        }

        return false;
    }
}
