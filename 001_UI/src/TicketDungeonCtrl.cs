/*
 * Entry panel for one ticket dungeon, chosen by the Type field set on the component. Awake indexes
 * parallel arrays by Type to fill the labels and info text, and it reads the stamina (Afp) cost
 * from config. On enter, the player needs at least that much Afp and a ticket. IsAffordable checks
 * the ticket and also leaves in _ticketKey the ticket later tracked as used. The server battle
 * request then follows, and its reply starts the battle, with a reward dialog and mission tracking
 * in the battle callbacks.
 */
using System;
using Common;
using Common.Linq;
using PopupWindows;
using UnityEngine;
using Battle;
using System.Collections.Generic;

/// <summary>
/// 添加在副本门票界面, 用于副本入口的脚本 
/// </summary>
public class TicketDungeonCtrl : MonoBehaviour
{
    /// <summary>
    /// Backpack key that IsAffordable falls back to when the ticket for this Type is missing or
    /// used up.
    /// </summary>
    private const string GeneralTickId = "31010";

    public enum TicketDungeonType
    {
        Hero,
        Equip,
        Skill,
        Gem
    }

    public TicketDungeonType Type;
    public UILabel DungeonName;
    public UILabel TicketName;
    public UILabel AfpConsume;

    /// <summary>
    /// Indexed by (int)Type, so the order must match the enum (Hero, Equip, Skill, Gem);
    /// _dungeonNames, _ticketNames and _infos follow the same order. For example, Gem has value 3
    /// and maps to "31006".
    /// </summary>
    private static string[] _tickIds = new []  { "31007", "31008", "31009", "31006" };

    private static string[] _dungeonNames = new []
        {
            "英雄门票副本",
            "装备门票副本",
            "技能门票副本",
            "宝石门票副本",
        };

    private static string[] _ticketNames = new []
        {
            "英雄门票",
            "装备门票",
            "技能门票",
            "宝石门票",
        };

    private string[] _infos = new[]
        {
            "可获取紫色和橙色英雄碎片，等级越高可获取的碎片越多",
            "可获取橙色装备碎片，等级越高可获取的碎片越多",
            "可获取技能书，等级越高可获取的技能书品质越高",
            "可获取宝石，等级越高可获取的宝石等级越高"
        };

    private string _ticketKey;
    private string _instructionInfo;
    private int _afpPerTicketDungeon;

    /// <summary>
    /// Every read sets _ticketKey to the key it checked last, and OnEnterClicked reports that key
    /// as the used item; the value is set only once this property has been read.
    /// </summary>
    private bool IsAffordable
    {
        get
        {
            _ticketKey = _tickIds[(int)Type];
            // Falling back to the general ticket happens when the specific ticket key is
            // missing from the backpack or the specific ticket has none left.
            if (!GlobalData.Player.BackpackItem.ContainsKey(_ticketKey)
                || GlobalData.Player.BackpackItem[_ticketKey] == null
                || GlobalData.Player.BackpackItem[_ticketKey].Num <= 0)
            {
                _ticketKey = GeneralTickId;
                // The fallback ticket is only checked for presence here; a null entry or a count
                // of zero is caught by the final check, which then returns false.
                if (!GlobalData.Player.BackpackItem.ContainsKey(_ticketKey)) {
                    return false;
                }
            }

            DataObj.BackpackItemObj ticket = GlobalData.Player.BackpackItem[_ticketKey];
            GameLog.Log(string.Format("还有 {0} 门票 {1} 张", Type, ticket == null ? 0 : ticket.Num));
            return ticket != null && ticket.Num > 0;
        }
    }

	void Awake()
    {
        SetDungeonInfo();
    }

    void OnEnterClicked()
    {
        GameLog.Log("进入门票副本...");
        // Stamina is checked before tickets, so a player short on both sees only the energy
        // recovery popup.
        if (GlobalData.Player.Afp < _afpPerTicketDungeon)
        {
            MessageBox.PopupEnergyRecovery();
            return;
        }

        if (!IsAffordable)
        {
            MessageBox.PopupClosableInfo("门票不足");
            return;
        }

        string type;
        // Maps Type to the one-letter code the server call takes; for example, Skill sends "s" and
        // Gem sends "r".
        switch (Type)
        {
            case TicketDungeonType.Hero:
                type = "h";
                break;
            case TicketDungeonType.Equip:
                type = "e";
                break;
            case TicketDungeonType.Skill:
                type = "s";
                break;
            case TicketDungeonType.Gem:
                type = "r";
                break;
            default:
                GameLog.LogError("TICKET DUNGEON TYPE ERROR");
                return;
        }
        GameLog.Log("Enter TicketDungeon");
        Waiting.Display();
        // The reply arrives later. The waiting overlay shown above is removed in every case, and a
        // failed result or a Data that is not a dictionary does nothing more.
        RemoteClient.Instance.TicketCopyBattle(type, result =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                var data = result.Data as System.Collections.IDictionary;
                if (data != null)
                {
                    string missionId = string.Format("TICKET_DUNGEON_{0}", Type.ToString().ToUpper());
                    DataTracking.MissionBegin("BATTLE_SPECIAL_DUNGEON_" + missionId);
                    DataTracking.UseItem(_ticketKey, 1);
                    var battleResult = DataObj.BattleResultObj.NewResultWithoutLog(data);
                    BattleLoader.Instance.StartBattle(battleResult,
                        delegate(bool isSkipped)
                        {
                            if (battleResult.Result && battleResult.RewardItems.Count > 0)
                            {
                                var list = battleResult.RewardItems.Select(kv =>
                                    PopupWindows.RewardItemObj.CreateFromItem(kv.Key, kv.Value)).ToList();
                                MessageBox.PopupRewardDialog(list);
                            }
                        },
                        delegate(bool isSkipped)
                        {
                            DataTracking.MissionComplete("BATTLE_SPECIAL_DUNGEON_" + missionId);
                        });
                }
            }
        });
        // Runs right after the request is sent, not inside its callback, so the click is tracked
        // even when the request later fails.
        DataTracking.SendBtnClickEvent("特殊副本_进入_" + type, TrackingModule.秘境);
    }

    void OnInfoClicked()
    {
        MessageBox.PopupClosableInfo(_instructionInfo);
    }

    private void SetDungeonInfo()
    {
        _instructionInfo = _infos[(int)Type];

        DungeonName.text = _dungeonNames[(int)Type];

        TicketName.text = _ticketNames[(int)Type];

        _afpPerTicketDungeon = ConfigUtil.GetConfig<int>("main/ticketCopyAfp");
        AfpConsume.text = _afpPerTicketDungeon.ToString();

        GameLog.Log("AfpPerTicketDungeon = " + _afpPerTicketDungeon);
    }

}
