/*
 * Entry panel for a time-limited dungeon, chosen by Type and a difficulty Mode. Awake fills the
 * name, the info text and the stamina cost, using Type*3+Mode as the index into the six-entry name
 * and info arrays. Each time the object is enabled, TryInitActivity asks DungeonUtils how many
 * seconds remain. While the activity is open, the enter button is enabled, the hours left are
 * shown, and Deactive is scheduled for just before the end. Otherwise Deactive disables the button
 * at once and shows the next opening day and hour.
 */
using System;
using UnityEngine;
using Common;
using Battle;
using System.Collections.Generic;

/// <summary>
/// 添加在副本门票界面, 用于副本入口的脚本 
/// </summary>
public class TimedDungeonCtrl : MonoBehaviour
{
    public enum TimedDungeonType
    {
        GoldParadise,
        StarSoulParadise
    }

    public TimedDungeonType Type;
    public UILabel DungeonName;
    public UILabel TimeRemain;
    public UILabel AfpConsume;
    public UIButton EnterDungeon;
    /// <summary>
    /// Combined with Type to pick the array entry; for example, StarSoulParadise (1) with Mode 2
    /// gives index 1*3+2 = 5, the last entry.
    /// </summary>
    public int Mode; // 0, 1, 2

    /// <summary>
    /// Ordered Sunday first, and Deactive indexes it with (int)next.Day.
    /// </summary>
    private string[] _dayChinese = new [] { "周日", "周一", "周二", "周三", "周四", "周五", "周六" };
    
    private string[] _dungeonNames = new[]
        {
            "金币大战: 简单",
            "金币大战: 普通",
            "金币大战: 困难",
            "星魂大战: 简单",
            "星魂大战: 普通",
            "星魂大战: 困难",
        };

    private string[] _infos = new [] 
        {
            "可获取大量金币, 等级越高可获取的金币越多",
            "可获取大量金币, 等级越高可获取的金币越多",
            "可获取大量金币, 等级越高可获取的金币越多",
            "可获取大量星魂, 等级越高可获取的星魂越多",
            "可获取大量星魂, 等级越高可获取的星魂越多",
            "可获取大量星魂, 等级越高可获取的星魂越多",
        };

    private string _instructionInfo;
    private int _afpPerTimedDungeon;

	void Awake()
    {
        SetDungeonInfo();
    }

    private void SetDungeonInfo()
    {
        _instructionInfo = _infos[(int)Type * 3 + Mode];
        DungeonName.text = _dungeonNames[(int)Type * 3 + Mode];

        // The enum has two values, so any Type other than GoldParadise reads the star soul cost
        // key.
        string consumePath = (int)Type == 0 ? "main/goldLimitedTimeCopyAfp" : "main/nethgulLimitedCopyAfp";
        _afpPerTimedDungeon = ConfigUtil.GetConfig<int>(consumePath);
        AfpConsume.text = string.Format("消耗体力:{0}", _afpPerTimedDungeon);
    }

    void OnEnable()
    {
        TryInitActivity();
    }

    void OnEnterClicked()
    {
        if (GlobalData.Player.Afp < _afpPerTimedDungeon) {
            MessageBox.PopupEnergyRecovery();
            return;
        }

        GameLog.Log("Enter TimeLimitDungeon");
        Waiting.Display();
        RemoteClient.Instance.LimitedTimeCopyBattle((int)Type, Mode, result =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                var data = result.Data as System.Collections.IDictionary;
                if (data != null)
                {
                    string missionId = string.Format("TIMED_DUNGEON_{0}", Type.ToString().ToUpper());
                    DataTracking.MissionBegin("BATTLE_SPECIAL_DUNGEON_" + missionId);

                    var battleResult = DataObj.BattleResultObj.NewResultWithoutLog(data);
                    BattleLoader.Instance.StartBattle(battleResult,
                        delegate(bool isSkipped)
                        {
                            if (battleResult.Result)
                            {
                                // The reward amount comes from the server reply captured by the
                                // outer callback, not from battleResult; a value of zero or less
                                // shows no dialog.
                                int rewardCount = data.GetValue<int>("rewardNum");

                                if (rewardCount > 0)
                                {
                                    var rewardItem = new List<PopupWindows.RewardItemObj>
                                    {
                                        PopupWindows.RewardItemObj.CreateFromItem((int) Type == 0 ? "gold" : "31005", rewardCount)
                                    };
                                    MessageBox.PopupRewardDialog(rewardItem);
                                }
                            }
                        },
                        delegate(bool isSkipped)
                        {
                            DataTracking.MissionComplete("BATTLE_SPECIAL_DUNGEON_" + missionId);
                        });
                }
            }
        });
        DataTracking.SendBtnClickEvent(string.Format("大战{0}_进入_{0}_{1}", Type, Mode), TrackingModule.秘境);
    }

    void OnInfoClicked()
    {
        MessageBox.PopupClosableInfo(_instructionInfo);
    }

    private void TryInitActivity()
    {
        var secondRemain = DungeonUtils.Instance.SecondsRemainForType(Type);
        GameLog.Log(string.Format("{0}限时活动距结束还有{1}秒", _dungeonNames[(int)Type * 3 + Mode], secondRemain));
        if (secondRemain > 0)
        {
            EnterDungeon.isEnabled = true;
            // Rounds down to whole hours: 7199 seconds gives 1 and shows 剩余:1小时, while anything
            // under 3600 shows <1小时.
            var hourRemain = Mathf.FloorToInt(secondRemain / 3600f);
            TimeRemain.text = hourRemain < 1 ? "<1小时" : string.Format("剩余:{0}小时", hourRemain);
            // Scheduled half a second before the reported end, so the button is already disabled
            // when the activity closes.
            Invoke("Deactive", secondRemain - 0.5f);
        }
        else
        {
            Deactive();
        }
    }

    private void Deactive()
    {
        EnterDungeon.isEnabled = false;

        var next = DungeonUtils.Instance.GetNextOpenTime(Type);
        var day = _dayChinese[(int) next.Day];
        // Shows the weekday plus a two-digit hour; for example, a StartFromDay of 9 prints 09:00,
        // and any fraction is dropped by the int cast.
        TimeRemain.text = string.Format("下次开启:{0} {1:D2}:00", day, (int)next.StartFromDay);
    }
}
