/*
 * Drives the top status bar: name, VIP badge, two currency counts, level and experience, and
 * energy with a regeneration countdown, all read from GlobalData.Player. The refresh methods are
 * public for use after player data changes. A currency change animates through a coroutine that
 * counts from the old value to the new one. Update counts energy back up once a second against
 * server time until it reaches the cap of 120. A level rise seen in RefreshExp is broadcast as
 * player_level_up, which Navigation turns into a popup.
 */
using UnityEngine;
using System.Collections;
using Common;
using RemoteService;
using System;

public class TopDataPanel : MonoBehaviour {
    
    public GameObject Vip;
    public UILabel LabelPlayerName;

    public UILabel LabelCoin;   // 金钱
    public UILabel LabelCash;   // 元宝
    public UILabel LabelLevel;  // 等级

    public UISlider SLiderExp;   // 经验值滑块
    public UISlider SliderEnergy;    // 体力值滑块
    public UILabel LabelTimeDown;   // 倒计时
    public UILabel LabelEnergy;
    public UILabel LabelLevelExp;

    public UIButton BtnAddEnergy;
    public GameObject Timedown;

    private static TopDataPanel _instance;
    /// <summary>
    /// -1 means nothing has been shown yet, so the first refresh writes the value directly instead
    /// of animating.
    /// </summary>
    private int _oldCoin = -1;
    private Coroutine _coinRoutine;
    private long _oldGold = -1L;
    private Coroutine _goldRoutine;
    private int _lastLevel = -1;
    Color txtColor;

    UIWidget AddEnergyWidget;

    Vector3 leftPos = new Vector3(30, -175, 0);
    Vector3 rightPos = new Vector3(60, -175, 0);

    public static TopDataPanel Instance
    {
        get
        {
            return _instance;
        }
    }

	// Use this for initialization
    void Awake()
    {
        _instance = this;
        AddEnergyWidget = BtnAddEnergy.GetComponentInChildren<UIWidget>();
        // The add-energy button starts hidden; DisplayAddEnergyBtn treats any alpha above 0 as
        // shown.
        AddEnergyWidget.alpha = 0;
        // This baseline colour is restored after each count animation, for both currency labels.
        txtColor = LabelCash.color;
        Timedown.transform.localPosition = leftPos;
    }
    
    void Start()
    {
        InitVal();
    }

    private float currTime;
    /// <summary>
    /// 循环体
    /// </summary>
    void Update()
    {
        if(GlobalData.Player == null)
        {
            GameLog.LogError("怎么可能GlobalData.Player为空");
        }
        // At or above the cap there is no countdown to run.
        if (GlobalData.Player.Afp >= 120){
            return;
        }
        float currTime2 = Time.realtimeSinceStartup;
        // currTime starts at 0, so the first tick comes once a second of real time has passed
        // since startup. Real time keeps the countdown running even when timeScale is 0.
        if (currTime2 - currTime >= 1)
        {
            int timeDown = GetTimedown();
            SetTimeDownText(timeDown);
            currTime = currTime2;
            // Each tick adds at most one point and moves the refresh time on by one cooldown. If
            // several cooldowns have passed, energy catches up at one point per second.
            if (timeDown <= 0){
                GlobalData.Player.Afp++;
                GlobalData.Player.LastAfpRefreshTime += Constants.ENERGY_CD_TIME;
                RefreshEnergy();
            }

        }
    }

    private int GetTimedown()
    {
        int serverTime = RemoteServiceManager.Instance.GetCurrServerTimestamp();
        int lastTime = GlobalData.Player.LastAfpRefreshTime;
        // With a last refresh of 1000, a cooldown of 300 and a server time of 1250, this gives 50
        // seconds; a negative result means a point is already due.
        int timeDown = lastTime + Constants.ENERGY_CD_TIME - serverTime;

        return timeDown;
    }

    /// <summary>
    /// 对数据进行刷新
    /// </summary>
    public void InitVal()
    {
        RefreshUserInfo();
        SetTimeDownText(0);
    }

