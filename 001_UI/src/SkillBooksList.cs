/*
 * Builds the list of skill books in the player's backpack. Start hides the row template and calls
 * InitVal. InitVal destroys the previous rows, fetches the "skillbook" items, sorts them and
 * clones one SkillBookItem row per book. StudyComplete rebuilds the list the same way.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;

public class SkillBooksList : MonoBehaviour {

    /// <summary>
    /// Inactive template, cloned for each row.
    /// </summary>
    public GameObject SkillBookItem;
    private IList<GameObject> booksItemList = new List<GameObject>();
    private Vector3 origentPos = new Vector3(0, 0, 0);
    private int offY = -125;

	// Use this for initialization
	void Start () {
        this.SkillBookItem.SetActive(false);
        InitVal();
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    private void Clear()
    {
        foreach (var go in booksItemList)
        {
            DestroyImmediate(go);
        }
        booksItemList.Clear();
        // The "SkillBookItem" resource is unloaded only after every row is destroyed.
        ResourceLoader.UnloadImmediate("SkillBookItem");
    }

    private void InitVal()
    {
        Clear();
        var skillItemList = GlobalUtils.GetItemByType("skillbook");
        skillItemList.Sort(Comparison);
        for (int i = 0; i < skillItemList.Count; i++)
        {
            var item = Instantiate(this.SkillBookItem) as GameObject;
            item.transform.parent = this.transform;
            item.SetActive(true);
            item.transform.localScale = Vector3.one;
            // Each row sits 125 below the previous one; for example, i = 2 is at y -250.
            // UIGrid.Reposition then lays out the children.
            item.transform.localPosition = new Vector3(origentPos.x, origentPos.y + offY * i, origentPos.z);
            var skillBookItem = item.GetComponent<SkillBookItem>();
            skillBookItem.SkillBookObj = skillItemList[i];
            booksItemList.Add(item);
        }
        GetComponent<UIGrid>().Reposition();
    }

    private void StudyComplete()
    {
        InitVal();
    }

    private bool IsNewSkill(DataObj.BackpackItemObj itemObj)
    {
        // Depends on MyArrayPage.Instance existing when the list sorts.
        DataObj.HeroObj heroObj = Common.GlobalData.Player.HeroInfo.HeroDic[MyArrayPage.Instance.CurrHeroKey];
        return !heroObj.HasSkill(itemObj.ItemConfig.GetValue<int>("referId"));
    }

    // 按照 是否新技能 和 品质 排序
    private int Comparison(DataObj.BackpackItemObj itemObj1, DataObj.BackpackItemObj itemObj2)
    {
        bool isNewSkill1 = IsNewSkill(itemObj1);
        bool isNewSkill2 = IsNewSkill(itemObj2);
        if (isNewSkill1 && !isNewSkill2)
        {
            return 1;
        }
        if (!isNewSkill1 && isNewSkill2)
        {
            return -1;
        }

        return SimpleComparison(itemObj1, itemObj2);
    }

    /// <summary>
    /// Higher quality comes first, then a larger count. For example, quality 3 with count 1 comes
    /// before quality 2 with count 9, and quality 2 with count 5 comes before quality 2 with count
    /// 2. Ties return 0, and List.Sort is not stable, so tied books may appear in either order.
    /// </summary>
    private int SimpleComparison(DataObj.BackpackItemObj itemObj1, DataObj.BackpackItemObj itemObj2)
    {
        if (itemObj1.Quality > itemObj2.Quality)
        {
            return -1;
        }
        if (itemObj1.Quality == itemObj2.Quality)
        {
            if (itemObj1.Num > itemObj2.Num)
            {
                return -1;
            }
            else if (itemObj1.Num == itemObj2.Num)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        return 1;
    }
}
