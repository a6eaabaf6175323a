/*
 * Lays out the equipment mount screen per aspect ratio in the same way as the enhance screen: a
 * page offset chosen by whether MyArrayPage.Instance is null, a background whose height shrinks on
 * shorter screens, and a shared title row and equipment info. The mount info block moves from y
 * -143 on 16:9 up to -70 on 4:3. Values are fixed numbers written straight into the assigned
 * transforms.
 */
using UnityEngine;

public class ScreenRate_EquipMount : ScreenRateHandler
{
    /// <summary>
    /// Root of the page; the other positions are relative to it.
    /// </summary>
    public Transform TotalOffset;
    public Transform SpriteBgAll;
    public Transform TitleLabel;
    public Transform TitleBg;
    public Transform BackButton;
    public Transform EquipInfo;
    public Transform MountInfo;
    protected override void On16x9Rate()
    {
        if (MyArrayPage.Instance == null)
        {
            TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
        }
        else
        {
            TotalOffset.localPosition = Vector3.zero;
        }


        // Background is sized through localScale, 768 wide by 1000 tall; shorter ratios reduce
        // only the height.
        SpriteBgAll.localScale = new Vector3(768, 1000, 1);
        SpriteBgAll.localPosition = new Vector3(0, 0, 5);

        TitleLabel.localPosition = new Vector3(0, 471, -10);
        TitleBg.localPosition = new Vector3(0.5f, 471, -5);
        BackButton.localPosition = new Vector3(305, 463, 0);
        EquipInfo.localPosition = new Vector3(-161, 250, 0);

        // MountInfo sits at z -1, in front of the background at z 5.
        MountInfo.localPosition = new Vector3(-3, -143, -1);
    }
    protected override void On5x3Rate()
    {
        if (MyArrayPage.Instance == null)
        {
            TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
        }
        else
        {
            TotalOffset.localPosition = Vector3.zero;
        }

        // SpriteBgAll's position is not reset here, so it keeps its earlier position.
        SpriteBgAll.localScale = new Vector3(768, 920, 1);

        TitleLabel.localPosition = new Vector3(0, 430.5f, -10);
        TitleBg.localPosition = new Vector3(0.5f, 430.5f, -5);
        BackButton.localPosition = new Vector3(305, 424, 0);
        EquipInfo.localPosition = new Vector3(-161, 230, 0);

        MountInfo.localPosition = new Vector3(-3, -107, -1);
    }
    protected override void On3x2Rate()
    {
        // Without a MyArrayPage instance, 3:2 uses a compact layout: background 825 tall and mount
        // info at y -85.
        if (MyArrayPage.Instance == null)
        {
            TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
            SpriteBgAll.localScale = new Vector3(768, 825, 1);

            TitleLabel.localPosition = new Vector3(0, 383.5f, -10);
            TitleBg.localPosition = new Vector3(0.5f, 383.5f, -5);
            BackButton.localPosition = new Vector3(305, 376, 0);
            EquipInfo.localPosition = new Vector3(-161, 200, 0);
            MountInfo.localPosition = new Vector3(-3, -85, -1);
        }
        else
        {
            // With a MyArrayPage instance, 3:2 reuses values close to 5:3, such as title 431 and
            // mount info -110.
            TotalOffset.localPosition = Vector3.zero;
            SpriteBgAll.localScale = new Vector3(768, 920, 1);

            TitleLabel.localPosition = new Vector3(0, 431, -10);
            TitleBg.localPosition = new Vector3(0.5f, 431, -5);
            BackButton.localPosition = new Vector3(305, 423, 0);
            EquipInfo.localPosition = new Vector3(-161, 230, 0);

            MountInfo.localPosition = new Vector3(-3, -110, -1);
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
            // 4:3 uses the shortest background, 800 tall, and puts mount info highest, at y -70.
            SpriteBgAll.localScale = new Vector3(768, 800, 1);

            TitleLabel.localPosition = new Vector3(0, 371, -10);
            TitleBg.localPosition = new Vector3(0.5f, 371, -5);
            BackButton.localPosition = new Vector3(305, 363, 0);
            EquipInfo.localPosition = new Vector3(-161, 210, 0);

            MountInfo.localPosition = new Vector3(-3, -70, -1);
        }

     }
}
