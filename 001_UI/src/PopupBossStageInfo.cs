/*
 * Boss-stage popup built on the normal stage popup; after its setup it hides the sweep button and
 * adds reward cells when the stage has any.
 */
using PopupWindows;

/// <summary>
/// 首领关卡弹窗: 同普通关卡弹窗, 另列出关卡奖励物品, 不能扫荡.
/// </summary>
public class PopupBossStageInfo : PopupNormalStageInfo
{
    public UIGrid RewardGrid;
    public RewardItemCell RewardItemTemplate;

    protected override void Start()
    {
        base.Start();
        GoAutoBtn.gameObject.SetActive(false);
        // A stage without reward items leaves the grid empty.
        if (CorrStage.RewardItems != null)
        {
            RewardItemCell.AddTo(RewardGrid, RewardItemTemplate, CorrStage.RewardItems);
        }
    }
}
