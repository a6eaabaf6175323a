/*
 * Shows one stage's name, rewards, stamina cost, remaining quota and star grade, all taken from
 * CorrStage. It also has an auto panel for choosing how many times to repeat the stage. CorrStage
 * must be set before Start, because Init reads it there. Display scales the popup in. Close
 * shrinks it to zero, destroys it, and hands the button type and _inputTimes to CallbackWithArgs.
 * GoAutoPanel opens the auto panel only for VIP 3 and a grade of 3. After that, the plus, minus
 * and max handlers keep _inputTimes within MaxQuota and refresh the labels.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

public class PopupNormalStageInfo : AutoClosable, IPopupInterchangeable
{
    #region Vars

    protected const string StarFilled = "star_filled";
    protected const string StarUnfilled = "star_unfilled";

    public UILabel Alias;

    public UILabel Name;
    public UILabel Gold;
    public UILabel Exp;
    public UILabel AfpConsume;
    public UILabel QuotaRemain;
    public List<UISprite> Stars;

    public UILabel CurrAfp;
    public UILabel CurrCostAfp;
    public UILabel QuotaRemain2;
    public UIButton GoAutoBtn;
    public UILabel InputTimes;

    public GameObject NormalPanel;
    public GameObject AutoPanel;

    /// <summary>
    /// Repeat count chosen in the auto panel. It is reported to CallbackWithArgs on every close,
    /// including cancel.
    /// </summary>
    private int _inputTimes;

    #endregion

    #region Auto

    public DataObj.Stage CorrStage { get; set; }

    private int AfpRemainTimes
    {
        // Number of runs the current stamina pays for, rounded down. Example: Afp 25 and
        // AfpPerStage 6 give 25/6 = 4.17, so 4.
        get { return Mathf.FloorToInt((float)GlobalData.Player.Afp / GlobalData.Player.StoryBattleObj.AfpPerStage); }
    }

    private int MaxQuota
    {
        // The tighter of the two limits. Example: stamina allows 4 runs and the stage quota is 10,
        // so MaxQuota is 4.
        get { return Mathf.Min(AfpRemainTimes, CorrStage.Quota); }
    }

    #endregion
    protected void Awake()
    {
        // Inactive until specified
        gameObject.SetActive(false);
    }

    protected virtual void Start()
    {
        Init();
    }

    private void UpdateAutoUi()
    {
        InputTimes.text = string.Format("{0}/{1}", _inputTimes, MaxQuota);
        CurrAfp.text = "当前体力: " + GlobalData.Player.Afp;
        // Total cost is the per-stage cost times the chosen count. Example: 6 × 3 = 18.
        CurrCostAfp.text = "本次扫荡将消耗体力: " + GlobalData.Player.StoryBattleObj.AfpPerStage * _inputTimes;
        QuotaRemain2.text = "剩余挑战次数: " + CorrStage.Quota;
    }

    protected void Init()
    {
        var vipExp = VipUtils.GetVipCopyExpMapNum();
        var vipGold = VipUtils.GetVipCopyGoldMapNum();
        // The VIP bonus is added to a base of 1. Example: Exp 100 with vipExp 0.2 gives 120.
        var exp = Mathf.RoundToInt(CorrStage.Exp * (1 + vipExp));
        var gold = Mathf.RoundToInt(CorrStage.Gold * (1 + vipGold));
        Alias.text = CorrStage.Alias;
        Name.text = CorrStage.Name;
        Gold.text = gold.ToString();
        Exp.text = exp.ToString();
        AfpConsume.text = "消耗体力：" + GlobalData.Player.StoryBattleObj.AfpPerStage;
        QuotaRemain.text = "剩余次数：" + CorrStage.Quota;
        SetGrade(CorrStage.Grade);
    }

    public MessageBox.PopupClosedWithArgs CallbackWithArgs { get; set; }

    public override void Display()
    {
        GlobalUtils.AddGameObjectChild(gameObject, GlobalUtils.GetStretchGameObject(), false);
        gameObject.transform.localPosition = Constants.CONFIRM_WINDOW_CENTER;
        transform.localScale = MessageBox.InitialScale;
        gameObject.SetActive(true);
        var ts = gameObject.AddComponent<TweenScale>();
        ts.from = transform.localScale;
        ts.to = Vector3.one;
        ts.duration = 0.3f;
        ts.method = UITweener.Method.BounceOut;
        ts.onFinished = (tw) => { Destroy(ts); };
    }

    public override void Close(MessageBox.ButtonType type)
    {
        var ts = gameObject.AddComponent<TweenScale>();
        ts.from = Vector3.one;
        ts.to = new Vector3(0f, 0f, 1f);
        ts.duration = 0.1f;
        ts.method = UITweener.Method.EaseIn;
        ts.onFinished = (tw) =>
        {
            Destroy(gameObject);
            if (CallbackWithArgs != null)
                CallbackWithArgs(type, _inputTimes);
        };
    }

    protected void ConfirmButtonClicked(GameObject button)
    {
        // Disables the button so the confirm cannot fire again while the close tween runs.
        button.GetComponent<UIButton>().isEnabled = false;
        Close(MessageBox.ButtonType.Confirm);
        EventDespatcher.Instance.despatch("gui_messagebox_confirm", new object());
    }

    protected void CloseButtonClicked()
    {
        Close(MessageBox.ButtonType.Cancel);
    }

    private void SetGrade(int grade)
    {
        for (var i = 0; i < Stars.Count; i++)
        {
            // Fills the first grade stars. Example: grade 2 with three sprites gives filled,
            // filled, unfilled.
            Stars[i].spriteName = i < grade ? StarFilled : StarUnfilled;
        }
    }


    private void EnableAutoPanel(bool isActive)
    {
        NormalPanel.SetActive(!isActive);
        AutoPanel.SetActive(isActive);
    }

    private void AutoConfirmButtonClicked()
    {
        // Functional tells the callback that the auto run was confirmed, with _inputTimes as its
        // count.
        Close(MessageBox.ButtonType.Functional);
    }

    private void GoAutoPanel()
    {
        if (Common.GlobalData.Player.Vip < 3)
        {
            MessageBox.PopupMessage("VIP3级才可进行扫荡");
            return;
        }

        if (CorrStage.Grade < 3)
        {
            MessageBox.PopupMessage("通关获得三星评价才可进行扫荡");
            return;
        }

        EnableAutoPanel(true);
        // Starts at no more than 5 runs. MaxQuota 8 gives 5, and MaxQuota 3 gives 3. MaxQuota 0
        // gives 0.
        _inputTimes = MaxQuota > 5 ? 5 : MaxQuota;
        UpdateAutoUi();
    }


    public void OnPlusClick()
    {
        if (_inputTimes < MaxQuota)
            _inputTimes++;

        UpdateAutoUi();
    }

    public void OnMinusClick()
    {
        // The lower bound is 1, so a count that started at 0 stays at 0.
        if (_inputTimes > 1)
            _inputTimes--;

        UpdateAutoUi();
    }

    public void OnMaxClick()
    {
        _inputTimes = MaxQuota;
        UpdateAutoUi();
    }
}
