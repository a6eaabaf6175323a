/*
 * Places the roulette screen's background, title, information label and end label for three screen
 * ratios; the 4x3 override changes nothing.
 */
using UnityEngine;

public class ScreenRate_Roulette : ScreenRateHandler
{
    public Transform SpriteBgAll;
    public Transform TitleLabel;
    public Transform TitleBg;
    public UILabel   InfoLabel;
    public Transform EndLabel;

    protected override void On16x9Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 990, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);

        // The title label and its background sit two units apart here and three units apart at the
        // other ratios, with the label at z -10.
        TitleLabel.localPosition = new Vector3(0, 453, -10);
        TitleBg.localPosition = new Vector3(0, 451, 0);

        InfoLabel.transform.localPosition = new Vector3(-349, 336, 0);
        // The wrap width stays 720 in every ratio; only the label's y moves, from 336 to 320 and
        // then 300.
        InfoLabel.lineWidth = 720;
        // The end label rises as the screen shortens: y -400, then -380, then -360.
        EndLabel.localPosition = new Vector3(0, -400, 0);
    }

    protected override void On5x3Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 915, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);

        TitleLabel.localPosition = new Vector3(0, 416, -10);
        TitleBg.localPosition = new Vector3(0, 413, 0);

        InfoLabel.transform.localPosition = new Vector3(-349, 320, 0);
        InfoLabel.lineWidth = 720;
        EndLabel.localPosition = new Vector3(0, -380, 0);
    }

    protected override void On3x2Rate()
    {
        SpriteBgAll.localScale = new Vector3(768, 810, 1);
        SpriteBgAll.localPosition = new Vector3(0, -15, 5);

        TitleLabel.localPosition = new Vector3(0, 364, -10);
        TitleBg.localPosition = new Vector3(0, 361, 0);

        InfoLabel.transform.localPosition = new Vector3(-349, 300, 0);
        InfoLabel.lineWidth = 720;
        EndLabel.localPosition = new Vector3(0, -360, 0);
    }

    protected override void On4x3Rate()
    {

    }
}
