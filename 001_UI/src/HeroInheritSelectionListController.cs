/*
 * Builds a vertical list of selectable hero rows containing every hero in the player's hero
 * dictionary except the one passed to DisplaySelectionList. Each call destroys the previous rows,
 * sorts the heroes by quality and then by level, both descending, and clones the hidden
 * HeroSelectItem template once per remaining hero. The rows are stacked downward from a fixed
 * start point.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Linq;
using Common;
using DataObj;
using UnityEngine;

public class HeroInheritSelectionListController : MonoBehaviour
{
    /// <summary>
    /// Rows created by the last refresh; Clear destroys their game objects and empties this list
    /// before each rebuild.
    /// </summary>
    private IList<HeroListItemComp> itemList = new List<HeroListItemComp>();
    public GameObject HeroSelectItem;

    /// <summary>
    /// Local position of the first row; each later row sits offY further down.
    /// </summary>
    private Vector3 origentPos = new Vector3(0, 170, 0);

    /// <summary>
    /// Vertical step between rows: with a start y of 170, the second row lands at 35 and the third
    /// at -100.
    /// </summary>
    private int offY = -135;

    private HeroObj _inheritedHero;

    // Use this for initialization
    private void Start()
    {
        // The template stays hidden; only its clones are switched on, in RefreshList.
        HeroSelectItem.SetActive(false);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void DisplaySelectionList(HeroObj inheritedHero)
    {
        _inheritedHero = inheritedHero;
        RefreshList();
    }

    private void Clear()
    {
        foreach (HeroListItemComp item in itemList)
        {
            Destroy(item.gameObject);
        }

        itemList.Clear();
    }

    private void RefreshList()
    {
        Clear();

        Vector3 loc = origentPos;
        var allHeros = GlobalData.Player.HeroInfo.HeroDic.Values;

        //order by quality then order by level
        IList<HeroObj> allHerosOrdered =
            allHeros.OrderByDescending(delegate(HeroObj obj) { return obj.Quality; })
                    .ThenByDescending(delegate(HeroObj obj) { return obj.Level; })
                    .ToList();

        //display these heros;
        for (int i = 0; i < allHerosOrdered.Count; i++)
        {
            HeroObj hObj = allHerosOrdered[i];
            // Skips the hero passed to DisplaySelectionList by key; loc is not advanced, so no gap
            // is left in the column.
            if (hObj.HeroKey.Equals(_inheritedHero.HeroKey))
            {
                continue;
            }

            GameObject go = Instantiate(HeroSelectItem) as GameObject;
            go.transform.parent = transform;
            go.SetActive(true);
            // Scale is reset after reparenting, and the position is copied from loc, which then
            // moves down by offY for the next row.
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(loc.x, loc.y, loc.z);
            loc.y += offY;

            HeroListItemComp hCtrl = go.GetComponent<HeroListItemComp>();
            hCtrl.SelectButtonEnabled = true;
            hCtrl.HeroData = hObj;
            itemList.Add(hCtrl);
        }
    }
}
