/*
 * Hides its game object as soon as the sibling UISpriteAnimation stops playing, then raises
 * onPlayComplete.
 */
using UnityEngine;

public class AnimationHandler : MonoBehaviour {
    private UISpriteAnimation Animation;
    public delegate void OnPlayComplete();
    public OnPlayComplete onPlayComplete;

    void Start()
    {
        Animation = GetComponent<UISpriteAnimation>();
    }

    void Update()
    {
        if (Animation == null)
        {
            return;
        }

        if(Animation.isPlaying)
        {
            return;
        }

        gameObject.SetActive(false);

        if (onPlayComplete != null)
        {
            onPlayComplete();
        }
    }

    void OnEnable()
    {
        // On the first enable, Start has not run yet, so Animation is still null and no reset
        // happens.
        if(Animation == null)
        {
            return;
        }
        Animation.Reset();
    }
}
