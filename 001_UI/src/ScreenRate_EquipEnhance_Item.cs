/*
 * Adjusts one equipment enhance item row per aspect ratio: background height 240 for 16:9 and 5:3,
 * 220 for 3:2, and 200 for 4:3 when a MyArrayPage instance exists.
 */
using UnityEngine;

public class ScreenRate_EquipEnhance_Item : ScreenRateHandler
{
    public Transform ItemBg;
    public Transform ItemTitle;
    public Transform LabelRequired;
    public Transform GoFrom1;
    public Transform GoFrom2;
    public Transform GoConsume;
    protected override void On16x9Rate()
    {
        // Height is the second scale component; only it changes between the hooks.
        ItemBg.localScale = new Vector3(716, 240, 0);
        ItemTitle.localPosition = new Vector3(0, 12, 0);
        LabelRequired.localPosition = new Vector3(153, 45, 0);
    }
    protected override void On5x3Rate()
    {
        ItemBg.localScale = new Vector3(716, 240, 0);
        ItemTitle.localPosition = new Vector3(0, 12, 0);
        LabelRequired.localPosition = new Vector3(153, 45, 0);
    }
    protected override void On3x2Rate()
    {
        ItemBg.localScale = new Vector3(716, 220, 0);
        ItemTitle.localPosition = new Vector3(0, 12, 0);
        LabelRequired.localPosition = new Vector3(153, 45, 0);
    }
    protected override void On4x3Rate()
    {
        if (MyArrayPage.Instance == null)
        {
        }
        else
        {
            // For 4:3 the title moves up to y 7 and LabelRequired is left where it was.
            ItemBg.localScale = new Vector3(716, 200, 0);
            ItemTitle.localPosition = new Vector3(0, 7, 0);
        }

    }
}
