/*
 * Lays out the campaign page for several screen aspect ratios by overriding ScreenRateHandler's
 * per-ratio hooks. Each hook moves the page offset, sets the background border height, places the
 * corner button, and sets the clipping and scale of the stage and story scroll panels. The lower
 * the ratio in this set, the shorter the background and clip area and the smaller the content
 * scale. The 4:3 hook changes nothing.
 */
using UnityEngine;

public class ScreenRate_Campaign : ScreenRateHandler
{
    const float ORIGINAL_SCROLL_PANEL_Y_WIDTH = 955;

    const float ORIGINAL_BG_H = 1000;
    /// <summary>
    /// ORIGINAL_BG_Y works out to 500 and ORIGINAL_CORNER_Y to 464, the corner's height in the
    /// full-size layout.
    /// </summary>
    const float ORIGINAL_BG_Y = ORIGINAL_BG_H / 2;

    const float ORIGINAL_CORNER_X = 303;
    const float ORIGINAL_CORNER_Y = ORIGINAL_BG_Y - 36;

    public Transform SpriteBgBorder;
    public Transform CornerBtn;
    public Transform TotalOffset;
    
    public Transform StageScrollPanel;
    public Transform StageDraggable;

    public Transform StoryScrollPanel;
    public Transform StoryGrid;
    public Transform StoryPanel;

    protected override void On16x9Rate()
    {
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;

        SpriteBgBorder.localScale = new Vector3(768, ORIGINAL_BG_H, 1);
        SpriteBgBorder.localPosition = new Vector3(0, 0, 6);

        CornerBtn.localPosition = new Vector3(ORIGINAL_CORNER_X, ORIGINAL_CORNER_Y, -6);

        const float xRatio = 1.36f;

        // clipRange holds center x, center y, width and height. The height is 957 here, against
        // 885 for 5:3 and 785 for 3:2.
        StageScrollPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 2, 734, ORIGINAL_SCROLL_PANEL_Y_WIDTH + 2);
        StageScrollPanel.GetComponent<UIDraggablePanel>().maxClippingOffset =
            new Vector2(730, 0);
        // The content is scaled uniformly by 1.36 here, against 1.25 for 5:3 and 1.16 for 3:2.
        StageDraggable.localScale = new Vector3(xRatio, xRatio, xRatio);

        StoryScrollPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 2, 734, ORIGINAL_SCROLL_PANEL_Y_WIDTH + 2);
        StoryGrid.localScale = new Vector3(xRatio, xRatio, xRatio);
    }

    protected override void On5x3Rate()
    {
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;

        SpriteBgBorder.localScale = new Vector3(768, ORIGINAL_BG_H - 80, 1);
        SpriteBgBorder.localPosition = new Vector3(0, 0, 6);

        // The background shrinks by 80 to 920, and the corner button drops by half that amount,
        // 40, to 424.
        CornerBtn.localPosition = new Vector3(ORIGINAL_CORNER_X, ORIGINAL_CORNER_Y - 40, -6);

        const float xRatio = 1.25f;

        StageScrollPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 733, ORIGINAL_SCROLL_PANEL_Y_WIDTH - 70);
        StageScrollPanel.GetComponent<UIDraggablePanel>().maxClippingOffset =
            new Vector2(644, 0);
        StageDraggable.localScale = new Vector3(xRatio, xRatio, xRatio);

        StoryScrollPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 3, 733, ORIGINAL_SCROLL_PANEL_Y_WIDTH - 70);
        StoryGrid.localScale = new Vector3(xRatio, xRatio, xRatio);
    }

    protected override void On3x2Rate()
    {
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;

        SpriteBgBorder.localScale = new Vector3(768, ORIGINAL_BG_H - 175, 1);
        SpriteBgBorder.localPosition = new Vector3(0, 0, 6);

        // The background shrinks by 175 to 825, and the corner button drops to 376.
        CornerBtn.localPosition = new Vector3(ORIGINAL_CORNER_X, ORIGINAL_CORNER_Y - 88, -6);

        const float xRatio = 1.16f;

        StageScrollPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 734, ORIGINAL_SCROLL_PANEL_Y_WIDTH - 170);
        StageScrollPanel.GetComponent<UIDraggablePanel>().maxClippingOffset =
            new Vector2(575, 0);
        StageDraggable.localScale = new Vector3(xRatio, xRatio, xRatio);

        StoryScrollPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 734, ORIGINAL_SCROLL_PANEL_Y_WIDTH - 170);
        StoryGrid.localScale = new Vector3(xRatio, xRatio, xRatio);
    }

    /// <summary>
    /// Leaves every transform and panel untouched, so whatever values those objects already have
    /// stay in place.
    /// </summary>
    protected override void On4x3Rate() { }
}
