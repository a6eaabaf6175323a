/*
 * Union store grid. Each time the object is enabled, it registers itself as Instance, hides the
 * detail popup and the item template, and shows the store level and the player's union score. It
 * also asks the server for the store items. On a successful reply, 20 item slots are created once
 * from the template, each slot gets a lock level from config, and the server's current item list
 * is written into the slots. A finished purchase only refreshes the labels.
 */
using System;
using System.Collections.Generic;
using Common;
using DataObj;
using UnityEngine;
using System.Collections;

namespace UI.Union.Welfare.Shop {
    public class UnionShopMainController : MonoBehaviour {
        public GameObject GoShopItem;

        public GameObject GoItemDetail;

        public UIGrid TableItemContainer;

        public UILabel LabelName;

        public UILabel LabelScore;

        /// <summary>
        /// Fixed number of slots; config counts and server keys beyond it are clamped or skipped.
        /// </summary>
        private const int ItemCount = 20;

        private UnionShopItemController[] _items;

        private static UnionShopMainController _instance;

        public UnionShopItemController[] Items {
            get { return _items; }
        }

        public static UnionShopMainController Instance {
            get { return _instance; }
        }

        public void UpdateUi() {
            // Without a player nothing is requested or drawn.
            if (GlobalData.Player == null) {
                return;
            }
            RefreshShopItems();
            // The labels are set immediately from cached data; the items are filled only when the
            // server replies.
            UpdateLabel();
        }

        void UpdateLabel() {
            LabelName.text = string.Format("Lv{0}", GlobalData.Player.Union.UnionStoreLevel);
            LabelScore.text = string.Format("{0}", GlobalData.Player.UnionGrade);
        }

        void UpdateItems() {
            InitItems();
            var lockLists = ConfigUtil.GetConfig<IDictionary>("main/unionShopLvlItemNumMap");
            var itemCount = _items.Length;
            // Each config entry means "the first key slots unlock at level value", with key
            // clamped to 20. Entries are applied in enumeration order, so a later entry overwrites
            // earlier ones where they overlap: with {5:1} then {10:3}, slots 0–9 all end at 3.
            foreach (DictionaryEntry entry in lockLists) {
                var key = Convert.ToInt32(entry.Key);
                var value = Convert.ToInt32(entry.Value);
                if (key > itemCount) {
                    key = itemCount;
                }
                for (var index = 0; index < key; index++) {
                    var item = _items[index];
                    item.LockLevel = value;
                }
            }
            RealUpdateItems();
        }

        void RefreshShopItems() {
            Waiting.Display(-1);
            var unionId = GlobalData.Player.UnionId;
            RemoteClient.Instance.GetUnionStoreItems(unionId, result => {
                Waiting.RemoveAll();
                if (result.IsSuccess) {
                    UpdateItems();
                }
            });
        }

        /// <summary>
        /// Server keys are treated as 1-based: key 1 fills slot 0, and keys above 20 are ignored.
        /// </summary>
        void RealUpdateItems() {
            foreach (var keyVal in GlobalData.Player.Union.UnionStore.LastRefreshDict) {
                var key = keyVal.Key;
                var index = key - 1;
                if (index < _items.Length) {
                    _items[index].ShopItem = keyVal.Value;
                }
            }
        }

        /// <summary>
        /// Only the name and score labels are redrawn after a purchase; the item slots are left as
        /// they are.
        /// </summary>
        void OnBuyComplete(UnionShopItemController itemController) {
            GameLog.Log("OnBuyComplete");
            UpdateLabel();
        }

        void InitItems() {
            // The slots are built once and reused on every later enable.
            if (_items != null) {
                return;
            }

            _items = new UnionShopItemController[ItemCount];
            for (var i = 0; i < ItemCount; ++i) {
                // The template was deactivated in OnEnable, so each clone is activated explicitly.
                var itemObj = (GameObject)Instantiate(GoShopItem);
                GlobalUtils.AddGameObjectChild(itemObj, TableItemContainer.gameObject, false);
                itemObj.SetActive(true);
                UnionShopItemController item = itemObj.GetComponent<UnionShopItemController>();
                item.OnBuyCompleteCallback = OnBuyComplete;
                _items[i] = item;
            }

            // The grid lays the new children out after all 20 have been added.
            TableItemContainer.Reposition();
        }

        // Use this for initialization
        void Awake() {

        }

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }

        // object destruction
        void Destroy() {

        }

        // object display
        void OnEnable() {
            GameLog.Log("UnionShopMainController onEnable ==================");
            // Keeps the popup and the template hidden, so only the clones show.
            GoItemDetail.SetActive(false);
            GoShopItem.SetActive(false);
            _instance = this;
            UpdateUi();
        }

    }
}
