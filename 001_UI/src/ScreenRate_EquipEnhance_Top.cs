/*
 * Lays out the top block of the equipment enhance screen per aspect ratio. The 16:9 and 5:3 hooks
 * place the background, name and equipped label and tighten the property grid. Every hook moves
 * the optional notice label, stepping it up from y -170 to -142 as the screen gets shorter.
 */
using UnityEngine;

public class ScreenRate_EquipEnhance_Top : ScreenRateHandler
{
    public Transform ItemBg;
    public Transform ItemName;
    public Transform LabelEquiped;
    public Transform GoProperties;
    public Transform LabelNotice;
   
    protected override void On16x9Rate()
    {
        ItemBg.localScale = new Vector3(710, 244, 1);
        ItemName.localPosition = new Vector3(106, 74, -1);
        LabelEquiped.localPosition = new Vector3(106, -71, -1);
        // GoProperties must carry a UIGrid. After cellHeight changes, setting repositionNow makes
        // the grid lay out its children again.
        var grid = GoProperties.GetComponent<UIGrid>();
        grid.cellHeight = 40;
        grid.repositionNow = true;
        // LabelNotice is the only field checked for null, so it may be left unassigned in the
        // scene.
        if (LabelNotice != null)
        {
            LabelNotice.localPosition = new Vector3(151, -170, -1);
        }
    }
    protected override void On5x3Rate()
    {
        ItemBg.localScale = new Vector3(710, 244, 1);
        ItemName.localPosition = new Vector3(106, 74, -1);
        LabelEquiped.localPosition = new Vector3(106, -71, -1);
        var grid = GoProperties.GetComponent<UIGrid>();
        grid.cellHeight = 40;
        grid.repositionNow = true;

        if (LabelNotice != null)
        {
            LabelNotice.localPosition = new Vector3(151, -165, -1);
        }
    }
    /// <summary>
    /// 3:2 moves only the notice label and leaves the other parts at their current values.
    /// </summary>
    protected override void On3x2Rate()
    {
         if (LabelNotice != null)
        {
            LabelNotice.localPosition = new Vector3(151, -150, -1);
        }
    }
    protected override void On4x3Rate()
    {

        if (MyArrayPage.Instance == null)
        {
        }
        else
        {
            if (LabelNotice != null)
            {
                LabelNotice.localPosition = new Vector3(151, -142, -1);
            }
        }  
    }
}
