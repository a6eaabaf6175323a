/*
 * Runs a single shared loading screen that shows progress as a bar or a spinning circle, with
 * rotating tip text or a hero advert. Callers get the screen through Show, ShowLoading or
 * ShowCircle, which build it from the "Loading" asset once and return the same instance until
 * Close or Dispose destroys it. UpdateProgress maps a 0..1 value into the window set by SetRatio
 * before drawing it. Hero adverts walk a fixed hero id list; each shown hero also starts an async
 * load of the next hero's card bundle. While the screen is enabled, the InLoading bit in
 * GlobalData.Status stays set.
 */
#region
using System.Collections;
using System.Collections.Generic;
using Common;
using DataObj;
using UnityEngine;

#endregion

namespace UI.Loading
{
public class LoadingMainController : ProgressController
{
    /// <summary>
    /// Show picks one of these layouts. FullScreen and None use the full-screen panel with a bar.
    /// Window and WindowAllowInteraction use the window panel with a bar. Circle uses the spinner.
    /// </summary>
    public enum LoadingType
    {
        FullScreen,
        Window,
        WindowAllowInteraction,
        Circle, // 转圈
        None,
    }

    public static LoadingMainController Instance { get; private set; }

    public GameObject CircleBar;
    public UITexture WaitTex;
    public UILabel CircleLabel;

    public UISlider PBar;
    public UILabel ProgressLabel;
    /// <summary>
    /// Common shows the tip text with its image, Hero shows one hero and up to four skills, and
    /// None shows the tip panel without the image.
    /// </summary>
    public enum LoadingAdType
    {
        Common = 1,
        Hero,
        None
    }

    public UILabel AdDescLabel;

    public UILabel HeroDescLabel;

    public GameObject LoadingAdCommon;

    public GameObject LoadingAdCommonImage;

    public GameObject LoadingAdHero;


    public LoadingAdType AdType = LoadingAdType.Common;

    public AssetBundleTexture heroImg;
    public AssetBundleTexture skillImg1;
    public AssetBundleTexture skillImg2;
    public AssetBundleTexture skillImg3;
    public AssetBundleTexture skillImg4;

    public UILabel skillName1;
    public UILabel skillName2;
    public UILabel skillName3;
    public UILabel skillName4;

    public GameObject FullScreen;
    public GameObject WindowScreen;
    public LoadingType LoadingTy;
    /// <summary>
    /// Tip lines cycled by UpdateTips. Each line stays on screen for two seconds.
    /// </summary>
    private static string[] _adArr = new string[] {"酒馆里有时可以招募四星传奇英雄, 要经常去看看~",
        "战斗失败了没关系, 强化装备可以让你战力翻倍~",
        "精炼装备和镶嵌宝石可以让你的极品装备更加强力~",
        "铁匠铺里有时会打造出四星极品装备, 要经常去看看~",
        "竞技场每天多赢几次可以得到宝箱哦, 努力多挑战~",
        "特殊副本的门票在虚幻之塔掉落, 不要忘记哦~",
        "金币乐园星魂乐园是限时开放的, 要注意开放时间哦~",
        "空闲英雄可以通过分解获得传奇英雄碎片哦~",
        "要想不被新技能顶掉, 学习技能时一定要使用锁定功能~",
        "购买免战保护自己不被掠夺, 就可以安心睡大觉了~",
        "很多问题的答案可以在攻略中找到, 一定要去看看哦~"
    };

    private HeroObj _heroObj;
    /// <summary>
    /// Heroes shown by the hero advert, in this order, starting from a random entry.
    /// </summary>
    private static int[] _heroIdArr = new int[] { 124,125,123,136,131,137,144,145,147,151,153,149,161,160,158};
    /// <summary>
    /// Index into _heroIdArr shared by every instance. -1 means no hero has been chosen yet.
    /// </summary>
    private static int _currIdx = -1;



    /// <summary>
    /// The first call picks a random start. Later calls step forward and wrap, so with 15 ids index
    /// 14 goes back to 0. The card bundle for the chosen hero then begins loading in the
    /// background, ready for the next hero advert.
    /// </summary>
    public static void CacheNextHeroAd() {

        if (_currIdx < 0) {
            _currIdx = Random.Range(0, _heroIdArr.Length);
        } else if (_currIdx < _heroIdArr.Length - 1) {
            _currIdx++;
        }
        else {
            _currIdx = 0;
        }

        string bundle = DataObj.HeroObj.GetAbHeroCard(_heroIdArr[_currIdx]);

        BundleManager.GetAssetbundleAsync(BundleOperation.OneRequest(bundle,true));
    }

