/*
 * Positions and scales the parts of the equipment enhance screen for four screen aspect ratios by
 * overriding the ScreenRateHandler hooks with fixed values written into the assigned transforms.
 * Each hook first chooses the offset of the whole page. That offset is
 * Constants.DEFAULT_PAGE_OFFSET when MyArrayPage.Instance is null, and zero otherwise. The title
 * row, back button, equipment info and upgrade block then move down together as the hooks go from
 * 16:9 to shorter ratios, and the background height shrinks with them.
 */
using UnityEngine;
using UI;
using Common;

public class ScreenRate_EquipEnhance : ScreenRateHandler
{
    /// <summary>
    /// Root of the page; moving it shifts every child at once, so the other values here are
    /// relative to it.
    /// </summary>
    public Transform TotalOffset;
    public Transform SpriteBgAll;
    public Transform TitleLabel;
    public Transform TitleBg;
    public Transform BackButton;
    public Transform EquipInfo;
    public Transform Enhance;
    public Transform Upgrade;
   
    protected override void On16x9Rate()
    {
        // In this hook the MyArrayPage check decides only the page offset; every other value is
        // the same in both cases.
        if (MyArrayPage.Instance == null)
        {
            TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
        }
        else
        {
            TotalOffset.localPosition = Vector3.zero;
        }
        

        // The background is sized through localScale, 768 wide by 1000 tall; the other hooks keep
        // the width and only lower the height (920, 825, 800).
        SpriteBgAll.localScale = new Vector3(768, 1000, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        TitleLabel.localPosition = new Vector3(0, 471, -10);
        // Same height as TitleLabel but at z -5, so it sits behind the label at z -10.
        TitleBg.localPosition = new Vector3(0.5f, 471, -5);
        // The back button sits 8 units below the title row (471 - 463); the other hooks keep this
        // gap.
        BackButton.localPosition = new Vector3(305, 463, 0);
        EquipInfo.localPosition = new Vector3(-161, 250, 0);
        Upgrade.localPosition = new Vector3(0, -292, 0);
    }
    protected override void On5x3Rate()
    {
        if (MyArrayPage.Instance == null)
        {
            TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
        }
        else
        {
            TotalOffset.localPosition = Vector3.zero;
        }
      
        // SpriteBgAll's position is not set here, so it keeps whatever position it already had.
        SpriteBgAll.localScale = new Vector3(768, 920, 1);

        TitleLabel.localPosition = new Vector3(0, 430.5f, -10);
        TitleBg.localPosition = new Vector3(0.5f, 430.5f, -5);
        BackButton.localPosition = new Vector3(305, 424, 0);
        EquipInfo.localPosition = new Vector3(-161, 230, 0);
        Upgrade.localPosition = new Vector3(0, -270, 0);
    }
    /// <summary>
    /// 3:2 uses two full layouts: a compact one (background 825 tall) without a MyArrayPage
    /// instance, and values close to 5:3 (920 tall, title at 431) with one.
    /// </summary>
    protected override void On3x2Rate()
    {
        if (MyArrayPage.Instance == null)
        {
            TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
            SpriteBgAll.localScale = new Vector3(768, 825, 1);

            TitleLabel.localPosition = new Vector3(0, 383.5f, -10);
            TitleBg.localPosition = new Vector3(0.5f, 383.5f, -5);
            BackButton.localPosition = new Vector3(305, 376, 0);
            EquipInfo.localPosition = new Vector3(-161, 200, 0);
            Upgrade.localPosition = new Vector3(0, -240, 0);
        }
        else
        {
            TotalOffset.localPosition = Vector3.zero;
            SpriteBgAll.localScale = new Vector3(768, 920, 1);

            TitleLabel.localPosition = new Vector3(0, 431, -10);
            TitleBg.localPosition = new Vector3(0.5f, 431, -5);
            BackButton.localPosition = new Vector3(305, 423, 0);
            EquipInfo.localPosition = new Vector3(-161, 230, 0);
            Upgrade.localPosition = new Vector3(0, -268, 0);
        }
    }
    protected override void On4x3Rate()
    {
        if (MyArrayPage.Instance == null)
        {
        }
        else
        {
            TotalOffset.localPosition = Vector3.zero;
            SpriteBgAll.localScale = new Vector3(768, 800, 1);

            TitleLabel.localPosition = new Vector3(0, 371, -10);
            TitleBg.localPosition = new Vector3(0.5f, 371, -5);
            BackButton.localPosition = new Vector3(305, 363, 0);
            EquipInfo.localPosition = new Vector3(-161, 210, 0);
            Upgrade.localPosition = new Vector3(0, -228, 0);
        }
     }
}
