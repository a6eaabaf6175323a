/*
 * Shows one equipment entry of the backpack list. The main row holds the icon, stars, border,
 * name, stats and the hero wearing it, and a foldable sub row shows up to three rune slots.
 * Assigning Equip redraws both rows. Refine, attach and enhance buttons hand the row to Action
 * callbacks that the owning list assigns. Decompose confirms with the player, calls the server and
 * only then reports through DecomposeCallback. Start hooks the main item's tween so that a
 * finished expansion is reported to the owner.
 */
using UnityEngine;
using Common;
using DataObj;

namespace UI.BackpackEquip
{
    public class BackpackEquipItemController : MonoBehaviour
    {
        public GameObject GoMainItem;
        public GameObject GoSubItem;
        public AssetBundleTexture AssetTexEquipIcon;
        public GameObject GoIsEquiped;
        public StarComp StarPanel;

        public UILabel LabelEquipInfo;
        public UILabel LabelHeroName;
        public PropertyComp MainProperty;
        /// <summary>
        /// The loops below use the arrays' Length, so these slot counts set how many extra stats
        /// and runes can show; extras beyond the count are dropped.
        /// </summary>
        public PropertyComp[] ExtraProperties = new PropertyComp[3];
        public RuneItemInfo[] Runes = new RuneItemInfo[3];
        public UISprite SpriteEquipBorder;

        /// <summary>
        /// Every callback is null-checked before use, so a row whose owner leaves one unset just
        /// ignores that button.
        /// </summary>
        public System.Action<BackpackEquipItemController> AttachRuneCallback;
        public System.Action<BackpackEquipItemController> DecomposeCallback;
        public System.Action<BackpackEquipItemController> RefineCallback;
        public System.Action<BackpackEquipItemController> EnhanceCallback;
        public System.Action<BackpackEquipItemController> SubItemExpandCallback;

        private EquipObj _equip;
        public EquipObj Equip
        {
            get { return _equip; }
            set
            {
                // Each assignment redraws the row, even when the same object is assigned again,
                // which is how callers refresh a row in place.
                _equip = value;
                this.UpdateUi();
            }
        }

        public void UpdateUi()
        {
            // A null equipment leaves whatever the row showed before on screen.
            if (_equip == null)
            {
                return;
            }

            this.UpdateMainItem();
            this.UpdateSubItem();
        }

        void UpdateSubItem()
        {
            for (var i = 0; i < this.Runes.Length; i++)
            {
                // Rune keys are 1-based: slot Runes[0] shows key 1, Runes[2] shows key 3. A null
                // dictionary or a missing key clears the slot.
                if (this._equip.Runes != null && this._equip.Runes.ContainsKey(i + 1))
                {
                    this.Runes[i].RuneInfo = this._equip.Runes[i + 1];
                }
                else
                {
                    this.Runes[i].RuneInfo = null;
                }
            }
        }

        void UpdateMainItem()
        {
            this.LabelEquipInfo.text = this._equip.DisplayName;
            this.AssetTexEquipIcon.AssetBundleName = "icon_item";
            this.AssetTexEquipIcon.AssetName = this._equip.Icon;
            this.AssetTexEquipIcon.ShowImg();
            this.StarPanel.StarNum = this._equip.Quality;
            this.SpriteEquipBorder.spriteName = GlobalUtils.GetBorderSpriteName(this._equip.Quality);
            // A null hero means the equipment lies in the backpack, so the equipped marker and the
            // hero label are hidden.
            var hero = GlobalUtils.GetHeroByEquipKey(this._equip.EquipKey);
            if (hero == null)
            {
                this.GoIsEquiped.SetActive(false);
                this.LabelHeroName.gameObject.SetActive(false);
            }
            else
            {
                this.GoIsEquiped.SetActive(true);
                this.LabelHeroName.gameObject.SetActive(true);
                this.LabelHeroName.text = "装备于" + hero.HeroName;
            }

            this.UpdateProperties();
        }

