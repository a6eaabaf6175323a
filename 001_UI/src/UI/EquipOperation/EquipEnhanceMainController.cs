/*
 * Backs the equip enhance panel, which offers two operations. Append costs gold and is capped by
 * the player's level. Upgrade costs the backpack item counted by GetXinghunNum and is capped by
 * the wearing hero's level, or the player's when no hero wears the equip. Setting Equip resolves
 * the wearing hero and calls UpdateUi, which refreshes the shared info block, then the append
 * section, then the upgrade section. Each button checks the cost locally and sends the request
 * under a waiting overlay; on success it plays an effect and runs UpdateUi again.
 */
using UnityEngine;
using System.Collections;
using System;
using DataObj;
using Common;
using System.Collections.Generic;

namespace UI.EquipOperation
{
    public class EquipEnhanceMainController : MonoBehaviour
    {
        public delegate void EquipEhanceCallback(EquipEnhanceMainController controller);
        // 模块1-信息部分;
        public EquipInfoController EquipInfo;
        // Info Label
        // 模块2-追加部分;
        // Append Label
        public UILabel LabelNameAppendFrom;
        public UILabel LabelNameAppendTo;
        public PropertyComp PropertyAppendFrom;
        public PropertyComp PropertyAppendTo;
        public UILabel LabelAppendConsumGold; // 那个金币标志!注意给他个空格;
        public GameObject GoLabelAppendReq;
        public UIButton ButtonAppend;
        public UIButton ButtonAppendAll;
        // 模块3-强化部分;
        // upgrade label
        public UILabel LabelNameUpgradeFrom;
        public UILabel LabelNameUpgradeTo;
        public PropertyComp PropertyUpgradeFrom;
        public PropertyComp PropertyUpgradeTo;
        // 下面那个明细!
        public UILabel LabelConsumeXingHun;
        public UILabel LabelCurrXingHun;
        public UILabel LabelConsumeCoin;
        public UILabel LabelUpgradeReq;
        public UIButton ButtonUpgrade;
        public GameObject GoConsumeCoin;
        /// <summary>
        /// Invoked by the back button with this controller; when null, the back button does
        /// nothing.
        /// </summary>
        public EquipEhanceCallback CloseBtnCallback;

        private EquipObj _equip;

        /// <summary>
        /// Hero wearing _equip, or null when GetHeroByEquipKey finds none. It is passed to the
        /// upgrade and append requests and chooses which level caps an upgrade.
        /// </summary>
        private HeroObj _hero;

        public EquipObj Equip
        {
            get
            {
                return _equip;
            }
            set
            {
                _equip = value;
                // A null equip returns here, so _hero keeps the hero found for the previous equip.
                if (value == null)
                {
                    return;
                }
                _hero = GlobalUtils.GetHeroByEquipKey(_equip.EquipKey);
                UpdateUi();
            }
        }

        public void UpdateUi()
        {
            if (Equip == null)
            {
                return;
            }
            UpdateCommonInfo();
            UpdateAppendInfo();
            UpdateUpgradeInfo();
        }

        private void UpdateUpgradeInfo()
        {
            this.LabelNameUpgradeFrom.text = _equip.DisplayName;
            this.PropertyUpgradeFrom.PropType = _equip.GetAttrType();
            this.PropertyUpgradeFrom.PropVal = _equip.GetAttrBaseValue();

            // The upgrade preview is a new EquipObj with EquipId one higher and the same
            // AppendLevel; its name and base value are read from that object.
            EquipObj nextUpgradeEquip = new EquipObj();
            nextUpgradeEquip.EquipId = _equip.EquipId + 1;
            nextUpgradeEquip.AppendLevel = _equip.AppendLevel;
            this.LabelNameUpgradeTo.text = nextUpgradeEquip.DisplayName;
            this.PropertyUpgradeTo.PropType = nextUpgradeEquip.GetAttrType();
            this.PropertyUpgradeTo.PropVal = nextUpgradeEquip.GetAttrBaseValue();

            int upgradeCost = GetNextUpgradeCost();
            int xinghunNum = GetXinghunNum();
            this.LabelConsumeXingHun.text = Convert.ToString(upgradeCost);
            this.LabelCurrXingHun.text = Convert.ToString(xinghunNum);

            // When the cost is more than what is held, the held count is prefixed with the warning
            // colour; the cost label stays plain.
            if (upgradeCost > xinghunNum)
            {
                this.LabelCurrXingHun.text = string.Format(
                    "{0}{1}",
                    Constants.ColorWarning,
                    xinghunNum);
            }
            // Upgrade is capped at the next multiple of ten above the equip level: Level 23 gives
            // 30, and Level 30 gives 40. The button is disabled when that cap is above the
            // wearer's level, for example a Level 19 equip (cap 20) on a level 18 hero.
            int heroLevelLimit = (_equip.Level / 10 + 1) * 10;

            // An unworn equip compares the cap with the player's level instead of a hero's.
            if (_hero == null)
            {
                if (heroLevelLimit > GlobalData.Player.Level)
                {
                    this.LabelUpgradeReq.gameObject.SetActive(true);
                    this.LabelUpgradeReq.text = "装备等级不能高于君主等级";
                    this.ButtonUpgrade.isEnabled = false;
                }
                else
                {
                    this.LabelUpgradeReq.gameObject.SetActive(false);
                    this.ButtonUpgrade.isEnabled = true;
                }
            }
            else
            {

                if (heroLevelLimit > _hero.Level)
                {
                    this.LabelUpgradeReq.gameObject.SetActive(true);
                    this.LabelUpgradeReq.text = "装备等级不能高于英雄等级";
                    this.ButtonUpgrade.isEnabled = false;
                }
                else
                {
                    this.LabelUpgradeReq.gameObject.SetActive(false);
                    this.ButtonUpgrade.isEnabled = true;
                }
            }
        }

