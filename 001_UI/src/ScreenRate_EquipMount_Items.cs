/*
 * Places the one-key button and the item background of the equipment mount item list per aspect
 * ratio. The tall layout puts the button at y 70 with a background 350 tall, and the compact
 * layout puts it at y 40 with one 300 tall. 3:2 chooses between them by whether
 * MyArrayPage.Instance is null, and 4:3 uses the compact layout only when an instance exists.
 */
using UnityEngine;

public class ScreenRate_EquipMount_Items : ScreenRateHandler
{

    public Transform Item1;
    public Transform Item2;
    public Transform Item3;
    public Transform OneKeyBtn;
    public Transform ItemBg;
    protected override void On16x9Rate()
    {
        OneKeyBtn.localPosition = new Vector3(245, 70, 0);
        // The background sits at z 2, behind the button at z 0.
        ItemBg.localPosition = new Vector3(0, -145, 2);
        ItemBg.localScale = new Vector3(666, 350, 1);
    }
    protected override void On5x3Rate()
    {
        OneKeyBtn.localPosition = new Vector3(245, 70, 0);
        ItemBg.localPosition = new Vector3(0, -145, 2);
        ItemBg.localScale = new Vector3(666, 350, 1);
    }
    protected override void On3x2Rate()
    {
        if (MyArrayPage.Instance == null)
        {
            // Compact layout: the button drops 30 units and the background loses 50 units of
            // height.
            OneKeyBtn.localPosition = new Vector3(245, 40, 0);
            ItemBg.localPosition = new Vector3(0, -145, 2);
            ItemBg.localScale = new Vector3(666, 300, 1);
        }
        else
        {
            // With a MyArrayPage instance, 3:2 matches the 16:9 and 5:3 values exactly.
            OneKeyBtn.localPosition = new Vector3(245, 70, 0);
            ItemBg.localPosition = new Vector3(0, -145, 2);
            ItemBg.localScale = new Vector3(666, 350, 1);
        }
    }
    protected override void On4x3Rate()
    {
        if (MyArrayPage.Instance == null)
        {
        
        }
        else
        {
            OneKeyBtn.localPosition = new Vector3(245, 40, 0);
            ItemBg.localPosition = new Vector3(0, -145, 2);
            ItemBg.localScale = new Vector3(666, 300, 1);
        }
    }
}
