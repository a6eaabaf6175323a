/*
 * Displays one hero slot of the inheritance screen. A filled slot shows the hero's icon, level,
 * name, stars and quality border; an empty slot shows only the info label. Setting HeroData
 * switches between the two states. RemoveHero enables the icon's alpha tween and uses Invoke to
 * switch the slot to empty one second later.
 */
using DataObj;
using UnityEngine;

public class InheritHeroProfile : MonoBehaviour
{

    /// <summary>
    /// ProfileTo takes the value 1 by implicit numbering after ProfileFrom = 0.
    /// </summary>
    public enum ProfileType
    {
        ProfileFrom = 0,
        ProfileTo
    }

    public AssetBundleTexture HeroImgComp;
    public UILabel LabelHeroLevel;
    public UILabel LabelHeroName;
    public UILabel LabelInfo;
    public StarComp Star;
    public ProfileType TypeProfile;
    public UISprite ImgBorder;
    private HeroObj hObj;

    // Use this for initialization
    private void Start()
    {
    }

    private void Awake()
    {
        // Every slot starts empty until HeroData is assigned.
        isEmpty = true;
    }

    /// <summary>
    /// Write-only switch: true hides the hero widgets and shows LabelInfo, and false does the
    /// reverse and resets the border to the base sprite, which the HeroData setter then replaces
    /// with the quality border.
    /// </summary>
    private bool isEmpty
    {
        set
        {
            if (value)
            {
                HeroImgComp.gameObject.SetActive(false);
                NGUITools.SetActive(LabelHeroLevel.gameObject, false);
                NGUITools.SetActive(LabelHeroName.gameObject, false);
                NGUITools.SetActive(LabelInfo.gameObject, true);
                NGUITools.SetActive(Star.gameObject, false);
            }
            else
            {
                HeroImgComp.gameObject.SetActive(true);
                NGUITools.SetActive(LabelHeroLevel.gameObject, true);
                NGUITools.SetActive(LabelHeroName.gameObject, true);
                NGUITools.SetActive(LabelInfo.gameObject, false);
                NGUITools.SetActive(Star.gameObject, true);
                //show border of quality
                ImgBorder.spriteName = "Border_Hero_0";
            }
        }
    }


    public void RemoveHero()
    {
        TweenAlpha alpha = HeroImgComp.gameObject.GetComponent<TweenAlpha>();
        alpha.enabled = true;
        ImgBorder.spriteName = "Border_Hero_0";
        // Invoke finds the method by name, so this string must match setEmpty exactly; the slot
        // goes empty one second after the tween is enabled.
        Invoke("setEmpty", 1);
    }

    private void setEmpty()
    {
        isEmpty = true;
        // Stops the alpha tween that RemoveHero enabled.
        HeroImgComp.gameObject.GetComponent<TweenAlpha>().enabled = false;
    }

    public HeroObj HeroData
    {
        get { return hObj; }

        set
        {
            hObj = value;
            if (hObj == null)
            {
                isEmpty = true;
                return;
            }
            isEmpty = false;
            HeroImgComp.AssetBundleName = hObj.AbHeroIcon;
            HeroImgComp.AssetName = hObj.AssetHeroIcon;
            HeroImgComp.ShowImg();
            // The border sprite name is built from the quality, so quality 3 gives Border_Hero_3;
            // the same value sets the star count.
            ImgBorder.spriteName = "Border_Hero_" + hObj.Quality;
            LabelHeroLevel.text = "Lv" + hObj.Level;
            LabelHeroName.text = hObj.HeroName;
            Star.StarNum = hObj.Quality;
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
