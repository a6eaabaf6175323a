/*
 * Places the fountain screen's full background, title label and title background for three screen
 * ratios. The title moves lower as the screen gets shorter, with label y at 453, 416 and then 364,
 * and the 4x3 override changes nothing.
 */
using UnityEngine;

public class ScreenRate_Fountain: ScreenRateHandler
{
    public Transform SpriteBgAll;
    public Transform TitleLabel;
    public Transform TitleBg;

    protected override void On16x9Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 990, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);
        
        // 452f+1 gives 453, two units above the title background's 451, with the label at z -10.
        TitleLabel.localPosition = new Vector3(0f, 452f+1, -10);
        TitleBg.localPosition = new Vector3(0f, 450f+1, 0);

    }

    protected override void On5x3Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 915, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);
        
        TitleLabel.localPosition = new Vector3(0f, 415f+1, -10);
        TitleBg.localPosition = new Vector3(0f, 413f, 0);
    }

    protected override void On3x2Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 810, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);

        TitleLabel.localPosition = new Vector3(0f, 364f, -10);
        TitleBg.localPosition = new Vector3(0f, 361f, 0) ;
    }

    protected override void On4x3Rate()
    {
        
    }
}
