/*
 * Shows the union rune synthesis level with an exp bar and lets the player donate gold and coin
 * toward it. RefreshVal reads level and exp through UnionInfo, which always returns
 * GlobalData.Player.Union, and fills the bar from the unionRuneLvlMap config. A donate click
 * checks today's quota and loads the donate popup. The popup's callback checks the amounts against
 * the player's balance, sends an upgrade request tagged "rune", and refreshes on success.
 * GoToUnionRune opens the backpack on its rune tab.
 */
using UnityEngine;
using System.Collections;
using DataObj;
using Common;
using System.Collections.Generic;


namespace UI.Union.Welfare {

    /// <summary>
    /// 公会福利条目项 - 公会宝石
    /// </summary>
    public class ItemUnionRune : MonoBehaviour {
        
        public UILabel LabelUnionRuneName;
        public UILabel LabelDesc;
        public UILabel LabelExpInfo;
        public UISlider SliderExp;

        public UIButton donateButton;


        #region 成员变量

        bool _isMaxlevel = false;
        UnionObj _unionInfo;

        #endregion

        #region 生命周期函数
		// Use this for initialization
		void Start () {
			this.RefreshVal();
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		void OnEnable() {
			GameLog.Log("ItemUnionRune onEnable ==================");
			this.RefreshVal();
		}
        #endregion

        #region 公有方法
        public void GoToUnionRune() {
            Navigation.Instance.DisplayBackpackItem();
            UI.BackpackItems.BackpackItemsMainController.Instance.SetDefaultItemType(UI.BackpackItems.BackpackItemsMainController.DisplayItemType.Rune);
            DataTracking.SendBtnClickEvent("进入公会宝石合成", TrackingModule.公会);
        }
        #endregion

        #region 私有方法
        void RefreshVal() {
            this.LabelUnionRuneName.text = string.Format("Lv{0} 公会宝石合成", UnionInfo.UnionRuneLevel);
            this.RefreshSliderVal(this.UnionInfo.UnionRuneLevel, this.UnionInfo.UnionRuneExp);
        }

        void RefreshSliderVal(int level, int exp)
        {
            IDictionary lvlConfig = ConfigUtil.GetConfig<IDictionary>("main/unionRuneLvlMap");
            // The config has one entry per level, so a level not below the entry count counts as
            // maxed: with 10 entries, level 10 hides the bar and disables donating.
            if (lvlConfig.Count <= level)
            {
                this.SliderExp.gameObject.SetActive(false);
                this._isMaxlevel = true;
                this.LabelDesc.text = "已满级";
                this.donateButton.isEnabled = false;
            }
            else
            {
                // Map values are read as the total exp at which each level starts, keyed by the
                // level as a string. With level 3, exp 200, map "3" = 100 and "4" = 300, the bar
                // is (200-100)/(300-100) = 0.5 and the label reads "200/300".
                int curLvlExp = lvlConfig.GetValue<int>(level.ToString());
                int nextLvlExp = lvlConfig.GetValue<int>((level + 1) + "");
                float percent = (float)(exp- curLvlExp) / (float)(nextLvlExp - curLvlExp);
                this.SliderExp.sliderValue = percent;
                this.LabelExpInfo.text = string.Format("{0}/{1}", exp, nextLvlExp);
            }
        }
        #endregion

        #region 属性

        public UnionObj UnionInfo { get { return GlobalData.Player.Union; }}

        #endregion

        #region 事件处理
        void OnBtnClick() {
            IDictionary donation = GlobalData.Player.Union.DonationQuota;
            int gold = donation.GetValue<int>("gold");
            int coin = donation.GetValue<int>("coin");
            // DonationQuota holds what may still be donated today; gold and coin both at zero or
            // below means nothing is left.
            if (gold <= 0 && coin <= 0) {
                MessageBox.PopupMessage("今天捐献额度已满");
                return;
            }
            
            string msg = GlobalUtils.GetDonateCheckMsg(donation);
            if (!string.IsNullOrEmpty(msg)) {
                MessageBox.PopupMessage(msg);
                return;
            }

            GlobalUtils.LoadGameObject("Prefab/Union/PopupDonate", delegate(Object o) {
                this.popupWindow(o);
            }, true);
            DataTracking.SendBtnClickEvent("捐献公会宝石合成点击", TrackingModule.公会);
        }

        private void popupWindow(Object o) {
            GameObject go = Instantiate(o) as GameObject;
            GlobalUtils.AddGameObjectChild(go, GlobalUtils.GetStretchGameObject(), Constants.POPUP_WINDOW_CENTER);
            GlobalUtils.DisplayGameObject(go); 
            WindowDonate component = go.GetComponent<WindowDonate>();
            component.Type = WindowDonate.DonateType.Both;
            // Steps and defaults are 10000 gold and 10 coin. The maximums are today's remaining
            // quota, read again when the popup is built.
            component.GoldMinStep = 10000;
            component.CoinMinStep = 10;
            component.GoldDefaultValue = 10000;
            component.CoinDefaultValue = 10;
            IDictionary donation = GlobalData.Player.Union.DonationQuota;
            component.GoldMaxValue = donation.GetValue<int>("gold");
            component.CoinMaxValue = donation.GetValue<int>("coin");

			// Checks run in order: gold against balance, coin against balance, then both amounts
			// zero. Only a request that passes all three is sent.
			component.onDonateBtnClick = delegate(int gold, int coin) {
				if (gold > GlobalData.Player.Gold) {
					MessageBox.PopupMessage("金币不足");
					return;
				}

				if (coin > GlobalData.Player.CoinAll) {
					MessageBox.PopupMessage("钻石不足");
					return;
				}

				if (gold <= 0 && coin <= 0) {
					MessageBox.PopupMessage("捐献金额无效, 请查看捐献说明");
					return;
				}

				Waiting.Display();
				RemoteClient.Instance.UpgradeUnionWelfare("rune", UnionInfo.UnionId, gold, coin, delegate(RemoteService.RemoteServiceResponseResult result) {
					// The waiting indicator is cleared on every reply. On success the popup closes
					// and the item redraws from the current union data.
					Waiting.RemoveAll();
					if (result.IsSuccess) {
						component.OnCloseBtnClick();
                        this.RefreshVal();
					}
				});
			};
        }
        #endregion
    }
}
