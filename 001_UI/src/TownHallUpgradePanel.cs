/*
 * Fills the town hall upgrade panel from global player data and decides whether an upgrade may be
 * sent. RefreshVal picks one of two views: a special message (at max level, or when a higher
 * territory scale is needed) or the normal cost and player-level view. It also collects every
 * failed requirement into errorMsgList. The upgrade button shows those messages instead of calling
 * the server, and after a successful upgrade the panel refreshes itself. TownHallStatus also calls
 * RefreshVal after a territory win.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;

public class TownHallUpgradePanel : MonoBehaviour
{
    public UILabel LabelTitle;
    public UILabel LabelRequiredCoin;
    public UILabel LabelRequiredPlayerLv;

    public UIButton BtnOkToUpgrade;               //可升级按钮

    public GameObject GoNormal;                    //正常升级.
    public GameObject GoSpecial;                   //特殊情况.

    public UILabel LabelSpecial;

    /// <summary>
    /// Rebuilt on each RefreshVal; empty means every requirement passed and the upgrade request may
    /// be sent.
    /// </summary>
    private List<string> errorMsgList;

	void Start () 
    {
        RefreshVal();
    }

    void Update()
    {
    }

    void Awake()
    {
    }

    public void RefreshVal()
    {
        // Guards calls that arrive after the Unity object has been destroyed, such as a late
        // server callback.
        if (this == null || gameObject == null) { return; }

        errorMsgList = new List<string>();
        int currLevel = GlobalData.Player.BuildingInfo.TownHall.Level;

        //当前等级
        LabelTitle.text = "Lv" + currLevel + " 大本营";

        //是否已经满级
        bool isMaxLevel = currLevel >= Constants.MaxConstructionLevel;

        // At max level the method stops before reading the cost table, so the cost and level
        // labels keep their old text.
        if (isMaxLevel)
        {
            GoNormal.SetActive(false);
            GoSpecial.SetActive(true);
            LabelSpecial.text = "建筑已经到达最高级";
            errorMsgList.Add("当前已满级");
            return;
        }

        //准备就绪的情况
        IDictionary config = ConfigUtil.GetConfig<IDictionary>("main/townhallLvlUpCost");
        // The cost is keyed by the target level as a string; for example, level 7 reads key "8".
        int requiredCoin = config.GetValue<int>((currLevel + 1).ToString());

        // 初始化.
        NGUITools.SetActive(GoSpecial, false);
        NGUITools.SetActive(GoNormal, true);


        //  需要更高的领地等级
        if (currLevel % 10 == 0)
        {
            // Every tenth level needs a territory scale of level / 10 + 1, capped at 5. Level 20
            // needs scale 3, and level 50 would need 6 but is capped to 5.
            int region = currLevel / 10 + 1;
            region = Mathf.Min(region, 5);
            if (region > GlobalData.Player.Territory.Scale)
            {
                this.errorMsgList.Add("需要更高规模领地：" + GlobalData.Player.Territory.NextScaleName);
                NGUITools.SetActive(GoSpecial, true);
                NGUITools.SetActive(GoNormal, false);
                LabelSpecial.text = "需要更高规模领地：" + GlobalData.Player.Territory.NextScaleName;
                // A missing scale returns early, so the coin and player-level labels are not
                // refreshed for this case.
                return;
            }
        }

        //金币数是否够
        if (requiredCoin > GlobalData.Player.Gold)
        {
            // Not enough gold is shown with the warning colour, but the normal view stays visible.
            LabelRequiredCoin.text = Constants.ColorWarning + requiredCoin.ToString();
            this.errorMsgList.Add("金币不足");
        }
        else
        {
            LabelRequiredCoin.text = requiredCoin.ToString();
        }

        //玩家等级是否够
        if (GlobalData.Player.Level <= currLevel)
        {
            // The player must be above the town hall level, that is, at least currLevel + 1.
            LabelRequiredPlayerLv.text = Constants.ColorWarning + "Lv" + (currLevel + 1) + "玩家等级";
            this.errorMsgList.Add("玩家等级不足");
        }
        else
        {
            LabelRequiredPlayerLv.text = "Lv" + (currLevel + 1) + "玩家等级";
        }

    }

    void OnUpgradeBtnClick()
    {
        DataTracking.SendBtnClickEvent("升级", TrackingModule.大本营);
        // All collected errors are shown instead of sending the request.
        if (errorMsgList.Count > 0)
        {
            string msg = string.Empty;
            // Messages are joined with newlines and no trailing newline; two errors give "A\nB".
            for (int i = 0; i < errorMsgList.Count - 1; i++)
            {
                msg += errorMsgList[i] + "\n";
            }
            msg += errorMsgList[errorMsgList.Count - 1];

            MessageBox.PopupMessage(msg);
            return;
        }

        Waiting.Display();
        // On success the panel is rebuilt from the updated global data before the confirmation is
        // shown.
        RemoteClient.Instance.BuildingUpgrade(GlobalData.Player.BuildingInfo.TownHall, (result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                RefreshVal();
                MessageBox.PopupMessage("升级成功");
            }
        });
    }
    void OnUpgradeBtnClick_NotReady()
    {
        // Same message joining as the ready button, but the tracking event is not sent and nothing
        // happens when the list is empty.
        if (errorMsgList.Count > 0)
        {
            string msg = string.Empty;
            for (int i = 0; i < errorMsgList.Count - 1; i++)
            {
                msg += errorMsgList[i] + "\n";
            }
            msg += errorMsgList[errorMsgList.Count - 1];

            MessageBox.PopupMessage(msg);
        }
    }
}