    /// <summary>
    /// 用户ui刷新
    /// </summary>
    public void RefreshUserInfo()
    {
        // refresh vip & user name
        MonoLua.CallLuaBehaviour(Vip, "RefreshUi", new object[] { GlobalData.Player.Vip });
        LabelPlayerName.text = GlobalData.Player.Name;

        // refresh resources
        RefreshCoin();
        RefreshGold();

        // refresh exp && energy val
        RefreshExp();
        RefreshEnergy();
    }

    /// <summary>
    /// 刷新体力
    /// </summary>
    public void RefreshEnergy()
    {
        SliderEnergy.sliderValue = GlobalData.Player.Afp / 120f;
        LabelEnergy.text = GlobalData.Player.Afp + "/" + 120;
        if (GlobalData.Player.Afp >= 120){
            SetTimeDownText(0);
        }
        DisplayAddEnergyBtn(GlobalData.Player.Afp < 120);
    }

    private void DisplayAddEnergyBtn(bool actv)
    {
        // Does nothing when the button is already in the requested state, so repeated
        // RefreshEnergy calls do not restart the fade.
        if (actv && AddEnergyWidget.alpha > 0){
            return;
        }
        if ( !actv && AddEnergyWidget.alpha <= 0){
            return;
        }
        TweenAlpha tweenAlpha = BtnAddEnergy.GetComponent<TweenAlpha>();
        if (tweenAlpha == null){
            tweenAlpha = BtnAddEnergy.gameObject.AddComponent<TweenAlpha>();
        }
        tweenAlpha.Reset();
        if (actv){
            tweenAlpha.from = AddEnergyWidget.alpha;
            tweenAlpha.to = 1f;
            
        }
        else
        {
            tweenAlpha.from = AddEnergyWidget.alpha;
            tweenAlpha.to = 0f;
        }
        // The countdown slides right (x 30 to 60) while the button is shown and slides back when
        // it is hidden.
        MoveTimeDown(actv);
        tweenAlpha.duration = 0.6f;
        tweenAlpha.enabled = true;
    }

    private void MoveTimeDown(bool btnActive){
        TweenPosition tweenPos = Timedown.GetComponent<TweenPosition>();
        if (tweenPos == null){
            tweenPos = Timedown.AddComponent<TweenPosition>();
        }
        tweenPos.Reset();
        if (btnActive)
        {
            tweenPos.from = leftPos;
            tweenPos.to = rightPos;
        }
        else{
            tweenPos.from = rightPos;
            tweenPos.to = leftPos;
        }
        tweenPos.duration = 1f;
        tweenPos.enabled = true;
    }
    public void RefreshCoin()
    {
        int coinAll = GlobalData.Player.CoinAll;
        if (_oldCoin < 0)
        {
            LabelCash.text = GetTextVal(coinAll);
            _oldCoin = coinAll;
        }
        else
        {
            // Changes under 20 count in 0.6 s and larger ones in 1 s. Any running count is stopped
            // first, so two coroutines never write the label at once.
            if (coinAll != _oldCoin)
            {
                float time = 1f;
                int dif = Math.Abs(coinAll - _oldCoin);
                if (dif < 20)
                {
                    time = 0.6f;
                }
                if (_coinRoutine != null)
                {
                    StopCoroutine(_coinRoutine);
                }
                _coinRoutine = StartCoroutine(ShowNumEffect(LabelCash, time, _oldCoin, coinAll));
                _oldCoin = coinAll;
            }
        }
    }

    IEnumerator ShowNumEffect(UILabel label, float time, long fromNum, long toNum)
    {
        float tmpTime = 0;
        // The label must already carry a TweenColor; it turns green for a rise and red for a drop.
        TweenColor tc = label.GetComponent<TweenColor>();
        tc.from = txtColor;
        if (toNum > fromNum)
            tc.to = Color.green;
        else
            tc.to = Color.red;
        tc.enabled = true;
        while (tmpTime < time)
        {
            tmpTime += Time.deltaTime;
            // The count is linear: going from 100 to 200 over 1 s shows 150 at 0.5 s. The final
            // assignment after the loop sets the exact target, since the last step can miss it.
            long val = fromNum + (int)((toNum - fromNum) * tmpTime / time);
            label.text = GetTextVal(val);
            yield return null;
        }
        label.text = GetTextVal(toNum);
        tc.from = txtColor;
        label.color = txtColor;
        tc.enabled = false;

        yield return null;
    }

