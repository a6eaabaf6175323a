/*
 * Runs the equipment backpack screen. Category tabs filter the list, a pool of row controllers is
 * grown on demand and reused, and a label shows the equipment count against capacity. Start hides
 * the row template and draws from GlobalData.Player. Rows call back here: enhance, refine and rune
 * attach check the player's level, open a slide-in panel and redraw that row when the panel
 * closes. A decompose redraws the whole list. One-key decompose asks the server to break down
 * low-quality items, then redraws the list and scrolls back to the top.
 */
using UnityEngine;
using System.Collections.Generic;
using DataObj;
using Common;
using Common.Linq;

namespace UI.BackpackEquip
{
    public class BackpackEquipMainController : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Values start at 1. The trailing comments give each tab's category code, which filterDict
        /// maps.
        /// </summary>
        public enum DisplayEquipType
        {
            武器 = 1, //"a"
            防具,   // "b"
            头盔,   // "h"
            饰品,   // "d"
            宝物,    // "t"
        }

        public UILabel LabelEquipNum;
        public GameObject GoEquipItemContainer;
        public GameObject GoBackpackEquipItem;
        public DisplayEquipType CurrentItemType = DisplayEquipType.武器;
        /// <summary>
        /// Rows are pooled: they are added but never removed, only deactivated when not needed.
        /// </summary>
        private List<BackpackEquipItemController> _itemList = new List<BackpackEquipItemController>();
        /// <summary>
        /// Flips between 1 and -1 after each panel opens, so successive operation panels slide in
        /// from alternate sides of the screen.
        /// </summary>
        private int _tmpDirection = 1;

        #endregion

        /// <summary>
        /// Maps each tab to the code compared against EquipObj.Category. Every enum member has an
        /// entry; a new member without one would make GetFilterEquips throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<DisplayEquipType, string> filterDict = new Dictionary<DisplayEquipType, string>()
        {
            { DisplayEquipType.武器, "a"},
            { DisplayEquipType.防具, "b"},
            { DisplayEquipType.头盔, "h"},
            { DisplayEquipType.饰品, "d"},
            { DisplayEquipType.宝物, "t"},
        };

        #region Methods

        void UpdateUi()
        {
            if (GlobalData.Player == null)
            {
                return;
            }

            UpdateSummaryInfo();
            RefreshItems();
        }

        void RefreshItems()
        {
            var filterEquips = GetFilterEquips();

            // The pool only grows. With 5 rows and 8 matching equips, 3 rows are created; with 8
            // rows and 5 equips, the last 3 are hidden below.
            if (filterEquips.Count > _itemList.Count)
            {
                var addCount = filterEquips.Count - _itemList.Count;
                for (int i = 0; i < addCount; i++)
                {
                    // Clones copy the template, which Start deactivated, so they stay hidden until
                    // the loop below activates them.
                    var go = (GameObject)Instantiate(this.GoBackpackEquipItem);
                    go.AddGameObjectChild(this.GoEquipItemContainer, false);

                    var controller = go.GetComponent<BackpackEquipItemController>();
                    controller.DecomposeCallback = this.DecomposeCallback;
                    controller.AttachRuneCallback = this.AttachRuneCallback;
                    controller.RefineCallback = this.RefineCallback;
                    controller.EnhanceCallback = this.EnhanceCallback;
                    controller.SubItemExpandCallback = SubItemExpandCallback;
                    this._itemList.Add(controller);
                }
            }

            for (int i = 0; i < this._itemList.Count; i++)
            {
                var controller = this._itemList[i];
                if (i < filterEquips.Count)
                {
                    controller.gameObject.SetActive(true);
                    // Assigning Equip redraws the row, and Fold(false) then collapses it at once
                    // so a reused row never keeps a previous item's expanded state.
                    controller.Equip = filterEquips[i];
                    controller.Fold(false);
                }
                else
                {
                    controller.gameObject.SetActive(false);
                }
            }
            this.GoEquipItemContainer.GetComponent<UITable>().Reposition();
        }

