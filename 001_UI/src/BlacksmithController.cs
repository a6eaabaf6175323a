/*
 * Runs a blacksmith building screen in which ten equipment slots are filled by server-side
 * refreshes and emptied by fetching their items. Start wires callbacks from the building header
 * and the equipment detail view, builds the slot grid once, then redraws quota badges, costs and
 * slots from the player's Blacksmith data in Common.GlobalData. Refresh and fetch handlers call
 * RemoteClient and keep a Waiting overlay up until the reply arrives. On success they redraw or
 * clear slots. The free refresh is paced by a once-per-second countdown against server time, and
 * slots are keyed 1 to 10, with array position equal to the key minus one.
 */
using UnityEngine;
using UI.Building;

public class BlacksmithController : MonoBehaviour
{
    public BuildingHeaderController BuildingHeader;
    public UILabel LabelFreeFetchTimedown;
    public UILabel LabelFreeFetchMain;
    public UILabel LabelGeneralRefreshConsume;
    public UILabel LabelAdvanceRefreshConsume;

    public GameObject GoFreeFetchNumButton;
    public GameObject GoGeneralFetchNumButton;
    public GameObject GoAdvanceFetchNumButton;

    public GameObject GoButtonFree;
    public GameObject FreeGo;

    public EquipViewController EquipViewController;
    public DynamicButton OneKeyFetchBtn;

    /// <summary>
    /// Holds ten slot controllers once InitEquipItems has run, with entry i carrying ItemIndex i +
    /// 1; stays null until then.
    /// </summary>
    private EquipItemController[] _equipItems;
    public EquipItemController[] EquipItems { get { return _equipItems; } }

    public UIGrid TableItems;
    public GameObject GoEquipmentItemPanel;

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened controller.
    /// </summary>
    private static BlacksmithController _instance;
    public static BlacksmithController Instance { get { return _instance; } }

    //升级完成
    private void UpgradeCompleteCallback(BuildingHeaderController buildingHeader)
    {
        // RefreshLockInfo clears every slot while relocking them by the new level, so
        // UpdateEquipItems must follow it to put the refreshed equipment back.
        UpdateRefreshButton();
        RefreshLockInfo();
        UpdateEquipItems();
    }

    //刷新结果返回
    private void OnFetchResultFinished(RemoteService.RemoteServiceResponseResult result)
    {
        // The overlay is removed whatever the outcome, but the screen is redrawn only when the
        // server reports success.
        Waiting.RemoveAll();
        if (result.IsSuccess)
        {
            UpdateBuildingUi();
        }
    }

    private delegate void confirmCallback();
    /// <summary>
    /// Counts slots whose equipment has quality 3 or more. If any exist, the callback runs only
    /// after the player confirms; otherwise it runs at once. Example: two quality-3 items and one
    /// quality-2 item give 2 in the prompt, and Cancel means no refresh is requested.
    /// </summary>
    private void AlterForQualityItem(confirmCallback callback)
    {
        int num = 0;
        foreach (EquipItemController item in _equipItems)
        {
            if (item.Equip != null && item.Equip.Quality >= 3)
            {
                ++num;
            }
        }
        if (num > 0)
        {
            MessageBox.PopupConfirmableMessage(string.Format("当前有[a14817]{0}[-]件高品质装备未领取, 刷新后将消失, 是否继续?", num), (result => {
                if (result == MessageBox.ButtonType.Confirm)
                {
                    callback();
                }
            }));
        }
        else
        {
            callback();
        }
    }

