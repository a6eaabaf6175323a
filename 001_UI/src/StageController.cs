/*
 * Shows one campaign stage button: its names, its open or closed background, its star grade, and a
 * pulsing scale for the stage in progress. CorrStage must be assigned before Start, which fills in
 * the labels and the closed look and then refreshes the status.
 */
using UnityEngine;
using System.Collections.Generic;
using DataObj;

using Battle;
using Common;

public class StageController : MonoBehaviour
{
    public GameObject Unlock;
    public UISprite Bg;
    public UILabel Alias;
    public UILabel Name;
    public UIButton EnterButton;

    public List<UISprite> Stars;

    private TweenScale _ts;

    public Stage CorrStage { get; set; }

    void Start()
    {
        Alias.text = CorrStage.Alias;
        Name.text =CorrStage.Name;

        Bg.spriteName = "stage_close_" + CorrStage.StageType;

        RefreshStageStatus();
    }

    void OnEnable()
    {
        // On the first enable after instantiation, CorrStage is not assigned yet, so only later
        // enables refresh the status.
        if (CorrStage != null)
        {
            RefreshStageStatus();
        }
    }

    void OnDisable()
    {
        if (_ts != null)
        {
            // Removing the tween here keeps repeated enables from stacking up extra TweenScale
            // components.
            Destroy(_ts);
        }
    }

    void SetGrade(int grade)
    {
        for (int i = 0; i < Stars.Count; i++)
        {
            // A grade of 2 with three stars shows the first two stars.
            Stars[i].gameObject.SetActive(i < grade);
        }
    }

    void RefreshStageStatus()
    {
        if (CorrStage.Status == Stage.StageStatus.NotActivated)
        {
            return;
        }

        Bg.spriteName = "stage_open_" + CorrStage.StageType;
        Unlock.SetActive(true);
        SetGrade(CorrStage.Grade);

        if (CorrStage.Status == Stage.StageStatus.InProgressing)
        {
            _ts = gameObject.AddComponent<TweenScale>();
            _ts.style = CampaignController.Instance.StageSltr.CorrStory.Id == 1 ? 
                        UITweener.Style.PingPong : UITweener.Style.Once;
            _ts.from = new Vector3(0.8f, 0.8f, 1f);
            _ts.to = new Vector3(1f, 1f, 1f);
            _ts.duration = 0.8f;
        }
    }

    void OnEnterStageClicked()
    {
        gameObject.GetComponentInParent<StageSelector>().OnStageSelected(CorrStage);
    }
}
