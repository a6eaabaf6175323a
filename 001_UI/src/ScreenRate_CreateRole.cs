/*
 * Sets positions, scales and clipping for the role creation screen per aspect ratio, through the
 * ScreenRateHandler hooks. The 16:9 and 5:3 layouts scale the role area to 1.2 and also reset its
 * clip range and the progress dots. The 3:2 layout scales to 1.1 and moves only the title, role
 * area, description and next button. 4:3 leaves the scene's layout unchanged.
 */
using UnityEngine;

public class ScreenRate_CreateRole : ScreenRateHandler
{
    public Transform Title;
    public Transform RolesInfo;
    public Transform RolePanel;
    public Transform NextBtn;
    public Transform RoleDesc;
    public Transform Progress;

    override protected void On16x9Rate()
    {
        Title.localPosition = new Vector3(0.5f, 420, -1);
        RolesInfo.localScale = Vector3.one * 1.2f;
        RolesInfo.localPosition = new Vector3(-404, 48, 0);
        // An NGUI clip range is center x, center y, width and height, so this shows a 630 by 650
        // region centered at (334, -125).
        RolesInfo.GetComponent<UIPanel>().clipRange = new Vector4(334, -125, 630, 650);
        RoleDesc.localPosition = new Vector3(336, -394, 0);
        Progress.localPosition = new Vector3(300, -330, 0);
        NextBtn.localPosition = new Vector3(0, -555, 0);
    }

    override protected void On5x3Rate()
    {
        Title.localPosition = new Vector3(0.5f, 400, -1);
        RolesInfo.localScale = Vector3.one * 1.2f;
        RolesInfo.localPosition = new Vector3(-404, 36, 0);
        RolesInfo.GetComponent<UIPanel>().clipRange = new Vector4(340, -125, 630, 650);
        RoleDesc.localPosition = new Vector3(338, -394, 0);
        Progress.localPosition = new Vector3(300, -330, 0);
        NextBtn.localPosition = new Vector3(0, -555, 0);
    }

    override protected void On3x2Rate()
    {
        Title.localPosition = new Vector3(0.5f, 360, -1);
        // The 3:2 layout keeps the existing clip range and progress position.
        RolesInfo.localScale = Vector3.one * 1.1f;
        RolesInfo.localPosition = new Vector3(-404, 44, 0);
        RoleDesc.localPosition = new Vector3(375, -397, 0);
        NextBtn.localPosition = new Vector3(0, -521, 0);
    }

    /// <summary>
    /// Empty, so the 4:3 layout is whatever the scene defines.
    /// </summary>
    override protected void On4x3Rate()
    {

    }
}
