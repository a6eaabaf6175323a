/*
 * Applies a fixed layout to a tip popup's background, title, content and notice, and caps the
 * content at 11 lines. All four overrides set identical values, so every ratio below 1.8 gets the
 * same layout; ratios of 1.8 or more keep the prefab's layout.
 */
using UnityEngine;

public class ScreenRate_TipPopup : ScreenRateHandler
{
    /// <summary>
    /// All four transforms must be assigned, and Content must carry a UILabel, before Awake runs
    /// the chosen hook.
    /// </summary>
    public Transform Bg;
    public Transform Title;
    public Transform Content;
    public Transform Notice;

    protected override void On16x9Rate()
    {
        Bg.localScale = new Vector3(500, 640, 1);
        Title.localPosition = new Vector3(0, 260, -9);
        Content.localPosition = new Vector3(-188, 205, -10);
        var contentLabel = Content.GetComponent<UILabel>();
        // Limits the content label to 11 lines of text.
        contentLabel.maxLineCount = 11;
        Notice.localPosition = new Vector3(0, -260, -10);
        Notice.localScale = new Vector3(26, 26, 1);
    }

    protected override void On5x3Rate()
    {
        Bg.localScale = new Vector3(500, 640, 1);
        Title.localPosition = new Vector3(0, 260, -9);
        Content.localPosition = new Vector3(-188, 205, -10);
        var contentLabel = Content.GetComponent<UILabel>();
        contentLabel.maxLineCount = 11;
        Notice.localPosition = new Vector3(0, -260, -10);
        Notice.localScale = new Vector3(26, 26, 1);
    }

    protected override void On3x2Rate()
    {
        Bg.localScale = new Vector3(500, 640, 1);
        Title.localPosition = new Vector3(0, 260, -9);
        Content.localPosition = new Vector3(-188, 205, -10);
        var contentLabel = Content.GetComponent<UILabel>();
        contentLabel.maxLineCount = 11;
        Notice.localPosition = new Vector3(0, -260, -10);
        Notice.localScale = new Vector3(26, 26, 1);
    }

    protected override void On4x3Rate()
    {
        Bg.localScale = new Vector3(500, 640, 1);
        Title.localPosition = new Vector3(0, 260, -9);
        Content.localPosition = new Vector3(-188, 205, -10);
        var contentLabel = Content.GetComponent<UILabel>();
        contentLabel.maxLineCount = 11;
        Notice.localPosition = new Vector3(0, -260, -10);
        Notice.localScale = new Vector3(26, 26, 1);
    }
}
