/*
 * Drives the research hall screen, which has two tabs sharing one scroll panel: normal techs and
 * union techs. Each tab's item rows are cloned from a hidden template the first time the tab is
 * shown and only refreshed after that. Switching tabs toggles the two row arrays active or
 * inactive. Upgrade events raised by a row call back here to refresh the item-31005 count, the
 * union score and the rows. The static _preSelIdx picks which tab the first UpdateBuildingUi
 * opens. Awake must run before anything reads Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI.Building;
using Common;
using LuaInterface;
using fastJSON;
using DataObj;
using Common.Linq;
using RemoteService;

namespace UI.ResearchHall
{
	public class ResearchHallController : MonoBehaviour
	{
		public BuildingHeaderController BuildingHeader;
		public GameObject GoNormalTechItem;
		public GameObject GoUnionTechItem;
		public GameObject GoPanelOffset;
		public TabGroupButtons TabBtns;
		public UILabel LabelStarSoul;
		public UILabel LabelUnionScore;
		public GameObject UnionScore;
		/// <summary>
		/// Vertical step between cloned rows; row idx starts at the template's local position plus
		/// PaddingY * idx.
		/// </summary>
		public int PaddingY = -120;

		private TechItemController[] _techitems;
		private UnionTechItemController[] _unionTechItems;
		
		/// <summary>
		/// Set in Awake by the most recent instance and never cleared.
		/// </summary>
		private static ResearchHallController _instance = null;
		
		public TechItemController[] TechItems { get { return _techitems; } }
		
		public static ResearchHallController Instance { get { return _instance; } }
		
		void UpgradeCompleteCallback(BuildingHeaderController buildingHeader)
		{
			RefreshStarSoulNum();
			RefreshNormalTechItems();		
		}

		/// <summary>
		/// Shows 0 when the backpack has no "31005" entry, rather than throwing.
		/// </summary>
		void RefreshStarSoulNum()
		{
			int num = 0;
			if (GlobalData.Player.BackpackItem.ContainsKey("31005"))
			{
				num = GlobalData.Player.BackpackItem["31005"].Num;
			}
			LabelStarSoul.text = num.ToString();
		}
		
		void RefreshUnionScore()
		{
			LabelUnionScore.text = GlobalData.Player.UnionGrade.ToString();
		}
		
		void OnTechUpgradeEvent(object sender, EventArgs eventArgs)
		{
			RefreshStarSoulNum();
			RefreshNormalTechItems();
		}

		void OnUnionTechUpgradeEvent(object sender, EventArgs eventArgs)
		{
			RefreshStarSoulNum();
			RefreshUnionScore();
			RefreshUnionTechItems();
		}
		
		/// <summary>
		/// Both helpers return early when the rows have not been built yet, so a tab click made
		/// before its rows exist is a no-op for that array.
		/// </summary>
		void ActiveNormalTechItems(bool active)
		{
			if (_techitems == null)
			{
				return;
			}
			foreach (TechItemController tic in _techitems)
			{
				tic.gameObject.SetActive(active);
			}
		}

		void RefreshNormalTechItems()
		{
			if (_techitems == null)
			{
				return;
			}
			foreach (TechItemController tic in _techitems)
			{
				tic.RefreshUI();
			}
		}
		
		void ActiveUnionTechItems(bool active)
		{
			if (_unionTechItems == null)
			{
				return;
			}
			foreach (UnionTechItemController utic in _unionTechItems)
			{
				utic.gameObject.SetActive(active);
			}
		}

		void RefreshUnionTechItems()
		{
			if (_unionTechItems == null)
			{
				return;
			}
			foreach (UnionTechItemController utic in _unionTechItems)
			{
				utic.RefreshUI();
			}
		}

		/// <summary>
		/// Does nothing until GlobalData.Player exists. _preSelIdx values other than 0 or 1 build
		/// no rows.
		/// </summary>
		void UpdateBuildingUi()
		{
			if (GlobalData.Player == null)
			{
				return;
			}

			BuildingHeader.UpdateBuildingUi();

			RefreshStarSoulNum();
			
			// 正常科技TAB状态
			if (_preSelIdx == 0)
			{
				TabBtns.SelectedIdx = 0;
				TabBtns.ResetButtons();
				UpdateTechItems();
				_preSelIdx = 0;
				UnionScore.SetActive(false);
			}
			// 公会科技TAB状态
			else if (_preSelIdx == 1)
			{
				TabBtns.SelectedIdx = 1;
				TabBtns.ResetButtons();
				
				RefreshUnionScore();
				UpdateUnionTechItems();
				// Resetting to 0 after opening the union tab means the next screen opens on the
				// normal tab unless SetPreSelIdxIdx is called again.
				_preSelIdx = 0;
				UnionScore.SetActive(true);
			}
		}

		/// <summary>
		/// Rows are built once. The array is sized from TechDict.Count, so techs added afterwards
		/// get no row until a new controller is created.
		/// </summary>
		void UpdateTechItems ()
		{
			
			
			if (_techitems == null)
			{
				ResearchHallObj obj = GlobalData.Player.BuildingInfo.ResearchHall;
				_techitems = new TechItemController[obj.TechDict.Count];
				int idx = 0;
				var techList = obj.TechDict.Select(p=>p.Value).OrderBy(t=> t.Id).ToList();
				foreach(NormalTechObj techObj in techList)
				{
					GameObject go = (GameObject)Instantiate(GoNormalTechItem);
					go.SetActive(true);
					// With PaddingY -120, the third tech (idx 2) starts 240 units below the
					// template; the UITable reposition then lays the rows out.
					Vector3 localPos = go.transform.localPosition + new Vector3(0, PaddingY * idx, 0);
					GlobalUtils.AddGameObjectChild(go, GoPanelOffset, localPos);
					TechItemController tic = go.GetComponent<TechItemController>();
					tic.Tech = techObj;
					// The handler is only ever added, and the rows are never destroyed here, so
					// each row has exactly one subscription.
					tic.TechUpgradeEvent += new EventHandler<EventArgs>(OnTechUpgradeEvent);
					_techitems[idx] = tic;
					idx++;
				}
				GoPanelOffset.GetComponent<UITable>().repositionNow = true;
			}
			else
			{
				RefreshNormalTechItems();
			}
		}
		
		void UpdateUnionTechItems()
		{
			// Same build-once logic as UpdateTechItems, using the player's UnionTechDict sorted by
			// Id.
			if (_unionTechItems == null)
			{
				Dictionary<string, UnionTechObj> techDict = GlobalData.Player.UnionTechDict;
				_unionTechItems = new UnionTechItemController[techDict.Count];
				int idx = 0;
				var techList = techDict.Select(p => p.Value).OrderBy(t => t.Id).ToList();

				foreach(UnionTechObj techObj in techList)
				{					
					GameObject go = (GameObject)Instantiate(GoUnionTechItem);
					go.SetActive(true);
					Vector3 localPos = go.transform.localPosition + new Vector3(0, PaddingY * idx, 0);
					GlobalUtils.AddGameObjectChild(go, GoPanelOffset, localPos);
					UnionTechItemController utic = go.GetComponent<UnionTechItemController>();
					utic.Tech = techObj;
					utic.TechUpgradeEvent += new EventHandler<EventArgs>(OnUnionTechUpgradeEvent);
					_unionTechItems[idx] = utic;
					idx++;
				}
				GoPanelOffset.GetComponent<UITable>().repositionNow = true;
			}
			else
			{
				RefreshUnionTechItems();
			}
		}

		void OnNormalTechClick()
		{
			UnionScore.SetActive(false);
			RefreshStarSoulNum();
			UpdateTechItems();
			ActiveNormalTechItems(true);
			ActiveUnionTechItems(false);
			GoPanelOffset.GetComponent<UIDraggablePanel>().ResetPosition();
			DataTracking.SendBtnClickEvent("科技研究标签", TrackingModule.研究院);
		}
		public void OnUnionTechClick()
		{
			// A player with no union (UnionId of 0 or less) gets a popup, and the tab buttons are
			// forced back to the normal tab.
			if (GlobalData.Player.UnionId <= 0)
			{
				MessageBox.PopupMessage("你还未加入公会");
				TabBtns.SelectedIdx = 0;
				TabBtns.ResetButtons();
				return;
			}
			UnionScore.SetActive(true);
			RefreshStarSoulNum();
			RefreshUnionScore();
			// When union data has not been loaded, it is fetched first and the rows are built in
			// the callback. ActiveUnionTechItems below may then find no rows, but the new rows are
			// activated as they are cloned.
			if (GlobalData.Player.Union == null)
			{
				Waiting.Display(-1);
				RemoteClient.Instance.GetUnionInfo(GlobalData.Player.UnionId, delegate (RemoteServiceResponseResult result) {
					Waiting.RemoveAll();
					UpdateUnionTechItems();
				});
			}
			else
			{
				UpdateUnionTechItems();
			}
			ActiveNormalTechItems(false);
			ActiveUnionTechItems(true);
			GoPanelOffset.GetComponent<UIDraggablePanel>().ResetPosition();
			DataTracking.SendBtnClickEvent("公会科技标签", TrackingModule.研究院);
		}

		/// <summary>
		/// Static, so the chosen tab survives across screen instances. SetPreSelIdxIdx must be
		/// called before Start for it to take effect.
		/// </summary>
		private static int _preSelIdx = 0;

		public static void SetPreSelIdxIdx(int idx)
		{
			_preSelIdx = idx;
		}

		void Awake()
		{
			_instance = this;
		}

		void Init()
		{
			UnionScore.gameObject.SetActive (false);
			BuildingHeader.UpgradeCompleteCallback = UpgradeCompleteCallback;
			// Templates are hidden so only the clones show. Each clone is explicitly set active
			// when it is made.
			GoNormalTechItem.SetActive(false);
			GoUnionTechItem.SetActive(false);
			UpdateBuildingUi();
			
		}

		// Use this for initialization
		void Start () {
			Init();
		}

		// Update is called once per frame
		void Update ()
		{
	
		}
	}
}
