/*
 * Lays out the equip panel for the screen shape chosen by the ScreenRateHandler base. Each
 * override places the background, title, back button and overall offset. It also gives the
 * EquipList component its starting position and two clipping rectangles.
 */
using Common;
using UnityEngine;

public class ScreenRate_EquipPanel : ScreenRateHandler
{
    public Transform SpriteBgAll;
    public Transform TitleLabel;
    public Transform TitleBg;
    public Transform BackButton;
    public Transform EquipList;
    public Transform TotalOffset;
    /// <summary>
    /// The 16:9 layout uses a taller background (1000 against 920) and raises the title from 430 to
    /// 471, with the list origin and clipping areas enlarged to match.
    /// </summary>
    protected override void On16x9Rate()
    {
        TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
        // 全面屏;
        this.SpriteBgAll.localScale = new Vector3(768f, 1000f, 1f);
        this.SpriteBgAll.localPosition = new Vector3(0f, 0f, 5f);
        this.TitleLabel.localPosition = new Vector3(0.0f, 471f, -10f);
        this.TitleBg.localPosition = new Vector3(0.5f, 471f, -9f);
        this.BackButton.localPosition = new Vector3(305f, 463f, 0.0f);
        var cmp = this.EquipList.GetComponent<EquipList>();

        cmp.currOrigentPos = new Vector3(0f, 343f, 0f);
        cmp.EquipListClippingFull = new Vector4(0f, -378f, 728f, 879f);
        cmp.EquipListClippingBottom = new Vector4(0f, -260f, 728f, 640f);
    }

    /// <summary>
    /// 5:3 reuses the 3:2 layout and adds the default page offset, which On3x2Rate itself never
    /// sets.
    /// </summary>
    protected override void On5x3Rate()
    {
        this.On3x2Rate();
        TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
    }

    protected override void On3x2Rate()
    {
        // 默认看和全面屏;
        this.SpriteBgAll.localScale = new Vector3(768f, 920f, 1f);
        this.SpriteBgAll.localPosition = new Vector3(0f, 0f, 5f);
        this.TitleLabel.localPosition = new Vector3(0.0f, 430f, -10f);
        this.TitleBg.localPosition = new Vector3(0.5f, 430f, -9f);
        this.BackButton.localPosition = new Vector3(305f, 423f, 0.0f);
        var cmp = this.EquipList.GetComponent<EquipList>();
        cmp.currOrigentPos = new Vector3(0f, 306f, 0f);
        cmp.EquipListClippingFull = new Vector4(0f, -339f, 728f, 800f);
        cmp.EquipListClippingBottom = new Vector4(0f, -216f, 728f, 556f);
    }

    /// <summary>
    /// 4:3 moves only the offset and the title. Background, back button and list settings keep
    /// whatever values they already had.
    /// </summary>
    protected override void On4x3Rate()
    {
        this.TotalOffset.localPosition = new Vector3(0, 10, 0);
        this.TitleLabel.localPosition = new Vector3(0.0f, 371f, -10f);
        this.TitleBg.localPosition = new Vector3(0.5f, 371f, -9f);
    }
}