        void UpdateProperties()
        {
            this.MainProperty.PropType = this._equip.GetAttrType();
            this.MainProperty.PropVal = this._equip.GetAttrBaseValue();

            // All extra stat slots are hidden first. An item with fewer extra attributes than the
            // previous one then leaves no stale slots visible.
            foreach (var extraProp in this.ExtraProperties)
            {
                extraProp.gameObject.SetActive(false);
            }

            var i = 0;
            foreach (var dict in this._equip.GetExtraAttributeDict())
            {
                // The counter still advances past the last slot. With four extra attributes and
                // three slots, the fourth is skipped and not shown.
                if (i < this.ExtraProperties.Length)
                {
                    var extraProp = this.ExtraProperties[i];

                    extraProp.gameObject.SetActive(true);
                    extraProp.PropType = dict.Key;
                    extraProp.PropVal = dict.Value;
                }

                ++i;
            }
        }

        public void Fold(bool playAnimation)
        {
            // Only an expanded row is folded; a folded row is left alone.
            if (this.GoSubItem.activeInHierarchy)
            {
                if (playAnimation)
                {
                    this.OnDetailBtnClick();
                }
                else
                {
                    // The tweener is reset before hiding, so the sub row is folded with no
                    // animation and the next expand plays the tween from its start.
                    this.GoSubItem.GetComponent<UITweener>().Reset();
                    this.GoSubItem.SetActive(false);
                }
            }
        }

        private void OnDetailBtnClick()
        {
        }

        void OnRefineBtnClick()
        {
            // Equipment below quality 2 is refused with a message and the callback is never
            // called. A null equipment skips this check and goes on to the callback.
            if (this._equip != null && this._equip.Quality < 2)
            {
                MessageBox.PopupMessage("1星(绿色)装备不能精炼");
            }
            else
            {
                if (this.RefineCallback != null)
                {
                    this.RefineCallback(this);
                }
            }
        }

        void OnAttachBtnClick()
        {
            if (this.AttachRuneCallback != null)
            {
                this.AttachRuneCallback(this);
            }
        }

        void OnEnhanceBtnClick()
        {
            if (this.EnhanceCallback != null)
            {
                this.EnhanceCallback(this);
            }
        }

        void OnDecompseBtnClick()
        {
            if (this._equip == null)
            {
                return;
            }

            // Equipment holding any rune cannot be decomposed until the runes are removed.
            if (this._equip.Runes != null && this._equip.Runes.Count > 0)
            {
                MessageBox.PopupMessage("该装备镶嵌有宝石, 请先卸下宝石后分解.");
            }
            else
            {
                var message = string.Format("您确定要分解【{0}】?", this._equip.Name);
                MessageBox.PopupConfirmableMessage(message, (MessageBox.ButtonType btnType) =>
                {
                    if (btnType == MessageBox.ButtonType.Confirm)
                    {
                        // A waiting indicator blocks the screen until the server answers. It is
                        // removed whether or not the request succeeded.
                        Waiting.Display(-1);
                        // The hero wearing the item, or null for a backpack item, is sent along
                        // with the equipment.
                        RemoteClient.Instance.DecomposeEquip(this._equip, GlobalUtils.GetHeroByEquipKey(this._equip.EquipKey), (RemoteService.RemoteServiceResponseResult result) =>
                        {
                            Waiting.RemoveAll();
                            if (result.IsSuccess)
                            {
                                MessageBox.PopupRewardDialogFromServerRewardItem(result);
                                if (DecomposeCallback != null)
                                {
                                    DecomposeCallback(this);
                                }

                                // The row set has changed, so the parent UITable is told to lay
                                // its rows out again. This assumes the row's parent carries a
                                // UITable.
                                this.transform.parent.GetComponent<UITable>().repositionNow = true;
                            }
                        }
                        );
                    }
                });

                // The tracking event fires when the confirm dialog opens, before the player has
                // answered.
                DataTracking.SendBtnClickEvent("分解_点击", Common.TrackingModule.装备);
            }
        }

        // Use this for initialization
        void Start()
        {
            this.GoMainItem.GetComponent<UIButtonTween>().onFinished = (tween) =>
                {
                    if (SubItemExpandCallback != null)
                    {
                        // A vertical scale above 0.9 is taken as an expansion that has finished,
                        // so a finished collapse does not notify the owner.
                        if (tween.transform.localScale.y > 0.9)
                        {
                            SubItemExpandCallback(this);
                        }
                    }
                };
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
