/*
 * Shows the town hall's protection status and territory scale, and runs a countdown to the end of
 * protection. It also handles the expand-territory and buy-protection buttons. Expanding asks for
 * confirmation, sends a server request, plays the returned battle, and on a win refreshes this
 * panel and the upgrade panel. Buying protection is allowed only in status 1. It loads the popup
 * prefab asynchronously and refreshes this panel when the popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using DataObj;
using UnityEngine;

/// <summary>
/// 大本营状态.
/// </summary>
public class TownHallStatus : MonoBehaviour
{
    public UILabel LabelProtection;
    public UILabel LabelTownHallScope;
    public UILabel LabelTimedown;
    public TownHallUpgradePanel UpgradePanel;

    public UILabel LabelExtend;
    public UIButton BtnExtend;

    /// <summary>
    /// Real time of the last countdown refresh; Update redraws at most once per real second.
    /// </summary>
    private float currTime;     //记录时间
    /// <summary>
    /// Server timestamp in seconds at which the current protection ends; set only for status 2 or
    /// 6.
    /// </summary>
    private int endTimestamp;
    private bool needTimedown = false;

    void Start () 
    {
        InitVal();
	}
	
	void Update ()
	{
        if (needTimedown)
        {
            var currSecs = Time.realtimeSinceStartup;
            // Comparing against real startup time limits the label update to once per second
            // without a coroutine.
            if (currSecs - currTime >= 1.0f)
            {
                var currServerTimestamp = RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp();
                var timedown = endTimestamp - currServerTimestamp;
                if (timedown > 0)
                {
                    // For example, end 10000 and server time 6275 leaves 3725 seconds, shown as
                    // 01:02:05.
                    SetTimeDownText(endTimestamp - currServerTimestamp);
                    currTime = currSecs;
                }
                else
                {
                    // When the remaining time reaches zero or below, the countdown stops for good
                    // until InitVal sets it again.
                    needTimedown = false;
                    LabelTimedown.text = "免战";
                }
            }
        }
    }

    void InitVal()
    {
        LabelProtection.text = GlobalData.Player.Territory.StatusName;
        LabelTownHallScope.text = GlobalData.Player.Territory.ScaleName;

        int status = GlobalData.Player.Territory.Status;
        // Only statuses 2 and 6 start a countdown, each with its own end time. Other statuses
        // leave needTimedown unchanged.
        if (status == 2) //新手保护
        {
            needTimedown = true;
            endTimestamp = GlobalData.Player.Territory.FreshHandProtectEndTime;
        }
        else if (status == 6) //临时免战
        {
            needTimedown = true;
            endTimestamp = GlobalData.Player.Territory.AvoidWarEndTime;
        }

        // Scale 5 or higher is treated as the top: the expand button is hidden and a coloured
        // suffix is added to the scope label.
        if (GlobalData.Player.Territory.Scale >= 5)
        {
            LabelExtend.text = "顶 级";
            BtnExtend.gameObject.SetActive(false);
            LabelTownHallScope.text = GlobalData.Player.Territory.ScaleName + "[3b1d0c](已顶级)[-]";
        }
    }

    void OnExtentionBtnClick()
    {
        if (GlobalData.Player.Territory.Scale >= 5)
        {
            MessageBox.PopupMessage("领地规模已经到达顶级");
            return;
        }

        MessageBox.PopupConfirmableMessage("是否扩张当前领地规模?", (button) =>
        {
            if (button == MessageBox.ButtonType.Confirm)
            {
                Waiting.Display();
                // The request asks for the next scale; the territory data after a win gives the
                // new scale name shown below.
                int scale = GlobalData.Player.Territory.NextScale;
                RemoteClient.Instance.ExtendTerritory(scale, (result) =>
                {
                    Waiting.RemoveAll();
                    if (result.IsSuccess) 
                    {
                        IDictionary ret = (IDictionary)result.Data;
                        BattleResultObj battleResult = BattleResultObj.NewResultWithoutLog(ret);

                        // The outcome is read from the battle result only after the battle
                        // playback callback fires, not when the server replies.
                        Battle.BattleLoader.Instance.StartBattle(battleResult, (isSkipped) =>
                        {
                            if (battleResult.Result)
                            {
                                MessageBox.PopupMessage("恭喜您, 战斗胜利!\n领地规模变为:" + GlobalData.Player.Territory.ScaleName);
                                // Both panels re-read global player data, so the top-scale check
                                // and upgrade requirements update after a win.
                                InitVal();
                                UpgradePanel.RefreshVal();
                            }
                            else
                            {
                                MessageBox.PopupMessage("很遗憾, 战斗失败.\n领地规模不变");
                            }
                        });

                    }
                });
            }
        }, "扩张");
        // This is outside the confirm callback, so the tracking event does not depend on which
        // button is pressed.
        DataTracking.SendBtnClickEvent("扩张", TrackingModule.大本营);

    }

    void OnStatusBtnClick()
    {
        int status = GlobalData.Player.Territory.Status;
        // Any status other than 1 gets a message naming the current status, and no popup opens.
        if (status != 1)
        {
            string statusName = GlobalData.Player.Territory.StatusName;
            MessageBox.PopupMessage("您当前状态是:" + Constants.ColorGolden + statusName + "[-],\n不需要购买免战");
            return;
        }

        Waiting.Display();
        ResourceLoader.LoadAsync("ProtectionPopup", delegate(UnityEngine.Object o)
        {
            Waiting.RemoveAll();
            if (o == null)
            {
                GameLog.LogError("NULL OBJECT");
                return;
            }
            GameObject go = Instantiate(o) as GameObject;
            go.transform.parent = transform.parent;
            go.transform.localPosition = Constants.POPUP_WINDOW_CENTER;
            // The popup starts at zero scale; its display is then left to DisplayGameObject.
            go.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
            go.DisplayGameObject();

            BuyProtectionPopup popup = go.GetComponent<BuyProtectionPopup>();
            popup.onCloseCallback = (() =>
            {
                // The prefab is unloaded only when the popup closes, and InitVal re-reads the
                // status so a new protection countdown starts.
                ResourceLoader.UnloadImmediate("ProtectionPopup");
                InitVal();
            });
   
        });
        DataTracking.SendBtnClickEvent("免战", TrackingModule.大本营);
    }

    void SetTimeDownText(int timeDown)
    {
        // Splits seconds into hours, minutes and seconds; hours are not wrapped at 24, so 90000
        // shows as 25:00:00.
        int hour = timeDown / 3600;
        int min = (timeDown % 3600) / 60;
        int sec = (timeDown % 3600) % 60;

        LabelTimedown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, sec);
    }
}
