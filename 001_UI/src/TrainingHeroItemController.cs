/*
 * Drives one hero row in the training hall. Assigning Hero redraws the row. Each training button
 * works out an exp amount, caps it by the player's pooled hero exp and sends it to the server. A
 * successful reply only raises a flag, and the next Update then redraws the row and calls
 * TrainingComplete, so that UI work runs from Update rather than inside the network callback.
 */
using System;
using System.Linq;
using UnityEngine;
using UI;
using Common;
using DataObj;

/// <summary>
/// 英雄训练所 单个英雄项
/// </summary>
public class TrainingHeroItemController : MonoBehaviour
{
    public UIButton ButtonOneTraining;
    public UIButton ButtonNormalTraining;
    public UILabel LabelHeroTitle;
    public UILabel LabelHeroExp;
    public UISlider SliderHeroExp;
    public GameObject GoOnBattle;
    public HeroImgInfoComp HeroImg;

    
    private HeroObj _hero;

    /// <summary>
    /// 训练完成后的回调委托
    /// </summary>
    public delegate void TrainingCompleteCallback(TrainingHeroItemController controller);
    /// <summary>
    /// Raised from Update after each successful training, once the row has been redrawn.
    /// </summary>
    public TrainingCompleteCallback TrainingComplete;

    public HeroObj Hero
    {
        get
        {
            return _hero;
        }
        set
        {
            _hero = value;
            // Every assignment redraws, including null.
            UpdateUi();
        }
    }

    private void OnNormalTrainingBtnClick()
    {
        // A normal click grants one fifth of the level's exp span, rounded up. With CurrLevelExp
        // 100 and NextExp 200 that is ceil(100 / 5) = 20, which is then capped by the player's
        // stock.
        int exp = Mathf.CeilToInt((Hero.NextExp - Hero.CurrLevelExp) / 5.0f);
        exp = Mathf.Min(GlobalData.Player.HeroExp, exp);
        TrainingHero(exp);
        DataTracking.SendBtnClickEvent("训练", TrackingModule.训练场);
        DataTracking.SendTrackingEvent("普通训练", TrackingParam.跟踪3级, TrackingModule.跟踪);
        //发送事件 引导需要
        EventDespatcher.Instance.despatch("gui_traininghall_train", new object());
    }

    private void OnOneTrainingBtnClick()
    {
        // With Exp 150 and NextExp 200 this sends 49.
        int exp = Hero.NextExp - Hero.Exp - 1;//减1防止英雄经验升完以后，君主经验没扣
        exp = Mathf.Min(GlobalData.Player.HeroExp, exp);
        TrainingHero(exp);
        DataTracking.SendBtnClickEvent("一键训练", TrackingModule.训练场);
        DataTracking.SendTrackingEvent("一键训练", TrackingParam.跟踪3级, TrackingModule.跟踪);
        //发送事件 引导需要
        EventDespatcher.Instance.despatch("gui_traininghall_auto_train", new object());
    }

    private void TrainingHero(int exp)
    {
        // Amounts of zero or less send nothing. This covers an empty store or a one-click on a
        // hero already at NextExp - 1.
        if (exp < 1) return;
        // The check only blocks a grant that would reach NextExp while the hero is already at or
        // above the player's level; smaller grants go through.
        if (Hero.Level >= GlobalData.Player.Level && (exp + Hero.Exp) >= Hero.NextExp)
        {
            MessageBox.PopupMessage("英雄等级不能高于君主等级");
            return;
        }
        RemoteClient.Instance.TrainingHero(Hero.HeroKey, exp, result =>
        {
            if (result.IsSuccess)
            {
                // Picked up by Update on a later frame; a failed result changes nothing.
                updateUiNow = true;
            }
        });
    }

    private void RefreshUi()
    {
        UpdateUi();
        if (TrainingComplete != null)
        {
            TrainingComplete(this);
        }
    }

    public void UpdateUi()
    {
        // The image is assigned before the null check so that a null Hero also reaches the image
        // component.
        HeroImg.HeroInfo = Hero;
        if (Hero == null) return;
        LabelHeroTitle.text = string.Format("Lv{0} {1}", Hero.Level, Constants.QualityColorDict[Hero.Quality] + Hero.HeroName);
        int heroNextExp = Hero.NextExp;
        int heroCurrLevelExp = Hero.CurrLevelExp;
        // Exp is shown relative to the current level: with Exp 150, CurrLevelExp 100 and NextExp
        // 200 the label reads "50/100" and the slider 0.5.
        LabelHeroExp.text = string.Format("{0}/{1}", Hero.Exp - heroCurrLevelExp, heroNextExp - heroCurrLevelExp);
        SliderHeroExp.sliderValue = heroNextExp > 0 ? (float)(Hero.Exp - heroCurrLevelExp) / (heroNextExp - heroCurrLevelExp) : 0;
        // The on-battle marker is shown only when the hero's key is in the player's battle list.
        GoOnBattle.SetActive(GlobalData.Player.HeroInfo.BattleHeroList.Contains(Hero.HeroKey));
        int playerExp = GlobalData.Player.HeroExp;
        // An empty store disables both buttons; otherwise the normal button is enabled and the
        // one-click button is re-checked.
        if (playerExp < 1)
        {
            ButtonNormalTraining.isEnabled = false;
            ButtonOneTraining.isEnabled = false;
        }
        else
        {
            ButtonNormalTraining.isEnabled = true;
            ButtonOneTraining.isEnabled = (heroNextExp - Hero.Exp) >= 2;//减2，防止英雄经验升完以后，君主经验没扣，点击按钮时减1，那么该按钮再减1，防止出现按钮在灰以后又点亮现象。
        }
    }

    void Start()
    {

    }

    /// <summary>
    /// Written by the training callback and cleared by Update before RefreshUi runs, so each
    /// success triggers one redraw.
    /// </summary>
    private bool updateUiNow;
    void Update()
    {
        if (updateUiNow)
        {
            updateUiNow = false;
            RefreshUi();
        }
    }
}
