/*
 * Fills one arena leaderboard row from an ArenaPlayerSummaryObj and keeps that object for the
 * row's button. A click forwards the object upward as a "StartAtk" message, and the button is
 * hidden on the player's own row.
 */
using Common;
using DataObj;
using UnityEngine;

/// <summary>
/// 竞技场排行榜的一行: 排名, 玩家, 战力和挑战/阵容按钮.
/// </summary>
public class ArenaListItem : MonoBehaviour
{
    public UILabel Rank;
    public UILabel Level;
    public UILabel PlayerName;
    public UILabel AtkPower;
    public UIButton AtkBtn;
    public UILabel AtkBtnLabel;

    /// <summary>
    /// Set only by initItem, so a click before initItem sends null.
    /// </summary>
    private ArenaPlayerSummaryObj _apso;

    public void initItem(ArenaPlayerSummaryObj obj)
    {
        if (obj == null) return;
        _apso = obj;
        Rank.text = "第" + obj.Rank + "名";
        Level.text = "Lv" + obj.Level;
        PlayerName.text = "[FFFFCC]" + obj.Name + "[-]";
        AtkPower.text = "总战力: " + obj.FightPower;
        // 自己那一行不能挑战
        NGUITools.SetActive(AtkBtn.gameObject, obj.Id != GlobalData.Player.Id);
    }

    public void SetViewButtonLabel(string btnLabel)
    {
        AtkBtnLabel.text = btnLabel;
    }

    /// <summary>
    /// 交给 ArenaMainController.StartAtk: 前十名只看阵容, 其余发起挑战.
    /// </summary>
    private void AtkBtnClick()
    {
        // The message starts at the parent, so this row itself never receives StartAtk; the parent
        // and each ancestor with a StartAtk method get _apso.
        transform.parent.SendMessageUpwards("StartAtk", _apso);
    }
}
