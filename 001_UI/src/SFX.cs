/*
 * Lets the player pick a lineup special effect from a popup list. Setting ArrayList stores the
 * hero keys, maps each key to its hero id and refills the list with the names of configured
 * effects whose hero requirement the lineup meets. When the player's current effect is still
 * available, it is selected. A new selection maps its name back to an id and, if that id differs
 * from the player's SfxId, sends the hero keys and the id to the server. The config and the name
 * map are static and built once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;

public class SFX : MonoBehaviour {
    public UIPopupList SFXPopList;
    /// <summary>
    /// Hero ids as strings, in the same order as hKeyList. Requirement matching uses these.
    /// </summary>
    private IList<string> hIdList = new List<string>();
    private IList<string> hKeyList; 
    private static IDictionary config;
    private static IDictionary<string, string> nameIdMap;
    private static RemoteService.ResultHandler aiv;

    // Use this for initialization
	void Start () {
        SFXPopList.onSelectionChange = OnSelectionChange;
	}

    private void OnSelectionChange(string item)
    {
        GameLog.Log("选择的item是： " + item);
        // Picking "无" looks up a null id.
        var selectedSfxId = SFXNameIdMap[SFXPopList.selection];
        bool isCurrSfx = this.isCurrSfx(selectedSfxId);
        if (!isCurrSfx)
        {
            RemoteClient.Instance.SetBattleHeros(hKeyList.ToArray(), selectedSfxId,
                result =>
                {

                }
            );
            // tracking
            DataTracking.SendBtnClickEvent("更换阵容特效", TrackingModule.英雄);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public string SelectedSfxId
    {
        get
        {
            return SFXNameIdMap[SFXPopList.selection];
        }

    }

    public IList<string> ArrayList
    {
        set
        {
            hKeyList = value;
            hIdList.Clear();
            foreach (var key in hKeyList)
            {
                int heroId = GlobalData.Player.HeroInfo.HeroDic[key].HeroId;  
                hIdList.Add(heroId.ToString());
            }
            RefreshPopList();
        }
    }

    #region 阵容特效 config
    /// <summary>
    /// sfx 需要显示的唯一名字 和 id 的映射关系
    /// </summary>
    private static IDictionary SFXConfig
    {
        get
        {
            if (config == null)
            {
                // Loaded on first use and shared by every instance.
                config = ConfigUtil.GetConfig<IDictionary>("main/lineupSFX1");
            }
            return config;
        }
    }

    private static IDictionary<string, string> SFXNameIdMap
    {
        get
        {
            if (nameIdMap == null)
            {
                nameIdMap = new Dictionary<string, string>();
                foreach (DictionaryEntry entry in SFXConfig)
                {
                    var dictValue = entry.Value as IDictionary;
                    string name = dictValue.GetValue<string>("name");
                    nameIdMap.Add(name, entry.Key.ToString());
                }
                // "无" is added last with a null id. Dictionary.Add throws if two config entries,
                // or an entry and "无", share a name.
                nameIdMap.Add("无", null);
            }
            return nameIdMap;
        }
    }
    #endregion

    private void RefreshPopList()
    {
        SFXPopList.items.Clear();
        foreach (DictionaryEntry entry in SFXConfig)
        {
            var currValue = entry.Value as IDictionary;
            if (IsMeetSFXNeed(currValue))
            {
                SFXPopList.items.Add(currValue.GetValue<string>("name"));
            }
        }
        string currSfxId = GlobalData.Player.HeroInfo.SfxId;
        if (SFXPopList.items.Count < 1)
        {
            // With no qualifying effects, "无" is selected even though it is not among the items.
            SFXPopList.selection = "无";
        }
        else if (string.IsNullOrEmpty(currSfxId))
        {
            SFXPopList.selection = SFXPopList.items[0];
        }
        else
        {
            // Reads the config field directly. It is already loaded because SFXConfig was read
            // earlier in this method.
            string sfxName = config.GetValue<IDictionary>(currSfxId).GetValue<string>("name");
            if (SFXPopList.items.Contains(sfxName))
            {
                SFXPopList.selection = sfxName;
            }
            else
            {
                SFXPopList.selection = SFXPopList.items[0];
            }
        }

    }

    /// <summary>
    /// Null and empty ids count as equal. For example, new null with current "" gives true, and new
    /// null with current "5" gives false.
    /// </summary>
    private bool isCurrSfx(string newSfxId)
    {
        string currSfxId = GlobalData.Player.HeroInfo.SfxId;
        if (string.IsNullOrEmpty(newSfxId) && string.IsNullOrEmpty(currSfxId))
        {
            return true;
        }
        if (!string.IsNullOrEmpty(currSfxId))
        {
            return currSfxId.Equals(newSfxId);
        }
        if (!string.IsNullOrEmpty(newSfxId))
        {
            return newSfxId.Equals(currSfxId);
        }
        return true;
    }



    /// <summary>
    /// "meet" is how many "heros" entries must be satisfied. Each entry lists acceptable hero ids
    /// separated by '|', and each lineup hero can satisfy only one entry. Entries are matched to
    /// distinct heroes. For example, with lineup [1,2], heros ["1|2","1"] and meet 2: entry 0 takes
    /// hero 1. Entry 1 then needs hero 1, so entry 0 moves to hero 2, and the method returns true.
    /// </summary>
    private bool IsMeetSFXNeed(IDictionary dict)
    {
        int meetNum = dict.GetValue<int>("meet");
        if (hIdList.Count < meetNum)
        {
            return false;
        }
        var heroList = (IList)dict.GetValue<IList>("heros");
        int count = 0;
        var entries = new List<string[]>();
        // match[i] is the entry currently holding hero i, or -1 if hero i is free.
        int[] match = new int[hIdList.Count];
        for (int i = 0; i < match.Length; i++)
        {
            match[i] = -1;
        }
        foreach (string heros in heroList)
        {
            entries.Add(heros.Split('|'));
            // A fresh seen array means each search visits every hero at most once.
            if (TryAssign(entries.Count - 1, entries, match, new bool[hIdList.Count]))
            {
                ++count;
                if (count >= meetNum)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Looks for a hero in this entry's list. If that hero is taken, it recursively tries to move
    /// the holder to another hero, and it claims the hero when that succeeds.
    /// </summary>
    private bool TryAssign(int entry, List<string[]> entries, int[] match, bool[] seen)
    {
        for (int i = 0; i < hIdList.Count; i++)
        {
            if (seen[i] || !entries[entry].Contains(hIdList[i]))
            {
                continue;
            }
            seen[i] = true;
            if (match[i] < 0 || TryAssign(match[i], entries, match, seen))
            {
                match[i] = entry;
                return true;
            }
        }
        return false;
    }
}