    //一键领取
    private void OnOneKeyFetchBtnClick()
    {
        Waiting.Display();
        // On success, the local LastRefreshDict and every slot are emptied, so GetItemNum returns
        // 0 and the one-key button is disabled. The click is tracked whether or not the request
        // succeeded.
        Common.RemoteClient.Instance.FetchRefreshEquipOneKey((result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                MessageBox.PopupMessage("一键领取成功");
                Common.GlobalData.Player.BuildingInfo.Blacksmith.LastRefreshDict.Clear();
                foreach (EquipItemController equipItem in _equipItems)
                {
                    equipItem.Clear();
                }
                OneKeyFetchBtn.isEnabled = GetItemNum() > 0; //一键领取按钮是否可按
            }
            Common.DataTracking.SendBtnClickEvent("一键领取", Common.TrackingModule.铁匠铺);
        });
    }

    //免费刷新
    public void OnFreeFetchBtnClick()
    {
        // The request and the tutorial event sit inside the confirmation callback, so both happen
        // only when the refresh actually goes ahead.
        AlterForQualityItem(() =>
        {
            Waiting.Display();
            Common.RemoteClient.Instance.RefreshEquip("free", OnFetchResultFinished);
            
            Common.EventDespatcher.Instance.despatch("gui_blacksmith_free_clicked", new object());
        });

        // Sent outside the callback, so the click is tracked even when the player cancels the
        // quality prompt.
        Common.DataTracking.SendBtnClickEvent("免费刷新", Common.TrackingModule.铁匠铺);
    }
    //中级钻石刷新
    public void On50CashFetchBtnClick()
    {
        // A positive GeneralQuota makes this refresh free and leaves consume at 0. Otherwise the
        // configured cost is checked against CoinAll, and a shortfall shows the no-coin dialog
        // before any confirmation. Example: a quota of 3 appends the remaining count of 3, while a
        // quota of 1 shows only the free notice.
        AlterForQualityItem(() => 
        {
            string confirmMessage = null;
            int consume = 0;
            var blackSmith = Common.GlobalData.Player.BuildingInfo.Blacksmith;
            if (blackSmith.GeneralQuota > 0)
            {
                confirmMessage = "本次刷新免费";
                if (blackSmith.GeneralQuota > 1)
                {
                    confirmMessage += ", 今天您还可以免费领取" + blackSmith.GeneralQuota + "次";
                }
            } 
            else
            {
                consume = GetGeneralRefreshConsume();
                if (Common.GlobalData.Player.CoinAll < consume)
                {
                    MessageBox.PopupNoCoinDialog();
                    return;
                }
                confirmMessage = string.Format("确定花费{0}钻石刷新?", consume);
            }
            MessageBox.PopupConfirmableMessage(confirmMessage, (result) =>
            {
                if (result == MessageBox.ButtonType.Confirm)
                {
                    Common.DataTracking.SendBtnClickEvent("100钻刷新", Common.TrackingModule.铁匠铺);
                    Waiting.Display();
                    Common.RemoteClient.Instance.RefreshEquip("general", rs => {
                        // Purchase tracking is captured through consume, so it is logged after any
                        // response only when diamonds were charged.
                        OnFetchResultFinished(rs);
                        if (consume > 0)
                            Common.DataTracking.PurchaseItem(Common.DataTracking.TrackingItem.RefreshEquipGeneral, 1, consume);
                    });
                }
            });
        });
    }
    //高级钻石刷新
    public void On100CashFetchBtnClick()
    {
        // Same flow as the general refresh, using AdvanceQuota and the advanced cost, but with no
        // purchase tracking.
        AlterForQualityItem(() => {
            string confirmMessage = null;
            var blackSmith = Common.GlobalData.Player.BuildingInfo.Blacksmith;
            if (blackSmith.AdvanceQuota > 0)
            {
                confirmMessage = "本次刷新免费";
                if (blackSmith.AdvanceQuota > 1)
                {
                    confirmMessage += ", 今天您还可以免费领取" + blackSmith.AdvanceQuota + "次";
                }
            }
            else
            {
                int consume = GetAdvanceRefreshConsume();
                if (Common.GlobalData.Player.CoinAll < consume)
                {
                    MessageBox.PopupNoCoinDialog();
                    return;
                }
                confirmMessage = string.Format("确定花费{0}钻石刷新?", consume);
            }

            MessageBox.PopupConfirmableMessage(confirmMessage, (result) =>
            {
                if (result == MessageBox.ButtonType.Confirm)
                {
                    Common.DataTracking.SendBtnClickEvent("300钻刷新", Common.TrackingModule.铁匠铺);
                    Waiting.Display();
                    Common.RemoteClient.Instance.RefreshEquip("advance", OnFetchResultFinished);
                }
            });
        });
    }

    //高级刷新按钮
    public void OnAdvanceNumBtnClick()
    {
        // The daily VIP allowance is read from a config key suffixed with the VIP level, and the
        // lookup is skipped for VIP 0. Example: VIP 3 reads "main/vipFreeRefreshEquipCount2/3".
        int quotaCount = Common.GlobalData.Player.Vip > 0 ? 
            Common.ConfigUtil.GetConfig<int>("main/vipFreeRefreshEquipCount2/" + Common.GlobalData.Player.Vip) : 0;
        string quotaInfo = string.Format(", VIP{0} 每天可以免费刷新{1}次", Common.GlobalData.Player.Vip, quotaCount);
        var quota = Common.GlobalData.Player.BuildingInfo.Blacksmith.AdvanceQuota;
        // A zero or negative quota shows the exhausted message; otherwise the remaining count is
        // shown. The VIP allowance text is appended in both cases.
        if (quota < 1)
        {
            MessageBox.PopupMessage("本日免费刷新次数已经用尽" + quotaInfo);
        }
        else
        {
            string freeInfo = string.Format("您今天还可以免费刷新{0}次", quota);
            MessageBox.PopupMessage(freeInfo + quotaInfo);
        }
        Common.DataTracking.SendBtnClickEvent("高级刷新次数", Common.TrackingModule.铁匠铺);
    }

    //中级刷新按钮
    public void OnGeneralNumBtnClick()
    {
        // Mirrors the advanced info button, but reads the count1 config key and GeneralQuota.
        int quotaCount = Common.GlobalData.Player.Vip > 0 ? 
            Common.ConfigUtil.GetConfig<int>("main/vipFreeRefreshEquipCount1/" + Common.GlobalData.Player.Vip) : 0;
        string quotaInfo = string.Format(", VIP{0} 每天可以免费刷新{1}次", Common.GlobalData.Player.Vip, quotaCount);
        var quota = Common.GlobalData.Player.BuildingInfo.Blacksmith.GeneralQuota;
        if (quota < 1)
        {
            MessageBox.PopupMessage("本日免费刷新次数已经用尽" + quotaInfo);
        }
        else
        {
            string freeInfo = string.Format("您今天还可以免费刷新{0}次", quota);
            MessageBox.PopupMessage(freeInfo + quotaInfo);
        }
        Common.DataTracking.SendBtnClickEvent("中级刷新次数", Common.TrackingModule.铁匠铺);
    }

    //免费刷新按钮
    public void OnFreeNumBtnClick()
    {
        // The free allowance is one global config value, independent of VIP level.
        string quotaInfo = string.Format(", 每天可以免费刷新{0}次", Common.ConfigUtil.GetConfig<int>("main/freeRefreshEquipCount"));
        var quota = Common.GlobalData.Player.BuildingInfo.Blacksmith.FreeQuota;
        if (quota < 1)
        {
            MessageBox.PopupMessage("本日免费刷新次数已经用尽" + quotaInfo);
        }
        else
        {
            string freeInfo = string.Format("您今天还可以免费刷新{0}次", quota);
            MessageBox.PopupMessage(freeInfo + quotaInfo);
        }
        Common.DataTracking.SendBtnClickEvent("免费刷新次数", Common.TrackingModule.铁匠铺);
    }

    //领取装备详情界面领取装备事件触发
    private void EquipViewControllerOnFetchEuipEvent(EquipViewController arg)
    {
        EquipViewController.Hide();
        // ItemIndex is 1-based, so slot 1 maps to array entry 0.
        var ec = _equipItems[arg.ItemIndex - 1];
        OnFetchEquipEvent(ec);
    }

    //领取装备
    private void OnFetchEquipEvent(EquipItemController panel)
    {
        GameLog.Log("Fetch equipment click");
        Waiting.Display();
        // The index is read before the request, so the reply clears the slot that was clicked.
        var index = panel.ItemIndex;
        Common.RemoteClient.Instance.FetchRefreshEquip(index, (result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                panel.Clear();
                // The entry is set to null rather than removed, which is why GetItemNum counts
                // only non-null values.
                Common.GlobalData.Player.BuildingInfo.Blacksmith.LastRefreshDict[index] = null;
                OneKeyFetchBtn.isEnabled = GetItemNum() > 0; //一键领取按钮是否可按
            }
            Common.DataTracking.SendBtnClickEvent("领取", Common.TrackingModule.铁匠铺);
        });

        //Trigger the tutorial callback.
        Common.EventDespatcher.Instance.despatch("gui_blacksmith_fetch_equip", new object());
    }

    /// <summary>
    /// Counts slots still holding equipment; a null dictionary yields 0.
    /// </summary>
    private int GetItemNum()
    {
        int num = 0;
        if (Common.GlobalData.Player.BuildingInfo.Blacksmith.LastRefreshDict == null)
        {
            return num;
        }
        foreach (var keyValue in Common.GlobalData.Player.BuildingInfo.Blacksmith.LastRefreshDict)
        {
            if (keyValue.Value != null)
            {
                num++;
            }
        }
        return num;
    }

    //显示装备详情界面
    private void OnShowEquipViewEvent(EquipItemController panel)
    {
        EquipViewController.ItemIndex = panel.ItemIndex;
        EquipViewController.Equip = panel.Equip;
        EquipViewController.Show();
    }

    //升级建筑, 更新界面
    private void UpdateBuildingUi()
    {
        // Returns without redrawing when no player data is loaded yet.
        if (Common.GlobalData.Player == null) return;
        BuildingHeader.UpdateBuildingUi();
        UpdateRefreshButton();
        UpdateEquipItems();
    }

    //更新刷新按钮
    private void UpdateRefreshButton()
    {
        var obj = Common.GlobalData.Player.BuildingInfo.Blacksmith;
        GameLog.Log("blackSmith.GeneralQuota:" + obj.GeneralQuota);
        GameLog.Log("blackSmith.AdvanceQuota:" + obj.AdvanceQuota);
        // Quota badges are hidden at zero and show the remaining count otherwise.
        if (obj.GeneralQuota > 0) //中级刷新次数
        {
            GoGeneralFetchNumButton.GetComponentInChildren<UILabel>().text = obj.GeneralQuota.ToString();
            GoGeneralFetchNumButton.SetActive(true);
        }
        else
        {
            GoGeneralFetchNumButton.SetActive(false);
        }

        if (obj.AdvanceQuota > 0) //高级刷新次数
        {
            GoAdvanceFetchNumButton.GetComponentInChildren<UILabel>().text = obj.AdvanceQuota.ToString();
            GoAdvanceFetchNumButton.SetActive(true);
        } 
        else
        {
            GoAdvanceFetchNumButton.SetActive(false);
        }

        //免费刷新
        GoFreeFetchNumButton.GetComponentInChildren<UILabel>().text = obj.FreeQuota.ToString();
        // The countdown starts only while the next free refresh lies in the future by server time.
        if (obj.NextRefreshTime > RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp())
        {
            DisplayTimedown();
        }

        LabelGeneralRefreshConsume.text = GetGeneralRefreshConsume().ToString();
        LabelAdvanceRefreshConsume.text = GetAdvanceRefreshConsume().ToString();
    }

    private int GetGeneralRefreshConsume()
    {
        return Common.ConfigUtil.GetConfig<int>("main/refreshEquipCost1", 101);
    }

    private int GetAdvanceRefreshConsume()
    {
        return Common.ConfigUtil.GetConfig<int>("main/refreshEquipCost2", 301);
    }

    private void DisplayTimedown()
    {
        // Disables the free button and swaps the main label for the countdown label. The first
        // tick runs immediately, then one runs every second.
        GoButtonFree.GetComponent<UIButton>().isEnabled = false;
        LabelFreeFetchMain.gameObject.SetActive(false);
        LabelFreeFetchTimedown.gameObject.SetActive(true);
        InvokeRepeating("FreeFetchTimedown", 0, 1.0f);
    }

    //免费刷新倒计时
    private void FreeFetchTimedown()
    {
        // Seconds left are capped at the configured refresh duration, with 600 passed alongside
        // the key. Example: 125 seconds displays "02:05". Because the stop test is secs < 0, a
        // tick at 0 still shows "00:00" before the button is re-enabled.
        int secs = Common.GlobalData.Player.BuildingInfo.Blacksmith.NextRefreshTime - RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp();
        secs = Mathf.Min(secs, Common.ConfigUtil.GetConfig<int>("main/refreshEquipDuration", 600));
        if (secs < 0)
        {
            GoButtonFree.GetComponent<UIButton>().isEnabled = true;
            LabelFreeFetchMain.gameObject.SetActive(true);
            LabelFreeFetchTimedown.gameObject.SetActive(false);
            CancelInvoke("FreeFetchTimedown");
        }
        else
        {
            string strTimedown = string.Format("{0:D2}:{1:D2}", secs / 60, secs % 60);
            LabelFreeFetchTimedown.text = strTimedown;
        }
    }

    //装备列表
    private void InitEquipItems()
    {
        if (_equipItems != null || Common.GlobalData.Player == null)
        {
            return;
        }

        // Clones come from the template that Start has already deactivated, so each clone is
        // activated explicitly after being parented under the grid.
        _equipItems = new EquipItemController[10];
        for (int i = 0; i < _equipItems.Length; i++)
        {
            var obj = (GameObject)Instantiate(GoEquipmentItemPanel);
            Common.GlobalUtils.AddGameObjectChild(obj, TableItems.gameObject, false);
            obj.SetActive(true);
            var ec = obj.GetComponent<EquipItemController>();
            _equipItems[i] = ec;
            ec.ItemIndex = i + 1;
            ec.Clear();
        }
        // Lays out the ten new children, then applies level locks to them.
        TableItems.Reposition();
        RefreshLockInfo();
    }

    /// <summary>
    /// Does nothing before the grid exists. Otherwise it reassigns indices and clears each slot
    /// before locking or unlocking it.
    /// </summary>
    private void RefreshLockInfo()
    {
        if (_equipItems == null)
        {
            return;
        }
        var bdh = Common.GlobalData.Player.BuildingInfo.Blacksmith;
        for (int i = 0; i < _equipItems.Length; i++)
        {
            var item = _equipItems[i];
            item.ItemIndex = i + 1;
            item.Clear();
            // Each slot's unlock level comes from config keyed by its 1-based index. Example: if
            // slot 4 maps to level 5 and the building is level 4, LockWithLevel(5) is called.
            var lockLv = Common.ConfigUtil.GetConfig<int>("main/blacksmithLvlEquipNumMap/" + item.ItemIndex);
            if (bdh.Level >= lockLv)
            {
                item.Unlock(false);
            }
            else
            {
                item.LockWithLevel(lockLv);
            }
        }
    }

    private void UpdateEquipItems()
    {
        if (Common.GlobalData.Player == null)
        {
            return;
        }
        var dict = Common.GlobalData.Player.BuildingInfo.Blacksmith;
        // Every slot is cleared first, so slots missing from the dictionary end up empty. Each
        // dictionary key selects the slot at key - 1, which gets the fetch and detail callbacks
        // and its equipment.
        foreach (var item in _equipItems)
        {
            item.Clear();
        }
        if (dict.LastRefreshDict != null && dict.LastRefreshDict.Count > 0)
        {
            foreach (var keyValue in dict.LastRefreshDict)
            {
                var grdIndex = keyValue.Key - 1;
                var ec = _equipItems[grdIndex];
                ec.FetchEuipClickCallback = OnFetchEquipEvent;
                ec.ShowEquipViewClickCallback = OnShowEquipViewEvent;
                ec.Equip = keyValue.Value;
            }
            //当装备列表更新时，一件领取按钮变为可按
            OneKeyFetchBtn.isEnabled = true;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Order matters: callbacks are wired and the grid is built before UpdateBuildingUi, which
        // indexes into _equipItems.
        OneKeyFetchBtn.isEnabled = false;
        GoEquipmentItemPanel.SetActive(false);
        BuildingHeader.UpgradeCompleteCallback = UpgradeCompleteCallback;
        EquipViewController.FetchBtnClickCallback = EquipViewControllerOnFetchEuipEvent;
        InitEquipItems();
        UpdateBuildingUi();
    }
    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
        // Stops the repeating countdown so it does not keep being scheduled on a destroyed
        // controller.
        CancelInvoke("FreeFetchTimedown");
    }
}
