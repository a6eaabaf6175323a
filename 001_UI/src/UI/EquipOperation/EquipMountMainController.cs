/*
 * Runs the gem-mounting screen for one piece of equipment. It switches between the slot view
 * (GoEquipMount) and the gem list (GoRuneList), and sends attach and detach requests to the
 * server. Setting Equip finds the owning hero and fills the shared equipment info and the three
 * slot controllers. A slot click records a 1-based slot index in _selectRuneIndex and opens the
 * list for that slot. The list rows then call back by message name into the attach or detach
 * handlers, which reuse that index. Each request shows a waiting indicator and redraws the slots
 * only on success.
 */
using System;
using Common;
using DataObj;
using UI.EquipOperation;
using UnityEngine;

namespace UI.EquipOperation
{
    public class EquipMountMainController : MonoBehaviour
    {
        public delegate void EquipMountCloseCallback(EquipMountMainController ctrl);

        public GameObject GoEquipMount;
        public GameObject GoRuneList;
        public DynamicButton BtnOnekeyUnload;

        /// <summary>
        /// Slot controllers in slot order. Runes[0] shows equipment slot key 1.
        /// </summary>
        public EquipMountRuneInfoController[] Runes = new EquipMountRuneInfoController[3];
        public EquipInfoController EquipInfo;

        private EquipObj _equip;
        private HeroObj _hero;

        public EquipMountCloseCallback CloseBtnCallback;

        /// <summary>
        /// 1-based slot number from the last slot click. It is the value sent with attach and
        /// single-detach requests.
        /// </summary>
        private int _selectRuneIndex = 0;

        public EquipObj Equip
        {
            get
            {
                return _equip;
            }

            // Assigning null stores null but skips the hero lookup and the redraw, so the old slot
            // display stays on screen.
            set
            {
                _equip = value;
                if (value == null)
                {
                    return;
                }

                _hero = GlobalUtils.GetHeroByEquipKey(_equip.EquipKey);
                UpdateUi();
            }
        }

        private void UpdateUi()
        {
            if (_equip == null)
            {
                return;
            }

            UpdateCommonInfo();
            UpdateRunes();
        }

        private void SetOneKeyUnloadBtnActive(bool active)
        {
            if (active)
            {
                BtnOnekeyUnload.isEnabled = true;
                BtnOnekeyUnload.ButtonBg = "Bg_Btn_2";
            }
            else
            {
                BtnOnekeyUnload.isEnabled = false;
                BtnOnekeyUnload.ButtonBg = "Bg_Btn_2_0";
            }
        }

        /// <summary>
        /// Every slot is cleared first, so a slot whose gem was removed shows as empty instead of
        /// keeping the old gem.
        /// </summary>
        private void UpdateRunes()
        {
            // 先设置为空
            foreach (EquipMountRuneInfoController runeCtrl in Runes)
            {
                runeCtrl.Rune = null;
            }

            // 再设置为装备上的宝石
            SetOneKeyUnloadBtnActive(_equip.Runes.Count > 0);
            foreach (var entry in _equip.Runes)
            {
                // Slot keys start at 1: a gem under key 2 goes to Runes[1].
                int index = entry.Key - 1;
                if (index >= Runes.Length)
                {
                    return;
                }

                EquipMountRuneInfoController runeCtrl = Runes[index];
                RuneObj rune = entry.Value;
                runeCtrl.Rune = rune;
            }
        }

        private void UpdateCommonInfo()
        {
            EquipInfo.Equip = _equip;
        }

        private void OnBackBtnClick()
        {
            if (CloseBtnCallback != null)
            {
                CloseBtnCallback(this);
            }
        }

        private void OnSelectRuneBackBtnClick()
        {
            GoRuneList.SetActive(false);
            GoEquipMount.SetActive(true);
        }

        private void OnSelectRuneClick(EquipMountRuneInfoController runeInfoController)
        {
            // The controller's array position plus one gives the slot number, so clicking Runes[1]
            // gives 2. A controller that is not in Runes gives 0. Equip is passed before Rune
            // because the Rune setter rebuilds the list from Equip.
            _selectRuneIndex = Array.FindIndex(Runes, controller => controller == runeInfoController) + 1;
            GoRuneList.SetActive(true);
            GoEquipMount.SetActive(false);
            EquipMountSelectRuneController selectCtrl = GoRuneList.GetComponent<EquipMountSelectRuneController>();
            selectCtrl.Equip = Equip;
            selectCtrl.Rune = runeInfoController.Rune;
        }

        /// <summary>
        /// The waiting indicator is removed whatever the result. On failure the gem list stays
        /// open. The tracking event goes out right after the request is issued, before any reply.
        /// </summary>
        private void OnRuneSelectClick(EquipMountSelectRuneItemController selectItem)
        {
            Waiting.Display(-1f);

            RemoteClient.Instance.AttachRuneToEquip(selectItem.Item.ItemId, _selectRuneIndex, _equip, _hero, result =>
            {
                Waiting.RemoveAll();

                if (result.IsSuccess)
                {
                    OnSelectRuneBackBtnClick();
                    UpdateUi();
                }
            });
            
            DataTracking.SendBtnClickEvent("镶嵌_插入或更换宝石", TrackingModule.其他);
        }

        private void OnRuneDetachSelectClick(EquipMountSelectRuneItemController selectItem)
        {
            Waiting.Display(-1f);

            RemoteClient.Instance.DetachRuneFromEquip(_selectRuneIndex, _equip, _hero, result =>
            {
                Waiting.RemoveAll();

                if (result.IsSuccess)
                {
                    OnSelectRuneBackBtnClick();
                    UpdateUi();
                }
            });
            
            DataTracking.SendBtnClickEvent("镶嵌_卸下宝石", TrackingModule.其他);
        }

        /// <summary>
        /// Detaches all gems without a slot index. The view stays on the slot screen, so only a
        /// redraw follows success.
        /// </summary>
        private void OnOneKeyUnloadClick()
        {
            Waiting.Display(-1f);

            RemoteClient.Instance.DetachRuneFromEquip(_equip, _hero, result =>
            {
                Waiting.RemoveAll();

                if (result.IsSuccess)
                {
                    UpdateUi();
                }
            });

            // 上传数据
            DataTracking.SendBtnClickEvent("镶嵌_一键卸下_点击", TrackingModule.其他);
        }

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            // The slot view is shown first, and the slots are drawn again in case Equip was set
            // before this component started.
            GoRuneList.SetActive(false);
            GoEquipMount.SetActive(true);
            UpdateUi();
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
