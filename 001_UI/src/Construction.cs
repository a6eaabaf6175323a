/*
 * Drives one building slot on the home page: it reads the player's building data, shows level and
 * name, and shows the upgrade button only when the next level's gold cost is known and affordable
 * and the level rules allow it. RefreshVal picks the building data and the cost-table key from
 * ConType, then calls ShowInfo, which reads UpgradeCost from the lazily loaded "main" config.
 * Clicking upgrade either asks to expand the territory first (town hall only) or sends the upgrade
 * request. The reply is followed by a SendMessageUpwards("RefreshAllCons"), which re-runs
 * RefreshVal on every slot. DisplayAppearAnim fades the slot in and calls back when done.
 */
using Battle;
using Common;
using DataObj;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI.Guide;
using RemoteService;
using UnityEngine;

public class Construction : MonoBehaviour {

	#region 配置文件 key
	/// <summary>
	/// Each key names a table inside the "main" config; UpgradeCost looks up the next level in it
	/// as a string key to get a gold cost.
	/// </summary>
	private const String ConfigKeyTownhall = "townhallLvlUpCost";
	private const String ConfigKeyGoldMine = "goldmineLvlUpCost";
	private const String ConfigKeyTrainingHall = "trainingHallLvlUpCost";
	private const String ConfigKeyInn = "innLvlUpCost";
	private const String ConfigKeyBlackSmith = "blacksmithLvlUpCost";
	private const String ConfigKeyResearch = "researchHallLvlUpCost";
    private const String ConfigKeyShop = "shopLvlUpCost";
    /// <summary>
    /// Shared upper limit: UpgradeCost returns -1 at this level, and ShowInfo treats the town hall
    /// as not upgradable past it.
    /// </summary>
    private const int maxLevel = 60;
	#endregion
	
	/// <summary>
	/// Sprite frames for ShowIdx; only one of them is active at a time.
	/// </summary>
	public UISprite[] ImgSeqs;
	public UILabel LabelInfo;
	public UIButton BtnUpgrade;
	
	/// <summary>
	/// Set by RefreshVal; UpgradeCost reads it, so RefreshVal must run before any cost lookup.
	/// </summary>
	private String CurrConfigKey = null;

	/** 建筑类型 (如: 大本营)*/
	public Construction.ConstructionType ConType;
	/// <summary>
	/// Building record sent to the server on upgrade; assigned in RefreshVal together with
	/// CurrConfigKey.
	/// </summary>
	private BuildingBaseObj buildingObj;
	/** 当前等级 */
	private int level;
	/** 建筑名称 */
	private string conName;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/** 建筑类型*/
	public enum ConstructionType {
		TownHall,
		GoldMine,
		TrainingHall,
		Inn,
		Blacksmith,
		ResearchHall,
        Shop
	}
	
	/** 当前等级*/
	int Level {
		get { return this.level; }
		set { this.level = value; }
	}
	
	/** 建筑名称*/
	string ConName {
		get { return this.conName; }
		set { this.conName = value; }
	}

	/** 根据当前级别, 界面展示*/
	void ShowInfo()
    {
		// Label text is built from the level and name that RefreshVal just stored.
		this.LabelInfo.text = "LV"+this.Level+" "+this.ConName;

        int cost = this.UpgradeCost;
		// The button starts hidden and is only re-enabled when every check passes, so an early
		// return leaves it hidden.
		this.BtnUpgrade.gameObject.SetActive(false);
		// A cost of -1 (max level) or a cost above the player's gold hides the button. For
		// example, with a cost of 500 and 300 gold it stays hidden.
		if(cost < 0 || cost > GlobalData.Player.Gold) {
			return;
		}
		
		// The town hall is capped only by maxLevel. Every other building must stay below the town
		// hall's level: with the town hall at 8, an inn at 8 gets no button, while an inn at 7
		// does.
		if(ConstructionType.TownHall == this.ConType)
        {
			// 大本营
			if(level < Construction.maxLevel){
				this.BtnUpgrade.gameObject.SetActive(true);
			}
		}
        else if(Level < GlobalData.Player.BuildingInfo.TownHall.Level)
        {
			// 大本营 > 子建筑
			this.BtnUpgrade.gameObject.SetActive(true);
		}
	}