        List<EquipObj> GetFilterEquips()
        {
            var filter = filterDict[CurrentItemType];

            // Backpack items of the current category, highest quality first.
            var backPackEquips = GlobalData.Player.BackpackEquip.Where(p => p.Value.Category == filter).Select(p => p.Value).OrderByDescending(
                e => e.Quality
                );
            // Items worn by every hero, flattened from each hero's EquipDict and filtered and
            // sorted the same way.
            var heroEquips = GlobalData.Player.HeroInfo.HeroDic.SelectMany(p1 => p1.Value.EquipDict).Where(p1 => p1.Value.Category == filter).Select(p1 => p1.Value).OrderByDescending(
              e => e.Quality
               );

            // Union lists hero-held items first, then backpack items, and drops duplicates by
            // EquipObj equality. The whole list is not sorted: worn qualities 3 and 1 plus a
            // backpack 4 come out as 3, 1, 4.
            var union = heroEquips.Union(backPackEquips);

            return union.ToList();
        }

        void ChangeType(DisplayEquipType type)
        {
            // Clicking the tab that is already selected neither redraws nor tracks.
            if (type != CurrentItemType)
            {
                CurrentItemType = type;

                this.UpdateUi();
                // The content changed, so the scroll view is reset to its start.
                this.GoEquipItemContainer.GetComponent<UIDraggablePanel>().ResetPosition();

                DataTracking.SendBtnClickEvent("切换标签_" + type, Common.TrackingModule.装备);

            }
        }

        void UpdateSummaryInfo()
        {
            // Counts all categories, worn and unworn, against the configured maximum, which falls
            // back to 300.
            var equipOnHeroNum = GlobalData.Player.HeroInfo.HeroDic.Sum(h => h.Value.EquipDict.Count);

            var equipTotalNum = equipOnHeroNum + GlobalData.Player.BackpackEquip.Count;

            this.LabelEquipNum.text = string.Format("{0}/{1}", equipTotalNum, ConfigUtil.GetConfig<int>("main/maxBackpackNum", 300));
        }

        void SubItemExpandCallback(BackpackEquipItemController controller)
        {
            // Folds every other visible row with animation, so only the row that just expanded
            // stays open.
            foreach (var item in this._itemList)
            {
                if (item.gameObject.activeInHierarchy && item != controller)
                {
                    item.Fold(true);
                }
            }
        }

        void EnhanceCallback(BackpackEquipItemController controller)
        {
            // Enhance opens at level 8, refine at 9 and rune attach at 12.
            var limitLv = 8;
            if (GlobalData.Player.Level < limitLv)
            {
                MessageBox.PopupMessage(string.Format("装备强化功能{0}级开放", limitLv));
            }
            else
            {
                EquipOperation.EquipOperationManager.DisplayEquipEnhancePanel(new EquipOperation.EquipOperationManager.DisplayOption<EquipOperation.EquipEnhanceMainController>()
                {
                    Equip = controller.Equip,
                    FromPosition = new Vector3(_tmpDirection * Constants.FULL_SCREEN_VECTOR3.x, 0, -20),
                    ParentGo = this.gameObject,
                    TargetPosition = new Vector3(0, 0, -20),
                    EquipOperationPanelCloseCallback = (EquipOperation.EquipEnhanceMainController ctrl) =>
                    {
                        // Closing the panel redraws only this row; the list order and the summary
                        // count are not refreshed.
                        controller.UpdateUi();
                    }
                });

                // Flipped only when a panel actually opened, so a refused click keeps the next
                // panel's side unchanged.
                this._tmpDirection = -this._tmpDirection;

                DataTracking.SendBtnClickEvent("强化_点击", Common.TrackingModule.装备);

            }
        }

        void RefineCallback(BackpackEquipItemController controller)
        {
            var limitLv = 9;
            if (GlobalData.Player.Level < limitLv)
            {
                MessageBox.PopupMessage(string.Format("装备精炼功能{0}级开放", limitLv));
            }
            else
            {
                EquipOperation.EquipOperationManager.DisplayEquipRefinePanel(new EquipOperation.EquipOperationManager.DisplayOption<EquipOperation.EquipRefineMainController>()
                {
                    Equip = controller.Equip,
                    FromPosition = new Vector3(_tmpDirection * Constants.FULL_SCREEN_VECTOR3.x, 0, -20),
                    ParentGo = this.gameObject,
                    TargetPosition = new Vector3(0, 0, -20),
                    EquipOperationPanelCloseCallback = (EquipOperation.EquipRefineMainController ctrl) =>
                    {
                        controller.UpdateUi();
                    }
                });

                this._tmpDirection = -this._tmpDirection;

                DataTracking.SendBtnClickEvent("精炼_点击", Common.TrackingModule.装备);
            }
        }

