/*
 * Places the welfare page's background, back button, navigation buttons and clipped content table
 * at fixed coordinates, one ScreenRateHandler override per screen aspect ratio. The 16:9, 5:3 and
 * 3:2 layouts differ mainly in height: the background is 1000, 920 and 825 tall and the clip
 * window 841, 770 and 710.
 */
using UnityEngine;

public class ScreenRate_WelfarePage : ScreenRateHandler {
    /// <summary>
    /// 全部背景
    /// </summary>
    public Transform SpriteBgAll;
    /// <summary>
    /// 按钮区
    /// </summary>
    public Transform NavigationBtns;
    /// <summary>
    /// 回退按钮
    /// </summary>
    public Transform BackBtn;

    public UIPanel ContentPanel;
    public UITable ContentTable;
    public Transform TotalOffset;

    protected override void On16x9Rate() {
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;

        SpriteBgAll.localScale = new Vector3(768, 1000, 1);
        // The background sits at a larger z than the buttons (5 against -2), so the buttons stay
        // in front of it.
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        BackBtn.localPosition = new Vector3(307, 463, -2);
        NavigationBtns.localPosition = new Vector3(-210, 443, -2);

        // clipRange is centre x, centre y, width and height. The window's top edge is 4 + 841/2 ≈
        // 424, and the table is placed at y 418, just under that edge. The same pattern holds for
        // 5:3 (389 against 384) and 3:2 (359 against 349).
        ContentPanel.clipRange = new Vector4(360, 4, 720, 841);
        ContentTable.gameObject.transform.localPosition = new Vector3(0, 418, 0);
    }

    protected override void On5x3Rate() {
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;

        SpriteBgAll.localScale = new Vector3(768, 920, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        BackBtn.localPosition = new Vector3(307, 424, -2);
        NavigationBtns.localPosition = new Vector3(-216, 410, -2);

        ContentPanel.clipRange = new Vector4(360, 4, 720, 770);
        ContentTable.gameObject.transform.localPosition = new Vector3(0, 384, 0);
    }

    protected override void On3x2Rate() {
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;

        SpriteBgAll.localScale = new Vector3(768, 825, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        BackBtn.localPosition = new Vector3(307, 376, -2);
        NavigationBtns.localPosition = new Vector3(-208, 360, -2);

        ContentPanel.clipRange = new Vector4(360, 4, 720, 710);
        ContentTable.gameObject.transform.localPosition = new Vector3(0, 349, 0);
    }

    /// <summary>
    /// Nothing is changed for 4:3, so the positions set in the scene remain.
    /// </summary>
    protected override void On4x3Rate() {
    }
}
