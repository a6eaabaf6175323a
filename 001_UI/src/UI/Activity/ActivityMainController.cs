/*
 * Shows the secret-realm entry list and swaps one activity screen at a time into ActivityDetail.
 * Open destroys the screen that is open, instantiates the prefab under ActivityDetail, and hides
 * the list. The arena, tower and special entries also send a tracking event and despatch a GUI
 * event with the new screen. The static Instance and _pendingSpecial let a request for the special
 * dungeon made on a destroyed screen be carried out by the next screen's Start.
 */
using Common;
using UnityEngine;

namespace UI.Activity
{
    /// <summary>
    /// 秘境: 竞技场, 虚幻之塔, 特殊副本的入口列表; 打开的活动界面挂在 ActivityDetail 下.
    /// </summary>
    public class ActivityMainController : MonoBehaviour
    {
        public UIButton ArenaBtn;
        public UIButton TowerBtn;
        public UIButton SpecialBtn;

        public GameObject ActivityList;
        public GameObject ActivityDetail;

        public GameObject ArenaPrefab;
        public GameObject TowerPrefab;
        public GameObject SpecialPrefab;
        public GameObject GoldGardenPrefab, RoulettePrefab, SpringPrefab, ChristmasBalloonPrefab, DailyFountainPrefab;

        /** 界面加载完成前要求打开特殊副本时, 由新界面在 Start 中打开 */
        private static bool _pendingSpecial;
        /// <summary>
        /// The single activity screen currently open, or null while the list shows.
        /// </summary>
        private GameObject _current;

        /// <summary>
        /// 界面销毁后仍指向旧实例(按 Unity 规则与 null 相等).
        /// </summary>
        public static ActivityMainController Instance { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            // A pending special-dungeon request opens that screen instead of the list.
            if (_pendingSpecial)
            {
                GoToSpecialDungeon();
            }
            else if (_current == null)
            {
                // Skips the list if something was opened before Start ran, for example
                // GoToSpecialDungeon called right after Awake.
                SwitchToActivityList(true);
            }
        }

        public void GoToSpecialDungeon()
        {
            // True when Instance still points at a destroyed screen, which Unity compares equal to
            // null. The request is saved in the static flag until a new screen starts.
            if (this == null)
            {
                _pendingSpecial = true;
                return;
            }
            // Cleared before opening, so a later Start does not open the dungeon a second time.
            _pendingSpecial = false;
            DataTracking.SendBtnClickEvent("特殊副本", TrackingModule.秘境);
            Open(SpecialPrefab, Constants.GUI_ACTIVITY_INTO_SPECIAL);
        }

        #region Event handler

        void OnArenaBtnClick()
        {
            DataTracking.SendBtnClickEvent("竞技场", TrackingModule.秘境);
            Open(ArenaPrefab, Constants.GUI_ACTIVITY_INTO_ARENA);
        }

        void OnTowerBtnClick()
        {
            DataTracking.SendBtnClickEvent("虚幻之塔", TrackingModule.秘境);
            Open(TowerPrefab, Constants.GUI_ACTIVITY_INTO_TOWER);
        }

        void OnSpecialBtnClick()
        {
            GoToSpecialDungeon();
        }

        void OnBackBtnClick()
        {
            RemoveCurrent();
            SwitchToActivityList(true);
        }

        /// <summary>
        /// These festival screens open with no tracking call and no despatched event.
        /// </summary>
        void OnGoldGardenBtnClick() { Open(GoldGardenPrefab); }
        void OnRouletteBtnClick() { Open(RoulettePrefab); }
        void OnSpringBtnClick() { Open(SpringPrefab); }
        void OnChristmasBalloonBtnClick() { Open(ChristmasBalloonPrefab); }
        void OnDailyFountainBtnClick() { Open(DailyFountainPrefab); }

        public void BackToMain()
        {
            Navigation.Instance.DisplayMainPage();
        }

        #endregion

        private void Open(GameObject prefab, string evt)
        {
            Open(prefab);
            // Despatched after Open, so listeners get the new screen object.
            EventDespatcher.Instance.despatch(evt, _current);
        }

        private void Open(GameObject prefab)
        {
            RemoveCurrent();
            // Any earlier screen is already destroyed by RemoveCurrent.
            _current = Instantiate(prefab) as GameObject;
            _current.SetActive(true);
            GlobalUtils.AddGameObjectChild(_current, ActivityDetail, false);
            SwitchToActivityList(false);
        }

        private void RemoveCurrent()
        {
            if (_current != null)
            {
                Destroy(_current);
                _current = null;
            }
        }

        private void SwitchToActivityList(bool isActive)
        {
            NGUITools.SetActive(ActivityList, isActive);
            // The list and the detail area are always shown in opposite states.
            NGUITools.SetActive(ActivityDetail, !isActive);
        }
    }
}
