/*
 * Positions the friends screen for each supported aspect ratio by overriding ScreenRateHandler's
 * per-ratio hooks with fixed local positions, scales and list clip sizes. Shorter ratios shrink
 * the background and clip height and pull the top and bottom elements toward the centre. The 4:3
 * hook changes nothing, so the scene's own layout stands.
 */
using UnityEngine;
using Common;

public class ScreenRate_Friends : ScreenRateHandler
{
    public Transform SpriteBgAll;
    public Transform NavigationBtns;
    public Transform BottomPanel;
    public Transform ListPanel;
    public Transform TotalOffset;
    public Transform BackToMainButton;

    protected override void On16x9Rate()
    {
        SpriteBgAll.localScale = new Vector3(768f, 1000f, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5f);
        BottomPanel.localPosition = new Vector3(20f, -433, 0);
        TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
        NavigationBtns.localPosition = new Vector3(-44, 435, 0);
        UIPanel panel = ListPanel.GetComponent<UIPanel>();
        // NGUI clip range is centre x, centre y, width, height; the visible list height is 788
        // here, against 690 for 5:3 and 614 for 3:2.
        panel.clipRange = new Vector4(360, 0, 733, 788);
        BackToMainButton.localPosition = new Vector3(307f, 464f, -2f);
    }

    protected override void On5x3Rate()
    {
        SpriteBgAll.localScale = new Vector3(768f, 920f, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5f);
        BottomPanel.localPosition = new Vector3(20f, -392, 0);
        TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
        NavigationBtns.localPosition = new Vector3(-44, 390, 0);
        UIPanel panel = ListPanel.GetComponent<UIPanel>();
        panel.clipRange = new Vector4(360, 0, 733, 690);
        BackToMainButton.localPosition = new Vector3(307, 424f, -2f);
    }
    protected override void On3x2Rate()
    {
        SpriteBgAll.localScale = new Vector3(768f, 825f, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5f);
        BottomPanel.localPosition = new Vector3(20f, -352, 0);
        TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
        NavigationBtns.localPosition = new Vector3(-44, 348, 0);
        UIPanel panel = ListPanel.GetComponent<UIPanel>();
        // Only this ratio moves the clip centre down, by 3 units.
        panel.clipRange = new Vector4(360, -3, 733, 614);
        BackToMainButton.localPosition = new Vector3(307, 377f, -2f);
    }
    protected override void On4x3Rate()
    {
        
    }
}
