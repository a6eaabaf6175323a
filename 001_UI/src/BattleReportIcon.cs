/*
 * Polls the server on a repeating timer for battle reports, adds any report whose id is not
 * already held to a local queue, and shows the queue length on a badge. Clicking the icon opens a
 * popup for the oldest queued report. It then removes that report, tells the server it was read
 * and refreshes the badge. The popup's chosen button starts a revenge battle, opens the enemy list
 * or opens the activity screen. When the badge's visibility changes, Reposition shows or hides the
 * report button and re-lays the top grid, first sliding the first-charge button aside if it is
 * visible.
 */
using UnityEngine;
using System.Collections;
using DataObj;
using Common;
using System.Collections.Generic;
using System;
using UI;

public class BattleReportIcon : MonoBehaviour {
		public GameObject ReportButton;
		public GameObject FirstChargeBtn;
		public UILabel PromptNumLabel;

		/// <summary>
		/// Queue in server arrival order; index 0 is always the next report a click shows.
		/// </summary>
		private IList<BattleReportObj> _battleReportList = new List<BattleReportObj> ();
		/// <summary>
		/// Polling interval in seconds, kept at 10 unless the config gives a positive value.
		/// </summary>
		private int _getReportDuaration = 10; //从服务器获取战报列表的时间间隔
		private UIGrid _topGrid;

		void Awake () {
				_topGrid = gameObject.GetComponent<UIGrid> ();
		}

		void Start () {
				StartCheck ();
		}

		void StartCheck () {
				int duration = Common.ConfigUtil.GetConfig<int> ("main/getBattleReportDuation");
				GameLog.Log ("GetBattleReportDuaration:" + duration);
				if (duration > 0) {
						_getReportDuaration = duration;
				}

				// Unity calls the method by name at once and then every interval seconds; the
				// interval is read only here, so later config changes do not apply.
				this.InvokeRepeating ("GetBattleReportListFromServer", 0, _getReportDuaration);
		}

		void OnBattleReportClick () {
				if (_battleReportList != null && _battleReportList.Count > 0) {
						BattleReportObj brObj = _battleReportList [0];
						GameLog.Log ("brobj " + brObj.PlayerName);
						// The button result arrives in this callback, but the report is dequeued
						// and marked read below whichever button is chosen.
						UI.BattleReport.BattleReportPopup.Popup (brObj, (UI.BattleReport.BattleReportPopup.BattleReportPopupBtnType result) => {
								if (result == UI.BattleReport.BattleReportPopup.BattleReportPopupBtnType.Revenge) {
										Common.RemoteClient.Instance.ReavePlayer (brObj.PlayerId, (res) => {
												if (res.IsSuccess) {
														BattleResultObj btlRst = BattleResultObj.NewResultWithoutLog (res.Data as System.Collections.IDictionary);

														Battle.BattleLoader.Instance.StartBattle (btlRst,
																(isSkipped) => {
														});
												}
										});
								} else if (result == UI.BattleReport.BattleReportPopup.BattleReportPopupBtnType.ViewEnemyList) {
										Navigation.Instance.DisplayFriendsEnemyList ();
								} else if (result == UI.BattleReport.BattleReportPopup.BattleReportPopupBtnType.GoToArena) {
										Common.DataTracking.SendBtnClickEvent ("秘境", TrackingModule.战报);
										Navigation.Instance.DisplayActivity ();
								}
						});
						// Removing before the badge refresh makes the count drop by one
						// immediately.
						_battleReportList.RemoveAt (0);
						Common.RemoteClient.Instance.ReadBattleReport (brObj.Id, (result) => {
						}); //通知服务器，战报已读
						UpdatePromptNumLabel ();
				} else {
						MessageBox.PopupMessage ("无战报");
				}
		}

		void GetBattleReportListFromServer () {
				GameLog.Log ("GetBattleReportListFromServer");
				RemoteClient.Instance.GetBattleReportList ((result) => {
						if (result.IsSuccess) {
								if (result.Data != null && result.Data is System.Collections.IDictionary) {
										System.Collections.IDictionary data = (System.Collections.IDictionary)result.Data;
										System.Collections.IDictionary battleReportIDic = data.GetValue<System.Collections.IDictionary> ("battleReport");
										if (battleReportIDic != null) {
												foreach (System.Collections.DictionaryEntry entry in battleReportIDic) {
														// Report ids come as dictionary keys in text form; a
														// key that is not an integer makes Convert.ToInt32
														// throw.
														int reportId = Convert.ToInt32 (entry.Key.ToString ());
														// Skips ids already queued, so repeated polls do not
														// duplicate: if 5 is held and the server sends 5 and
														// 7, only 7 is added.
														if (!IsInList (reportId)) {
																BattleReportObj brObj = new BattleReportObj ();
																brObj.InitData ((IDictionary)entry.Value);
																brObj.Id = reportId;
																_battleReportList.Add (brObj);
														}
												}
										}
								}
								// Runs on every successful reply, even one without report data.
								UpdatePromptNumLabel ();
						}
				});
		}

		bool IsInList (int id) {
				bool isOnList = false;
				foreach (BattleReportObj brObj in _battleReportList) {
						if (brObj.Id == id) {
								isOnList = true;
								break;
						}
				}
				return isOnList;
		}

		void UpdatePromptNumLabel () {
				bool hasRpt = _battleReportList != null && _battleReportList.Count > 0;

				// The label's parent is the badge, hidden when the queue is empty.
				this.PromptNumLabel.transform.parent.gameObject.SetActive (hasRpt);
				this.PromptNumLabel.text = hasRpt ? _battleReportList.Count.ToString () : "0";

				// Layout is redone only when the report button's active state disagrees with
				// whether reports exist.
				if (hasRpt != ReportButton.activeInHierarchy) {
						Reposition (hasRpt);
				}
		}

		private void Reposition (bool hasRpt) {
				if (!FirstChargeBtn.activeInHierarchy) {
						ReportButton.SetActive (hasRpt);
						_topGrid.repositionNow = true;
				} else {
						// When reports run out the button hides before the slide, so the
						// first-charge button moves into its empty cell.
						if (!hasRpt)
								ReportButton.SetActive (false);

						TweenPosition tp = FirstChargeBtn.AddComponent<TweenPosition> ();
						tp.from = FirstChargeBtn.transform.localPosition;
						// One cell width to the right to make room for the report button, or to
						// the left to close the gap.
						Vector3 offset = new Vector3 (hasRpt ? _topGrid.cellWidth: -_topGrid.cellWidth, 0, 0);
						tp.to = FirstChargeBtn.transform.localPosition + offset;
						tp.duration = 0.2f;
						tp.onFinished = ((UITweener tween) => {
								// The tween component is destroyed so each call adds a fresh one;
								// the report button appears only after the slide ends.
								Destroy (tp);
								if (hasRpt)
										ReportButton.SetActive (true);
								_topGrid.repositionNow = true;
						});
				}
		}
}
