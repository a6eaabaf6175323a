/*
 * Lays out the town hall screen for each supported aspect ratio by setting fixed local positions
 * and scales on the assigned transforms. The base handler decides which ratio hook runs. The 4:3
 * hook changes nothing, so that ratio keeps the layout saved in the scene. TitleLabel is assigned
 * but not moved by any hook.
 */
using UnityEngine;

public class ScreenRate_TownHall : ScreenRateHandler
{
    public Transform Bg;
    public Transform BgTitle;
    public Transform CastleStatus;
    public Transform CurrentArray;

    public Transform BgUpgrade;
    public Transform BorderLine;

    public Transform Header;
    public Transform TitleLabel;
    public Transform NameLine;

    /// <summary>
    /// CurrentArray is not moved here, so in 16:9 it keeps its existing position, while 5:3 and 3:2
    /// place it at (15, -40).
    /// </summary>
    protected override void On16x9Rate()
    {
        // The background height shrinks with the wider ratios: 1000 here, 920 for 5:3 and 783 for
        // 3:2. The title and status offsets shrink with it.
        Bg.localScale = new Vector3(768, 1000, 1);
        BgTitle.localPosition = new Vector3(0.5f, 424, -20);
        CastleStatus.localPosition = new Vector3(0, -97, 0);

        BgUpgrade.localPosition = new Vector3(-1, 326, 4);
        BgUpgrade.localScale = new Vector3(740, 220, 1);

        BorderLine.localPosition = new Vector3(0, 203, 0);

        Header.localPosition = new Vector3(0, 268, -2);
        NameLine.localPosition = new Vector3(0, 53, 0);
    }

    /// <summary>
    /// Vertical offsets here sit between the 16:9 and 3:2 values, such as the header at 243 against
    /// 268 and 177.
    /// </summary>
    protected override void On5x3Rate()
    {
        Bg.localScale = new Vector3(768, 920, 1);
        BgTitle.localPosition = new Vector3(0, 385, -20);
        CastleStatus.localPosition = new Vector3(0, -64, 0);

        BgUpgrade.localPosition = new Vector3(-1, 301, 4);
        BgUpgrade.localScale = new Vector3(740, 190, 1);

        BorderLine.localPosition = new Vector3(0, 193, 0);

        CurrentArray.localPosition = new Vector3(15, -40, -2);

        Header.localPosition = new Vector3(0, 243, -2);
        NameLine.localPosition = new Vector3(0, 53, 0);
    }

    /// <summary>
    /// This is the shortest layout. The background is 783 high, the upgrade strip is 188 high, and
    /// the border line sits at 130.
    /// </summary>
    protected override void On3x2Rate()
    {
        Bg.localScale = new Vector3(768, 783, 1);
        BgTitle.localPosition = new Vector3(0, 318, -20);
        CastleStatus.localPosition = new Vector3(0, -23, 0);

        BgUpgrade.localPosition = new Vector3(-1, 234, 4);
        BgUpgrade.localScale = new Vector3(740, 188, 1);

        BorderLine.localPosition = new Vector3(0, 130, 0);

        CurrentArray.localPosition = new Vector3(15, -40, -2);

        Header.localPosition = new Vector3(0, 177, -2);
        NameLine.localPosition = new Vector3(0, 53, 0);
    }

    protected override void On4x3Rate()
    {
    }

}
