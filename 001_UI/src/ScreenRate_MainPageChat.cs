/*
 * Positions and sizes the home page chat bar's background, message label and chat button for each
 * aspect ratio chosen by the ScreenRateHandler base. Only 4:3 moves the chat root itself; the
 * other ratios move only its children.
 */
using UnityEngine;

public class ScreenRate_MainPageChat : ScreenRateHandler {

    public Transform MsgPanel;
    public Transform MsgLabel;
    public Transform MsgBg;
    public Transform BtnChat;
    

    protected override void On16x9Rate()
    {
        MsgBg.localPosition = new Vector3(46,-328,0);
        MsgBg.localScale = new Vector3(673,52,1);
        MsgLabel.localPosition = new Vector3( -283, -332, -2 );
        // The label's scale acts as its font size, 28 here and 26 for 5:3.
        MsgLabel.localScale = new Vector3(28,28,1);
        BtnChat.localPosition = new Vector3( 407, -328, 0 );
    }

    protected override void On5x3Rate()
    {
        MsgBg.localPosition = new Vector3(46,-328,0);
        MsgBg.localScale = new Vector3(673,52,1);
        MsgLabel.localPosition = new Vector3( -283, -333, -2 );
        MsgLabel.localScale = new Vector3(26,26,1);
        BtnChat.localPosition = new Vector3( 405, -328, 0 );
    }

    /// <summary>
    /// The label is left as placed in the scene for this ratio.
    /// </summary>
    protected override void On3x2Rate()
    {
        MsgBg.localPosition = new Vector3(48,-326,0);
        MsgBg.localScale = new Vector3(670,40,1);
        BtnChat.localPosition = new Vector3( 411,-330, 0 );
    }

    protected override void On4x3Rate()
    {
        // Moves this component's own transform, which the other ratios never touch.
        transform.localPosition = new Vector3( -74, -25, -16);
        MsgBg.localPosition = new Vector3( 48, -326, 0 );
        MsgBg.localScale = new Vector3(670,40,1);
        BtnChat.localPosition = new Vector3( 411, -330, 0 );
    }
}
