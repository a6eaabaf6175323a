/*
 * Builds the scrolling list of the player's heroes for the lineup editor and keeps each row's
 * enabled state in step with the hero quota. On enable it destroys any old rows and clones the
 * hidden template once per hero. The heroes are sorted so that those already in the battle list
 * come first, then higher Quality, then higher Level. Each row gets its HeroKey and the grid
 * repositions them. After the rebuild, and after each click forwarded to ArrayPanel, rows not in
 * the array are disabled once the array is full. Disabling the component destroys all rows, so
 * every enable rebuilds from current player data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;
using DataObj;
using UnityEngine;


public class ArrayHeroList : MonoBehaviour {
    public CurrentArrayPanelForAlter ArrayPanel;
    public GameObject HeroArrayItem;

    private static ArrayHeroList _instance;

    public static ArrayHeroList Instance {
        get { return _instance; }
    }

    public IList<HeroArrayItemInfoComp> itemsList = new List<HeroArrayItemInfoComp>();

    /// <summary>
    /// Starting point and row step for manual placement: row i goes to y = 83 - 135*i, so the third
    /// row (i = 2) sits at y = -187 before UIGrid.Reposition runs.
    /// </summary>
    private Vector3 origentPos = new Vector3(0f, 83f, 0f);
    private int offY = 135;

    /// <summary>
    /// Read when the component is constructed and again each time the list is rebuilt.
    /// </summary>
    private int heroQuota = GlobalUtils.GetPlayerHeroQuota();

    void OnEnable()
    {
        InitData();
    }

    void Start()
    {
        // Hides the template so only the clones show; each clone is activated explicitly in
        // InitData.
        HeroArrayItem.SetActive(false);
    }

    void Awake()
    {
        // Sets the singleton in Awake so Instance is available before OnEnable builds the rows.
        _instance = this;
    }

    void Update()
    {

    }

    void OnDisable()
    {
        // Tearing the rows down here makes the next OnEnable rebuild them from the current hero
        // data.
        Clear();
    }

    void Clear()
    {
        foreach (var item in itemsList)
        {
            Destroy(item.gameObject);
        }

        itemsList.Clear();
    }

    void InitData()
    {
        Clear();
        // The quota is re-read on every rebuild so it tracks changes made while the list was
        // hidden.
        heroQuota = GlobalUtils.GetPlayerHeroQuota();
    
        // position
        int i = 0;

        List<HeroObj> orderList = GetOrderList();

        foreach(var item in orderList)
        {
            var obj = Instantiate(HeroArrayItem) as GameObject;
            // Parenting under this object puts the row under the UIGrid that Reposition lays out
            // below.
            obj.transform.parent = transform;
            obj.SetActive(true);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition =  new Vector3(origentPos.x, origentPos.y - offY * i, origentPos.z);
            var tmpComp = obj.GetComponent<HeroArrayItemInfoComp>();
            tmpComp.HeroKey = item.HeroKey;
            itemsList.Add(tmpComp);

            i ++;
        }

        gameObject.GetComponent<UIGrid>().Reposition();

        UpdateItemStatus();
    }

    /// <summary>
    /// Forwards a row click to the array panel, then recomputes which rows can still be picked.
    /// </summary>
    void OnItemClicked(string heroKey)
    {
        ArrayPanel.OnHeroItemClicked(heroKey);

        UpdateItemStatus();
    }

    void UpdateItemStatus()
    {
        int count = 0;
        foreach (var item in itemsList)
        {
            if (item.IsInArray)
            {
                count++;
            }
        }

        // Example: quota 5 with 5 rows in the array gives status false, so every row outside the
        // array is disabled. Rows already in the array are never touched, so they can still be
        // clicked to remove them.
        bool status = (count < heroQuota);

        foreach(var item in itemsList)
        {
            if (!item.IsInArray)
            {
                item.IsEnabled = status;
            }
        }
    }

    List<HeroObj> GetOrderList()
    {
        // Copies the dictionary values into a new list, so sorting never reorders the player's
        // data.
        List<HeroObj> heroObjList = GlobalData.Player.HeroInfo.HeroDic.Values.ToList();
        heroObjList.Sort(Comparison);

        return heroObjList;
    }

    /// <summary>
    /// Battle-list membership decides first: a hero in BattleHeroList sorts before one that is not
    /// (-1). Only when both or neither are in it does SimpleComparison decide.
    /// </summary>
    int Comparison(HeroObj heroObj1, HeroObj heroObj2)
    {
		IList<string> battleHeroList = GlobalData.Player.HeroInfo.BattleHeroList;
		if (battleHeroList.Contains(heroObj1.HeroKey) && !battleHeroList.Contains(heroObj2.HeroKey))
        {
            return -1;
        }
		else if (!battleHeroList.Contains(heroObj1.HeroKey) && battleHeroList.Contains(heroObj2.HeroKey))
        {
            return 1;
        }
        else
        {
            return SimpleComparison(heroObj1, heroObj2);
        }
    }

    /// <summary>
    /// Orders by Quality and then by Level, both descending. Example: quality 3 level 10 sorts
    /// before quality 3 level 8. Equal quality and level returns 0, and List.Sort is unstable, so
    /// such ties have no fixed order.
    /// </summary>
    int SimpleComparison(HeroObj heroObj1, HeroObj heroObj2)
    {
        if (heroObj1.Quality > heroObj2.Quality)
        {
            return -1;
        }
        else if (heroObj1.Quality == heroObj2.Quality)
        {
            if (heroObj1.Level > heroObj2.Level)
            {
                return -1;
            }
            else if (heroObj1.Level == heroObj2.Level)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            return 1;
        }
    }
}
