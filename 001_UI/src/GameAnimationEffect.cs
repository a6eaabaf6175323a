/*
 * Plays one-shot sprite-animation effects. Each static Play method shows a waiting indicator,
 * loads an effect prefab by resource name asynchronously, and instantiates it on the stretch root
 * at double scale at the reward window centre; the three methods differ only in that name. An
 * instance's own Update destroys it once AnimationComp stops playing and asks ResourceLoader to
 * unload it.
 */
using UnityEngine;
using Common;

//游戏特效播放器
public class GameAnimationEffect : MonoBehaviour
{
    public UISpriteAnimation AnimationComp;


    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
        // With no AnimationComp assigned, the effect never removes itself.
        if (AnimationComp == null)
        {
            return;
        }

        if(AnimationComp.isPlaying)
        {
            return;
        }

        // Destroy is deferred to the end of the frame, so gameObject is still valid for the unload
        // call that follows.
        GameObject.Destroy(gameObject);
        ResourceLoader.UnloadImmediate(gameObject);
    }

    /// <summary>
    /// 播放建筑升级特效
    /// </summary>
    public static void PlayConstructionUpgradeAnim()
    {
        Waiting.Display(-1);
        ResourceLoader.LoadAsync("UpgradeConstruction", (o) =>
        {
            Waiting.RemoveAll();
            GameObject anim = Object.Instantiate(o) as GameObject;
            anim.transform.parent = GlobalUtils.GetStretchGameObject().transform;
            anim.transform.localScale = Vector3.one*2;
            anim.transform.localPosition = Constants.REWARD_WINDOW_CENTER;
        });
    }

    /// <summary>
    /// 播放玩家升级特效
    /// </summary>
    public static void PlayPlayerUpgradeAnim()
    {
        Waiting.Display(-1);
        ResourceLoader.LoadAsync("UpgradePlayer", (o) =>
        {
            Waiting.RemoveAll();
            GameObject anim = Object.Instantiate(o) as GameObject;
            anim.transform.parent = GlobalUtils.GetStretchGameObject().transform;
            anim.transform.localScale = Vector3.one*2;
            anim.transform.localPosition = Constants.REWARD_WINDOW_CENTER;
        });
    }

    /// <summary>
    /// 播放武将合成特效
    /// </summary>
    public static void PlayHeroSynthesisAnim()
    {
        Waiting.Display(-1);
        ResourceLoader.LoadAsync("SynthesizeHero", (o) =>
        {
            Waiting.RemoveAll();
            GameObject anim = Object.Instantiate(o) as GameObject;
            anim.transform.parent = GlobalUtils.GetStretchGameObject().transform;
            anim.transform.localScale = Vector3.one*2;
            anim.transform.localPosition = Constants.REWARD_WINDOW_CENTER;
        });
    }
}
