/*
 * Lays out a task screen for one screen shape at a time. Each override moves or scales the same
 * five referenced objects to fixed coordinates, so switching shape only means calling another
 * override. On4x3Rate changes nothing, which leaves every object where it already is.
 */
using UnityEngine;

public class ScreenRate_Task : ScreenRateHandler
{
    public Transform SpriteBgAll;
    public Transform TopPanel;
    public UIPanel panel;
    public Transform TotalOffset;
    public Transform BackToMainButton;

    /// <summary>
    /// This is the tallest layout: the background is 1000 high, the top bar sits at y 432, and the
    /// back button sits 31 above it at 463.
    /// </summary>
    protected override void On16x9Rate()
    {
        SpriteBgAll.localScale = new Vector3(768f, 1000f, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        TopPanel.localPosition = new Vector3(0, 432f, -2);

        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;

        panel.transform.localPosition = new Vector3(-360f, 85f, 0f);
        // NGUI clip ranges are centre x, centre y, width and height. A centre x of 360 offsets the
        // panel's x of -360, so the 720-wide clip is centred on x 0.
        panel.clipRange = new Vector4(360f, -123f, 720f, 860f);

        BackToMainButton.localPosition = new Vector3(307, 463, -2);
    }

    protected override void On5x3Rate()
    {
        SpriteBgAll.localScale = new Vector3(768f, 920f, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        TopPanel.localPosition = new Vector3(0, 395f, -2);

        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;

        panel.transform.localPosition = new Vector3(-360f, 50f, 0f);
        panel.clipRange = new Vector4(360f, -80f, 720f, 778f);

        BackToMainButton.localPosition = new Vector3(307, 424f, -2);
    }

    protected override void On3x2Rate()
    {
        SpriteBgAll.localScale = new Vector3(768f, 825, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        TopPanel.localPosition = new Vector3(0, 347f, -2);

        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;

        panel.transform.localPosition = new Vector3(-360f, 0f, 0f);
        panel.clipRange = new Vector4(360f, -35f, 720f, 675f);

        BackToMainButton.localPosition = new Vector3(307, 377f, -2);
    }

    protected override void On4x3Rate()
    {

    }
}
