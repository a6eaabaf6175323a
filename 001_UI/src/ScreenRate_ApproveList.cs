/*
 * Lays out the approve-list screen for each aspect ratio. Each ratio override sets the background
 * scale, the positions of the title, back button, list container and title row, and the clip range
 * of the container's panel. Taller ratios get a taller background and higher elements.
 */
using UnityEngine;

public class ScreenRate_ApproveList : ScreenRateHandler {
    public Transform TotalOffset;
    public Transform SpriteBgAll;
    public Transform Title;
    public Transform BackBtn;
    public Transform Container;
    public Transform TitleItem;

    protected override void On16x9Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 1000, 1);
        Title.localPosition = new Vector3(0.5f, 156f, 0);
        BackBtn.localPosition = new Vector3(307f, 464f, 0);
        Container.localPosition = new Vector3(0f, 261f, 0f);
        // NGUI's clipRange is center x, center y, width and height, so the list shows a 738 by 790
        // area centred 342 units below the container.
        Container.GetComponent<UIPanel>().clipRange = new Vector4(0f, -342f, 738f, 790f);
        TitleItem.localPosition = new Vector3(0f, 374f, 0f);
    }
    protected override void On5x3Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 920, 1);
        Title.localPosition = new Vector3(0.5f, 116, 0);
        BackBtn.localPosition = new Vector3(307, 424, 0);
        Container.localPosition = new Vector3(0f, 214f, 0);
        Container.GetComponent<UIPanel>().clipRange = new Vector4(0, -302, 738, 705);
        TitleItem.localPosition = new Vector3(0, 328, 0);
    }
    protected override void On3x2Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 825, 1);
        Title.localPosition = new Vector3(0.5f, 68, 0);
        BackBtn.localPosition = new Vector3(307, 376, 0);
        Container.localPosition = new Vector3(0, 170, 0);
        Container.GetComponent<UIPanel>().clipRange = new Vector4(0, -256, 738, 613);
        TitleItem.localPosition = new Vector3(0, 283, 0);
    }
    /// <summary>
    /// 4:3 changes nothing and keeps the prefab's own layout.
    /// </summary>
    protected override void On4x3Rate()
    {
    }
}
