/*
 * Lays out the blacksmith screen for the current aspect ratio by overriding ScreenRateHandler
 * hooks with fixed positions and scales. Taller ratios get a taller background and larger grid
 * rows: 16:9 uses background height 1000 with cells of 280, 5:3 uses 920 and 260, and 3:2 uses 825
 * and 240. The 4:3 hook changes nothing, so that ratio keeps whatever values the transforms
 * already have.
 */
using UnityEngine;

public class ScreenRate_Blacksmith : ScreenRateHandler
{
    public Transform TotalOffset;

    public Transform SpriteBgAll;
    public Transform TitleLabel;
    public Transform NameLine;
    public Transform Header1;
    public Transform SpriteBg1;
    public Transform SpriteLine1;
    public Transform PanelMain;
    public Transform PanelOffset;

    protected override void On16x9Rate()
    {
        SpriteBgAll.localScale = new Vector3(768f, 1000f, 5f);
        Header1.localPosition = new Vector3(0f, 345f, 0f);
        SpriteBg1.localPosition = new Vector3(-2f, 390f, 1f);
        SpriteBg1.localScale = new Vector3(740f, 180f, 1f);
        NameLine.localPosition = new Vector3(0f, 35f, 0f);
        SpriteLine1.localPosition = new Vector3(0f, 291f, -2f);
        PanelOffset.localPosition = new Vector3(-255f, 0f, 0f);
        // PanelOffset must carry a UIGrid; Reposition is called after changing cellHeight so its
        // children move to the new row spacing.
        UIGrid g = PanelOffset.GetComponent<UIGrid>();
        g.cellHeight = 280f;
        g.Reposition();
    }

    protected override void On5x3Rate()
    {
        SpriteBgAll.localScale = new Vector3(768f, 920f, 5f);
        Header1.localPosition = new Vector3(0f, 310f, 0f);
        SpriteBg1.localPosition = new Vector3(-2f, 358f, 1f);
        SpriteBg1.localScale = new Vector3(740f, 164f, 1f);
        NameLine.localPosition = new Vector3(0f, 30f, 0f);
        SpriteLine1.localPosition = new Vector3(0f, 265f, -2f);
        PanelOffset.localPosition = new Vector3(-252f, 24f, 0f);
        UIGrid g = PanelOffset.GetComponent<UIGrid>();
        g.cellHeight = 260f;
        g.Reposition();
    }

    protected override void On3x2Rate()
    {
        SpriteBgAll.localScale = new Vector3(768f, 825f, 5f);
        Header1.localPosition = new Vector3(0f, 293f, 0f);
        SpriteBg1.localPosition = new Vector3(-2f, 325f, 1f);
        SpriteBg1.localScale = new Vector3(740f, 136f, 1f);
        NameLine.localPosition = new Vector3(0f, 10f, 0f);
        SpriteLine1.localPosition = new Vector3(0f, 248f, -2f);
        PanelOffset.localPosition = new Vector3(-255f, 38f, 0f);
        UIGrid g = PanelOffset.GetComponent<UIGrid>();
        g.cellHeight = 240f;
        g.Reposition();
    }

    /// <summary>
    /// No adjustments here; the 4:3 layout relies entirely on the values already set on these
    /// transforms.
    /// </summary>
    protected override void On4x3Rate()
    { }
}
