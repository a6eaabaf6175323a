/*
 * Lays out the help screen for the current screen aspect ratio. The base handler calls one of the
 * four overrides. Each override sets the background height, the title height, the list position,
 * the table row padding and the clip rectangles of the list and detail panels, then re-spaces the
 * table. Heights shrink from 16:9 to 5:3 to 3:2, and the 4:3 case leaves the layout unchanged.
 */
using UnityEngine;

public class ScreenRate_Help : ScreenRateHandler
{

    public Transform SpriteBgAll;
    public Transform TitleBg;
    public Transform TitleLabel;
    public Transform ListPanel;
    public UITable Table;
    public Transform DetailPanel;
    public Transform TotalOffset;
    public Transform CornerBtn;
    #region implemented abstract members of ScreenRateHandler

    protected override void On16x9Rate()
    {
        // The background height follows the ratio: 1000 here, 920 for 5:3 and 825 for 3:2.
        SpriteBgAll.localScale = new Vector3(768, 1000, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0 , 5);

        // 用Target的offset往上移
        TitleBg.localPosition = new Vector3(0.5f, 470, -1);
        TitleLabel.localPosition = new Vector3(0, 470, -10);
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;

        ListPanel.localPosition = new Vector3(-360, 356, -2);
        Table.padding = new Vector2(0, 16);
        // Reposition must follow the padding change, or the rows keep their old spacing.
        Table.Reposition();
        UIPanel panel = ListPanel.GetComponent<UIPanel>();
        // The NGUI clip range is centre x, centre y, width, height. Centre x 360 offsets the
        // panel's local x of -360, so the clip area is centred on the parent.
        panel.clipRange = new Vector4(360, -380, 720,845);

        // The detail panel clip is the same for 16:9 and 5:3; only 3:2 shortens it, to 693.
        DetailPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, -5, 720, 847);
        CornerBtn.localPosition = new Vector3(303, 464, -6);

    }

    /// <summary>
    /// Same layout as 16:9 with a shorter background, the title at 431 and tighter padding of 12.
    /// </summary>
    protected override void On5x3Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 920, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        // 用Target的offset往上移
        TitleBg.localPosition = new Vector3(0.5f, 431, -1);
        TitleLabel.localPosition = new Vector3(0, 431, -10);
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;

        ListPanel.localPosition = new Vector3(-360, 385, -2);
        Table.padding = new Vector2(0, 12);
        Table.Reposition();
        UIPanel panel = ListPanel.GetComponent<UIPanel>();
        panel.clipRange = new Vector4(360, -405, 720, 787);

        DetailPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, -5, 720, 847);
        CornerBtn.localPosition = new Vector3(303, 424, -6);
    }

    /// <summary>
    /// The shortest layout: title at 384, padding 10 and list clip height 660.
    /// </summary>
    protected override void On3x2Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 825, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        // 用Target的offset往上移
        TitleBg.localPosition = new Vector3(0.5f, 384, -1);
        TitleLabel.localPosition = new Vector3(0, 384, -10);
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;

        ListPanel.localPosition = new Vector3(-360, 260, -2);
        Table.padding = new Vector2(0, 10);
        Table.Reposition();

        UIPanel panel = ListPanel.GetComponent<UIPanel>();
        panel.clipRange = new Vector4(360, -279, 720, 660);

        DetailPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, -5, 720, 693);

        CornerBtn.localPosition = new Vector3(303, 376, -6);
    }

    /// <summary>
    /// Nothing is set for 4:3, so whatever positions are already in place stay.
    /// </summary>
    protected override void On4x3Rate()
    {
    }
    #endregion
}
