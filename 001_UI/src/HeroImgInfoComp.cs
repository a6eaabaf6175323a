/*
 * Drives one hero portrait tile: assigning HeroInfo fills the level label, star count, quality
 * border and texture from a hero object and moves the tile into Normal or Empty through CurrType,
 * while IsLocked moves it into Lock. The CurrType setter is the single place that shows or hides
 * the background, level, label background, stars, texture and lock widgets for each state.
 * ShowLevel, Level and the Normal state all read the same showLevel flag to decide whether the
 * level is visible. A click opens the hero detail window only for a Normal tile with data, and
 * OnHeroClick passes the hero object to this object and its parents.
 */
using UnityEngine;
using Common;

public class HeroImgInfoComp : MonoBehaviour {
    public UILabel HeroLevel;
    public UISprite SpriteBorder;
    public UISprite SpriteBg;
    public StarComp Star;
    public UISprite BgSelected;
    public UISprite SpriteLock;
    public UILabel LabelLockInfo;
    public AssetBundleTexture HeroImg;
    public bool IsFullImg = false;

    public enum CompType {
        Normal,
        Empty,
        Lock
    };

    private CompType currType;

    public bool DisplayDetailOnClick = true;

    public UISprite LabelBg;

    void Start() { }
    /// <summary>
    /// Hides the label background until a Normal or Lock state shows it, then looks for the texture
    /// on this object first and in its children second, replacing whatever HeroImg held before.
    /// </summary>
    public void Awake() {
        if (LabelBg != null)
            LabelBg.gameObject.SetActive(false);

        HeroImg = GetComponent<AssetBundleTexture>();

        if (HeroImg == null) {
            HeroImg = GetComponentInChildren<AssetBundleTexture>();
        }
    }

    void Update() {
    }

    public CompType CurrType {
        get { return currType; }
        // Each state sets the whole visible set, so switching between states needs no cleanup;
        // Star and HeroImg must be assigned for every state, and LabelLockInfo whenever SpriteLock
        // is.
        set {
            currType = value;

            switch (currType) {
                case CompType.Normal:
                    if (SpriteBg != null) {
                        NGUITools.SetActive(SpriteBg.gameObject, true);
                    }

                    if (HeroLevel != null) {
                        // The level follows ShowLevel instead of being forced on, so a Normal tile
                        // with ShowLevel false shows no level.
                        NGUITools.SetActive(HeroLevel.gameObject, ShowLevel);
                    }

                    if (LabelBg != null)
                        LabelBg.gameObject.SetActive(true);

                    NGUITools.SetActive(Star.gameObject, true);
                    HeroImg.gameObject.SetActive(true);

                    if (SpriteLock != null) {
                        NGUITools.SetActive(SpriteLock.gameObject, false);
                        NGUITools.SetActive(LabelLockInfo.gameObject, false);
                    }

                    break;
                case CompType.Empty:
                    if (SpriteBg != null) {
                        NGUITools.SetActive(SpriteBg.gameObject, true);
                    }

                    if (HeroLevel != null) {
                        NGUITools.SetActive(HeroLevel.gameObject, false);
                    }

                    if (LabelBg != null)
                        LabelBg.gameObject.SetActive(false);

                    if (SpriteBorder != null) {
                        // Border quality 0 marks an empty tile; filled tiles use their own quality
                        // number.
                        SpriteBorder.spriteName = "Border_Hero_0";
                    }

                    NGUITools.SetActive(Star.gameObject, false);
                    HeroImg.gameObject.SetActive(false);

                    if (SpriteLock != null) {
                        NGUITools.SetActive(SpriteLock.gameObject, false);
                        NGUITools.SetActive(LabelLockInfo.gameObject, false);
                    }

                    // Only the Empty state clears HeroKey; Normal and Lock keep it.
                    HeroKey = null;

                    break;
                case CompType.Lock:
                    if (SpriteBg != null) {
                        NGUITools.SetActive(SpriteBg.gameObject, true);
                    }

                    if (HeroLevel != null) {
                        NGUITools.SetActive(HeroLevel.gameObject, false);
                    }

                    if (LabelBg != null)
                        LabelBg.gameObject.SetActive(true);

                    NGUITools.SetActive(Star.gameObject, false);
                    HeroImg.gameObject.SetActive(false);

                    if (SpriteLock != null) {
                        NGUITools.SetActive(SpriteLock.gameObject, true);
                        NGUITools.SetActive(LabelLockInfo.gameObject, true);
                    }

                    break;
            }
        }
    }

