/*
 * Builds a vertical list of hero rows each time this object is enabled. It destroys the previous
 * rows, sorts all the player's heroes, and clones the hidden template row once per hero. Each
 * clone is placed at a fixed step below the previous one and given its hero through HeroData.
 * After filling the list, it asks the UITable to reposition straight away and again 0.1 seconds
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;


public class HeroListController : MonoBehaviour {

	public GameObject HeroItemComp;
	IList <HeroListItemComp> itemList = new List<HeroListItemComp>();
	Vector3 origentPos = new Vector3(0, 170f, 0);
	/// <summary>
	/// Row i sits at y = 170 + offY * i, so the third row (i = 2) lands at y = -100.
	/// </summary>
	int offY = -135;

	// Use this for initialization
	void Start () {
		HeroItemComp.SetActive(false);
	}

	void OnEnable() {
		RefreshList();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void Clear() {
		foreach (var count in itemList) {
			Destroy(count.gameObject);
		}
		itemList.Clear();
	}

	public void RefreshList() {
		Clear();
		
		var heroObjs = GetOrderList();
		for (int i = 0; i < heroObjs.Count; i++) {
			GameObject item = Instantiate(HeroItemComp) as GameObject;
			item.transform.parent = transform;
			item.SetActive(true);
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = new Vector3(origentPos.x, offY * i + origentPos.y, origentPos.z);

			HeroListItemComp comp = item.GetComponent <HeroListItemComp>();
			comp.HeroData = heroObjs[i];
			itemList.Add(comp);
		}

		GetComponent <UITable> ().repositionNow = true;
		// The string passed to Invoke must match the method name exactly as spelled, "Repostion".
		Invoke("Repostion", 0.1f);
	}

	void Repostion () {
		GetComponent <UITable> ().repositionNow = true;
	}

	List <DataObj.HeroObj> GetOrderList() {
		var list = GlobalData.Player.HeroInfo.HeroDic.Values.ToList();
		list.Sort(Comparison);
		return list;
	}

	/// <summary>
	/// Heroes in the battle list sort first. After that, heroes go by higher Quality, then higher
	/// Level. Equal quality and level return 0, and List.Sort is not stable, so such ties may come
	/// out in any order.
	/// </summary>
	int Comparison(DataObj.HeroObj heroObj1, DataObj.HeroObj heroObj2) {
		var batteredList = GlobalData.Player.HeroInfo.BattleHeroList;
		if (batteredList.Contains(heroObj1.HeroKey) && !batteredList.Contains(heroObj2.HeroKey))
			return -1;
		else if (!batteredList.Contains(heroObj1.HeroKey) && batteredList.Contains(heroObj2.HeroKey))
			return 1;
		else
			return SimpleComparison(heroObj1, heroObj2);
	}

	int SimpleComparison (DataObj.HeroObj heroObj1, DataObj.HeroObj heroObj2) {
		if (heroObj1.Quality > heroObj2.Quality)
			return -1;
		else if (heroObj1.Quality == heroObj2.Quality) {
			if (heroObj1.Level > heroObj2.Level)
				return -1;
			else if (heroObj1.Level == heroObj2.Level)
				return 0;
			else
				return 1;
		} else
			return 1;
	}
}