	/** 展示建筑状态*/
	public void RefreshVal() {
		// Player level, not building level. It gates which buildings are visible at all.
		int conLevel = GlobalData.Player.Level;
		BuildingInfoObj conInfo = GlobalData.Player.BuildingInfo;
		// Each case fills the same four fields. Unlock thresholds by player level: Inn 2,
		// TrainingHall 3, Blacksmith 5, ResearchHall 7, GoldMine 10, Shop 15; the town hall is
		// always shown. This method only deactivates; within this class, only AppearEffect turns
		// the object back on.
		switch(ConType) {
			case ConstructionType.TownHall:
				this.ConName = "大本营";
				this.Level = conInfo.TownHall.Level;
				this.CurrConfigKey = Construction.ConfigKeyTownhall;
				this.buildingObj = conInfo.TownHall;

				break;
			case ConstructionType.Blacksmith:
				this.ConName = "铁匠铺";
				this.Level = conInfo.Blacksmith.Level;
				this.CurrConfigKey = Construction.ConfigKeyBlackSmith;
				this.buildingObj = conInfo.Blacksmith;

				if (conLevel < 5)
					this.gameObject.SetActive(false);
				
				break;
			case ConstructionType.TrainingHall:
				this.ConName = "训练场";
				this.Level = conInfo.TrainingHall.Level;
				this.CurrConfigKey = Construction.ConfigKeyTrainingHall;
				this.buildingObj = conInfo.TrainingHall;

				if (conLevel < 3)
					this.gameObject.SetActive(false);
				
				break;
			case ConstructionType.Inn:
				this.ConName = "酒馆";
				this.Level = conInfo.Inn.Level;
				this.CurrConfigKey = Construction.ConfigKeyInn;
				this.buildingObj = conInfo.Inn;

				if (conLevel < 2)
					this.gameObject.SetActive(false);
				
				break;
			case ConstructionType.GoldMine:
				this.ConName = "金矿";
				this.Level = conInfo.GoldMine.Level;
				this.CurrConfigKey = Construction.ConfigKeyGoldMine;
				this.buildingObj = conInfo.GoldMine;

				if (conLevel < 10)
					this.gameObject.SetActive(false);
				
				break;
			case ConstructionType.ResearchHall:
				this.ConName = "研究院";
				this.Level = conInfo.ResearchHall.Level;
				this.CurrConfigKey = Construction.ConfigKeyResearch;
				this.buildingObj = conInfo.ResearchHall;

				if (conLevel < 7)
					this.gameObject.SetActive(false);

                break;
            case ConstructionType.Shop:
                this.ConName = "神秘商店";
                this.Level = conInfo.Shop.Level;
                this.CurrConfigKey = Construction.ConfigKeyShop;
                this.buildingObj = conInfo.Shop;

                if (conLevel < 15)
                    this.gameObject.SetActive(false);

                break;
		}
        // Runs after the switch because it depends on Level, ConName and CurrConfigKey being set
        // for this ConType.
        this.ShowInfo();
	}
	
	/// <summary>
	/// Clamps idx into the sprite range before activating it. With 3 sprites, idx 5 shows sprite 2
	/// and idx -1 shows sprite 0; with no sprites it does nothing.
	/// </summary>
	private void ShowIdx(int idx) {
		if (this.ImgSeqs == null || this.ImgSeqs.Length <= 0)
			return;
		
		idx = Mathf.Max(0, idx);
		idx = Mathf.Min(idx, this.ImgSeqs.Length - 1);
		for (int index = 0; index < this.ImgSeqs.Length; index++){
			if (index == idx)
                NGUITools.SetActive(this.ImgSeqs[index].gameObject, true);
			else
                NGUITools.SetActive(this.ImgSeqs[index].gameObject, false);
		}
	}

    private IDictionary mainConfig;
    /// <summary>
    /// Loaded on first access and cached for the lifetime of this component.
    /// </summary>
    private IDictionary MainConfig
    {
        get
        {
            if (mainConfig == null)
            {
                mainConfig = ConfigUtil.GetConfig<IDictionary>("main");
            }
            return mainConfig;          
        }
    }

    /// <summary>
    /// 升级需要资源
    /// </summary>
    private int UpgradeCost
    {
        get
        {
            // -1 acts as the "cannot upgrade" marker that ShowInfo checks with cost < 0.
            if (Level >= Construction.maxLevel)
            {
                return -1;
            }
            // The cost is stored under the next level's number. A town hall at level 4 reads key
            // "5" from the townhallLvlUpCost table.
            int val = MainConfig.GetValue<IDictionary>(CurrConfigKey).GetValue<int>((Level + 1).ToString());
            return val;
        }
    }

    public delegate void OnAnimationComplete();
    public OnAnimationComplete onAnimationComplete;

