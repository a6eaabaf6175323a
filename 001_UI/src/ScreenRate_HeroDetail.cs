/*
 * Lays out the hero detail panels for several screen ratios by overriding ScreenRateHandler's
 * per-ratio hooks with hard-coded local positions, scales and grid cell heights. Each hook writes
 * absolute values, so its result does not depend on an earlier hook, except for fields it leaves
 * alone. On3x2Rate does not set the grid positions, and On4x3Rate changes nothing at all.
 */
using UnityEngine;

public class ScreenRate_HeroDetail : ScreenRateHandler
{
    public Transform SpriteBg;
    public Transform BackButton;

    public Transform HeroImg;
    public Transform HeroSummary;
    public Transform CurrentSkillPanel;
    public Transform DescPanel;
    public Transform ArraySFX;
    public Transform BtnHire;
    /// <summary>
    /// Shifts everything under it down as a whole: y is -53 in the 16x9 and 5x3 layouts and -4 in
    /// the 3x2 layout.
    /// </summary>
    public Transform TotalOffset;

    /// <summary>
    /// Grids whose cellHeight changes per ratio; each change is followed by Reposition so the
    /// children are laid out again with the new spacing.
    /// </summary>
    public UIGrid GridMain;
    public UIGrid GridExtra;

    protected override void On16x9Rate()
    {
        // Unit scale shared by the panels that keep their authored size.
        Vector3 vecScale = new Vector3(1,1,1);

        //background
        SpriteBg.localPosition = new Vector3(0,0,5);
        SpriteBg.localScale = new Vector3(768,1013,1);
        //close button
        BackButton.localPosition = new Vector3(305,470,0);
        //summary panel & desc panel
        HeroSummary.localPosition = new Vector3(46,395+3,-1);
        HeroSummary.localScale = vecScale;
        // The offsets written as sums resolve to x 127, y -165 here; HeroSummary above sits at y
        // 398.
        DescPanel.localPosition = new Vector3(140-13,-160-5,0);
        DescPanel.localScale = new Vector3(1,1,1);

        ArraySFX.localPosition = new Vector3(190,77,0);
        ArraySFX.localScale = vecScale;
        //hero image
        HeroImg.localPosition = new Vector3(-203,-25,0);
        HeroImg.localScale = new Vector3(1.1f,1.1f,1);
        //skills

        CurrentSkillPanel.localPosition = new Vector3(-233,-164,0);
        CurrentSkillPanel.localScale = vecScale;

        BtnHire.localPosition = new Vector3(-180,-80,0);

        GridMain.transform.localPosition = new Vector3(160,-61,0);
        GridExtra.transform.localPosition = new Vector3(-18,-61,0);
        // Rows are 60 units tall in this layout, versus 50 in the other two ratios that set a
        // height.
        GridMain.cellHeight = 60;
        GridExtra.cellHeight = 60;
        // Reposition comes after the cellHeight change so the new row height is applied.
        GridMain.Reposition();
        GridExtra.Reposition();

        TotalOffset.localPosition = new Vector3(0,-53,0);
    }

    protected override void On5x3Rate()
    {
        Vector3 vecScale = new Vector3(1, 1, 1);

        //background
        SpriteBg.localPosition = new Vector3(0, 20, 5);
        // The background is shorter than in the 16x9 layout (953 against 1013) and raised by 20
        // units.
        SpriteBg.localScale = new Vector3(768, 953, 1);
        //close button
        BackButton.localPosition = new Vector3(305, 460, 0);
        //summary panel & desc panel
        HeroSummary.localPosition = new Vector3(48, 395+3, -1);
        HeroSummary.localScale = vecScale;
        DescPanel.localPosition = new Vector3(138, -116, 0);
        DescPanel.localScale = new Vector3(1, 1, 1);

        ArraySFX.localPosition = new Vector3(192,130,0);
        ArraySFX.localScale = vecScale;

        //hero image
        HeroImg.localPosition = new Vector3(-205, -23, 0);
        HeroImg.localScale = new Vector3(1.1f,1.1f,1);
        //skills
        
        CurrentSkillPanel.localPosition = new Vector3(-233, -116, 0);
        CurrentSkillPanel.localScale = vecScale;

        BtnHire.localPosition = new Vector3(-180, -60, 0);

        GridMain.transform.localPosition = new Vector3(160, -54, 0);
        GridExtra.transform.localPosition = new Vector3(-18, -54, 0);
        GridMain.cellHeight = 50;
        GridExtra.cellHeight = 50;
        GridMain.Reposition();
        GridExtra.Reposition();

        TotalOffset.localPosition = new Vector3(0, -53, 0);
    }

    protected override void On3x2Rate()
    {
        Vector3 vecScale = new Vector3(1, 1, 1);

        //background
        SpriteBg.localPosition = new Vector3(0, 20, 5);
        SpriteBg.localScale = new Vector3(768, 953, 1);
        //close button
        BackButton.localPosition = new Vector3(305, 460, 0);
        //summary panel & desc panel
        HeroSummary.localPosition = new Vector3(55, 386, -1);
        HeroSummary.localScale = vecScale;
        DescPanel.localPosition = new Vector3(138, -123, 0);
        DescPanel.localScale = vecScale;

        ArraySFX.localPosition = new Vector3(194,121,0);
        ArraySFX.localScale = vecScale;

        //hero image
        HeroImg.localPosition = new Vector3(-200, -24, 0);
        HeroImg.localScale = new Vector3(1.1f, 1.1f, 1);
        //skills

        CurrentSkillPanel.localPosition = new Vector3(-233, -123, 0);
        CurrentSkillPanel.localScale = vecScale;

        // -175+3 resolves to x -172.
        BtnHire.localPosition = new Vector3(-175+3, -65, 0);

        // Grid positions are not set in this ratio, so GridMain and GridExtra keep their current
        // local positions and only the row height changes.
        GridMain.cellHeight = 50;
        GridExtra.cellHeight = 50;
        GridMain.Reposition();
        GridExtra.Reposition();

        // Much smaller downward shift than the -53 used by the other two layouts.
        TotalOffset.localPosition = new Vector3(0, -4, 0);
    }
    /// <summary>
    /// Empty override: no transform is touched in this ratio.
    /// </summary>
    protected override void On4x3Rate()
    {
    }
}
