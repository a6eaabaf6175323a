/*
 * Sets the gold garden screen's layout for three screen ratios: background and title, the bottom
 * module and reward list backdrop, the bowl, a 3D camera's local position, and the reward grid's
 * row height. From 16x9 to 3x2 the bowl and bottom module move toward the center and the camera's
 * z grows from 715 to 756. The 4x3 override does nothing.
 */
using UnityEngine;

public class ScreenRate_GoldGarden:ScreenRateHandler
{
    public Transform SpriteBgAll;
    public Transform TitleLabel;
    public Transform TitleBg;
    public Transform Bowl;
    public Transform BottomModule;
    public Transform RwdList;
    public Transform RwdListBg;
    public Transform MiddleLine;
    public Transform Camera3D;
    public Transform TotalQuotaLabel;
    public UIGrid RewardListGrid;

    protected override void On16x9Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 990, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);

        TitleLabel.localPosition = new Vector3(0f, 452f + 1, -10);
        TitleBg.localPosition = new Vector3(0f, 450f + 1, 0);

        BottomModule.localPosition = new Vector3(0,-90,0);
        // Only the backdrop's height changes between ratios: 400, then 392, then 370.
        RwdListBg.localScale = new Vector3(556, 400, 0);
        RwdListBg.localPosition = new Vector3(0,0,0);
        MiddleLine.localPosition = new Vector3(0,-50,0);
        TotalQuotaLabel.localPosition = new Vector3(-272,418,0);

        Bowl.localPosition = new Vector3(0, 200,0);
        Camera3D.localPosition = new Vector3(0,786,715);
        RewardListGrid.cellHeight = 180;
        // Setting repositionNow asks the NGUI grid to lay out its children again on its next
        // update rather than at once, so the 180 cell height takes effect then.
        RewardListGrid.repositionNow = true;
    }

    protected override void On5x3Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 915, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);

        TitleLabel.localPosition = new Vector3(0f, 415f + 1, -10);
        TitleBg.localPosition = new Vector3(0f, 413f, 0);

        BottomModule.localPosition = new Vector3(0, -60, 0);
        RwdListBg.localScale = new Vector3(556, 392, 0);
        RwdListBg.localPosition = new Vector3(0, 0, 0);
        MiddleLine.localPosition = new Vector3(0, -33, 0);
        TotalQuotaLabel.localPosition = new Vector3(-272, 380, 0);

        Bowl.localPosition = new Vector3(0, 188, 0);
        Camera3D.localPosition = new Vector3(0, 786, 730);
        RewardListGrid.cellHeight = 180;
        RewardListGrid.repositionNow = true;
    }

    protected override void On3x2Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 810, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);

        TitleLabel.localPosition = new Vector3(0f, 364f, -10);
        TitleBg.localPosition = new Vector3(0f, 361f, 0);

        BottomModule.localPosition = new Vector3(0, -35, 0);
        RwdListBg.localScale = new Vector3(556, 370, 0);
        RwdListBg.localPosition = new Vector3(0, 10, 0);
        TotalQuotaLabel.localPosition = new Vector3(-272, 330, 0);

        Bowl.localPosition = new Vector3(0, 162, 0);
        Camera3D.localPosition = new Vector3(0, 786, 756);
        // Only the 3x2 branch moves RwdList, and it writes no MiddleLine position, so both keep
        // whatever value the scene or an earlier call gave them.
        RwdList.localPosition = new Vector3(-210, 117, 0);
        RewardListGrid.cellHeight = 180;
        RewardListGrid.repositionNow = true;
    }

    protected override void On4x3Rate()
    {
        
    }
}
