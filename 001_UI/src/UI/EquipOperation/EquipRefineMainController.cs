/*
 * Drives the equipment refine panel. Assigning Equip looks up the hero wearing it and redraws the
 * panel. The redraw fills the name and main stat, then shows up to three extra attribute rows,
 * then shows either the free refine quota or the coin cost for the locked rows. Lock clicks keep
 * at least one row unlocked and update the cost. A refine click sends the lower-case names of the
 * locked attributes to RemoteClient, and on success puts the rerolled values into the unlocked
 * rows in order.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataObj;
using Common;
using Common.Linq;

namespace UI.EquipOperation
{
	// 装备精炼
	public class EquipRefineMainController : MonoBehaviour
	{
		// 组件
		public EquipIconController EquipIcon;		// 图标
		public PropertyComp PropertyMain;			// 主属性值
		public UILabel LabelEquipName;				// 名字
		public UILabel LabelEquipedHero;			// 所属
		public GameObject GoLabelWarmingMsg;		// 属性孔提示
		public UIButton ButtonRefine;				// 精炼
		public UILabel LabelQuota;					// 免费配额提示
		public GameObject GoConsume;				// 精炼消费
		public UILabel LabelConsumeCoin;			// 精炼消费金币数
		// 装备信息
		private EquipObj _equip;
		public delegate void EquipRefineCloseCallback(EquipRefineMainController ctrl);
		public EquipRefineCloseCallback CloseBtnCallback;
		/// <summary>
		/// Attribute rows; each must carry an EquipRefineAttrItemController. Rows are filled by
		/// position in dictionary order, one per extra attribute.
		/// </summary>
		public GameObject[] GoAttributes = new GameObject[3];

		public EquipObj Equip {
			get {
				return this._equip;
			}
			// A null value is stored, but the hero and the UI are left as they were.
			set {
				this._equip = value;
				if (this._equip == null) {
					return;
				}
				this._hero = GlobalUtils.GetHeroByEquipKey(_equip.EquipKey);
				this.UpdateUi();
			}
		}

		HeroObj _hero;

		private void UpdateUi()
		{
			// Order matters: UpdateBottom counts the checked boxes on active rows, which
			// UpdateExtraAttribute has just set up, all unchecked.
			if (this._equip == null) return;
			this.UpdateCommonInfo();
			this.UpdateExtraAttribute();
			this.UpdateBottom();
		}

		/// <summary>
		/// 底部显示
		/// </summary>
		void UpdateBottom()
		{
			// While free refines remain, the coin cost is hidden and the remaining count is shown
			// instead.
			if (GlobalData.Player.FreeRefineQuota > 0) {
				// 配额不为0
				this.GoConsume.SetActive(false);
				this.LabelQuota.gameObject.SetActive(true);
				this.LabelQuota.text = string.Format("还可以免费精炼{0}次", GlobalData.Player.FreeRefineQuota);
			} else {
				// 配额为0
				this.GoConsume.SetActive(true);
				this.LabelQuota.gameObject.SetActive(false);

				var tmpList = GoAttributes.Where(g => g.activeSelf).Select(g => g.GetComponent<EquipRefineAttrItemController>().Checkbox).ToList();
				var checkCount = tmpList.Count(c => c.isChecked);
				// The cost is read from config by lock count; for example, two locked rows read
				// "main/equipRefineCostMap/2".
				LabelConsumeCoin.text = Convert.ToString(ConfigUtil.GetConfig<int>("main/equipRefineCostMap/" + checkCount));
			}
		}

		/// <summary>
		/// 更新额外属性
		/// </summary>
		void UpdateExtraAttribute()
		{
			foreach (var g in GoAttributes) {
				g.SetActive(false);
			}

			Dictionary<AttributeType, int> attrDict = _equip.GetExtraAttributeDict();
			// Below quality 2, or with no extra attributes, every row stays hidden, the warning
			// shows, and refine is disabled.
			if (_equip.Quality < 2 || attrDict.Count < 1) {
				// 橙色以上的时候才显示
				GoLabelWarmingMsg.SetActive(true);
				ButtonRefine.isEnabled = false;
				return;
			}
			GoLabelWarmingMsg.SetActive(false);
			ButtonRefine.isEnabled = true;

			int i = 0;
			// Value range for this quality and level; list[0] is the lowest and list[1] the
			// highest. The label text is set only when the list has at least two entries.
			string key = string.Format("main/equipRefineRange/{0}/{1}", _equip.Quality, _equip.Level);
			IList list = ConfigUtil.GetConfig<IList>(key);
			foreach (var item in attrDict) {
				var go = GoAttributes[i];
				go.SetActive(true);
				var con = go.GetComponent<EquipRefineAttrItemController>();
				var attr = con.Attr;
				attr.PropType = item.Key;
				if (list != null && list.Count > 1) {
					this.SetLabelText(attr.LabelValue, item.Value, Convert.ToInt32(list[0]), Convert.ToInt32(list[1]));

				}
				var check = con.Checkbox;
				check.isChecked = false;
				check.enabled = true;
				// With a single attribute its box is disabled, so the only row can never be
				// locked.
				if (attrDict.Count < 2) {
					check.enabled = false;
				}
				i++;
			}
		}

		/// <summary>
		/// 设置文本
		/// </summary>
		/// <param name="label">Label.</param>
		/// <param name="value">属性值.</param>
		/// <param name="from">开始区间</param>
		/// <param name="to">结束区间</param>
		private void SetLabelText(UILabel label, int value, int from, int to)
		{
			// A value at the top of the range is shown with the full marker instead of the range.
			if (value == to) {
				string format = "[ff6800]+{0}[-] [ffffcc](满)[-]";
				label.text = string.Format(format, value);
				return;
			}
			float dist = value - from;
			float range = to - from;
			string formatStr;
			// The value is ranked in thirds of the range. Example: from 10, to 40, value 25 gives
			// dist 15 and range 30; 15 is not below 10 but is below 20, so the value shows blue.
			if (dist < range / 3) {
				// 绿色区间
				formatStr = "[5ba45d]+{0}[-]";
			}
			else if (dist < range * 2 / 3) {
				// 蓝色区间
				formatStr = "[3e96c4]+{0}[-]";
			}
			else {
				// 紫色区间
				formatStr = "[b037e9]+{0}[-]";
			}

			label.text = string.Format(formatStr + " [ffffcc]({1} ~ {2})[-]", value, from, to);
		}

		
		/// <summary>
		/// 装备名字
		/// </summary>
		string GetEquipName(EquipObj equip)
		{
			// Example: level 5 with append level 2 gives "Lv5" + name + "+2"; the suffix is left
			// out when the append level is 0.
			if (equip.AppendLevel > 0) {
				return string.Format("Lv{0}{1}+{2}", equip.Level, equip.Name, equip.AppendLevel);
			}
			
			return string.Format("Lv{0}{1}", equip.Level, equip.Name);
		}


		/// <summary>
		/// 更新基本信息
		/// </summary>
		void UpdateCommonInfo()
		{
			EquipIcon.Equip = _equip;
			PropertyMain.PropType = Equip.GetAttrType();
			PropertyMain.PropVal = Equip.GetAttrBaseValue();
			LabelEquipName.text = Equip.DisplayName;
			// A null _hero means no hero wears the equipment, so the owner label is hidden.
			if (_hero == null) {
				LabelEquipedHero.gameObject.SetActive(false);
			} else {
				LabelEquipedHero.gameObject.SetActive(true);
				LabelEquipedHero.text = string.Format("装备于{0}", _hero.HeroName);
			}
		}

		#region Event

		void OnBackBtnClick()
		{
			// Nothing happens if no callback is set.
			if (CloseBtnCallback != null) {
				CloseBtnCallback(this);
			}
		}

		/// <summary>
		/// 锁定按钮被点
		/// </summary>
		/// <param name="item">Item.</param>
		void OnLockBtnClick(EquipRefineAttrItemController item)
		{
			if (GlobalData.Player == null || _equip == null) {
				return;
			}

			var tmpList = GoAttributes.Where(g => g.activeSelf).Select(g => g.GetComponent<EquipRefineAttrItemController>().Checkbox).ToList();

			// When exactly one row is unlocked, its box is disabled so that the last row cannot be
			// locked too; otherwise every disabled box is enabled again.
			if (tmpList.Count(e => e.isChecked == false) == 1) {
				tmpList.First(e => e.isChecked == false).enabled = false;
			}
			else {
				foreach (var check in tmpList.Where(c => c.enabled == false)) {
					check.enabled = true;
				}
			}

			// The cost is refreshed only when no free refines remain; a config value of 0 or less
			// leaves the label unchanged.
			if (GlobalData.Player.FreeRefineQuota < 1) {
				// 设置金币价格
				var count = tmpList.Count(c => c.isChecked);
				int val = ConfigUtil.GetConfig<int>("main/equipRefineCostMap/" + count);
				if (val > 0) {
					LabelConsumeCoin.text = val.ToString();
				}
			}

		}

		/// <summary>
		/// 点击精炼
		/// </summary>
		void OnRefineBtnClick()
		{
			// The locked rows are sent as their property type names in lower case.
			var tmpList = GoAttributes.Where(g => g.activeSelf).Select(g => g.GetComponent<EquipRefineAttrItemController>()).Where(e => e.Checkbox.isChecked).Select(e => e.Attr.PropType.ToString().ToLower());
			RefineEquip(tmpList.ToArray());
		}

		/// <summary>
		/// 精炼装备
		/// </summary>
		/// <param name="tmpArr">Properties for refine.</param>
		void RefineEquip(string[] tmpArr)
		{
			// The waiting indicator stays up until the response callback removes it.
			Waiting.Display(-1f);
			// The coin total before the request; for example, 1000 before and 800 after records a
			// spend of 200.
			var lastCoin = GlobalData.Player.CoinAll;
			RemoteClient.Instance.RefineEquip(_equip, tmpArr, _hero, 
			                                  (result) =>
			                                  {
				// This tracking event is sent for every response, successful or not, tagged with
				// the number of locks.
				DataTracking.SendBtnClickEvent(string.Format("点击_精炼_锁定_{0}", tmpArr.Length), TrackingModule.其他);
				Waiting.RemoveAll();
				if (result.IsSuccess)
				{
					EquipUpgradeEffect.Display(this.EquipIcon.gameObject);
					if (lastCoin > GlobalData.Player.CoinAll) {
						DataTracking.PurchaseItem(DataTracking.TrackingItem.EquipmentRefine, 1, lastCoin - GlobalData.Player.CoinAll);
					}

					// 设置属性
					var attrDict = _equip.GetExtraAttributeDict();
					string key = string.Format("main/equipRefineRange/{0}/{1}", _equip.Quality, _equip.Level);
					IList list = ConfigUtil.GetConfig<IList>(key);
					List<EquipRefineAttrItemController> tmpList = GoAttributes.Where(g => g.activeSelf).Select(g => g.GetComponent<EquipRefineAttrItemController>()).ToList();
					// Locked attributes are dropped from the new values, so only the rerolled ones
					// remain to be placed.
					var lockedItems = tmpList.Where(e => e.Checkbox.isChecked);
					foreach (var item in lockedItems) {
						if (attrDict.ContainsKey(item.Attr.PropType)) {
							attrDict.Remove(item.Attr.PropType);
						}
					}
					// i carries over between values, so each new value goes to the next unlocked
					// row. For example, with rows [locked, B, C] the two values land on B and C.
					int i = 0;
					foreach (var value in attrDict) {
						while (i < tmpList.Count) {
							var item = tmpList[i++];
							if (item.Checkbox.isChecked == false) {
								item.Attr.PropType = value.Key;
								this.SetLabelText(item.Attr.LabelValue, value.Value, Convert.ToInt32(list[0]), Convert.ToInt32(list[1]));
								break;
							}
						}
					}
					// Refreshes the quota or cost, since the refine may have used a free refine or
					// coins.
					this.UpdateBottom();
				}
			});
		}

		#endregion

		// Use this for initialization
		void Awake()
		{
		}
		

		void Start()
		{
			// Does nothing if Equip has not been assigned yet, because UpdateUi returns on a null
			// equip.
			this.UpdateUi();
		}
		
		// Update is called once per frame
		void Update()
		{
		}
	}
}
