/*
 * Drives the gold mine screen: it fills labels from the player's gold mine data and config tables,
 * runs a once-per-second countdown to the next collection, and sends collect or alchemy requests
 * to the server. A static Instance points at the most recently awakened controller. UpdateGoldInfo
 * is the shared refresh path, called at Start, after an upgrade completes and after each
 * successful server call; it sets _remainCollects and the gem cost label that Update and Alchemy
 * read. _timeSpan, written by Update, decides whether collecting costs gems.
 */
using UnityEngine;
using System;
using System.Collections;
using Common;
using UI.Building;

public class GoldPitController : MonoBehaviour
{
    public BuildingHeaderController BuildingHeader;
    public UILabel CurrentYield;
    public UILabel CollectYield;
    public UILabel RemainCollects;
    public UILabel RemainTimes;
    public UIButton CollectButton;
    public UIButton AlchemyButton;
    public UILabel AlchemyRemainTimes;
    public UILabel GemConsume;
    public UILabel MaxYield;
    public UILabel MinYield;
    private int _currGold;
    private int _goldNeed;
    private int _currLevelOfNeed;
    private int _levelNeed;
    private int _remainCollects;
    private int _timeSpan;
    private static GoldPitController _instance;
    /// <summary>
    /// Starts at 1 so the first Update refreshes the countdown immediately instead of after a
    /// second.
    /// </summary>
    private float _timer = 1;