    /// <summary>
    /// The effect is started before the callback is stored, and RemoveEffect runs 1.6 s later,
    /// which is four 0.4 s legs of the ping-pong tween.
    /// </summary>
    public void DisplayAppearAnim(OnAnimationComplete callback) {
        AppearEffect();
        this.onAnimationComplete = callback;
        this.Invoke("RemoveEffect", 1.6f);
    }
    private void RemoveEffect() {
        // Expects the TweenAlpha that AppearEffect added. The alpha is forced to fully opaque
        // before the component is disabled and destroyed.
        TweenAlpha ta = this.gameObject.GetComponent<TweenAlpha>();
        ta.alpha = 1.0f;
        (ta as Behaviour).enabled = false;
        GameObject.DestroyObject(ta);

        // The UIPanel added for the fade is kept while the guide status is active; otherwise it is
        // reset to full alpha and removed.
        if (!GlobalData.InStatus(GlobalData.GameStatus.InGuide))
        {
            UIPanel panel = this.gameObject.GetComponent<UIPanel>();
            panel.alpha = 1.0f;
            GameObject.DestroyObject(panel);
        }

        if (this.onAnimationComplete != null) {
            this.onAnimationComplete();
        }
    }
    private void AppearEffect() {

        this.gameObject.SetActive(true);
        // A UIPanel is added only if missing, giving the alpha tween a panel to fade without
        // duplicating an existing one.
        if (this.gameObject.GetComponent<UIPanel>() == null)
        {
            this.gameObject.AddComponent<UIPanel>();
        }
        TweenAlpha ta = this.gameObject.GetComponent<TweenAlpha>();
        if (ta == null) {
            ta = this.gameObject.AddComponent<TweenAlpha>();
        }
        // Ping-pong between 0 and 0.8 makes the slot blink until RemoveEffect stops it.
        ta.alpha = 0;
        ta.from = 0;
        ta.to = 0.8f;
        ta.method = UITweener.Method.EaseInOut;
        ta.style = UITweener.Style.PingPong;
        ta.duration = 0.4f;

    }

    #region Event

    void OnUpgradeBtnClick() {
        // Hidden at once. Each early return shows it again; on the upgrade path, RefreshAllCons
        // after the reply recomputes it.
        this.BtnUpgrade.gameObject.SetActive(false);
        if(ConstructionType.TownHall == this.ConType) {
            DataTracking.SendTrackingEvent("升级大本营", TrackingParam.跟踪3级, TrackingModule.跟踪);
			// 大本营等级
			if (this.Level < GlobalData.Player.Level){
				// 每10级一个规模, 但是最大不能超过5
				int tmpScale = (int)(this.Level/10) + 1;
				tmpScale = Mathf.Min(tmpScale, 5);

				// If the current territory is smaller than the required scale, the expansion
				// prompt replaces the upgrade and the button returns.
				if (tmpScale > GlobalData.Player.Territory.Scale){
                    this.ExtendRequest();
                    this.BtnUpgrade.gameObject.SetActive(true);
					return;
				}
			}else{
                // The town hall level must be below the player's level; otherwise the upgrade
                // stops here with a message.
                this.BtnUpgrade.gameObject.SetActive(true);
                MessageBox.PopupMessage("需要更高的玩家等级");
				return;
			}
		}
		// 升级建筑

        RemoteClient.Instance.BuildingUpgrade(this.buildingObj, (RemoteServiceResponseResult result) =>
        {
			if (result.IsSuccess){
                GameAnimationEffect.PlayConstructionUpgradeAnim();
			}
			// Sent whether or not the upgrade succeeded, so every slot redraws from the latest
			// player data. A parent with RefreshAllCons, such as MainPageController, receives it.
			SendMessageUpwards("RefreshAllCons");
            EventDespatcher.Instance.despatch("gui_building_upgrade", this.gameObject);
        });

        DataTracking.SendBtnClickEvent("升级"+this.ConType, TrackingModule.首页);
	}
	#endregion
	
	/// <summary>
	/// The flow is a confirm dialog, then the expansion request, then playback of the battle the
	/// server returns; only a won battle triggers a redraw of all slots.
	/// </summary>
	private void ExtendRequest() {
        MessageBox.PopupConfirmableMessage("需要扩张领地规模, 是否立即扩张?", (quest) =>
        {
            if (quest == MessageBox.ButtonType.Confirm)
            {
                // A waiting overlay covers the request and is removed as soon as any reply
                // arrives.
                Waiting.Display();

                int nextScale = GlobalData.Player.Territory.NextScale;
                RemoteClient.Instance.ExtendTerritory(nextScale, (RemoteServiceResponseResult result1) =>
                {
                    Waiting.RemoveAll();
                    if (result1.IsSuccess)
                    {
                        IDictionary s = (IDictionary)result1.Data;
                        // The reply data is turned into a battle result and played.
                        // battleResult.Result decides which message is shown after playback,
                        // skipped or not.
                        BattleResultObj battleResult = BattleResultObj.NewResultWithoutLog(s);
                        // 开始战斗动画场景
                        BattleLoader.Instance.StartBattle(battleResult, isSkipped =>
                        {
                            if (battleResult.Result)
                            {
                                MessageBox.PopupMessage("恭喜您, 战斗胜利!\n领地规模变为:" + GlobalData.Player.Territory.ScaleName);
                                SendMessageUpwards("RefreshAllCons");
                            }
                            else
                            {
                                MessageBox.PopupMessage("很遗憾, 战斗失败.\n领地规模不变");
                            }
                        });
                    }
                });
            }
        }, "扩张");
	}
}
