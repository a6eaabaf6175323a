/*
 * Walks a sprite animation back and forth between two points forever, and hides the walker for
 * players below level 7. Each leg sets its sprite prefix and tween endpoints, then uses the
 * tween's finish callback to start the opposite leg, so the two methods call each other in a loop.
 */
using Common;
using UnityEngine;

public class WalkerAnimation : MonoBehaviour
{
    public UISpriteAnimation AnimationComp = null;
    public Vector3 Pos1 = new Vector3(-75, -252, 0);
    public Vector3 Pos2 = new Vector3(-173, -186, 0);
    // Use this for initialization
    void Start()
    {
        // Below player level 7 the object is deactivated, but the first leg is still set up.
        int conLevel = GlobalData.Player.Level;
        if (conLevel < 7)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }
        this.PlayAnim1();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void PlayAnim1()
    {
        AnimationComp.gameObject.SetActive(true);
        AnimationComp.namePrefix = "walk01";
        TweenPosition twp = AnimationComp.GetComponent<TweenPosition>();
        twp.from = this.Pos1;
        twp.to = this.Pos2;
        // The tween is rewound after its endpoints change, so each leg starts from its new start
        // point.
        twp.Reset();
        // The finish callback is replaced on every leg, so only the handler for the next leg runs.
        twp.onFinished = (UITweener tween) =>
        {
            AnimationComp.gameObject.SetActive(false);
            PlayerAnim2();
        };
        
    }

    private void PlayerAnim2()
    {
        AnimationComp.gameObject.SetActive(true);
        // A separate frame prefix is used for the return leg from Pos2 back to Pos1.
        AnimationComp.namePrefix = "walk04";
        TweenPosition twp = AnimationComp.GetComponent<TweenPosition>();
        twp.from = this.Pos2;
        twp.to = this.Pos1;
        twp.Reset();
        twp.onFinished = (UITweener tween) =>
        {
            AnimationComp.gameObject.SetActive(false);
            PlayAnim1();
        };
    }
}
