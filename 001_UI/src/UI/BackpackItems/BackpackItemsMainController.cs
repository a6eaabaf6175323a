/*
 * Backpack screen with one tab per item category. It keeps a growing pool of row controllers under
 * a grid and fills them with the player's backpack items, filtered and sorted for the current tab.
 * Tab clicks go through ChangeType, which resets scrolling and rebuilds the list. Row callbacks
 * after a use, drop or combine only rebuild the rows. Start records the grid's original position
 * and clip range, which DisplayItemInfoTitle either restores or offsets when the union rune info
 * is shown.
 */
using System.Collections.Generic;
using Common;
using Common.Linq;
using DataObj;
using UnityEngine;

namespace UI.BackpackItems
{
	public class BackpackItemsMainController : MonoBehaviour
	{
		/// <summary>
		/// Values 1–5 map to tab indices 0–4 in SetDefaultItemType. Other has no filterDict entry
		/// and is handled as "none of the others".
		/// </summary>
		public enum DisplayItemType
		{
			SkillBook = 1,
			Rune = 2,
			Chest = 3,
			Fragment = 4,
			Other = 5
		}

		public TabGroupButtons NavigateTabBtns;
		public UIGrid GridContainer;
		public GameObject GoBackpackItem;


		public UnionRuneCompositeInfo UnionRuneInfo;
		/// <summary>
		/// These three are captured in Start before its first UpdateUi, and DisplayItemInfoTitle
		/// relies on them.
		/// </summary>
		private UIPanel ContainerPanel;
		private Vector3 ContainerOrigentPos;
		private Vector4 ContainerOrigentRange;

		public DisplayItemType CurrentItemType = DisplayItemType.SkillBook;

		/// <summary>
		/// The pool only grows. Rows beyond the current item count are hidden, not destroyed.
		/// </summary>
		private readonly List<BackpackItemController> _itemList = new List<BackpackItemController>();

		/// <summary>
		/// This does not call UpdateUi. Because CurrentItemType is already set, a later ChangeType
		/// to the same type is ignored by its equality check.
		/// </summary>
		public void SetDefaultItemType(DisplayItemType type)
		{
			CurrentItemType = type;
			switch (type)
			{
				case DisplayItemType.SkillBook:
					NavigateTabBtns.SelectedIdx = 0;
					break;
				case DisplayItemType.Rune:
					NavigateTabBtns.SelectedIdx = 1;
					break;
				case DisplayItemType.Chest:
					NavigateTabBtns.SelectedIdx = 2;
					break;
				case DisplayItemType.Fragment:
					NavigateTabBtns.SelectedIdx = 3;
					break;
				case DisplayItemType.Other:
					NavigateTabBtns.SelectedIdx = 4;
					break;
			}
			NavigateTabBtns.ResetButtons();
		}

		private void UpdateUi()
		{
			if (GlobalData.Player == null)
			{
				return;
			}

			//UI
			GridContainer.GetComponent<UIDraggablePanel>().ResetPosition();

			DisplayItemInfoTitle();
			RefreshItems();
		}

		private List<BackpackItemObj> GetFilterItems()
		{
			IEnumerable<BackpackItemObj> filterItems = null;
			// Other keeps items whose type equals none of the four filter strings, sorted by name.
			if (CurrentItemType == DisplayItemType.Other)
			{
				var nonFilter = filterDict.Select(pair => pair.Value);
				filterItems = GlobalData.Player.BackpackItem
							.Where(bi => !nonFilter.Contains(bi.Value.Type))
							.Select(bi => bi.Value)
							.OrderBy(bi => bi.Name);
			}
			else
			{
				var filter = filterDict[CurrentItemType];
				// The tabs match the type string exactly. Chest has no sort case, so it keeps the
				// backpack's enumeration order.
				filterItems = GlobalData.Player.BackpackItem.Where(bi => filter == bi.Value.Type).Select(bi => bi.Value);
				switch (CurrentItemType)
				{
					case DisplayItemType.SkillBook:
						filterItems = filterItems.OrderByDescending(p => p.Quality).ThenByDescending(p => p.Num);
						break;
					case DisplayItemType.Rune:
						filterItems = filterItems.OrderByDescending(p => p.ItemId);
						break;
					case DisplayItemType.Fragment:
						filterItems = filterItems.OrderByDescending(p => p.Num);
						break;
				}				
			}
			return filterItems.ToList();
		}