        void AttachRuneCallback(BackpackEquipItemController controller)
        {
            var limitLv = 12;
            if (GlobalData.Player.Level < limitLv)
            {
                MessageBox.PopupMessage(string.Format("宝石镶嵌功能{0}级开放", limitLv));
            }
            else
            {
                EquipOperation.EquipOperationManager.DisplayEquipMountPanel(new EquipOperation.EquipOperationManager.DisplayOption<EquipOperation.EquipMountMainController>()
                {
                    Equip = controller.Equip,
                    FromPosition = new Vector3(_tmpDirection * Constants.FULL_SCREEN_VECTOR3.x, 0, -20),
                    ParentGo = this.gameObject,
                    TargetPosition = new Vector3(0, 0, -20),
                    EquipOperationPanelCloseCallback = (EquipOperation.EquipMountMainController ctrl) =>
                    {
                        controller.UpdateUi();
                    }
                });

                this._tmpDirection = -this._tmpDirection;

                DataTracking.SendBtnClickEvent("镶嵌_点击", Common.TrackingModule.装备);
            }
        }

        void DecomposeCallback(BackpackEquipItemController controller)
        {
            // The decomposed item is gone from player data, so rebuilding the filtered list hides
            // the now-spare row.
            this.RefreshItems();
            this.UpdateSummaryInfo();
            this.GoEquipItemContainer.GetComponent<UITable>().Reposition();            
        }

        void DecomposeAllBtnClick()
        {
            // Counts only backpack items below quality 3, not worn ones. The server call below
            // takes no list, so this count is only shown to the player.
            var cnt = GlobalData.Player.BackpackEquip.Count(pair => (pair.Value.Quality < 3));

            if (cnt < 1)
            {
                MessageBox.PopupMessage("您没有2星(蓝色)及1星(绿色)的装备");
            }
            else
            {
                var message = string.Format("将分解全部未装备1星及2星装备, 总数:{0}.", cnt);
                MessageBox.PopupConfirmableMessage(message, (MessageBox.ButtonType btnType) =>
                {
                    if (btnType == MessageBox.ButtonType.Confirm)
                    {
                        Waiting.Display(-1);

                        RemoteClient.Instance.DecomposeEquipByOneKey((RemoteService.RemoteServiceResponseResult result) =>
                        {
                            Waiting.RemoveAll();
                            if (result.IsSuccess)
                            {
                                MessageBox.PopupRewardDialogFromServerRewardItem(result);
                                this.RefreshItems();
                                this.UpdateSummaryInfo();
                                this.GoEquipItemContainer.GetComponent<UITable>().Reposition();
                                // The list may have shrunk a lot, so the scroll view is also reset
                                // to its start.
                                this.GoEquipItemContainer.GetComponent<UIDraggablePanel>().ResetPosition();
                            }
                        }
                        );
                    }
                });

                // Tracked when the confirm dialog opens, whatever the player then chooses.
                DataTracking.SendBtnClickEvent("一键分解_点击", Common.TrackingModule.装备);
            }
        }
        #endregion

        void OnWeaponBtnClick()
        {
            // Each tab handler selects one category through ChangeType.
            this.ChangeType(DisplayEquipType.武器);
        }

        void OnArmorBtnClick()
        {
            this.ChangeType(DisplayEquipType.防具);
        }

        void OnHeadArmorBtnClick()
        {
            this.ChangeType(DisplayEquipType.头盔);
        }

        void OnDecorationBtnClick()
        {
            this.ChangeType(DisplayEquipType.饰品);
        }

        void OnTreasureBtnClick()
        {
            this.ChangeType(DisplayEquipType.宝物);
        }

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            // The template's sub row is hidden and the template deactivated before any cloning, so
            // every clone starts folded and inactive.
            this.GoBackpackEquipItem.GetComponent<BackpackEquipItemController>().GoSubItem.SetActive(false);
            this.GoBackpackEquipItem.SetActive(false);

            // First draw; it does nothing if no player data is loaded yet.
            this.UpdateUi();
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