    /// <summary>
    /// Awake runs inside Instantiate, so Instance is already set when Show reads the new component.
    /// </summary>
    private void Awake() {
        Instance = this;
        PBar.sliderValue = 0;
    }

    void Start() {
        // The coroutine is started by name. Close ends it through StopAllCoroutines.
        StartCoroutine("UpdateTips");
    }

    /// <summary>
    /// Begins at a random tip and advances one tip every two seconds, wrapping past the last one.
    /// It loops until the object is stopped or destroyed.
    /// </summary>
    IEnumerator UpdateTips() {
        int total = _adArr.Length;

        int start = Random.Range(0, total);

        int i = start;
        while (true) {
            AdDescLabel.text = _adArr[i];
            i++;
            if (i > total-1)
            {
                i = 0;
            }
            yield return new WaitForSeconds(2);
        }
    }

    void Update()
    {
        if (LoadingTy == LoadingType.Circle)
        {
            // Turns the wait texture one full turn per second around its z axis, in the negative
            // direction, whatever the frame rate.
            WaitTex.transform.Rotate(Vector3.forward * -360 * Time.deltaTime);
        }
    }

    public void Close() {
        // Deactivating before Destroy runs OnDisable at once, which clears the InLoading bit.
        // Clearing Instance lets the next Show build a fresh screen.
        StopAllCoroutines();
        gameObject.SetActive(false);
        Destroy(gameObject);
        Instance = null;

    }

