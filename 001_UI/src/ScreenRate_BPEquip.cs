/*
 * Lays out the equipment backpack page for several screen aspect ratios by overriding the base
 * handler's per-ratio hooks. Each filled hook sets the background height, the page offset, and the
 * positions of the navigation buttons, summary block and equipment list. It then sets the list
 * panel's clip range so scrolled rows are cut to the visible area. The 4:3 hook changes nothing.
 */
using UnityEngine;
using Common;


public class ScreenRate_BPEquip : ScreenRateHandler
{
    public Transform SpriteBgAll;
    public Transform EquipListPanel;
    public Transform SummaryInfo;
    public Transform NavigationBtns;
    public Transform TotalOffset;

    protected override void On16x9Rate()
    {
        this.SpriteBgAll.localScale = new Vector3(768, 1000, 1);
        this.SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        this.TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
        this.NavigationBtns.localPosition = new Vector3(-241, 438, -1);
        this.SummaryInfo.localPosition = new Vector3(0, 325, 0);
        this.EquipListPanel.localPosition = new Vector3(-363, 263, -1);

        var panel = this.EquipListPanel.GetComponent<UIPanel>();
        // In NGUI, clipRange is (centerX, centerY, width, height). Here that gives a 733 by 739
        // window centered at y -366, spanning roughly y 3.5 down to y -735.5 inside the list
        // panel.
        panel.clipRange = new Vector4(360, -366, 733, 739);
    }

    protected override void On5x3Rate()
    {
        this.SpriteBgAll.localScale = new Vector3(768, 920, 1);
        this.SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        this.TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
        this.NavigationBtns.localPosition = new Vector3(-241, 393, -1);
        this.SummaryInfo.localPosition = new Vector3(0, 281, 0);
        this.EquipListPanel.localPosition = new Vector3(-363, 215, -1);

        var panel = this.EquipListPanel.GetComponent<UIPanel>();
        // The clip height shrinks with the background, from 739 at 16:9 to 652 here and 586 at
        // 3:2, so the list always ends inside the shorter page.
        panel.clipRange = new Vector4(360, -317, 733, 652);
    }

    protected override void On3x2Rate()
    {
        this.SpriteBgAll.localScale = new Vector3(768, 825, 1);
        this.SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        this.TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
        this.NavigationBtns.localPosition = new Vector3(-241, 357, -1);
        this.SummaryInfo.localPosition = new Vector3(0, 251, 0);
        this.EquipListPanel.localPosition = new Vector3(-363, 198, -1);

        var panel = this.EquipListPanel.GetComponent<UIPanel>();
        panel.clipRange = new Vector4(360, -290, 733, 586);
    }
    
    protected override void On4x3Rate()
    {
    }
}
