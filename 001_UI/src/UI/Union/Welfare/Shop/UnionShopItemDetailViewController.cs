/*
 * Popup that shows one union store item. The owner assigns ShopItem, which redraws at once only
 * while the popup is active. Show scales the popup in and redraws it. Clicking the popup scales it
 * out and deactivates it. The buy button hands this controller to BuyBtnClickCallback, so the
 * owner can read ShopItem and perform the purchase.
 */
using System;
using UnityEngine;

namespace UI.Union.Welfare.Shop {
    public class UnionShopItemDetailViewController : MonoBehaviour {
        public delegate void BuyShopItemCallback(UnionShopItemDetailViewController controller);
        public UIButton ButtonFetch;
        public UILabel LabelEquipName;
        public UILabel LabelEquipLevelAndType;
        public AssetBundleTexture AssetTextureEquip;
        public UISprite SpriteEquipBorder;
        public StarComp PanelStar;
        public PropertyComp Attribute;
        public UILabel LabelNum;
        public UILabel LabelDesc;
        /// <summary>
        /// Invoked from OnBuyBtnClick only when both the callback and an item are set.
        /// </summary>
        public BuyShopItemCallback BuyBtnClickCallback;
        private DataObj.UnionStoreItemObj _shopItem;

        public DataObj.UnionStoreItemObj ShopItem {
            get { return _shopItem; }
            set {
                _shopItem = value;
                // While the popup is inactive, drawing is deferred until Show calls UpdateUi.
                if (gameObject.activeSelf) {
                    UpdateUi();
                }
            }
        }

        void OnBuyBtnClick() {
            if (BuyBtnClickCallback != null && _shopItem != null) {
                BuyBtnClickCallback(this);
            }
        }

        void OnClick() {
            Hide();
        }

        public void Show() {
            gameObject.SetActive(true);
            var tween = gameObject.AddComponent<TweenScale>();
            tween.from = Common.Constants.ZERO_SCREEN_VECTOR3;
            tween.to = Vector3.one;
            tween.duration = 0.2f;
            tween.method = UITweener.Method.EaseOut;
            // The tween component destroys itself when it finishes, so each Show adds a fresh one.
            tween.onFinished = UnityEngine.Object.Destroy;
            UpdateUi();
        }

        public void Hide() {
            var ts = gameObject.AddComponent<TweenScale>();
            ts.from = Vector3.one;
            ts.to = Vector3.zero;
            ts.duration = 0.2f;
            ts.method = UITweener.Method.EaseIn;
            // Deactivation waits for the shrink tween to end, so the scale-out is visible before
            // the popup disappears.
            ts.onFinished = tween => {
                UnityEngine.Object.Destroy(ts);
                gameObject.SetActive(false);
            };
        }

        public void UpdateUi() {
            // With no item, the labels keep whatever they showed before.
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
            var labeLevelAndType = "";
            // A positive level is prefixed: level 5 gives "Lv5 " plus the type name; level 0 shows
            // only the type name.
            if (_shopItem.Level > 0) {
                labeLevelAndType = string.Format("Lv{0} {1}", _shopItem.Level, _shopItem.TypeName);
            } else {
                labeLevelAndType = string.Format("{0}", _shopItem.TypeName);
            }
            LabelEquipLevelAndType.text = labeLevelAndType;

            if (_shopItem.IsRune) {
                Attribute.gameObject.SetActive(true);
                Attribute.PropType = _shopItem.RuneAttrType;
                Attribute.PropVal = _shopItem.BaseAttrVal;
                LabelDesc.gameObject.SetActive(true);
                // Runes of level 10 or higher get a fixed text. Lower runes name the next level,
                // so level 3 shows 4.
                int level = _shopItem.Level;
                if (level >= 10) {
                    LabelDesc.text = "高级宝石,可用于镶嵌";
                } else {
                    LabelDesc.text = string.Format("可用于镶嵌或合成{0}宝石", level + 1);
                }
            }
            else {
                Attribute.gameObject.SetActive(false);
                LabelDesc.gameObject.SetActive(true);
                Attribute.gameObject.SetActive(false);
                LabelDesc.text = _shopItem.Desc;
            }
            // Only exact multiples above 10000 are shown in 万 units: 50000 gives "x5万", while
            // 15000 and 10000 stay "x15000" and "x10000".
            if (_shopItem.ItemNum > 10000 && _shopItem.ItemNum / 10000 * 10000 == _shopItem.ItemNum) {
                LabelNum.text = string.Format("x{0}万", _shopItem.ItemNum / 10000);
            } else {
                LabelNum.text = string.Format("x{0}", _shopItem.ItemNum);
            }
        }

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }
}
