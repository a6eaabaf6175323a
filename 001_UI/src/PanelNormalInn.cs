/*
 * Drives the inn's hero-hiring panel: it shows refresh costs, quota badges and a free-refresh
 * countdown, and fills eight hero slots from the player's last refreshed heroes. RefreshUi is the
 * entry point; it reads GlobalData.Player and rebuilds labels, buttons and slots in that order.
 * Click handlers send hire or refresh requests through RemoteClient, showing a waiting overlay
 * until the callback arrives. A successful refresh runs OnFetchResultFinished, which reports any
 * gain in RefreshHeroGrade and calls RefreshUi again. Changes are pushed to parent components with
 * SendMessageUpwards and to other listeners through EventDespatcher.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Common;
using RemoteService;
using DataObj;
using UI.Inn;
using Constants = Common.Constants;
using UI.HeroDetail;

public class PanelNormalInn : MonoBehaviour
{

    public UILabel LabelConsumeGeneral;
    public UILabel LabelConsumeAdvance;
    public UILabel LabelFreeFetchTimedown;
    public UILabel LabelFreeFetchMain;
    public GameObject GoFreeFetchNumButton;
    public GameObject GoGeneralFetchNumButton;
    public GameObject GoAdvanceFetchNumButton;

    public GameObject FreeGo;
    public GameObject GoButtonFree;
    public GameObject GoButtonGeneralCoin;
    public GameObject GoButtonAdvanceCoin;
    public GameObject GoHeroItem;
    public UIGrid HeroItemContainer;
    HeroItemController[] _heroItems;
    /// <summary>
    /// Set by OnHeroDetailClick and read again inside its hire callback, so it is the slot being
    /// hired at the moment the player confirms in the detail view.
    /// </summary>
    HeroItemController _currentSelectedItem;
    /// <summary>
    /// Baseline for RefreshHeroGrade, captured in Start and moved forward only by
    /// OnFetchResultFinished, so that each refresh can report how much the value grew.
    /// </summary>
    int oldHeroSoul;
    int _tmpDirection = 1;

    #region 初始化相关方法、变量
    void Start()
    {
        // GoHeroItem is only a template cloned by InitItems, so the original stays hidden.
        GoHeroItem.SetActive(false);
        this.oldHeroSoul = GlobalData.Player.RefreshHeroGrade;
    }
    // Update is called once per frame
    void Update()
    {
    }
    #endregion

    public HeroItemController[] HeroItems
    {
        get { return _heroItems; }
    }

    #region UI更新
    public void RefreshUi()
    {
        // Without a loaded player there is no data to show, and the labels and slots keep whatever
        // they last displayed.
        if (GlobalData.Player == null)
        {
            return;
        }
        LabelConsumeGeneral.text = this.GetGeneralRefreshConsume().ToString();
        LabelConsumeAdvance.text = this.GetAdvanceRefreshConsume().ToString();
        UpdateRefreshButton();
        UpdateItems();
    }

    private int GetGeneralRefreshConsume()
    {
        return ConfigUtil.GetConfig<int>("main/refreshHeroCost1");            
    }

    private int GetAdvanceRefreshConsume()
    {
        return ConfigUtil.GetConfig<int>("main/refreshHeroCost2");
    }

    private void UpdateRefreshButton()
    {
		HeroInfoObj heroInfo = GlobalData.Player.HeroInfo;
		//更新刷新次数显示
        GameLog.Log("heroInfo.GeneralQuota:" + heroInfo.GeneralQuota);
        GameLog.Log("heroInfo.AdvanceQuota:" + heroInfo.AdvanceQuota);
		// The quota badge is shown only while free uses remain; at zero it is hidden instead of
		// showing "0".
		if (heroInfo.GeneralQuota > 0)
		{
			this.GoGeneralFetchNumButton.GetComponentInChildren<UILabel>().text = heroInfo.GeneralQuota.ToString();
			GoGeneralFetchNumButton.SetActive(true);
		}
		else
		{
            GoGeneralFetchNumButton.SetActive(false);
		}
		if (heroInfo.AdvanceQuota > 0)
		{
            this.GoAdvanceFetchNumButton.GetComponentInChildren<UILabel>().text = heroInfo.AdvanceQuota.ToString();
			GoAdvanceFetchNumButton.SetActive(true);
		}
		else
		{
            GoAdvanceFetchNumButton.SetActive(false);
        }
		//更新免费招募数量
        GoFreeFetchNumButton.GetComponentInChildren<UILabel>().text = heroInfo.FreeQuota.ToString();
		// Both sides are server timestamps, so the countdown follows server time and not the
		// device clock; it starts only while the next free refresh lies in the future.
		if (GlobalData.Player.HeroInfo.NextReFreshTime > RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp() )
		{
			DisplayTimedown();
		}
		
    }

    private void DisplayTimedown()
    {
        this.GoButtonFree.GetComponent<UIButton>().isEnabled = false;
        LabelFreeFetchMain.gameObject.SetActive(false);
        LabelFreeFetchTimedown.gameObject.SetActive(true);
        // FreeFetchTimedown runs at once and then every second until it cancels itself.
        InvokeRepeating("FreeFetchTimedown", 0.0f, 1.0f);
    }

    void FreeFetchTimedown()
    {
        int restTime = GlobalData.Player.HeroInfo.NextReFreshTime - RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp();
        // The remaining time is clamped to the configured refresh duration, default 600 seconds.
        // If the gap were 900 seconds, the label would show 10:00.
        restTime = Math.Min(restTime, ConfigUtil.GetConfig<int>("main/refreshHeroDuration", 600));

        // Zero still shows 00:00; only a negative remainder restores the free button and stops the
        // repeating call.
        if (restTime < 0)
        {
            GoButtonFree.GetComponent<UIButton>().isEnabled = true;
            LabelFreeFetchMain.gameObject.SetActive(true);
            LabelFreeFetchTimedown.gameObject.SetActive(false);
            CancelInvoke("FreeFetchTimedown");
            return;
        }
        // Minutes and seconds with two digits each, for example 125 seconds gives 02:05.
        string timeString = string.Format("{0:D2}:{1:D2}", restTime / 60, restTime % 60);
        LabelFreeFetchTimedown.text = timeString;
    }

    private void UpdateItems()
    {
        // Slots are created on the first call only; every later call reuses them and clears them
        // before filling.
        InitItems();
        foreach (HeroItemController item in _heroItems)
        {
            item.Clear();
        }

        foreach (KeyValuePair<int, int> pair in GlobalData.Player.HeroInfo.LastRefreshHeroDict)
        {
            // Dictionary keys are 1-based slot numbers matching ItemIndex, so key 3 fills
            // _heroItems[2]. A key must lie between 1 and 8 to address one of the eight
            // controllers.
            int idx = pair.Key - 1;
            // Each displayed hero is built locally from its id alone, at level 1 with default
            // skills, only for showing in the slot.
            HeroObj newHeroObj = new HeroObj();
            newHeroObj.HeroId = pair.Value;
			newHeroObj.Level = 1;
            newHeroObj.FillDefaultSkills();
            _heroItems[idx].Hero = newHeroObj;
        }
    }

    private void InitItems()
    {
        if (_heroItems == null)
        {
            // The slot count is fixed at eight here, and UpdateItems indexes into this array.
            _heroItems = new HeroItemController[8];
            for (int i = 0; i < _heroItems.Length; i++)
            {
                GameObject go = (GameObject)Instantiate(GoHeroItem);
                GlobalUtils.AddGameObjectChild(go, HeroItemContainer.gameObject, false);
                go.SetActive(true);
                HeroItemController ctrl = go.GetComponent<HeroItemController>();
                // ItemIndex is 1-based so that it matches the refresh dictionary keys and the
                // value FetchHero sends to the server.
                ctrl.ItemIndex = i + 1;
                ctrl.Clear();
                _heroItems[i] = ctrl;
            }
            // The grid is laid out once, after all eight children have been added.
            HeroItemContainer.Reposition();
        }
    }

    #endregion

    #region 信息显示
    /// <summary>
    /// 一键招募按钮
    /// </summary>
    private void OnOnkeyHireClick()
    {
		int heroCount = GlobalData.Player.HeroInfo.LastRefreshHeroDict.Count;
		// Without refreshed heroes no request is sent; a message is shown instead.
		if( heroCount <= 0 )
		{
			MessageBox.PopupMessage("没有可以招募的英雄");
			return;
		}
		
        Waiting.Display(-1f);
        RemoteClient.Instance.FetchRefreshHeroOneKey(
            delegate(RemoteServiceResponseResult result)
            {
                Waiting.RemoveAll();
                MessageBox.PopupRewardDialogFromServerRewardItem(result, null, null, null);
                if (result.IsSuccess)
                {
                    // The dictionary is read after the response; if heroes are still listed, not
                    // all of them could be hired, and the player is told the slots are full.
                    if (GlobalData.Player.HeroInfo.LastRefreshHeroDict.Count > 0)
                    {
                        MessageBox.PopupMessage("英雄栏位已满\n无法全部招募");
                    }
                    this.SendMessageUpwards("UpdateBuildingUi");
                }
                return;
			}
        );
        // Tracking is sent as soon as the request goes out, without waiting for the result.
        DataTracking.SendBtnClickEvent("一键招募", TrackingModule.酒馆);
    }

    private void OnHeroDetailClick(GameObject sender)
	{
        _currentSelectedItem = sender.GetComponent<HeroItemController>();
        // Empty slots open no detail view.
        if (_currentSelectedItem.Hero == null)
        {
            return;
        }
		HeroDetailMainController.DisplayHeroDetailForHire(_currentSelectedItem.Hero, (ctrl) =>
		{
            // This reads the field when the player confirms, not the value saved at click time,
            // and on success it closes the detail view by destroying its game object.
            FetchHero(_currentSelectedItem, (result) =>
		    {
				GlobalUtils.DestroyGameObject(ctrl.gameObject);
			});
			// The tracking event fires when hiring is requested, whether or not the hire succeeds.
			DataTracking.SendTrackingEvent("雇佣英雄", TrackingParam.跟踪3级, TrackingModule.跟踪);
		});
        EventDespatcher.Instance.despatch("gui_inn_into_hero_detail", gameObject);
	}

    void OnHireHeroBtnClick(HeroItemController ctrl)
    {
        this.FetchHero(ctrl, null);
        DataTracking.SendBtnClickEvent("招募", TrackingModule.酒馆);
    }

    void OnFetchBtnClick(GameObject heroItemGo)
    {
        HeroItemController ctrl = heroItemGo.GetComponent<HeroItemController>();
        this.FetchHero(ctrl, null);
    }

    private int GetMaxHeroNumByLevel(int level)
    {
        // The cap comes from config by inn level; at level 3 the key is "main/innLvlHeroNumMap/3".
        return ConfigUtil.GetConfig<int>("main/innLvlHeroNumMap/" + level);
    }

    private int GetExtraHeroNum()
    {
        // This always returns 0, so the cap equals the configured per-level value.
        int extraHeroNum = 0;
        return extraHeroNum;
    }

    void FetchHero(HeroItemController hic, ResultHandler onFinish)
    {
        // The cap check runs on the client before any request is sent.
        int maxHeroNum = GetMaxHeroNumByLevel(GlobalData.Player.BuildingInfo.Inn.Level) + GetExtraHeroNum();
        // If the level map gives 20 and the player already owns 20 heroes, a message is shown and
        // no request is made.
        if (GlobalData.Player.HeroInfo.HeroDic.Count >= maxHeroNum)
        {
            string msg = string.Format("您的英雄数量已经达到上限{0}个，不能再继续领取", maxHeroNum);
            MessageBox.PopupMessage(msg);
            return;
        }

        Waiting.Display(-1f);
        RemoteClient.Instance.FetchRefreshHero(hic.ItemIndex,
            delegate(RemoteServiceResponseResult result)
            {
                Waiting.RemoveAll();
                MessageBox.PopupRewardDialogFromServerRewardItem(result, null, null, null);
                if (result.IsSuccess)
                {
                    // Only a successful hire empties the slot and notifies the parent, and
                    // onFinish runs only in that case.
                    hic.Clear();
                    this.SendMessageUpwards("UpdateCommonInfo");

                    if (onFinish != null)
                    {
                        onFinish(result);
                    }
                }
                // The hire event is dispatched after every response, including failures.
                EventDespatcher.Instance.despatch("gui_inn_hire_hero", gameObject);
            }
        );
    }

    void OnFetchResultFinished(RemoteServiceResponseResult result)
    {
        if (result.IsSuccess)
        {
            int newHeroSoul = GlobalData.Player.RefreshHeroGrade;
            // Only an increase is reported; if the value drops or stays the same, the baseline is
            // left unchanged. With old 10 and new 15, "5" is shown and 15 becomes the new
            // baseline.
            if (oldHeroSoul < newHeroSoul)
            {
                int amount = newHeroSoul - oldHeroSoul;
                MessageBox.PopupMessage(string.Format("获得{0}英魂", amount));
                oldHeroSoul = newHeroSoul;
            }
            this.SendMessageUpwards("RefreshHeroSoul");
            // The panel is rebuilt from the refreshed player data, so the slots show the new
            // heroes.
            RefreshUi();
        }
    }

    delegate void confirmCallback();

    /// <summary>
    /// A refresh replaces the displayed heroes, so the player is warned about unhired heroes of
    /// quality 3 or above. It iterates _heroItems, so InitItems must already have run via
    /// RefreshUi.
    /// </summary>
    void AlterForQualityHero(confirmCallback callback) {
        int count = 0;
        foreach (var heroItem in _heroItems) {
            if (heroItem.Hero != null && heroItem.Hero.Quality >= 3) {
                ++count;
            }
        }
        if (count > 0) {
            string msg = string.Format("当前有[a14817]{0}[-]位高品质英雄未招募, 刷新后将消失, 是否继续?", count);
            MessageBox.PopupConfirmableMessage(msg, delegate(MessageBox.ButtonType button) {
                if (button == MessageBox.ButtonType.Confirm) {
                    // The refresh runs only on Confirm; any other button drops it without a
                    // request.
                    callback();
                }
            }, null, null);
        } else {
            // With no high-quality hero shown, the refresh goes ahead without asking.
            callback();
        }
    }

    void OnFreeRefreshBtnClick()
    {
        confirmCallback callback = delegate() {
            // The free refresh performs no quota or currency check on the client; the result is
            // handled only in the response.
            RemoteClient.Instance.RefreshHero("free", delegate(RemoteServiceResponseResult res) {
                OnFetchResultFinished(res);
                EventDespatcher.Instance.despatch("gui_inn_free_clicked", gameObject);
                DataTracking.SendTrackingEvent("免费刷新", TrackingParam.跟踪3级, TrackingModule.跟踪);
            });  
        };
        this.AlterForQualityHero(callback);

        DataTracking.SendBtnClickEvent("免费刷新", TrackingModule.酒馆);
    }
    void OnGeneralRefreshBtnClick()
    {
        confirmCallback callback = delegate() {
            string msg = null;
            int consume = 0;
            HeroInfoObj heroInfo = GlobalData.Player.HeroInfo;
            // Remaining quota makes this refresh free, and the extra line about remaining uses
            // appears only when more than one is left.
            if (heroInfo.GeneralQuota > 0)
            {
                msg = "本次刷新免费";
                if (heroInfo.GeneralQuota > 1)
                {
                    msg += ", 今天还可以免费领取" + heroInfo.GeneralQuota + "次";
                }
            }
            else
            {
                consume = this.GetGeneralRefreshConsume();
                // Too little currency opens the top-up dialog and stops; no confirm box and no
                // request follow.
                if (GlobalData.Player.CoinAll < consume)
                {
                    MessageBox.PopupNoCoinDialog(null, "钻石不足, 现在去充值?");
                    return;
                }
                msg = string.Format("确定要花费{0}钻石进行刷新?", consume);
            }
            MessageBox.PopupConfirmableMessage(msg, delegate(MessageBox.ButtonType result)
            {
                if (result == MessageBox.ButtonType.Confirm)
                {
                    RemoteClient.Instance.RefreshHero("general", delegate(RemoteServiceResponseResult rs)
                    {
                        this.OnFetchResultFinished(rs);
                        // consume stays 0 for quota refreshes, so purchase tracking is recorded
                        // only for paid ones.
                        if (consume > 0)
                        {
                            DataTracking.PurchaseItem(DataTracking.TrackingItem.RefreshHeroGeneral, 1, consume);
                        }
                        EventDespatcher.Instance.despatch("gui_inn_general_clicked", gameObject);
                    });
                }
            }, null, null);  
        };
        this.AlterForQualityHero(callback);

        // The click is tracked right away, before the warning and confirm dialogs are answered.
        DataTracking.SendBtnClickEvent("100钻刷新", TrackingModule.酒馆);
    }

    void OnAdvanceRefreshBtnClick()
    {
        confirmCallback callback = delegate () {
            string msg = null;
            int consume = 0;
            HeroInfoObj heroInfo = GlobalData.Player.HeroInfo;
            if (heroInfo.AdvanceQuota > 0)
            {
                msg = "本次刷新免费";
                if (heroInfo.AdvanceQuota > 1)
                {
                    msg += ", 今天您还可以免费领取" + heroInfo.AdvanceQuota + "次";
                }
            }
            else
            {
                consume = this.GetAdvanceRefreshConsume();
                if (GlobalData.Player.CoinAll < consume)
                {
                    MessageBox.PopupNoCoinDialog(null, "钻石不足, 现在去充值?");
                    return;
                }
                msg = string.Format("确定要花费{0}钻石进行刷新?", consume);
            }
            MessageBox.PopupConfirmableMessage(msg, delegate(MessageBox.ButtonType result)
            {
                if (result == MessageBox.ButtonType.Confirm)
                {
                    // Unlike the general refresh, this callback dispatches no event.
                    RemoteClient.Instance.RefreshHero("advance", delegate(RemoteServiceResponseResult rs)
                    {
                        this.OnFetchResultFinished(rs);
                        if (consume > 0)
                        {
                            DataTracking.PurchaseItem(DataTracking.TrackingItem.RefreshHeroAdvance, 1, consume);
                        }
                    });
                }
            }, null, null);
        };
        this.AlterForQualityHero(callback);

        DataTracking.SendBtnClickEvent("300钻刷新", TrackingModule.酒馆);
    }

    public void OnAdvanceNumBtnClick() {
        // VIP 0 skips the config lookup and reports 0; at VIP 4 the key ends in "/4".
        int freeTimes = GlobalData.Player.Vip > 0 ? ConfigUtil.GetConfig<int>("main/vipFreeRefreshEquipCount2/" + GlobalData.Player.Vip) : 0;
        string suppleInfo = string.Format(", VIP{0} 每天可以免费刷新{1}次", GlobalData.Player.Vip, freeTimes);
        int quota = GlobalData.Player.HeroInfo.AdvanceQuota;
        if (quota <  1) {
            MessageBox.PopupMessage("本日免费刷新次数已经用尽" + suppleInfo);
        } else {
            string msg = string.Format("您今天还可以免费刷新{0}次", quota);
            MessageBox.PopupMessage(msg + suppleInfo);
        }
        DataTracking.SendBtnClickEvent("高级数量提示", TrackingModule.酒馆);
    }
    
    public void OnGeneralNumBtnClick() {
        // Same as the advance hint, but with the "1" config table and the general quota.
        int freeTimes = GlobalData.Player.Vip > 0 ? ConfigUtil.GetConfig<int>("main/vipFreeRefreshEquipCount1/" + GlobalData.Player.Vip) : 0;
        string suppleInfo = string.Format(", VIP{0} 每天可以免费刷新{1}次", GlobalData.Player.Vip, freeTimes);
        int quota = GlobalData.Player.HeroInfo.GeneralQuota;
        if (quota <  1) {
            MessageBox.PopupMessage("本日免费刷新次数已经用尽" + suppleInfo);
        } else {
            string msg = string.Format("您今天还可以免费刷新{0}次", quota);
            MessageBox.PopupMessage(msg + suppleInfo);
        }
        DataTracking.SendBtnClickEvent("中级数量提示", TrackingModule.酒馆);
    }
    
    public void OnFreeNumBtnClick() {
        // The free daily count comes from a single config value with no VIP dependency.
        string suppleInfo = string.Format(", 每天可以免费刷新{0}次", ConfigUtil.GetConfig<int>("main/freeRefreshHeroCount"));
        int quota = GlobalData.Player.HeroInfo.FreeQuota;
        if (quota <  1) {
            MessageBox.PopupMessage("本日免费刷新次数已经用尽" + suppleInfo);
        } else {
            string msg = string.Format("您今天还可以免费刷新{0}次", quota);
            MessageBox.PopupMessage(msg + suppleInfo);
        }
        DataTracking.SendBtnClickEvent("免费数量提示", TrackingModule.酒馆);
    }
    #endregion
}
