/*
 * Home page controller that owns the seven building slots, redraws them all together and routes
 * building and chat clicks to the matching screen, logging each click. RefreshAllCons runs once in
 * Start and again whenever a Construction sends it upward after an upgrade or territory expansion.
 * Awake publishes the instance through a static property. Start also begins a short-delayed check
 * that starts the first lesson for a player with no experience.
 */
using UI.Guide;
using UnityEngine;
using System.Collections;

public class MainPageController : MonoBehaviour {

    public Construction ConCastle;
    public Construction ConBlackSmith;
    public Construction ConTrainArea;
    public Construction ConInn;
    public Construction ConGoldMine;
    public Construction ConResearch;
    public Construction ConMagicStore;

    public UILabel LabelChat;
    public GameObject TaskGo;

    /// <summary>
    /// Overwritten in each Awake, so the property returns the most recently awakened controller.
    /// </summary>
    private static MainPageController _instance;

    void Awake()
    {
        _instance = this;
    }

	// Use this for initialization
	void Start () {
        InitVal();

        this.StartCoroutine(ShowGuide());
	}
    public static MainPageController Instance
    {
        get
        {
            return _instance;
        }
    }
    void InitVal() {
        this.RefreshAllCons();
    }
    
    /// <summary>
    /// Called by name through SendMessageUpwards from Construction, so renaming it would break
    /// those redraws. Every slot field must be assigned, or this throws.
    /// </summary>
    void RefreshAllCons() {
        this.ConCastle.RefreshVal();
        this.ConBlackSmith.RefreshVal();
        this.ConTrainArea.RefreshVal();
        this.ConInn.RefreshVal();
        this.ConGoldMine.RefreshVal();
        this.ConResearch.RefreshVal();
        this.ConMagicStore.RefreshVal();
    } 

    #region UI 处理
    void OnCastleClick() {
        Navigation.Instance.DisplayTownHall();
        Common.DataTracking.SendBtnClickEvent("大本营", Common.TrackingModule.首页); 
    }
	
	void OnBlacksmithClick() {
		Navigation.Instance.DisplayBlacksmith();
        Common.DataTracking.SendBtnClickEvent("铁匠铺", Common.TrackingModule.首页);
	}
	
	void OnResearchHallClick() {
		Navigation.Instance.DisplayResearchHall();
        Common.DataTracking.SendBtnClickEvent("研究院", Common.TrackingModule.首页);
	}
	
	void OnInnClick() {
		Navigation.Instance.DisplayInn();
        Common.DataTracking.SendBtnClickEvent("酒馆", Common.TrackingModule.导航);
        Common.DataTracking.SendTrackingEvent("进入酒馆", Common.TrackingParam.跟踪3级, Common.TrackingModule.跟踪);
	}
	
	void OnTrainingHallClick() {
		Navigation.Instance.DisplayTrainingHall();
        Common.DataTracking.SendBtnClickEvent("训练场", Common.TrackingModule.导航);
	}

    void OnShopClick()
    {
        Navigation.Instance.DisplayShop();
        Common.DataTracking.SendBtnClickEvent("神秘商店", Common.TrackingModule.导航);
    }
	
	void OnGoldMineClick() {
		Navigation.Instance.DisplayGoldMine();
        Common.DataTracking.SendBtnClickEvent("金矿", Common.TrackingModule.导航);
    }

    void OnChatClick() {
        Navigation.Instance.ToChat();
        Common.DataTracking.SendBtnClickEvent("聊天", Common.TrackingModule.首页);
    }
    #endregion
    
    #region 入口教学
    /** 入口教学*/
    IEnumerator ShowGuide() {
        // The half-second wait lets the page finish setting up before the lesson starts.
        yield return new WaitForSeconds(0.5f);
        // An experience of zero or less is taken as a new player, who is sent straight into the
        // first lesson.
        if (Common.GlobalData.Player.Exp <= 0)
        {
            Navigation.Instance.LessonMgr.StartLesson(UserGuide.GuideType.ZHANYI, 0);
        }
    }
    #endregion
}
