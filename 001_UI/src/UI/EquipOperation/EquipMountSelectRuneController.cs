/*
 * Builds the list of gems that can go into the selected slot of an equipment piece. It takes
 * rune-type backpack items, drops those whose configured category does not fit the equipment
 * category, and sorts them by ItemId, highest first. The mounted gem, if any, is put in the first
 * row. Rows are cloned from the GoRuneItem template and kept in _itemList for reuse: the list
 * grows when more rows are needed and hides extras when fewer are. Equip must be set before Rune,
 * because assigning Rune triggers the rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;
using DataObj;
using UI.EquipOperation;
using UnityEngine;

namespace UI.EquipOperation
{
    public class EquipMountSelectRuneController : MonoBehaviour
    {
        public GameObject GoRuneItems;
        public GameObject GoRuneItem;

        private List<EquipMountSelectRuneItemController> _itemList = new List<EquipMountSelectRuneItemController>();
        private RuneObj _rune = null;

        /// <summary>
        /// The item config is loaded on first access and cached for the life of this component.
        /// </summary>
        private IDictionary _itemConfig;

        public RuneObj Rune
        {
            get
            {
                return _rune;
            }

            // Assigning a value, even null, rebuilds the whole list. Null means the slot is empty,
            // so no current row is added.
            set
            {
                _rune = value;
                UpdateUi();
            }
        }

        public EquipObj Equip { get; set; }

        public IDictionary ItemConfig
        {
            get
            {
                if (_itemConfig == null)
                {
                    _itemConfig = ConfigUtil.GetConfig<IDictionary>("item");
                }

                return _itemConfig;
            }
        }

        /// <summary>
        /// An item passes only if its Type matches the rune type and its "cat" config value is not
        /// blocked for the equipment category. For example, with equipment category "a", a "def" or
        /// "hp" gem is dropped and an "atk" gem is kept. A category not covered by any branch keeps
        /// every rune.
        /// </summary>
        IEnumerable<BackpackItemObj> GetMatchRunes()
        {
            string eCategory = Equip.Category;

            // Linq 去掉 装备不用的属性
            IEnumerable<BackpackItemObj> matchRunes = GlobalData.Player.BackpackItem.Where(bi =>
            {
                BackpackItemObj backbi = bi.Value;
                string backType = backbi.Type;
                if (!Constants.TypeItemRune.Equals(backType))
                {
                    return false;
                }

                string backItemId = bi.Value.ItemId.ToString();
                string backItemCategory = ItemConfig.GetValue<IDictionary>(backItemId).GetValue<string>("cat");
                // 武器
                if (eCategory == "h" || eCategory == "b")
                {
                    if (backItemCategory == "atk" || backItemCategory == "hp")
                    {
                        return false;
                    }
                }
                // 护甲
                if (eCategory == "a")
                {
                    if (backItemCategory == "def" || backItemCategory == "hp")
                    {
                        return false;
                    }
                }
                // 饰品
                if (eCategory == "d" || eCategory == "t")
                {
                    if (backItemCategory == "atk" || backItemCategory == "def")
                    {
                        return false;
                    }
                }

                return true;
            }).Select(bi => bi.Value);

            // 按照 ItemId 降序排序
            return matchRunes.OrderByDescending(p => p.ItemId);
        }

        /// <summary>
        /// 更新界面
        /// </summary>
        public void UpdateUi()
        {
            if (GlobalData.Player == null)
            {
                return;
            }

            // 获取匹配的item列表
            IEnumerable<BackpackItemObj> matchRunes = GetMatchRunes();

            // 所有需要显示的节点
            int showAllCount = matchRunes.Count();
            // One extra row is counted for the mounted gem.
            if (_rune != null)
            {
                showAllCount += 1;
            }
            // Rows are never destroyed, only added or hidden. With 3 rows needed and 5 pooled,
            // this is -2, and rows 3 and 4 are hidden. With 1 pooled, 2 clones are added. Clones
            // of the inactive template start inactive and are switched on below.
            int needMoveAppend = showAllCount - _itemList.Count;
            for (int i = 0; i < needMoveAppend; i++)
            {
                GameObject subGameObject = (GameObject)Instantiate(GoRuneItem);
                GlobalUtils.AddGameObjectChild(subGameObject, GoRuneItems, false);
                EquipMountSelectRuneItemController ctrl = subGameObject.GetComponent<EquipMountSelectRuneItemController>();
                _itemList.Add(ctrl);
            }

            // 不需要的都隐藏
            if (needMoveAppend < 0)
            {
                for (int i = showAllCount; i < _itemList.Count; i++)
                {
                    _itemList[i].gameObject.SetActive(false);
                }
            }

            int index = 0;
            // 当前镶嵌的宝石
            if (_rune != null)
            {
                // The mounted gem has no backpack entry, so a one-count item is built from its
                // RuneId for this row.
                EquipMountSelectRuneItemController itemCtrl = _itemList[index++];
                itemCtrl.gameObject.SetActive(true);
                itemCtrl.IsCurrent = true;
                itemCtrl.Item = new BackpackItemObj { ItemId = _rune.RuneId, Num = 1, ItemKey = Convert.ToString(_rune.RuneId) };
                itemCtrl.UpdateItemUi();
            }
            // 是否需要切换
            bool changeRune = _rune != null;
            foreach (BackpackItemObj backBi in matchRunes)
            {
                EquipMountSelectRuneItemController itemCtrl = _itemList[index++];
                itemCtrl.IsCurrent = false;
                itemCtrl.gameObject.SetActive(true);
                itemCtrl.IsChange = changeRune;
                itemCtrl.Item = backBi;
                itemCtrl.UpdateItemUi();
            }

            // 对列表进行设置
            GoRuneItems.GetComponent<UIGrid>().Reposition();
            GoRuneItems.GetComponent<UIDraggablePanel>().ResetPosition();
        }

        // Use this for initialization
        void Start()
        {
            // The template is hidden so it does not appear as a row. It stays in the scene as the
            // source for the clones.
            GoRuneItem.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