        /// <summary>
        /// Converts a count of that item into gold at the configured rate; with a rate of 2, 5
        /// becomes 10.
        /// </summary>
        private int CalcConsumeCoin(int xinghunNum)
        {
            return xinghunNum * ConfigUtil.GetConfig<int>("main/coinToNethgulRate", 2); // 这个比例可以修改'1'星魂可以兑换换2个金币;
        }

        private int GetXinghunNum()
        {
            // Reads the count from the backpack entry under a fixed key; with no entry the count
            // is 0.
            if (GlobalData.Player.BackpackItem.ContainsKey("31005"))
            {
                return GlobalData.Player.BackpackItem["31005"].Num;
            }
            return 0;
        }

        private void UpdateAppendInfo()
        {
            this.LabelNameAppendFrom.text = this._equip.DisplayName;
            this.PropertyAppendFrom.PropType = this._equip.GetAttrType();
            this.PropertyAppendFrom.PropVal = this._equip.GetAttrBaseValue();

            // AppendLevel is raised by one just long enough to read the next-level name and value
            // from the same object, then lowered again. The To property type is copied from the
            // From side rather than read again.
            this._equip.AppendLevel += 1;
            this.LabelNameAppendTo.text = this._equip.DisplayName;
            this.PropertyAppendTo.PropType = this.PropertyAppendFrom.PropType;
            this.PropertyAppendTo.PropVal = this._equip.GetAttrBaseValue();
            this._equip.AppendLevel -= 1;

            // Cost of the single step from the current append level to the next. If it exceeds the
            // player's gold, the number follows the warning colour; otherwise it is plain.
            int appendCost = GetAppendCost(this._equip.AppendLevel, this._equip.AppendLevel + 1);
            string color = appendCost > GlobalData.Player.Gold ? Constants.ColorWarning : string.Empty; // 标红
            color += appendCost;

            this.LabelAppendConsumGold.text = color;

            // Append is blocked once AppendLevel reaches the player's level, for example
            // AppendLevel 30 with player level 30. Both append click handlers return early on the
            // same condition.
            if (GlobalData.Player.Level <= this._equip.AppendLevel)
            {
                this.GoLabelAppendReq.SetActive(true);
                this.ButtonAppend.isEnabled = false;
                this.ButtonAppendAll.isEnabled = false;
            }
            else
            {
                this.GoLabelAppendReq.SetActive(false);
                this.ButtonAppend.isEnabled = true;
                this.ButtonAppendAll.isEnabled = true;
            }
        }

        /// <summary>
        /// Sums one cost entry per level, from the level after fromAppendLvl up to toAppendLvl. The
        /// entries come from the category's table, keyed by the level as a string. The sum is then
        /// multiplied by the quality's rate. From 3 to 5, with entries 10 for 4 and 15 for 5 and a
        /// rate of 2, the result is (10 + 15) * 2 = 50. Equal levels give 0.
        /// </summary>
        private int GetAppendCost(int fromAppendLvl, int toAppendLvl)
        {
            var costDict = ConfigUtil.GetConfig<System.Collections.IDictionary>("main/appendCostMap/" + this._equip.Category);
            float rate = ConfigUtil.GetConfig<int>("main/appendRelativeRate/" + this._equip.Quality);

            int ret = 0;
            for (int idx = fromAppendLvl + 1; idx <= toAppendLvl; ++idx)
            {
                ret += costDict.GetValue<int>(Convert.ToString(idx));
            }
            return (int) Mathf.CeilToInt(ret * rate);
        }

