/*
 * Drives one union shop slot. It shows the item's icon, price, stars, border and count, or a lock
 * notice when the union store level is below the slot's unlock level. Assigning LockLevel or
 * ShopItem redraws at once through UpdateUi, and Start redraws once more. A buy, from the slot or
 * from the detail view it opens, asks for confirmation and calls the server. It then subtracts the
 * price from the player's union points, empties the slot and reports through
 * OnBuyCompleteCallback.
 */
using UnityEngine;
using DataObj;
using System;

namespace UI.Union.Welfare.Shop {
    public class UnionShopItemController : MonoBehaviour {

        #region 成员变量

        public GameObject GoLockInfo;
        public GameObject GoNormal;
        public UILabel    LabelLockLevel;      //解锁等级

        public GameObject GoPrice;
        public UILabel LabelPrice;
        public UISprite SpriteCurrency;
        public UIButton ButtonBuy;
        public UIButton ButtonItem;
        public UILabel LabelNum;
        public AssetBundleTexture AssetTextureItem;
        public UISprite SpriteItemBorder;
        public StarComp StarPanel;

        public UnionShopItemDetailViewController DetailViewController;   //道具详细面板

        private UnionStoreItemObj _shopItem;
        private int _lockLevel;    //解锁等级
        #endregion

        #region 事件
        public BuyCompleteCallback OnBuyCompleteCallback;
        #endregion

        #region 属性
        public int LockLevel {
            get { return _lockLevel; }
            set { 
                this._lockLevel = value;
                this.UpdateUi();
            } 
        }

        public UnionStoreItemObj ShopItem {
            get { return _shopItem; }
            set { 
                this._shopItem = value;
                this.UpdateUi();
            }
        }
        #endregion

        #region 公有方法

        /// <summary>
        /// 更新UI
        /// </summary>
        public void UpdateUi() {
            // Locked when the unlock level is above the store level: unlock level 3 with store
            // level 2 locks, while 2 with 2 does not. The lock step runs first, and the item step
            // then sets the buy button's enabled state separately.
            if (this.LockLevel > Common.GlobalData.Player.Union.UnionStoreLevel) {
                this.LockItem();
            }
            else {
                this.UnlockItem();
            }

            // A null item leaves an empty slot: no icon button, price or count, buy disabled, and
            // the quality-0 border.
            if (this._shopItem == null) {
                this.ButtonItem.gameObject.SetActive(false);
                this.ButtonBuy.isEnabled = false;
                this.GoPrice.SetActive(false);
                this.LabelNum.gameObject.SetActive(false);
                this.SpriteItemBorder.spriteName = Common.GlobalUtils.GetBorderSpriteName(0);
            }
            else {
                this.ButtonItem.gameObject.SetActive(true);
                this.ButtonBuy.isEnabled = true;
                this.GoPrice.SetActive(true);
                this.LabelNum.gameObject.SetActive(true);
                this.LabelPrice.text = Convert.ToString(this._shopItem.Price);
                this.StarPanel.StarNum = this._shopItem.Quality;
                this.SpriteItemBorder.spriteName = Common.GlobalUtils.GetBorderSpriteName(this._shopItem.Quality);

                this.AssetTextureItem.AssetBundleName = "icon_item";
                this.AssetTextureItem.AssetName = this._shopItem.Icon;
                this.AssetTextureItem.ShowImg();

                // Counts above 10000 that divide evenly by 10000 are shown in units of 万: 50000
                // gives "x5万", while 15000 and exactly 10000 show the plain number.
                if (this._shopItem.ItemNum > 10000 && (this._shopItem.ItemNum / 10000 * 10000 == this._shopItem.ItemNum)) {
                    this.LabelNum.text = string.Format("x{0}万", this._shopItem.ItemNum / 10000);
                }
                else {
                    this.LabelNum.text = string.Format("x{0}", this._shopItem.ItemNum);
                }
            }
        }
        #endregion

        #region 私有方法
        //解锁
        private void UnlockItem() {
            this.GoLockInfo.SetActive(false);
            this.GoNormal.SetActive(true);
            this.ButtonBuy.gameObject.SetActive(true);
        }

        //没解锁
        private void LockItem(){
            this.GoLockInfo.SetActive(true);
            this.GoNormal.SetActive(false);
            this.LabelLockLevel.text = string.Format("公会商店\n{0}级开启", this.LockLevel);
            this.ButtonBuy.gameObject.SetActive(false);
        }
        #endregion

        #region 事件处理
        //查看道具
        private void OnViewBtnClick() {
            this.DetailViewController.ShopItem = this._shopItem;
			// Each view replaces the detail view's buy callback, so a buy started there runs this
			// slot's OnBuyBtnClick with all its checks.
			this.DetailViewController.BuyBtnClickCallback = delegate(UnionShopItemDetailViewController controller) {
				this.OnBuyBtnClick();
			};
            this.DetailViewController.Show();
        }

        //马上购买
        private void OnBuyBtnClick() {
            if (this._shopItem == null)
                return;

            string msg = string.Format("您要花费{0}积分购买【{1}】吗?", this._shopItem.Price, this._shopItem.Name);
            // A price of zero or less skips the union points check.
            if (this._shopItem.Price > 0 && Common.GlobalData.Player.UnionGrade < this._shopItem.Price) {
                MessageBox.PopupMessage("您的公会积分不足");
                return;
            }

            MessageBox.PopupConfirmableMessage(msg, delegate(MessageBox.ButtonType button) {
                if (button == MessageBox.ButtonType.Confirm) {
                    Waiting.Display();
                    Common.RemoteClient.Instance.BuyUnionStoreItem(this._shopItem.Key, delegate(RemoteService.RemoteServiceResponseResult result) {
                        Waiting.RemoveAll();
                        if (result.IsSuccess) {
                            MessageBox.PopupMessage("购买成功");
                            // The price is subtracted before ShopItem is cleared, because clearing
                            // sets _shopItem to null; the setter also redraws the slot as empty.
                            Common.GlobalData.Player.UnionGrade -= this._shopItem.Price;
                            this.ShopItem = null;
                            // The detail view is hidden only if it is showing, so the same path
                            // serves buys from the slot and from the detail view.
                            if (this.DetailViewController.gameObject.activeInHierarchy) {
                                this.DetailViewController.Hide();
                            }
                            if (this.OnBuyCompleteCallback != null) {
                                this.OnBuyCompleteCallback(this);
                            }
                        }
                    });
                }
            });
        }
        #endregion

        #region 生命周期函数
        // Use this for initialization
        void Start() {
            this.UpdateUi();
        }

        // Update is called once per frame
        void Update() {
        }
        #endregion

        /// <summary>
        /// Receives the slot whose item was just bought.
        /// </summary>
        public delegate void BuyCompleteCallback(UnionShopItemController itemController);
	}
}
