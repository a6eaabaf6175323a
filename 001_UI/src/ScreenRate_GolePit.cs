/*
 * Lays out the gold mine screen for each aspect ratio through ScreenRateHandler's per-ratio
 * overrides, writing hard-coded local positions and scales for the background, title, section
 * blocks, divider lines, text backgrounds and alchemy panel. The background heights of 1000, 920
 * and 825 match those the friends screen uses for the same ratios. The three filled branches set
 * the same transforms, except that only the 16:9 and 5:3 branches switch Line1 and TxtBg2 on; the
 * 4:3 hook changes nothing.
 */
using UnityEngine;
using Common;

public class ScreenRate_GolePit : ScreenRateHandler
{
    /// <summary>
    /// Each field is a scene object assigned in the inspector; all are used without null checks, so
    /// an unassigned one throws when its ratio branch runs.
    /// </summary>
    public Transform TotalOffset;
    public Transform SpriteBg;
    public Transform TitleLabel;
    public Transform TitleBg;
    public Transform Header;
    public Transform Middle1;
    public Transform Middle2;
    public Transform Bottom;
    public Transform ConNameLine;
    public Transform Line1;
    public Transform Line2;
    public Transform Line3;
    public Transform TxtBg1;
    public Transform TxtBg2;
    public Transform TxtBg3;
    public Transform AlchemyBg;
    public Transform AlchemyItem1;
    public Transform AlchemyItem2;
    public Transform AlchemyItem3;
    public Transform AlchemyItem4;
    public Transform AlchemyBtn;

    protected override void On16x9Rate()
    {
        TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
        // The background x scale stays 768 in every ratio; only its height follows the screen.
        SpriteBg.localScale = new Vector3(768, 1000f, 1);
        TitleLabel.localPosition = new Vector3(0f, 83,0);
        TitleLabel.localScale = new Vector3(60f, 60f, 1);
        ConNameLine.localPosition = new Vector3(0f, 30,0);
        Header.localPosition = new Vector3(0f, 340f, 0);
        Middle1.localPosition = new Vector3(0f, 203, 0);
        Middle2.localPosition = new Vector3(0f, 65, 0);
        Bottom.localPosition = new Vector3(0f, -112, 0);
        // Turned on explicitly here and in 5:3; the 3:2 branch leaves the active state as it was.
        Line1.gameObject.SetActive(true);
        Line1.localPosition = new Vector3(0f, 275f, 0);
        Line2.localPosition = new Vector3(0f, 135, 0);
        Line3.localPosition = new Vector3(0f, -10, 0);
        TitleBg.localPosition = new Vector3(0.5f, -31f, -5f);
        TxtBg1.localPosition = new Vector3(-3, 382, 0);
        // Text background sizes are set through localScale: 732 wide in all ratios, with heights
        // varying per section.
        TxtBg1.localScale = new Vector3(732, 192, 1);
        TxtBg2.gameObject.SetActive(true);
        TxtBg2.localPosition = new Vector3(-3, 205, 0);
        TxtBg2.localScale = new Vector3(732, 122, 1);
        TxtBg3.localPosition = new Vector3(-3, 65f, 0);
        TxtBg3.localScale = new Vector3(732, 124, 1);
        AlchemyBg.localScale = new Vector3(664f, 350f, 1);
        AlchemyBg.localPosition = new Vector3(-2f, -161f, 0);
        // Alchemy rows sit at 40, 20, 0 and -25 here; the 5:3 and 3:2 branches move each one 20
        // units lower.
        AlchemyItem1.localPosition = new Vector3(0, 40f, 0);
        AlchemyItem2.localPosition = new Vector3(0, 20, 0);
        AlchemyItem3.localPosition = new Vector3(0, 0, 0);
        AlchemyItem4.localPosition = new Vector3(0, -25f, 0);
        // The button x stays 189 in every ratio; y moves from -155 here to -175 in the shorter
        // ratios.
        AlchemyBtn.localPosition = new Vector3(189, -155f, 0);
    }

