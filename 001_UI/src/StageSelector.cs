/*
 * Shows one story's stage map inside a clipped, draggable panel and scrolls it to the stage in
 * progress. FillStageMap binds the story and centers the map instantly. OnStageSelected records
 * the stage's completion state before entering the campaign. When the view is enabled again, it
 * returns to the story view if the story was just completed, or scrolls with animation if the
 * selected stage changed state. Reset clears that state and restores the panel on the way back.
 */
using DataObj;
using System.Collections.Generic;
using Common;
using Common.Linq;
using UnityEngine;

public class StageSelector : MonoBehaviour
{
    public GameObject StageMap;

    public UIPanel ClippingPanel;

    #region Public Api
    DataObj.Story _corrStory;
    public Story CorrStory
    {
        get { return _corrStory; }
        private set
        {
            _corrStory = value;
            // This snapshot lets OnEnable react only to a completion that happened during this
            // visit.
            _isCompletedWhenStart = _corrStory.IsCompleted;
        }
    }
    #endregion

    Vector3 _clippingPanelOrigi;
    Vector2 _maxOffset;
    bool _isCompletedWhenStart;
    Stage _selectedStage;
    bool _isSelectedStageCompletedBefore;

    #region Monobehaviour
    void Awake()
    {
        _clippingPanelOrigi = ClippingPanel.transform.localPosition;
        _maxOffset = ClippingPanel.gameObject.GetComponent<UIDraggablePanel>().maxClippingOffset;
    }

    void OnEnable()
    {
        CampaignController.Instance.SetCornerButton("返回", gameObject, "OnBackClicked");

        // If the story was completed when bound, nothing happens. Otherwise, a story completed
        // since then goes back, and a selected stage whose Completed flag flipped recenters.
        if (CorrStory != null && !_isCompletedWhenStart)
        {
            if (CorrStory.IsCompleted)
            {
                OnBackClicked();
            }
            else if (_isSelectedStageCompletedBefore != _selectedStage.Completed)
            {
                CenterOnStageInProgressing(true);
            }
        }
    }
    #endregion

    #region Public Api
    public void FillStageMap(StageMapCtrl smc)
    {
        CorrStory = smc.CorrStory;
        GlobalUtils.AddGameObjectChild(smc.gameObject, StageMap);

        CenterOnStageInProgressing(false);
    }

    public void OnStageSelected(Stage stage)
    {
        _selectedStage = stage;
        _isSelectedStageCompletedBefore = _selectedStage.Completed;

        CampaignController.Instance.EnterCompaign(stage);
    }
    #endregion

    #region Helper
    void OnBackClicked()
    {
        Reset();
        CampaignController.Instance.BackToStory();
    }

    void Reset()
    {
        _isCompletedWhenStart = false;
        _isSelectedStageCompletedBefore = false;
        _selectedStage = null;
        _corrStory = null;

        StageMap.RemoveChildren();

        // Centering moves both the panel and its clip offset, so both return to their Awake
        // values.
        ClippingPanel.transform.localPosition = _clippingPanelOrigi;
        Vector4 range = ClippingPanel.clipRange;
        range.x = 0;
        range.y = 0;
        ClippingPanel.clipRange = range;
    }

    void CenterOnStageInProgressing(bool animated)
    {
        List<StageController> stages = StageMap.GetComponentInChildren<StageMapCtrl>().Stages.Select(p => p.GetComponentInChildren<StageController>()).ToList();
        // When no stage is in progress, the last stage is used as the focus.
        StageController focusStageCtrl = stages.FirstOrDefault(s => s.CorrStage.Status == Stage.StageStatus.InProgressing);

        Matrix4x4 wToLocal = ClippingPanel.transform.worldToLocalMatrix;
        Vector3 posInClipping = wToLocal.MultiplyPoint3x4(focusStageCtrl == null ? stages[stages.Count-1].transform.position : focusStageCtrl.transform.position);

        // The focus position is moved into the panel's parent space. A zero result means it
        // already sits at the origin, so no move is needed.
        Vector2 pos = ClippingPanel.transform.localPosition + posInClipping;
        if (pos == Vector2.zero)
        {
            return;
        }

        // The panel offset that brings the focus to the origin is clamped per axis to the drag
        // limit. For example, with a panel at (0,0), a focus at (500,0) and a max x of 300, x
        // becomes -300.
        Vector3 cons = ClippingPanel.transform.localPosition - new Vector3(pos.x, pos.y);
        cons.x = Mathf.Abs(cons.x) > _maxOffset.x ? (cons.x > 0 ? _maxOffset.x : -_maxOffset.x) : cons.x;
        cons.y = Mathf.Abs(cons.y) > _maxOffset.y ? (cons.y > 0 ? _maxOffset.y : -_maxOffset.y) : cons.y;

        if (!animated)
        {
            Vector4 range = ClippingPanel.clipRange;
            // The clip center moves opposite to the panel, so the visible window stays put while
            // the content scrolls.
            range.x = -cons.x;
            range.y = -cons.y;
            ClippingPanel.clipRange = range;
            ClippingPanel.transform.localPosition = cons;
        }
        else
        {
            // SpringPanel eases the panel toward the same clamped offset, with strength 8.
            SpringPanel.Begin(ClippingPanel.gameObject, cons, 8.0f);
        }
    }
    #endregion
}
