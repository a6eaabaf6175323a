/*
 * Union welfare screen. A list of entries (store, tech, rune) sits next to a container that shows
 * one detail page at a time. On wake, it fetches the union info from the server, then shows the
 * list and tells each entry to redraw. Opening the store instantiates its prefab into the detail
 * area. The back button returns to the list and keeps the detail instance.
 */
using Common;
using DataObj;
using UnityEngine;
using UI.Union.Welfare.Shop;
using UI.Union.Welfare;

namespace UI.Union.Welfare {
    public class UnionWelfareMainController : MonoBehaviour {
        public GameObject UnionWelfareList;

        public GameObject UnionWelfareContainer;

        public GameObject UnionWelfareDetail;

        public ItemUnionShop ItemUnionShop;

        public ItemUnionTech ItemUnionTech;

        public ItemUnionRune ItemUnionRune;

        public GameObject UnionShop;

        private GameObject _currentPrefab;
        private static UnionWelfareMainController _instance;

        public static UnionWelfareMainController Instance {
            get { return _instance; }
        }

        /// <summary>
        /// Hides the container and the store template before the server request, so only the list
        /// is visible while waiting.
        /// </summary>
        void Awake() {
            UnionWelfareContainer.SetActive(false);
            UnionShop.SetActive(false);
            _instance = this;
            Init();
        }

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }

        public void Init() {
            // Expects GlobalData.Player to be set already.
            var unionId = GlobalData.Player.UnionId;
            Waiting.Display(-1);
            RemoteClient.Instance.GetUnionInfo(unionId, result => {
                Waiting.RemoveAll();
                if (result.IsSuccess) {
                    RefreshWelfare(GlobalData.Player.Union);
                }
            });
        }

        void RefreshWelfare(UnionObj unionObj) {
            if (unionObj == null) {
                return;
            }
            // 回到福利列表, 各条目按新的公会数据重画 (RefreshVal 读 GlobalData.Player.Union)
            SwitchToActivityList(true);
            ItemUnionShop.SendMessage("RefreshVal");
            ItemUnionTech.SendMessage("RefreshVal");
            ItemUnionRune.SendMessage("RefreshVal");
        }

        /// <summary>
        /// The detail child is kept, so reopening the same page reuses it.
        /// </summary>
        void OnBackBtnClicked() {
            SwitchToActivityList(true);
        }

        void SwitchToActivityList(bool isActive) {
            UnionWelfareList.SetActive(isActive);
            UnionWelfareContainer.SetActive(!isActive);
        }

        void RemoveCurrent() {
            UnionWelfareDetail.RemoveChildren(false);
        }

        /// <summary>
        /// If the same prefab (compared by name) is already shown, the container is simply revealed
        /// again. Otherwise the old detail is removed, a new instance is parented under
        /// UnionWelfareDetail and activated, and the prefab is remembered.
        /// </summary>
        void AddContent(GameObject prefab) {
            if (prefab == null) {
                return;
            }
            if (_currentPrefab != null && _currentPrefab.name.Equals(prefab.name)) {
                SwitchToActivityList(false);
                return;
            }
            RemoveCurrent();
            var chatList = Instantiate(prefab) as GameObject;
            GlobalUtils.AddGameObjectChild(chatList, UnionWelfareDetail, false);
            // The template is inactive since Awake, so the clone must be activated.
            chatList.SetActive(true);
            SwitchToActivityList(false);
            _currentPrefab = prefab;
        }

        public void BackToMain() {
            Navigation.Instance.DisplayMainPage();
            // The main page is shown first, then this screen's object is unloaded.
            ResourceLoader.UnloadImmediate(gameObject);
        }

        public void ShowUnionShop() {
            AddContent(UnionShop);
            Common.DataTracking.SendBtnClickEvent("进入公会商店", Common.TrackingModule.公会);
        }
    }
}