        /// <summary>
        /// 获取下一次升级的消耗
        /// </summary>
        /// <returns>The next upgrade cost.</returns>
        private int GetNextUpgradeCost()
        {
            var lvlLimit = (this._equip.Level / 10 + 1) * 10;

            var quality = this._equip.Quality;
            // Quality above 3 reads the OrangeEquipUpgradeCost table, anything else
            // OtherEquipUpgradeCost. For example, quality 4, category a and Level 23 give the key
            // main/OrangeEquipUpgradeCost/a/30.
            string upgradeLvl = quality > 3 ? "OrangeEquipUpgradeCost" : "OtherEquipUpgradeCost";
            string configKey = string.Format("main/{0}/{1}/{2}", upgradeLvl, this._equip.Category, lvlLimit);

            int ret = ConfigUtil.GetConfig<int>(configKey);
            return ret;
        }

        private void UpdateCommonInfo()
        {
            // Assigning to the info block makes it look up the hero and redraw itself.
            this.EquipInfo.Equip = this._equip;
        }

        void OnBackBtnClick()
        {
            if (this.CloseBtnCallback != null)
            {
                this.CloseBtnCallback(this);
            }
        }

        void Awake()
        {

        }

        private void OnUpgradeBtnClick()
        {
            int xingHunNeed = GetNextUpgradeCost();
            int xinghunNum = GetXinghunNum();

            // The cost is checked again on click, because the upgrade button is enabled by level
            // alone.
            if (xingHunNeed > xinghunNum)
            {
                MessageBox.PopupMessage("您的星魂不足");
            }
            else
            {
                UpgradeEquip();
            }

            // Tracking is sent on every click, including when the count falls short.
            DataTracking.SendBtnClickEvent("强化_升级", TrackingModule.其他);
        }

        private void UpgradeEquip()
        {
            Waiting.Display(-1);
            // The equip and hero objects are passed in. After success, UpdateUi reads _equip again
            // for the values it now holds.
            RemoteClient.Instance.UpgradeEquip(this._equip, this._hero, (RemoteService.RemoteServiceResponseResult result) =>
                {
                    Waiting.RemoveAll();
                    if (result.IsSuccess)
                    {
                        EquipUpgradeEffect.Display(EquipInfo.EquipIcon.gameObject);
                        MessageBox.PopupMessage("升级成功");
                        UpdateUi();
                    }
                }
            );
        }

        private void OnAppendAllBtnClick()
        {
            DataTracking.SendBtnClickEvent("强化_一键追加_点击", TrackingModule.其他);
            // At or above the player's level there is nothing to append, so no dialog opens.
            if (this._equip.AppendLevel >= GlobalData.Player.Level)
            {
                return;
            }

            // Append-all targets the player's level, and the confirm text shows the total cost
            // from the current append level up to it.
            var appendLevel = GlobalData.Player.Level;
            var appendCost = GetAppendCost(this._equip.AppendLevel, appendLevel);

            var message = string.Format("【{0}】追加到{1}, 消耗金币{2}", this._equip.Name, appendLevel, appendCost);
            MessageBox.PopupConfirmableMessage(message, (MessageBox.ButtonType button) =>
            {
                if (button != MessageBox.ButtonType.Confirm)
                {
                    return;
                }

                // The level is read again at confirm time, and AppendEquip recomputes the cost and
                // checks it against gold.
                AppendEquip(GlobalData.Player.Level);
            });
        }

        private void AppendEquip(int lvl)
        {
            // Gold is checked locally first; no request is sent when it falls short.
            var appendCost = GetAppendCost(this._equip.AppendLevel, lvl);

            if (GlobalData.Player.Gold < appendCost)
            {
                MessageBox.PopupMessage("您的金币不足");
                return;
            }
            Waiting.Display(-1);
            RemoteClient.Instance.AppendEquip(
                this._equip.EquipKey, this._hero, lvl, (RemoteService.RemoteServiceResponseResult result) =>
                {
                    Waiting.RemoveAll();
                    if (result.IsSuccess)
                    {
                        EquipUpgradeEffect.Display(EquipInfo.EquipIcon.gameObject);
                        MessageBox.PopupMessage("追加成功");
                        UpdateUi();
                    }
                }
            );
        }

        private void OnAppendBtnClick()
        {
            DataTracking.SendBtnClickEvent("强化_追加_点击", TrackingModule.其他);
            if (this._equip.AppendLevel >= GlobalData.Player.Level)
            {
                return;
            }

            // A single append goes up one level and passes through AppendEquip, so the same gold
            // check applies.
            int appendLevel = this._equip.AppendLevel + 1;
            AppendEquip(appendLevel);
        }

        // Use this for initialization
        void Start()
        {
            // Draws on Start as well; UpdateUi returns at once while Equip is still null.
            UpdateUi();
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