    private string GetTextVal(long val)
    {
        if (val < 1000000L)
        {
            return val.ToString();
        }
        
        
        // Tracing two values: 2,345,678 gives "234万" by integer division by 10000, and 250,000,000
        // gives "2.5亿".
        if (val < 100000000L){
            return (val/10000).ToString() + "万";
        }
        return string.Format("{0:###.##}亿", val / 100000000f);
    }

    public void RefreshGold()
    {
        long gold = GlobalData.Player.Gold;
        if (_oldGold < 0)
        {
            LabelCoin.text = GetTextVal(gold);
            _oldGold = gold;
        }
        else
        {
            if (gold != _oldGold)
            {
                float time = 1f;
                long dif = Math.Abs(gold - _oldGold);
                if (dif < 100)
                {
                    time = 0.6f;
                }
                if (_goldRoutine != null)
                {
                    StopCoroutine(_goldRoutine);
                }
                // Counts the same way as RefreshCoin, but uses 100 as the threshold for the short
                // animation.
                _goldRoutine = StartCoroutine(ShowNumEffect(LabelCoin, time, _oldGold, gold));
                _oldGold = gold;
            }
        }
    }

    public void RefreshExp()
    {
        int exp = GlobalData.Player.Exp;
        int level = GlobalData.Player.Level;
        if (_lastLevel < 0)
        {
            _lastLevel = level;
        }else if (_lastLevel < level)
        {
            _lastLevel = level;
            // The first call only records the level, so startup never counts as a level rise. The
            // event is sent 0.2 s later through Invoke, which finds the method by its name.
            this.Invoke("NotifyLevelUp", 0.2f);
        }

        System.Collections.IDictionary levelMap = ConfigUtil.GetConfig<System.Collections.IDictionary>("main/playerLvlExpMap");
        // Below the top level, progress is measured between this level's threshold and the next
        // one's, with the config keyed by level as a string. With thresholds of 100 and 300 and an
        // exp of 250, the slider reads 0.75 and the label reads 250/300.
        if (GlobalData.Player.Level < levelMap.Count)
        {
            int currExp = levelMap.GetValue<int>(level.ToString());
            int nextExp = levelMap.GetValue<int>((level + 1).ToString());
            float ms = (exp - currExp) / (float)(nextExp - currExp);
            SLiderExp.sliderValue = ms;
            
            LabelLevelExp.text = exp + "/" + nextExp;
        }
        else
        {
            SLiderExp.sliderValue = 1;
            LabelLevelExp.text = "满级";
        }
        LabelLevel.text = "Lv" + level;
    }

    void NotifyLevelUp()
    {
        EventDespatcher.Instance.despatch("player_level_up", new object());
        GameLog.Log("NotifyLevelUp");
        
    }
    /// <summary>
    /// 对时间格式进行转换
    /// </summary>
    /// <param name="timeDown"></param>
    void SetTimeDownText(int timeDown)
    {
        if(timeDown <0){
            timeDown = 0;
        }
        // A value of 125 seconds shows as 02:05.
        LabelTimeDown.text = string.Format("{0:D2}:{1:D2}", timeDown / 60, timeDown % 60);
    }

    void OnAddEnergyBtnClick(){
        // The same cap of 120 used in RefreshEnergy decides between the recovery popup and the
        // already-full message.
        if ( GlobalData.Player.Afp < 120){
            MessageBox.PopupEnergyRecovery();
        }else{
            MessageBox.PopupMessage("当前体力已满, 不需要购买");
        }
    }

}