    public static GoldPitController Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // Set in Awake so the header can report a finished upgrade back to this screen, which then
        // replays the upgrade animation and refreshes the gold info.
        this.BuildingHeader.UpgradeCompleteCallback = this.UpgradeCompleteCallback;
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        UpdateBuildingUi();
    }

    // Update is called once per frame
    void Update()
    {
        // With no collections left the countdown stops, so _timeSpan and RemainTimes keep their
        // last values.
        if (_remainCollects == 0) return;

        _timer += Time.deltaTime;
        if (_timer >= 1)
        {
            // Seconds until the next collection; e.g. 125 shows "02:05", and zero or less shows
            // the collect text.
            _timeSpan = GlobalData.Player.BuildingInfo.GoldMine.NextCollectTime - RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp();
            RemainTimes.text = _timeSpan <= 0 ? "淘 金" : string.Format("{0:D2}:{1:D2}", _timeSpan / 60, _timeSpan % 60);
            _timer = 0;
        }
    }

    private void UpgradeCompleteCallback(BuildingHeaderController buildingHeader)
    {
        GameAnimationEffect.PlayConstructionUpgradeAnim();
        UpdateGoldInfo();
    }

    private void Alchemy()
    {
        // The gem price comes from the label UpdateGoldInfo wrote, so that must have run first;
        // non-numeric text makes Convert.ToInt32 throw.
        int gemNeed = Convert.ToInt32(GemConsume.text);
        if (GlobalData.Player.CoinAll < gemNeed)
        {
            MessageBox.PopupMessage("您的钻石不足");
            return;
        }

        string msgContent = string.Format("确定花费{0}钻石进行炼金?", gemNeed);
        MessageBox.PopupConfirmableMessage(msgContent, button =>
        {
            if (button == MessageBox.ButtonType.Confirm)
            {
                Waiting.Display(-1f);
                var lastCoin = GlobalData.Player.CoinAll;
                RemoteClient.Instance.Hermetist(result =>
                {
                    Waiting.RemoveAll();
                    if (result.IsSuccess)
                    {
                        // A drop in CoinAll means gems were spent; the tracked amount is current
                        // minus previous, e.g. going from 100 to 90 passes -10.
                        if (lastCoin > GlobalData.Player.CoinAll)
                        {
                            // 炼金
                            DataTracking.PurchaseItem(DataTracking.TrackingItem.GoldMineAlchemy, 1, GlobalData.Player.CoinAll - lastCoin);
                        }
                        System.Collections.IDictionary jsonResult = result.Data as System.Collections.IDictionary;
         
                        MessageBox.PopupRewardDialogFromIDict(jsonResult);
                        UpdateGoldInfo();
                    }
                });
            }
        });
        // Sent as soon as the confirm popup opens, before the player answers, so it counts clicks
        // whatever the outcome.
        DataTracking.SendBtnClickEvent("炼金", TrackingModule.金矿);

    }

    private void Collect(bool isGem)
    {
        if (isGem)
        {
            // One gem per started minute: 125 seconds gives 125/60 ≈ 2.08, rounded up to 3.
            int gemNeed = Mathf.CeilToInt((float)_timeSpan / 60);
            if (GlobalData.Player.CoinAll < gemNeed)
            {
                MessageBox.PopupMessage("您的钻石不足");
                return;
            }
        }

        Waiting.Display(-1f);
        var lastCoin = GlobalData.Player.CoinAll;
        RemoteClient.Instance.CollectGold(isGem, result =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                MessageBox.PopupMessage("收取成功");
                UpdateGoldInfo();
                // 收取金矿
                if (lastCoin > GlobalData.Player.CoinAll)
                {
                    DataTracking.PurchaseItem(DataTracking.TrackingItem.GoldMineCollectGold, 1, GlobalData.Player.CoinAll - lastCoin);
                }
            }

        });
    }

    private void CollectButtonClicked()
    {
        // Time still remaining means collecting early, which costs gems; the balance is checked
        // again after confirmation and once more inside Collect.
        if (_timeSpan > 0)
        {
            int gemNeed = Mathf.CeilToInt((float)_timeSpan / 60);
            string msgContent = string.Format("是否消耗{0}钻石立即淘金?", gemNeed);
            MessageBox.PopupConfirmableMessage(msgContent, btn =>
            {
                if (btn == MessageBox.ButtonType.Confirm)
                {
                    var currGem = GlobalData.Player.CoinAll;
                    if (currGem < gemNeed)
                    {
                        MessageBox.PopupMessage("钻石不足, 无法收取.");
                    }
                    else
                    {
                        Collect(true);
                    }
                }

            });
        }
        else
        {
            Collect(false);
        }
                DataTracking.SendBtnClickEvent("淘金", TrackingModule.金矿);
        // Dispatched on every click, whichever branch ran and before any server reply.
        EventDespatcher.Instance.despatch("gui_goldmine_collect", new object());
    }

    private void UpdateBuildingUi()
    {
        // Without a loaded player nothing is filled and _remainCollects stays 0, which keeps
        // Update idle.
        if (GlobalData.Player == null) return;

        this.BuildingHeader.UpdateBuildingUi();
        

        UpdateGoldInfo();
    }

    private void UpdateGoldInfo()
    {
        int level = GlobalData.Player.Level;
        int vip = GlobalData.Player.Vip;

        int hermetistNo = GlobalData.Player.HermetistNo;
        // HermetistNo counts alchemies already done, so the cost row for the next one is keyed by
        // that count plus one.
        int hermetistNoNext = hermetistNo + 1;
        int vipLvlLimitNum = VipUtils.GetHermetistVipLvlLimitNum();
        float rate = ConfigUtil.GetConfig<float>(string.Format("main/hermetistPlayerLvlRate/{0}", level));

        int gemConsume = ConfigUtil.GetConfig<int>(string.Format("main/hermetistCostEquivalent/{0}/coin", hermetistNoNext));
        int goldEquivalent = ConfigUtil.GetConfig<int>(string.Format("main/hermetistCostEquivalent/{0}/gold", hermetistNoNext));


        // E.g. a limit of 5 with 2 used shows "3/5次"; at zero or below the alchemy button is
        // disabled.
        int alchemyRemainTimes = vipLvlLimitNum - hermetistNo;
        this.AlchemyButton.isEnabled = alchemyRemainTimes > 0;
        this.AlchemyRemainTimes.text = string.Format("{0}/{1}次",alchemyRemainTimes,vipLvlLimitNum);
        this.GemConsume.text = gemConsume.ToString();
        // Yield bounds are truncated to int: e.g. 1000 gold × factor 1.5 × level rate 1.2 gives
        // 1800.
        this.MaxYield.text = ( (int)(goldEquivalent * GlobalData.Player.BuildingInfo.GoldMine.AlchemyMaxFactor * rate)).ToString();
        this.MinYield.text = ((int)(goldEquivalent * GlobalData.Player.BuildingInfo.GoldMine.AlchemyMinFactor * rate)).ToString();


        this.CurrentYield.text = string.Format("{0}/小时", GlobalData.Player.BuildingInfo.GoldMine.CurrentYield());//当前
        this.CollectYield.text = GlobalData.Player.BuildingInfo.GoldMine.CurrentCollection().ToString();//可收集

        this._remainCollects = GlobalData.Player.BuildingInfo.GoldMine.Quota;
        // The denominator is the daily quota from config plus the VIP extra count.
        this.RemainCollects.text = string.Format("{0}/{1}次", _remainCollects, ConfigUtil.GetConfig<int>("main/collectGoldDailyQuota")+VipUtils.GetVipGoldmineMapNum());//收集次数
        // When the quota is used up the countdown label shows the collect text and the collect
        // button is disabled.
        if (_remainCollects <= 0)
        {
            this.RemainTimes.text = "淘金";
            this.CollectButton.isEnabled = false;
        }

    }
}
