/*
 * Chooses one layout hook in Awake from the screen's height-to-width ratio, for subclasses to
 * override.
 */
using UnityEngine;

public class ScreenRateHandler : MonoBehaviour
{
    void Awake()
    {
        float width = Screen.width;
        float height = Screen.height;
        float rate = (height / width);

        // Ratio is height over width, e.g. 1136 by 640 gives 1.775 and calls On16x9Rate, while
        // 1024 by 768 gives 0.75 and calls On4x3Rate. A ratio of 1.8 or more calls no hook.
        if (rate < 1.48f)
        {
            On4x3Rate();
        }
        else if (rate < 1.6f)
        {
            On3x2Rate();
        }
        else if (rate < 1.7f)
        {
            On5x3Rate();
        }
        else if (rate < 1.8f)
        {
            On16x9Rate();
        }
    }

    protected virtual void On16x9Rate() { }
    protected virtual void On5x3Rate() { }
    protected virtual void On3x2Rate() { }
    protected virtual void On4x3Rate() { }
}
