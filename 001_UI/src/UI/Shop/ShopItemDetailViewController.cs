/*
 * Popup showing one shop item's details. Setting ShopItem redraws only while the object is active,
 * but Show redraws after activating, so the item can be set while hidden. Show and Hide each
 * animate by adding a new TweenScale: 0 to 1 over 0.2s on show, and 1 to 0 on hide, after which
 * the tween is removed and the object deactivated. The buy button only invokes
 * BuyBtnClickCallback, leaving the purchase to whoever set it.
 */
using System;
using UnityEngine;
using Common;
using DataObj;

namespace UI.Shop {
	public class ShopItemDetailViewController : MonoBehaviour {
		
		public delegate void BuyShopItemCallback(ShopItemDetailViewController controller);
		
		public UIButton ButtonFetch;
		public UILabel LabelEquipName;
		public UILabel LabelEquipLevelAndType;
		public AssetBundleTexture AssetTextureEquip;
		public UISprite SpriteEquipBorder;
		public StarComp PanelStar;
		public PropertyComp Attribute;
		public UILabel LabelNum;
		public UILabel LabelDesc;
		
		public BuyShopItemCallback BuyBtnClickCallback;
		
		private ShopItemObj _shopItem;
		public ShopItemObj ShopItem {
			get{
				return _shopItem;
			}
			set{
				_shopItem = value;
				if (gameObject.activeSelf) {
					UpdateUi();	
				}

			}
		}
		
		void OnBuyBtnClick() {
			// Ignored until both a callback and an item are set.
			if (BuyBtnClickCallback != null && _shopItem != null) {
				BuyBtnClickCallback(this);
			}
		}
		
		/// <summary>
		/// Clicking the popup itself closes it.
		/// </summary>
		void OnClick() {
			Hide();
		}
		
		public void Show() {
			gameObject.SetActive(true);
			var ts = gameObject.AddComponent<TweenScale>();
			ts.from = Constants.ZERO_SCREEN_VECTOR3;
			ts.to = Vector3.one;
			ts.duration = 0.2f;
			ts.method = UITweener.Method.EaseOut;
			ts.onFinished = Destroy;
			
			UpdateUi();	
		}
		
		public void Hide() {
			var ts = gameObject.AddComponent<TweenScale>();
			ts.from = Vector3.one;
			ts.to = Vector3.zero;
			ts.duration = 0.2f;
			ts.method = UITweener.Method.EaseIn;
			ts.onFinished = (tween) => {
				Destroy(ts);
				gameObject.SetActive(false);
			};
		}
		
		public void UpdateUi() {
			// A null item leaves the previous contents on screen.
			if (_shopItem == null) {
				return;
			}
			
			AssetTextureEquip.gameObject.SetActive(true);
			AssetTextureEquip.AssetBundleName = "icon_item";
			AssetTextureEquip.AssetName = _shopItem.Icon;
			AssetTextureEquip.ShowImg();
			
			PanelStar.StarNum = _shopItem.Quality;
			SpriteEquipBorder.spriteName = Common.GlobalUtils.GetBorderSpriteName(_shopItem.Quality);
			ButtonFetch.isEnabled = true;
			LabelEquipName.text = Common.GlobalUtils.GetColorByQuality(_shopItem.Quality) + _shopItem.Name;
			
			string eqName;
			// At level 0 or below only the type name is shown; above that it is prefixed with "Lv"
			// and the level.
			if (_shopItem.Level > 0) {
				eqName = String.Format("Lv{0} {1}", _shopItem.Level, _shopItem.TypeName);
			} else {
				eqName = String.Format("{0}", _shopItem.TypeName);
			}
			LabelEquipLevelAndType.text =  eqName;
			if (_shopItem.IsRune) {
				Attribute.gameObject.SetActive(true);
				Attribute.PropType = _shopItem.RuneAttrType;
				Attribute.PropVal = _shopItem.BaseAttrVal;
				LabelDesc.gameObject.SetActive(true);
				int Level = _shopItem.Level;
				// Runes of level 10 or more get a fixed description. Lower ones name the next
				// level they combine into, so level 4 mentions level 5.
				if (Level >= 10) {
					LabelDesc.text = "高级宝石,可用于镶嵌";
				} else {
					LabelDesc.text = String.Format("可用于镶嵌或合成{0}级{1}", Level + 1,_shopItem.RuneTypeName);
				}
			} else {
				LabelDesc.gameObject.SetActive(true);
				Attribute.gameObject.SetActive(false);
				LabelDesc.text = _shopItem.Desc;
			}
			if (_shopItem.ItemNum > 10000 && (_shopItem.ItemNum / 10000 * 10000) == _shopItem.ItemNum) {
				LabelNum.text = String.Format("x{0}万", _shopItem.ItemNum / 10000);
			} else {
				LabelNum.text = String.Format("x{0}", _shopItem.ItemNum);
			}
		}

		// Use this for initialization
		void Start () {
	
		}
	
		// Update is called once per frame
		void Update () {
	
		}
	}
}
