/*
 * Lays out the backpack-items screen for each supported aspect ratio by overriding the
 * ScreenRateHandler hooks. Each ratio method sets the background scale, the shared page offset,
 * the positions of the navigation buttons, union rune info and item list, and the list panel's
 * clip rectangle. Taller ratios get a taller background and clip window. The 4x3 hook changes
 * nothing.
 */
using UnityEngine;
public class ScreenRate_BpItems : ScreenRateHandler
{
    public Transform SpriteBgAll;
    public Transform EquipListPanel;
    public Transform UnionRuneInfo;
    public Transform NavigationBtns;
    public Transform TotalOffset;

    protected override void On16x9Rate()
    {
        // The background height steps 1000 → 920 → 825 across 16x9, 5x3 and 3x2, and the elements
        // above the list move down with it.
        SpriteBgAll.localScale = new Vector3(768, 1000, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
        NavigationBtns.localPosition = new Vector3(-281, 470, -1);
        UnionRuneInfo.localPosition = new Vector3(0, 386, 0);
        EquipListPanel.localPosition = new Vector3(0, 340, -1);

        UIPanel panel = EquipListPanel.GetComponent<UIPanel>();
        // clipRange is (center x, center y, width, height) in the panel's own space, so moving the
        // panel above also moves the window. Its height goes 888 → 800 → 698 across the three
        // ratios.
        panel.clipRange = new Vector4(0, -375, 733, 888);
    }

    protected override void On5x3Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 920, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
        NavigationBtns.localPosition = new Vector3(-281, 430, -1);
        UnionRuneInfo.localPosition = new Vector3(0, 340, 0);
        EquipListPanel.localPosition = new Vector3(0, 294, -1);

        UIPanel panel = EquipListPanel.GetComponent<UIPanel>();
        panel.clipRange = new Vector4(0, -334, 733, 800);
    }

    protected override void On3x2Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 825, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
        NavigationBtns.localPosition = new Vector3(-281, 377, -1);
        UnionRuneInfo.localPosition = new Vector3(0, 293, 0);
        EquipListPanel.localPosition = new Vector3(0, 244, -1);

        UIPanel panel = EquipListPanel.GetComponent<UIPanel>();
        panel.clipRange = new Vector4(0, -286, 733, 698);
    }

    protected override void On4x3Rate()
    {
    }

}
