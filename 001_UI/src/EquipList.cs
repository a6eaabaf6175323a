/*
 * Builds the equipment list for one category. DisplayEquip resets the two panels and destroys the
 * previous rows. It puts the current hero's equipped item alone in the top panel and shifts the
 * other panel down to make room. It then fills the other panel with backpack items of that
 * category, or with placeholder rows when there is nothing at all. Rows report back through
 * OnItemClick for selection and onDecomposeFinish for removal.
 */
using UnityEngine;
using System;
using System.Collections;
using UObject = UnityEngine.Object;
using System.Collections.Generic;
using Common;
using Common.Linq;

public class EquipList : MonoBehaviour
{
	public Transform CurrentEquipPanel;
	public Transform OtherEquipPanel;
	public GameObject ItemEquip;
	public GameObject ItemEmptyEquip;

	/// <summary>
	/// 当前装备分类
	/// </summary>
	private string currCategory;
	[HideInInspector]
	public Vector4 EquipListClippingFull = new Vector4(0, -290f, 728f, 700f);
	[HideInInspector]
	public Vector4 EquipListClippingBottom = new Vector4(0, -170f, 728f, 457f);

	[HideInInspector]
	public Vector3 currOrigentPos = new Vector3(0, 260f, 0f);
	/// <summary>
	/// Vertical distance the other panel moves down when an equipped item occupies the top panel.
	/// </summary>
	private int CurrOtherGap = 240;


	/// <summary>
	/// 所有的装备对象
	/// </summary>
	private IList<EquipListItem> compList = new List<EquipListItem>();

	/// <summary>
	/// Placeholder rows. They are kept apart from compList so they are destroyed on the next
	/// rebuild but never counted as equipment.
	/// </summary>
	private IList<GameObject> emptyList = new List<GameObject>();

	void Start()
	{

	}

	void Update()
	{

	}

	/// <summary>
	/// DestroyImmediate removes the old rows at once, so the grid repositioned later in the same
	/// call does not see them.
	/// </summary>
	void ClearList()
	{
		foreach (EquipListItem item in compList)
		{
			item.gameObject.SetActive(false);
			NGUITools.DestroyImmediate(item.gameObject);
		}
		compList.Clear();
		foreach (GameObject emptyObj in emptyList)
		{
			emptyObj.SetActive(false);
			NGUITools.DestroyImmediate(emptyObj);
		}
		emptyList.Clear();
	}
	/// <summary>
	/// 所有的装备对象
	/// </summary>
	public IList<EquipListItem> CompList
	{
		get
		{
			return compList;
		}
	}

	/// <summary>
	/// 显示装备
	/// </summary>
	public void DisplayEquip(string category)
	{
		// Both panels start from the same origin and the full clip, so each call undoes the shift
		// and clip change of the previous call.
		CurrentEquipPanel.localPosition = currOrigentPos;
		OtherEquipPanel.localPosition = currOrigentPos;
		OtherEquipPanel.GetComponent<UIPanel>().clipRange = EquipListClippingFull;

		currCategory = category;
		ClearList();

		// Best quality first, then highest level within the same quality.
		var query = from obj in GlobalData.Player.BackpackEquip.Values
					where obj.Category == category
					orderby obj.Quality descending, obj.Level descending
				     select obj;
		var equipList = query.ToList();
	   
		// The dictionary indexer throws if the current hero key is missing.
		DataObj.HeroObj currHero = GlobalData.Player.HeroInfo.HeroDic[MyArrayPage.Instance.CurrHeroKey];
		DataObj.EquipObj currHeroEquip = currHero.GetEquipObjByCat(category);
		
		if (currHeroEquip != null)
		{
			GameObject o = Instantiate(ItemEquip) as GameObject;
			o.transform.parent = CurrentEquipPanel;
			o.SetActive(true);
			o.transform.localScale = Vector3.one;
			o.transform.localPosition = Vector3.zero;
			
			Vector3 pos = OtherEquipPanel.localPosition;
			pos.y -= CurrOtherGap;
			OtherEquipPanel.localPosition = pos;

			EquipListItem insTemp = o.GetComponent<EquipListItem>();

			OtherEquipPanel.GetComponent<UIPanel>().clipRange = EquipListClippingBottom;
			insTemp.IsCurrentEquip = true;
			insTemp.IsSelected = true;
			insTemp.EquipInfo = currHeroEquip;
			compList.Add(insTemp);
			insTemp.onDecomposeFinish = OnDecomposeEquipSuccess;
		}

		for (int i = 0; i < equipList.Count; i++)
		{
			GameObject obj = Instantiate(ItemEquip) as GameObject;
			obj.transform.parent = OtherEquipPanel;
			obj.SetActive(true);
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			EquipListItem ins = obj.GetComponent<EquipListItem>();
			ins.EquipInfo = equipList[i];

			compList.Add(ins);
			ins.onDecomposeFinish = OnDecomposeEquipSuccess;
		}

		UIGrid grid = OtherEquipPanel.GetComponent<UIGrid>();
		// compList includes the equipped item, so placeholders appear only when the hero wears
		// nothing in this category and the backpack holds none. The clip is then the full one set
		// above, and 700 / 130 gives 5 rows after integer division.
		if (compList.Count <= 0)
		{
			float otherPanelHeight = OtherEquipPanel.GetComponent<UIPanel>().clipRange.w;
			int textBgNum = (int) otherPanelHeight/130;
			for (int i = 0; i < textBgNum; i++)
			{
				GameObject emptyItem = Instantiate(ItemEmptyEquip) as GameObject;
				emptyItem.transform.parent = OtherEquipPanel;
				emptyItem.SetActive(true);
				emptyItem.transform.localScale = Vector3.one;
				emptyItem.transform.localPosition = Vector3.zero;

				EmptyListItem itemMag = emptyItem.GetComponent<EmptyListItem>();
				emptyList.Add(emptyItem);

				// Only the first placeholder shows the hint text and the category sprite.
				if (i == 0)
				{
					itemMag.EquipType = currCategory;	//装备类型
					itemMag.ShowInfo = true;			//显示提示信息
				}
				else
				{
					itemMag.ShowInfo = false;
				}
			}
			grid.cellHeight = 130;
		}
		grid.Reposition();
		Waiting.RemoveAll();
	}

	/// <summary>
	/// Rebuilds the list with the last category shown.
	/// </summary>
	void Refresh()
	{
		DisplayEquip(currCategory);
	}


	/// <summary>
	/// 单击Item
	/// </summary>
	/// <param name="item"></param>
	void OnItemClick(EquipListItem item)
	{
		// Deselects every row except the clicked one. The clicked row's own state is left
		// unchanged here.
		foreach (EquipListItem it in compList)
		{
			if (item == it)
			{
				continue;
			}
			it.IsSelected = false;
		}
	}

	/// <summary>
	/// 分解装备
	/// </summary>
	/// <param name="item"></param>
	void OnDecomposeEquipSuccess(EquipListItem item)
	{
		// Removes the decomposed row from view and from compList, then lays the rows out again
		// through the UITable on this object.
		GameLog.Log("OnDecomposeEquipSuccess here");
		NGUITools.SetActive(item.gameObject,false);
		UObject.Destroy(item.gameObject);
		compList.Remove(item);
		UITable table = GetComponent<UITable>();
		table.Reposition();
	}
}