		private static readonly Dictionary<DisplayItemType, string> filterDict = new Dictionary<DisplayItemType, string>()
		{
			{DisplayItemType.SkillBook, Constants.TypeItemSkillBook},
			{DisplayItemType.Rune, Constants.TypeItemRune},
			{DisplayItemType.Chest, Constants.TypeItemChest},
			{DisplayItemType.Fragment, Constants.TypeItemFragment}
		};

		private void DisplayItemInfoTitle()
		{
			// The Rune tab with UnionId above 0 makes room for the union info. The grid moves down
			// 50, the clip center rises 25 and its height drops 50. Net effect: the window's top
			// edge drops 50 and its bottom stays, e.g. -400..400 becomes -400..350.
			if (CurrentItemType == DisplayItemType.Rune && GlobalData.Player.UnionId > 0)
			{
				UnionRuneInfo.gameObject.SetActive(true);
				var newPos = ContainerOrigentPos;
				newPos.y -= 50f;
				GridContainer.transform.localPosition = newPos;

				var newRange = ContainerOrigentRange;
				newRange.w -= 50f;
				newRange.y += 25f;
				ContainerPanel.clipRange = newRange;
			}
			else
			{
				UnionRuneInfo.gameObject.SetActive(false);
				GridContainer.transform.localPosition = ContainerOrigentPos;
				ContainerPanel.clipRange = ContainerOrigentRange;
			}
		}

		private void RefreshItems()
		{
			var showItems = GetFilterItems();
			// Only the shortfall is created. Each clone of the template is parented to the grid
			// and wired to this controller's callbacks.
			if (showItems.Count > _itemList.Count)
			{
				var diff = showItems.Count - _itemList.Count;
				for (int i = 0; i < diff; i++)
				{
					// The template was deactivated in Start, so clones start inactive until the
					// loop below activates them.
					GameObject item = (GameObject)Instantiate(GoBackpackItem);
					GlobalUtils.AddGameObjectChild(item, GridContainer.gameObject, false);
					BackpackItemController itemController = item.GetComponent<BackpackItemController>();
					itemController.UseBtnClickCallback = UseBtnClickCallback;
					itemController.DropBtnClickCallback = DropBtnClickCallback;
					itemController.CombineBtnClickCallback = CombineBtnClickCallback;
					_itemList.Add(itemController);
				}
			}

			for (int i = 0; i < _itemList.Count; i++)
			{
				BackpackItemController itemController = _itemList[i];
				if (i < showItems.Count)
				{
					itemController.gameObject.SetActive(true);
					// Setting Item triggers the row's UpdateItemUi.
					itemController.Item = showItems[i];
				}
				else
				{
					itemController.gameObject.SetActive(false);
				}
			}

			// The grid is re-laid out after rows are shown or hidden.
			GridContainer.Reposition();
		}

		private void ChangeType(DisplayItemType type)
		{
			if (type != CurrentItemType)
			{
				CurrentItemType = type;
				UpdateUi();
			}			
		}

		/// <summary>
		/// All three callbacks ignore the row and rebuild the current tab from
		/// GlobalData.Player.BackpackItem. Unlike UpdateUi, they keep the scroll position.
		/// </summary>
		private void CombineBtnClickCallback(BackpackItemController controller)
		{
			RefreshItems();
		}

		private void DropBtnClickCallback(BackpackItemController controller)
		{
			RefreshItems();
		}

		private void UseBtnClickCallback(BackpackItemController controller)
		{
			RefreshItems();
		}

		private void OnSkillBookBtnClick()
		{
			ChangeType(DisplayItemType.SkillBook);
		}

		private void OnRuneBtnClick()
		{
			ChangeType(DisplayItemType.Rune);
		}

		private void OnChestBtnClick()
		{
			ChangeType(DisplayItemType.Chest);
		}

		private void OnFragmentBtnClick()
		{
			ChangeType(DisplayItemType.Fragment);
		}

		private void OnOtherBtnClick()
		{
			ChangeType(DisplayItemType.Other);
		}

		/// <summary>
		/// Set in Awake, so the most recently awoken controller wins. It is not cleared here.
		/// </summary>
		private static BackpackItemsMainController _instance;
		public static BackpackItemsMainController Instance
		{
			get
			{
				return _instance;
			}
		}

		private void Awake()
		{
			_instance = this;
		}

		// Use this for initialization
		void Start()
		{
			ContainerOrigentPos = GridContainer.transform.localPosition;
			ContainerPanel = GridContainer.GetComponent<UIPanel>();
			ContainerOrigentRange = ContainerPanel.clipRange;
			GoBackpackItem.SetActive(false);
			UpdateUi();
		}

		// Update is called once per frame
		void Update()
		{

		}
	}
}
