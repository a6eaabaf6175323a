/*
 * Lays out the training hall screen for each aspect ratio. It moves the two header sections, their
 * backgrounds and dividers, and the main and scrolling panels. It also resizes the scroll panel's
 * clip area, so the visible list area matches the shorter background. The 4:3 hook leaves the
 * scene's layout as saved, and TotalOffset and TitleLabel are never changed.
 */
using UnityEngine;

public class ScreenRate_TranningHall : ScreenRateHandler
{
    public Transform TotalOffset;
    public Transform SpriteBgAll;
    public Transform TitleLabel;
    public Transform NameLine;

    public Transform Header1;
    public Transform SpriteBg1;
    public Transform SpriteLine1;

    public Transform Header2;
    public Transform SpriteBg2;
    public Transform SpriteLine2;

    public Transform PanelMain;
    public Transform PanelOffset;

    /// <summary>
    /// The tallest layout. The background is 1000 high and the second section background is 110
    /// high, against 100 for 5:3 and 92 for 3:2.
    /// </summary>
    protected override void On16x9Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 1000, 1);
        Header1.localPosition = new Vector3(6, 370, -2);
        SpriteBg1.localPosition = new Vector3(-2, 407, 0);
        SpriteBg1.localScale = new Vector3(730, 150, 1);
        SpriteLine1.localPosition = new Vector3(0, 325, 0);

        Header2.localPosition = new Vector3(-346, 285, 0);
        SpriteBg2.localPosition = new Vector3(-2, 262, 0);
        SpriteBg2.localScale = new Vector3(730, 110, 1);
        SpriteLine2.localPosition = new Vector3(0, 204, 0);

        NameLine.localPosition = new Vector3(0, 20, 0);

        PanelMain.localPosition = new Vector3(0, 90, 0);

        PanelOffset.localPosition = new Vector3(0, 27, -1);
        // NGUI clip range is centre x, centre y, width, height. Here the list shows 663 units
        // high, centred at y = -265, inside a panel moved to y = 27.
        PanelOffset.GetComponent<UIPanel>().clipRange = new Vector4(0, -265, 749, 663);
    }

    protected override void On5x3Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 920, 1);
        Header1.localPosition = new Vector3(6, 330, -2);
        SpriteBg1.localPosition = new Vector3(-2, 367, 0);
        SpriteBg1.localScale = new Vector3(730, 150, 1);
        SpriteLine1.localPosition = new Vector3(0, 284, 0);

        Header2.localPosition = new Vector3(-346, 238, 0);
        SpriteBg2.localPosition = new Vector3(-2, 225, 0);
        SpriteBg2.localScale = new Vector3(730, 100, 1);
        SpriteLine2.localPosition = new Vector3(0, 163, 0);

        NameLine.localPosition = new Vector3(0, 15, 0);
        PanelMain.localPosition = new Vector3(0, 75, 0);

        PanelOffset.localPosition = new Vector3(0, 4, -1);

        // The clip height drops to 585 and its centre to -225, so the visible list shortens by 78
        // units to match the 920-high background.
        PanelOffset.GetComponent<UIPanel>().clipRange = new Vector4(0, -225, 749, 585);
    }

    protected override void On3x2Rate()
    {
        // This ratio also shortens the first section background, to 130, unlike 5:3 and 16:9,
        // which both use 150.
        SpriteBgAll.localScale = new Vector3(768, 825, 1);
        Header1.localPosition = new Vector3(6, 300, -2);
        SpriteBg1.localPosition = new Vector3(-2, 330, 0);
        SpriteBg1.localScale = new Vector3(730, 130, 1);
        SpriteLine1.localPosition = new Vector3(0, 257, 0);

        Header2.localPosition = new Vector3(-346, 214, 0);
        SpriteBg2.localPosition = new Vector3(-2, 202, 0);
        SpriteBg2.localScale = new Vector3(730, 92, 1);
        SpriteLine2.localPosition = new Vector3(0, 146, 0);

        NameLine.localPosition = new Vector3(0, 10, 0);
        PanelMain.localPosition = new Vector3(0, 70, 0);

        PanelOffset.localPosition = new Vector3(0, -6, -1);

        // The smallest clip area: 525 high, centred at -194, with the panel moved down to y = -6.
        PanelOffset.GetComponent<UIPanel>().clipRange = new Vector4(0, -194, 749, 525);
    }

    protected override void On4x3Rate()
    {
    }
}