    /// <summary>
    /// Both advert panels are hidden first so that only the panel for the new type ends up visible.
    /// </summary>
    public void SetAdType(LoadingAdType adType){
        AdType = adType;
        LoadingAdCommon.SetActive(false);
        LoadingAdHero.SetActive(false);
        if (AdType == LoadingAdType.Common){
            LoadingAdCommon.SetActive(true);
            LoadingAdCommonImage.SetActive(true);
        }
        if (AdType == LoadingAdType.Hero){
            LoadingAdHero.SetActive(true);

            // Shows the hero at the current index, then moves the index forward so the next
            // screen's card is already loading.
            UpdateHeroDetail();
			CacheNextHeroAd();
        }
        if (AdType == LoadingAdType.None){
            LoadingAdCommon.SetActive(true);
            LoadingAdCommonImage.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the hero at _currIdx, so CacheNextHeroAd must already have put the index in range. The
    /// description and skill ids come from the "hero/&lt;id&gt;" config.
    /// </summary>
    public void UpdateHeroDetail() {

        _heroObj = new HeroObj();
        _heroObj.HeroId = _heroIdArr[_currIdx];
        GameLog.Log("hero config HeroId: " + _heroObj.HeroId);

        IDictionary config = ConfigUtil.GetConfig<IDictionary>("hero/" + _heroObj.HeroId);
        GameLog.Log("hero config desc: " + config.GetValue<string>("desc"));

        HeroDescLabel.text = config.GetValue<string>("desc");
        heroImg.AssetBundleName = _heroObj.AbHeroCard;
        heroImg.ShowImg();

        List<object> skills = config.GetValue<List<object>>("skills");
        GameLog.Log("hero config skills: " + (skills != null ? skills.Count : 0));
        if (skills != null && skills.Count > 0) {
            int skillCount = skills.Count;
            AssetBundleTexture skillImg = null;
            UILabel skillName = null;
            // Only the first four skills have slots. Extra entries find no image or label and are
            // skipped.
            for (int i = 0; i < skillCount; i++)
            {
                skillImg = null;
                skillName = null;

                switch (i)
                {
                    case 0:
                        skillImg = skillImg1;
                        skillName = skillName1;
                        break;
                    case 1:
                        skillImg = skillImg2;
                        skillName = skillName2;
                        break;
                    case 2:
                        skillImg = skillImg3;
                        skillName = skillName3;
                        break;
                    case 3:
                        skillImg = skillImg4;
                        skillName = skillName4;
                        break;
                }

                if (skillImg != null) {
                    skillImg.AssetBundleName = "icon_skill";
                    skillImg.AssetName = ConfigUtil.GetConfig<string>("skill/" + skills[i] + "/skillIcon");
                    skillImg.ShowImg();
                }
                if (skillName != null) {
                    skillName.text = ConfigUtil.GetConfig<string>("skill/" + skills[i] + "/name");
                }
            }
        }
    }

    /// <summary>
    /// Set loading start and end progress, ld.UpdateProgress only receive value from 0~1
    /// example:
    /// ld.SetRatio(0.0,0.2) // 0%~20% ld.SetRatio(0.2,0.9) //  20%~90%
    /// </summary>
    /// <param name="start">range[0.0f,1.0f] start</param>
    /// <param name="end">range[0.0f,1.0f] end</param>
    public void SetRatio(float start, float end)
    {
        // An empty or reversed window is logged and ignored, and the previous ratios stay in
        // effect.
        if (start >= end)
        {
            GameLog.LogError("Error: Start cannot be bigger that end.");
            return;
        }
        _startRatio = start;
        _endRatio = end;
    }

    /// <summary>
    /// Reset Ratio to default
    /// </summary>
    public void ResetRatio()
    {
        _startRatio = 0;
        _endRatio = 1;
    }

    private float _startRatio = 0;
    private float _endRatio = 1;

    public override string ProgressMsg { get; set; }

    public override void UpdateProgress(float val)
    {
        // Maps val into the window. For example, SetRatio(0.2, 0.9) with val 0.5 gives 0.2 + 0.7 *
        // 0.5 = 0.55.
        float realVal = _startRatio + (_endRatio - _startRatio)*val;

        if (LoadingTy == LoadingType.Circle)
        {
            // Rounds up, so 0.551 is shown as 56%.
            this.CircleLabel.text = Mathf.CeilToInt(realVal * 100) + "%";
        }
        else
        {
            // A percentage is added only when the value lies strictly between 0 and 1. At 0, at 1
            // or below 0 only the message is shown; for 0.55 the label reads "<msg> 55.00%".
            if (realVal > float.Epsilon && Mathf.Abs(realVal - 1) > float.Epsilon)
            {
                ProgressLabel.text = string.Format("{0} {1:0.00}%", ProgressMsg, realVal * 100);
            }
            else
            {
                ProgressLabel.text = ProgressMsg;
            }
            PBar.sliderValue = realVal;
        }
    }

    public static LoadingMainController ShowCircle() {
        return Show(LoadingType.Circle, LoadingAdType.None);

    }

    public static LoadingMainController ShowLoading()
    {
        return Show(LoadingType.FullScreen, LoadingAdType.Hero);

    }

    /// <summary>
    /// When a screen already exists it is returned unchanged, and the requested types are ignored.
    /// </summary>
    public static LoadingMainController Show(LoadingType loadingType, LoadingAdType adType)
    {
        // if there's already instance. return it.
        if (Instance != null)
        {
            return Instance;
        }

        // Create new instance.

        Object obj = GLCommAsset.GetObject("Loading");

        GameObject go = Instantiate(obj) as GameObject;
        if (go == null)
        {
            return null;
        }
        LoadingMainController ctrl = go.GetComponent<LoadingMainController>();
        ctrl.AdType = adType;
        ctrl.LoadingTy = loadingType;
        // Moves the new screen to the shared loading position from Constants.
        go.transform.position = Constants.LOADING_CENTER;
        if (loadingType == LoadingType.Window || loadingType == LoadingType.WindowAllowInteraction)
        {
            // Window MaskType
            ctrl.WindowScreen.SetActive(true);
            ctrl.FullScreen.SetActive(false);
            ctrl.SetAdType(LoadingAdType.None);
            if (loadingType == LoadingType.Window)
            {
                // Only the blocking Window type enlarges the collider to 1500 by 2000.
                // WindowAllowInteraction keeps the prefab's size.
                BoxCollider bc = go.GetComponent<BoxCollider>();
                bc.size = new Vector3(1500, 2000, 0);
            }
            ctrl.PBar.gameObject.SetActive(true);
            ctrl.CircleBar.SetActive(false);

        }
        else if (loadingType == LoadingType.Circle)
        {
            ctrl.SetAdType(adType);
            ctrl.WindowScreen.SetActive(false);
            ctrl.FullScreen.SetActive(false);
            ctrl.PBar.gameObject.SetActive(false);
            ctrl.CircleBar.SetActive(true);
            BoxCollider bc = go.GetComponent<BoxCollider>();
            bc.size = new Vector3(1500, 2000, 0);
            // The spinner hides the tip text even though the tip coroutine keeps updating it.
            ctrl.AdDescLabel.gameObject.SetActive(false);

        }
        else 
        {
            ctrl.SetAdType(adType);
            ctrl.WindowScreen.SetActive(false);
            ctrl.FullScreen.SetActive(true);
            ctrl.PBar.gameObject.SetActive(true);
            ctrl.CircleBar.SetActive(false);
        }

        return ctrl;
    }

    public static void Dispose() {
        // Requires a live screen, since Instance is dereferenced directly.
        Instance.Close();
    }

    void OnEnable() {
        GlobalData.Status |= GlobalData.GameStatus.InLoading;
    }

    void OnDisable() {
        // Checked before the XOR so the toggle can only clear the bit, never set it.
        if (GlobalData.InStatus(GlobalData.GameStatus.InLoading))
            GlobalData.Status ^= GlobalData.GameStatus.InLoading;
    }
}
}