    private string imgName;
    public string Img {
        get { return imgName; }
        set { imgName = value; }
    }

    private int starLevel;
    public int StarLevel {
        get { return starLevel; }
        set {
            starLevel = value;
            Star.StarNum = value;
        }
    }

    private int level;
    public int Level {
        get { return level; }
        set {
            // Without a level label the value is not stored, so Level keeps its old value.
            if (HeroLevel == null)
                return;

            level = value;
            HeroLevel.text = "Lv." + level;
            // Visibility is applied again from showLevel on every level change.
            NGUITools.SetActive(HeroLevel.gameObject, showLevel);
        }
    }

    private int heroId = -1;
    public int HeroId {
        get { return heroId; }
        set { heroId = value; }
    }

    private DataObj.HeroObj heroData;
    public DataObj.HeroObj HeroInfo {
        set {
            // A null hero empties the tile; otherwise the Normal state is applied first and the
            // data fields are filled after it.
            heroData = value;

            if (heroData == null) {
                CurrType = CompType.Empty;
            }
            else {
                CurrType = CompType.Normal;

                HeroId = heroData.HeroId;
                Level = heroData.Level;

                if (HeroImg != null) {
                    // A full image sets only the bundle name, while an icon also sets the asset
                    // name inside the bundle; Show is set after the names.
                    if (IsFullImg) {
                        HeroImg.AssetBundleName = heroData.AbHeroFull;
                    }
                    else {
                        HeroImg.AssetBundleName = heroData.AbHeroIcon;
                        HeroImg.AssetName = heroData.AssetHeroIcon;
                    }
                    HeroImg.Show = true;
                }

                // Quality drives both the stars and the border, for example quality 3 gives
                // StarNum 3 and the sprite Border_Hero_3.
                StarLevel = heroData.Quality;
                if (SpriteBorder != null) {
                    SpriteBorder.spriteName = "Border_Hero_" + heroData.Quality;
                }
            }
        }
    }

    private bool isLocked = false;
    public bool IsLocked {
        get { return isLocked; }
        set {
            isLocked = value;

            // Only true switches the state; setting false leaves the tile in Lock until HeroInfo
            // or CurrType changes it.
            if (isLocked) {
                CurrType = CompType.Lock;
            }
        }
    }

    public string LockInfo {
        set {
            // The text is ignored unless IsLocked is already true, so IsLocked must be set before
            // LockInfo.
            if (IsLocked) {
                LabelLockInfo.text = value;
            }
        }
    }

    private bool showLevel = false;
    public bool ShowLevel {
        get { return showLevel; }
        set {
            showLevel = value;
            if (HeroLevel != null) {
                HeroLevel.gameObject.SetActive(showLevel);
            }
        }
    }

    private string heroKey;
    public string HeroKey {
        get { return heroKey; }
        set { heroKey = value; }
    }

    void OnClick() {
        // Empty or locked tiles, and tiles with DisplayDetailOnClick turned off, open no detail
        // window.
        if (heroData == null || CurrType != CompType.Normal || !DisplayDetailOnClick)
            return;

        UI.HeroDetail.HeroDetailMainController.DisplayHeroDetail(heroData, () => {

            GameLog.Log("window closed");
        });
    }

    public void OnHeroClick() {
        // SendMessageUpwards calls OnHeroClickUpdateHeroDetail on the components of this object
        // and of each of its parents, passing the hero object.
        GameLog.Log("on hero click hero key: " + heroData.HeroKey);
        transform.SendMessageUpwards("OnHeroClickUpdateHeroDetail", heroData);
    }
}
