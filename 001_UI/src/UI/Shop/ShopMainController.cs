/*
 * Runs the shop screen. It builds twelve item slots once, sets each slot's lock level from config,
 * fills the slots from the player's last refresh, and counts down to the next hourly refresh. If
 * the stored refresh happened in the current server hour the cached items are shown; otherwise a
 * free refresh is requested from the server first. Timedown runs once per second to update the
 * mm:ss label, and when the hour is reached it cancels itself and triggers a free refresh, whose
 * success restarts the countdown. The refresh button either refreshes for free when due or offers
 * a paid refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using DataObj;

namespace UI.Shop
{
	public class ShopMainController : MonoBehaviour
	{
		private const int ItemCount = 12;
		
		public UI.Building.BuildingHeaderController BuildingHeader;
		public GameObject GoShopItem;
		public GameObject GoItemDetail;
		
		public UIGrid TableItemContainer;
		public UILabel LabelTimedown;
		
		private ShopItemController[] _items;
		public ShopItemController[] Items {
			get {
				return _items;
			}
		}
		
		private static ShopMainController _instance = null;
		public static ShopMainController Instance {
			get {
				return _instance;
			}
		}
		
		/// <summary>
		/// Null means no countdown is running, for example before the first one starts or while a
		/// refresh is in flight. OnRefreshBtnClick ignores clicks while it is null.
		/// </summary>
		private DateTime? _nextRefreshDt = null;
		
		public void UpdateUi() {
			if (GlobalData.Player == null) {
				return;	
			}
			BuildingHeader.UpdateBuildingUi();
			
			UpdateItems();
		}
		
		private void UpdateItems() {
			InitItems();
			
			IDictionary config = ConfigUtil.GetConfig<IDictionary>("main/ShopLvlItemNumMap");
			for (int i = 0; i < _items.Length; i++) {
				ShopItemController item = _items[i];
				// Config keys are 1-based slot numbers as strings, "1" to "12".
				item.LockLevel = config.GetValue<int>(Convert.ToString(i+1));
			}
			
			if (IsCurrentHourRefresh()) {
				CheckAndStartTimedown();
				RealUpdateItems();
			} else {
				RefreshAndUpdateShopItems(false);
			}
		}
		
		private void RefreshAndUpdateShopItems(bool useCash) {
			Waiting.Display();
			int lastCoin = GlobalData.Player.CoinAll;
			RemoteClient.Instance.RefreshShopItems(useCash, (result) => {
				Waiting.RemoveAll();
				if (result.IsSuccess) {
					CheckAndStartTimedown();
					RealUpdateItems();
				} else {
					// A failed free refresh leaves the countdown cleared; mark the refresh as due so
					// the refresh button can request it again.
					if (_nextRefreshDt == null) {
						_nextRefreshDt = GlobalUtils.GetServerDateTime();
					}
					if(lastCoin > GlobalData.Player.CoinAll){
						DataTracking.PurchaseItem(DataTracking.TrackingItem.RefreshShopItem, 1, lastCoin-GlobalData.Player.CoinAll);
					}
				}
			});
		}
		
		private void RealUpdateItems() {
			foreach (KeyValuePair<int, ShopItemObj> kv in GlobalData.Player.BuildingInfo.Shop.LastRefreshDict) {
				// Dictionary keys are 1-based slot numbers; keys above 12 are skipped.
				int index = kv.Key - 1;
				if (index < _items.Length) {
					_items[index].ShopItem = kv.Value;
				}
			}
		}
		
		private bool IsCurrentHourRefresh() {
			DateTime current = GlobalUtils.GetServerDateTime();
			DateTime last = GlobalUtils.ConvertServerTimestamp2DateTime(GlobalData.Player.BuildingInfo.Shop.LastRefreshTime);
			// Same year, day of year and hour means the stored items belong to the current hourly
			// window.
			return current.Year == last.Year && current.DayOfYear == last.DayOfYear && current.Hour == last.Hour;
		}
		
		private void InitItems() {
			// Slots are created once and reused by later UpdateUi calls, such as the one after a
			// building upgrade.
			if (_items != null) {
				return;	
			}
			
			_items = new ShopItemController[ItemCount];
			for (int i = 0; i < ItemCount; i++) {
				GameObject item = (GameObject)GameObject.Instantiate(GoShopItem);	
				GlobalUtils.AddGameObjectChild(item, this.TableItemContainer.gameObject);
				item.SetActive(true);
				ShopItemController controller = item.GetComponent<ShopItemController>();
				_items[i] = controller;
			}
			TableItemContainer.Reposition();
		}
		
		private void CheckAndStartTimedown() {
			if (_nextRefreshDt != null) {
				return;	
			}
			DateTime lastDt = GlobalUtils.ConvertServerTimestamp2DateTime(GlobalData.Player.BuildingInfo.Shop.LastRefreshTime);
			// Truncates to the hour and adds one, so a refresh at 14:37:20 gives a next refresh at
			// 15:00:00.
			DateTime lastHourDt = new DateTime(lastDt.Year, lastDt.Month, lastDt.Day, lastDt.Hour, 0, 0);
			_nextRefreshDt = lastHourDt.AddHours(1);
			
			// Starts immediately, so the label is filled without a one-second gap.
			InvokeRepeating("Timedown", 0f, 1f);
		}
		
		private void Timedown() {
			if (_nextRefreshDt == null) {
				LabelTimedown.text = "00:00";
				return;
			}
			
			DateTime currentDt = GlobalUtils.GetServerDateTime();
			if (_nextRefreshDt.Value <= currentDt) {
				LabelTimedown.text = "00:00";
				AutoRefresh();
			}else{
				TimeSpan ts = _nextRefreshDt.Value - currentDt;
				// Only minutes and seconds are shown, since the target is the top of the hour
				// following the last refresh.
				LabelTimedown.text = String.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
			}
		}
		
		private void AutoRefresh() {
			// Cleared before the request, so neither the timer nor the button starts another
			// refresh while this one runs.
			CancelInvoke("Timedown");
			_nextRefreshDt = null;
			RefreshAndUpdateShopItems(false);
		}
		
		void OnRefreshBtnClick() {
			if (_nextRefreshDt == null) {
				return;
			}
			
			DateTime currentDt = GlobalUtils.GetServerDateTime();
			if (_nextRefreshDt.Value <= currentDt) {
				AutoRefresh();
			}else{
				TimeSpan ts = _nextRefreshDt.Value - currentDt;
				int coin = ConfigUtil.GetConfig<int>("main/shopCoinCost");
				// Falls back to 50 when the config gives zero or less.
				if (coin <= 0) {
					coin = 50;	
				}
				string msg = String.Format("确定要花费{0}钻石刷新吗?", coin);
				
				MessageBox.PopupConfirmableMessage(msg, (button) => {
					if (button == MessageBox.ButtonType.Confirm) {
						// The balance is checked only after the player confirms.
						if (coin > GlobalData.Player.CoinAll) {
							MessageBox.PopupMessage("钻石不足, 无法刷新");
						} else {
							RefreshAndUpdateShopItems(true);
						}
						DataTracking.SendBtnClickEvent("刷新", Common.TrackingModule.神秘商店);
					}
				});
				
			}
		}
		
		void Awake() {
			GoItemDetail.SetActive(false);
			// Instance refers to the most recently awakened shop screen.
			_instance = this;
		}
		
		// Use this for initialization
		void Start ()
		{
			// The template stays inactive; InitItems clones it and activates each clone.
			GoShopItem.SetActive(false);
			BuildingHeader.UpgradeCompleteCallback = (header) => {
				UpdateUi();
			};
			UpdateUi();
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}
		
		void Destroy() {
			CancelInvoke("Timedown");
		}
	}
}
