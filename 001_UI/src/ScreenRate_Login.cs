/*
 * Adjusts the login screen for each aspect ratio through the ScreenRateHandler hooks. The server
 * info block and the other-platform login move, and the register and login groups scale to 1.1 for
 * 16:9, 5:3 and 3:2. The 4:3 hook does nothing.
 */
using UnityEngine;

public class ScreenRate_Login : ScreenRateHandler
{
    public Transform GoRegister;
    public Transform GoLoginOtherPlatform;
    public Transform GoLogin;
    public Transform GoServerInfo;

    override protected void On16x9Rate()
    {
        GoServerInfo.localPosition = new Vector3(0, -100, 0);
        // Server info is enlarged to 1.2 on 16:9 and 5:3 but only to 1.1 on 3:2.
        GoServerInfo.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        GoRegister.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        GoLogin.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        // The other-platform login moves further down the taller the screen: -195 at 16:9, -155 at
        // 5:3, -77 at 3:2.
        GoLoginOtherPlatform.localPosition = new Vector3(0, -195, 0);
    }

    override protected void On5x3Rate()
    {
        GoServerInfo.localPosition = new Vector3(0, -66, 0);
        GoServerInfo.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        GoRegister.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        GoLogin.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        GoLoginOtherPlatform.localPosition = new Vector3(0, -155, 0);
    }

    override protected void On3x2Rate()
    {
        GoServerInfo.localPosition = new Vector3(0, -60, 0);
        GoServerInfo.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        GoRegister.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        GoLogin.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        GoLoginOtherPlatform.localPosition = new Vector3(0, -77, 0);
    }

    /// <summary>
    /// Empty, so 4:3 keeps the scene's layout.
    /// </summary>
    override protected void On4x3Rate()
    {

    }
}
