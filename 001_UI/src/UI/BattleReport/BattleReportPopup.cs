/*
 * A battle-report popup. Popup loads the prefab by path, instantiates it, attaches the report and
 * a close callback, and hands it to MessageBox. Display writes the arena or robbery text and shows
 * only the matching button group. Each action button records its choice in _result and closes. The
 * close callback unloads the prefab and reports _result rather than the MessageBox button.
 */
using Common;
using DataObj;
using UnityEngine;

namespace UI.BattleReport
{
    /// <summary>
    /// 战报弹窗: 掠夺战报可复仇或查看仇人列表, 竞技场战报可去竞技场; 关闭后把所选按钮回调给调用方.
    /// </summary>
    public class BattleReportPopup : PopupWindow
    {
        public enum BattleReportPopupBtnType
        {
            Close,
            Revenge,
            ViewEnemyList,
            GoToArena,
        }

        public delegate void OnPopupClosed(BattleReportPopupBtnType result);

        private const string PrefabPath = "Prefab/BattleReport/BattleReportPopup";

        public UILabel MsgLabel;
        public GameObject RobBtns;
        public GameObject ArenaBtns;

        private BattleReportObj _report;
        /// <summary>
        /// Stays Close unless an action button was pressed, so closing with the close button or any
        /// other way reports Close.
        /// </summary>
        private BattleReportPopupBtnType _result = BattleReportPopupBtnType.Close;

        public static void Popup(BattleReportObj report, OnPopupClosed callback)
        {
            GlobalUtils.LoadGameObject(PrefabPath, o =>
            {
                GameObject obj = Instantiate(o) as GameObject;
                BattleReportPopup popup = obj.GetComponent<BattleReportPopup>();
                popup._report = report;
                // The button argument is ignored; only the stored choice reaches the caller.
                popup.Callback = button =>
                {
                    // Unloaded on every close, before the caller's callback runs.
                    GlobalUtils.UnloadGameObject(PrefabPath);
                    if (callback != null)
                        callback(popup._result);
                };
                MessageBox.ShowPopupWindow(popup);
            }, true);
        }

        private void Awake()
        {
            // Inactive until specified
            gameObject.SetActive(false);
        }

        public override void Display()
        {
            string time = GlobalUtils.ConvertServerTimestamp2DateTime(_report.RobDate).ToString("MM-dd HH:mm");
            // An arena report shows the rank reached; any other report shows the gold taken.
            MsgLabel.text = _report.IsArena()
                ? string.Format("{0} {1}在竞技场挑战了你, 你的排名变为第{2}名", time, _report.PlayerName, _report.Rank)
                : string.Format("{0} {1}掠夺了你{2}金币", time, _report.PlayerName, _report.Gold);
            RobBtns.SetActive(!_report.IsArena());
            ArenaBtns.SetActive(_report.IsArena());
            PopOut(Constants.CONFIRM_WINDOW_CENTER);
        }

        private void Choose(BattleReportPopupBtnType result)
        {
            // Must be set before Close, because the close callback reads _result.
            _result = result;
            Close(MessageBox.ButtonType.Confirm);
        }

        private void OnRevengeBtnClick()
        {
            Choose(BattleReportPopupBtnType.Revenge);
        }

        private void OnEnemyListBtnClick()
        {
            Choose(BattleReportPopupBtnType.ViewEnemyList);
        }

        private void OnArenaBtnClick()
        {
            Choose(BattleReportPopupBtnType.GoToArena);
        }

        private void OnCloseBtnClick()
        {
            // Leaves _result as Close.
            Close(MessageBox.ButtonType.Cancel);
        }
    }
}
