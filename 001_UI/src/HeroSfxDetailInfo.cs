/*
 * Builds and shows a multi-line description of every lineup effect that contains the hero whose id
 * is set through HeroId. For each matching lineupSFX1 entry it writes the effect name, a list of
 * the participating heroes with those in the player's battle lineup highlighted, the number needed
 * to activate the effect, and the effect description. The panel fades in when enabled; when
 * clicked, it fades out and then deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;
using Common.Linq;

public class HeroSfxDetailInfo : MonoBehaviour
{
    public UILabel LabelSfxDetail;

    /// <summary>
    /// Read by matchOneOfIds; the HeroId setter stores it before calling RefreshVal.
    /// </summary>
    private int hId;

    /// <summary>
    /// Cache of the hero config, loaded by ConfigHero on first access.
    /// </summary>
    private IDictionary _hConfig;

    // Use this for initialization
    private void Start()
    {
    }

    public int HeroId
    {
        set
        {
            hId = value;
            RefreshVal(hId);
        }
    }

    private void RefreshVal(int heroId)
    {
        IDictionary _dic = ConfigUtil.GetConfig<IDictionary>("main/lineupSFX1");

        string sfxNames = string.Empty;
        int cntSfx = 0;
        foreach (DictionaryEntry de in _dic)
        {
            IDictionary cfg = de.Value as IDictionary;
            IList idLists = cfg.GetValue<IList>("heros");
            // The match is tested against the hId field, not the heroId argument; the setter keeps
            // the two equal.
            if (matchOneOfIds(idLists))
            {
                cntSfx++;
                sfxNames += Constants.ColorInfo + cfg.GetValue<string>("name") + "\n";
                int num = cfg.GetValue<int>("meet");
                // GetHerosNames returns a format string with a {0} slot, which is filled here with
                // the meet value; for example, a meet of 3 puts 3 in the closing count phrase.
                sfxNames += Constants.ColorDefault + string.Format(GetHerosNames(idLists), num);
                sfxNames += "\n";
                sfxNames += Constants.ColorDefault + "特效描述: ";
                sfxNames += Constants.ColorGolden + cfg.GetValue<string>("desc") + "\n";
                sfxNames += "\n";
            }
        }

        // With no matching entry, the label shows only the warning line.
        if (cntSfx <= 0)
        {
            sfxNames += "\n" + Constants.ColorWarning + "该英雄没有阵容特效";
        }

        LabelSfxDetail.text = sfxNames;
    }

    //determine whether the specified hero is in the lists
    private bool matchOneOfIds(IList idLists)
    {
        // Each config line may list alternative ids separated by '|'; a match on any single token
        // counts.
        foreach (string idLine in idLists)
        {
            string[] ids = idLine.Split('|');
            if (ids.Contains(hId.ToString()))
            {
                return true;
            }
        }

        return false;
    }

    private IDictionary ConfigHero
    {
        get
        {
            if (_hConfig == null)
            {
                _hConfig = ConfigUtil.GetConfig<IDictionary>("hero");
            }

            return _hConfig;
        }
    }


    private string GetHerosNames(IList heroIds)
    {
        IList<string> heroIdInBattleList = new List<string>();
        // Turns the player's battle lineup keys into hero id strings so they can be compared with
        // the config ids.
        foreach (var heroKey in GlobalData.Player.HeroInfo.BattleHeroList)
        {
            heroIdInBattleList.Add(GlobalData.Player.HeroInfo.HeroDic[heroKey].HeroId.ToString());
        }

        string cnt = string.Empty;
        for (int i = 0; i < heroIds.Count; i++)
        {
            string temp = heroIds[i] as string;
            string[] ids = temp.Split('|');
            bool inBattleFlag = false;
            string heroName = string.Empty;
            // Within one '|' group, the name shown is that of the first id found in the battle
            // lineup, or that of the last id when none is in it.
            foreach (string heroId in ids)
            {
                // Each id is looked up in the hero config to read its display name.
                IDictionary iDic = ConfigHero.GetValue<IDictionary>(heroId);
                heroName = iDic.GetValue<string>("name");
                if (heroIdInBattleList.Contains(heroId))
                {
                    inBattleFlag = true;
                    break;
                }
            }

            string color = Constants.ColorDefault;
            if (inBattleFlag)
            {
                color = Constants.ColorSuccess;
            }

            cnt += color + heroName;

            // A comma goes between groups but not after the last one; two groups named A and B
            // give "A,B".
            if (i < heroIds.Count - 1)
            {
                cnt += ",";
            }
        }

        // The result still contains {0}, so the caller must pass it through string.Format.
        return cnt + Constants.ColorDefault + " 中的{0}个开启";
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnEnable()
    {
        // Re-enables the clicks that OnClick turned off and restarts the fade-in from fully
        // transparent over half a second.
        BoxCollider bc = GetComponent<BoxCollider>();
        bc.enabled = true;
        TweenAlpha ta = GetComponent<TweenAlpha>();
        ta.Reset();
        ta.from = 0;
        ta.to = 1;
        ta.duration = 0.5f;
        ta.enabled = true;
        // Only stops the tween when it finishes; the panel stays visible.
        ta.onFinished = delegate
                        {
                            ta.enabled = false;
                        };
    }

    private void OnClick()
    {
        BoxCollider bc = GetComponent<BoxCollider>();
        // Blocks further clicks during the half-second fade-out.
        bc.enabled = false;
        TweenAlpha ta = GetComponent<TweenAlpha>();
        ta.from = 1;
        ta.to = 0;
        ta.duration = 0.5f;
        ta.enabled = true;
        ta.Reset();
        // Deactivating at the end of the fade means a later SetActive(true) runs OnEnable and
        // fades the panel in again.
        ta.onFinished = delegate
                        {
                            ta.enabled = false;
                            gameObject.SetActive(false);
                        };
    }
}
