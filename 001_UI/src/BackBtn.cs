using UnityEngine;

/// <summary>
/// Back Button. Simple. Attach to NGUI button and you're done!
/// </summary>
public class BackBtn : MonoBehaviour
{
    public delegate void OnBtnClick();

    public OnBtnClick onBtnClick;

    /// <summary>
    /// Wraps a Lua function in a delegate; assigning it replaces any handler already set, and null
    /// makes clicks do nothing.
    /// </summary>
    public LuaInterface.LuaFunction luaOnClick
    {
        set
        {
            onBtnClick = delegate ()
            {
                if (value != null)
                {
                    value.Call();
                }
            };
        }
    }

    /// <summary>
    /// NGUI calls OnClick through SendMessage.
    /// </summary>
    void OnClick()
    {
        if (onBtnClick != null)
        {
            onBtnClick();
        }
    }
}
