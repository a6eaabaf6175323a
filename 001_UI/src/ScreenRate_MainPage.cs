/*
 * Moves and resizes the home page's border, clip panel, chat bar, button group and building layer
 * for each screen aspect ratio that the ScreenRateHandler base selects. Each override writes
 * absolute values, and any field an override skips keeps its scene value.
 */
using UnityEngine;

public class ScreenRate_MainPage : ScreenRateHandler {

    public Transform BtnGroupPanel;
    public Transform Chat;
    public UIPanel panel;
    public Transform SpriteBorder;
    public Transform ConstructionBg;
    public Transform Constructions;
    public Transform ConstructionTownhall;
    public Transform ConstructionBlacksmith;


    /// <summary>
    /// The tallest layout uses the largest border and clip area. An NGUI clipRange is centre x,
    /// centre y, width, height, so here the visible area is 735 by 970, centred 46 units below the
    /// origin.
    /// </summary>
    protected override void On16x9Rate()
    {
        SpriteBorder.localScale = new Vector3(768, 1000, 1);
        panel.clipRange = new Vector4(0,-46,735,970);

        Chat.localPosition = new Vector3(-74,-170,0);

        // The 1.2 scale is set for 16:9 and 5:3 only; the 3:2 branch changes the position and
        // leaves the scale as it is in the scene.
        BtnGroupPanel.localScale = new Vector3(1.2f,1.2f,1.2f);
        BtnGroupPanel.localPosition = new Vector3(325,370,-5);

        ConstructionBg.localPosition = new Vector3(0,-50,1);
        // ConstructionBg is rescaled only in this branch; the other ratios only move it.
        ConstructionBg.localScale = new Vector3(768,970,1);
        
        Constructions.localPosition = new Vector3(0,-52,0);
        ConstructionTownhall.localPosition = new Vector3(-45,162,0);
        ConstructionBlacksmith.localPosition = new Vector3(256,-290,0);
    }

    protected override void On5x3Rate()
    {
        SpriteBorder.localScale = new Vector3(768, 910, 1);
        panel.clipRange = new Vector4(0,-49,733,872);

        Chat.localPosition = new Vector3(-74,-125,0);

        BtnGroupPanel.localScale = new Vector3(1.2f,1.2f,1.2f);
        BtnGroupPanel.localPosition = new Vector3(325,324,-5);

        ConstructionBg.localPosition = new Vector3(0,-34,1);
        
        Constructions.localPosition = new Vector3(0,-28,0);
        ConstructionTownhall.localPosition = new Vector3(-45,165,0);
        ConstructionBlacksmith.localPosition = new Vector3(256,-275,0);
    }

    protected override void On3x2Rate()
    {
        SpriteBorder.localScale = new Vector3(768, 794, 1);
        panel.clipRange = new Vector4(0,-50,733,755);

        Chat.localPosition = new Vector3(-74,-75,0);

        BtnGroupPanel.localPosition = new Vector3(325,275,-5);

        ConstructionBg.localPosition = new Vector3(0,20,1);
        Constructions.localPosition = new Vector3(0,20,0);
        ConstructionTownhall.localPosition = new Vector3(-26,137,0);
        ConstructionBlacksmith.localPosition = new Vector3(256,-280,0);
    }

    /// <summary>
    /// Empty, so 4:3 screens keep the layout as authored in the scene.
    /// </summary>
    protected override void On4x3Rate()
    {
    }
    
}