    protected override void On5x3Rate()
    {
        TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
        SpriteBg.localScale = new Vector3(768, 920f, 1);
        TitleLabel.localPosition = new Vector3(0f, 54, 0);
        TitleLabel.localScale = new Vector3(60f, 60f, 1);
        ConNameLine.localPosition = new Vector3(0f, 20, 0);
        // The header drops from 340 in 16:9 to 315 here and 290 in 3:2, following the shorter
        // background.
        Header.localPosition = new Vector3(0f, 315f, 0);
        Middle1.localPosition = new Vector3(0f, 204, 0);
        Middle2.localPosition = new Vector3(0f, 65, 0);
        Bottom.localPosition = new Vector3(0f, -82, 0);
        Line1.gameObject.SetActive(true);
        Line1.localPosition = new Vector3(0f, 250f, 0);
        Line2.localPosition = new Vector3(0f, 155, 0);
        Line3.localPosition = new Vector3(0f, -10, 0);
        TitleBg.localPosition = new Vector3(0.5f, -31f, -5f);
        TxtBg1.localPosition = new Vector3(-3, 350, 0);
        TxtBg1.localScale = new Vector3(732, 185, 1);
        TxtBg2.gameObject.SetActive(true);
        TxtBg2.localPosition = new Vector3(-3, 203, 0);
        TxtBg2.localScale = new Vector3(732, 79, 1);
        TxtBg3.localPosition = new Vector3(-3, 73f, 0);
        TxtBg3.localScale = new Vector3(732, 145, 1);
        AlchemyBg.localScale = new Vector3(664f, 310f, 1);
        AlchemyBg.localPosition = new Vector3(-2f, -171f, 0);
        AlchemyItem1.localPosition = new Vector3(0, 20f, 0);
        AlchemyItem2.localPosition = new Vector3(0, 0, 0);
        AlchemyItem3.localPosition = new Vector3(0, -20, 0);
        AlchemyItem4.localPosition = new Vector3(0, -45f, 0);
        AlchemyBtn.localPosition = new Vector3(189, -175f, 0);
    }
    protected override void On3x2Rate()
    {
        TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
        SpriteBg.localScale = new Vector3(768, 825f, 1);
        TitleLabel.localPosition = new Vector3(0f, 34, 0);
        TitleLabel.localScale = new Vector3(60f, 60f, 1);
        ConNameLine.localPosition = new Vector3(0f, 13, 0);
        Header.localPosition = new Vector3(0f, 290f, 0);
        // Only this ratio shifts Middle1 and Middle2 sideways, by 4 and 3 units.
        Middle1.localPosition = new Vector3(4f, 230, 0);
        Middle2.localPosition = new Vector3(3f, 100, 0);
        Bottom.localPosition = new Vector3(0f, -40, 0);
        Line1.localPosition = new Vector3(0f, 250f, 0);
        Line2.localPosition = new Vector3(0f, 190, 0);
        Line3.localPosition = new Vector3(0f, 13, 0);
        TitleBg.localPosition = new Vector3(0.5f, -8, -5f);
        TxtBg1.localPosition = new Vector3(-3, 296, 0);
        TxtBg1.localScale = new Vector3(732, 192, 1);
        // In this ratio TxtBg2 and TxtBg3 get nearly the same position and the same scale.
        TxtBg2.localPosition = new Vector3(-3, 104, 0);
        TxtBg2.localScale = new Vector3(732, 158, 1);
        TxtBg3.localPosition = new Vector3(-3, 103f, 0);
        TxtBg3.localScale = new Vector3(732, 158, 1);
        AlchemyBg.localScale = new Vector3(664f, 300f, 1);
        AlchemyBg.localPosition = new Vector3(-2f, -178f, 0);
        AlchemyItem1.localPosition = new Vector3(0, 20f, 0);
        AlchemyItem2.localPosition = new Vector3(0, 0, 0);
        AlchemyItem3.localPosition = new Vector3(0, -20, 0);
        AlchemyItem4.localPosition = new Vector3(0, -45f, 0);
        AlchemyBtn.localPosition = new Vector3(189, -175f, 0);
    }

    /// <summary>
    /// Left empty, so on 4:3 the transforms keep the positions set in the scene.
    /// </summary>
    protected override void On4x3Rate()
    {
        
    }
}
