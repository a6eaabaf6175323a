/*
 * Shows one shop slot and runs its purchase. Setting ShopItem or LockLevel redraws the slot
 * through UpdateUi. A slot whose lock level is above the player's shop building level shows the
 * lock notice without a buy button, and a null item shows an empty, unbuyable slot. Buying checks
 * the relevant balance, asks for confirmation and calls the server; on success it empties the
 * slot, hides the detail view and raises OnBuyCompleteCallback. The detail view's buy button is
 * routed back into this same purchase path.
 */
using System;
using UnityEngine;
using Common;
using DataObj;

namespace UI.Shop
{
	public class ShopItemController : MonoBehaviour
	{
		private const string IconCoin = "Icon_Coin";
		private const string IconCash = "Icon_Cash";
		
		public delegate void BuyCompleteCallback(ShopItemController itemController);
		
		public GameObject GoLockInfo;
		public UILabel LabelLockLevel;
		public GameObject GoPrice;
		public UILabel LabelPrice;
		public UISprite SpriteCurrency;
		public UIButton ButtonBuy;
		public UIButton ButtonItem;
		public UILabel LabelNum;
		public AssetBundleTexture AssetTextureItem;
		public UISprite SpriteItemBorder;
		public StarComp StarPanel;
		public ShopItemDetailViewController DetailViewController;
		
		public BuyCompleteCallback OnBuyCompleteCallback;
		
		private ShopItemObj _shopItem;
		public ShopItemObj ShopItem {
			set {
				_shopItem = value;
				UpdateUi();
			}
			get {
				return _shopItem;
			}
		}
		
		private int _lockLevel;
		public int LockLevel {
			set {
				_lockLevel = value;
				UpdateUi();
			}
			get {
				return _lockLevel;
			}
		}
		public void UpdateUi() {
			if (LockLevel > GlobalData.Player.BuildingInfo.Shop.Level)
			{
				LockItem();
			} else {
				UnlockItem();
			}
			
			if (_shopItem == null) {
				ButtonItem.gameObject.SetActive(false);
				ButtonBuy.isEnabled = false;
				GoPrice.SetActive(false);
				LabelNum.gameObject.SetActive(false);
				SpriteItemBorder.spriteName = Common.GlobalUtils.GetBorderSpriteName(0);
			} else {
				ButtonItem.gameObject.SetActive(true);
				ButtonBuy.isEnabled = true;
				GoPrice.SetActive(true);
				LabelNum.gameObject.SetActive(true);
				
				// A positive Coin price takes precedence; otherwise the Gold price is shown.
				if (_shopItem.Coin > 0) {
					SpriteCurrency.spriteName = IconCash;
					LabelPrice.text = Convert.ToString(_shopItem.Coin);
				} else {
					SpriteCurrency.spriteName = IconCoin;
					LabelPrice.text = Convert.ToString(_shopItem.Gold);
				}
				
				StarPanel.StarNum = _shopItem.Quality;
				SpriteItemBorder.spriteName = GlobalUtils.GetBorderSpriteName(_shopItem.Quality);

				AssetTextureItem.AssetBundleName = "icon_item";
				AssetTextureItem.AssetName = _shopItem.Icon;
				AssetTextureItem.ShowImg();
				// Round multiples of ten thousand above 10000 use the 万 suffix. For example, 20000
				// shows "x2万", while 15000 shows "x15000" and exactly 10000 shows "x10000".
				if (_shopItem.ItemNum > 10000 && (_shopItem.ItemNum / 10000 * 10000) == _shopItem.ItemNum) {
					LabelNum.text = String.Format("x{0}万", _shopItem.ItemNum / 10000);
				} else {
					LabelNum.text = String.Format("x{0}", _shopItem.ItemNum);
				}
			}
			
		}
		
		private void UnlockItem()
		{
			GoLockInfo.SetActive(false);
			ButtonBuy.gameObject.SetActive(true);
		}
		
		private void LockItem()
		{
			GoLockInfo.SetActive(true);
			LabelLockLevel.text = String.Format("神秘商店\n{0}级开启", LockLevel);
			ButtonBuy.gameObject.SetActive(false);
		}
		
		void OnViewBtnClick() {
			// Overwrites any buy callback set by a previously viewed slot, so the detail view's
			// buy button buys this slot's item.
			DetailViewController.ShopItem = _shopItem;
			DetailViewController.BuyBtnClickCallback = (controller) => {
				OnBuyBtnClick();
			};
			DetailViewController.Show();
		}
		
		void OnBuyBtnClick() {
			if (_shopItem == null) {
				return;
			}
			
			string currencyName = _shopItem.Coin > 0 ? "钻石" : "金币";
			int price = _shopItem.Coin > 0 ? _shopItem.Coin : _shopItem.Gold;
			string msg = String.Format("您要花费{0}{1}购买【{2}】吗?", price, currencyName, _shopItem.Name);
			if (_shopItem.Coin > 0) {
				// Balance checks run before the confirmation popup; the server call happens only
				// after Confirm.
				if (GlobalData.Player.CoinAll < _shopItem.Coin) {
					MessageBox.PopupMessage("您的钻石不足");
					return;	
				}
			} else {
				if (GlobalData.Player.Gold < _shopItem.Gold) {
					MessageBox.PopupMessage("您的金币不足");
					return;
				}
			}
			
			MessageBox.PopupConfirmableMessage(msg, (button) => {
				if (button == MessageBox.ButtonType.Confirm) {
					Waiting.Display();
					RemoteClient.Instance.BuyShopItem(_shopItem.Key, (result) => {
						Waiting.RemoveAll();
						if (result.IsSuccess) {
							if(_shopItem.Coin > 0){
								DataTracking.PurchaseItem(_shopItem.ItemId, 1, _shopItem.Coin);
							}
							// Clearing the item redraws this slot as empty and unbuyable, which
							// blocks a second purchase from it.
							ShopItem = null;
							if (DetailViewController.gameObject.activeInHierarchy) {
								DetailViewController.Hide();
							}
							if (OnBuyCompleteCallback != null) {
								OnBuyCompleteCallback(this);
							}
						}
					});
					DataTracking.SendBtnClickEvent("购买物品", Common.TrackingModule.神秘商店);
				}	
			});
			
			// Dispatched as soon as the balance check passes, while the confirmation is still
			// open, whatever the player then answers.
			EventDespatcher.Instance.despatch("gui_shop_fetch_item", new object());
				
		}
		
		// Use this for initialization
		void Start ()
		{
			UpdateUi();
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}
	}
}
