/*
 * A popup detail view for one item that scales in on Show and scales out and deactivates on Hide;
 * a click on it closes it. UpdateUI fills the quality-coloured name, level and type, icon, stars,
 * border, one primary attribute and then the secondary rows in GoOtherAttr. Setting Equip redraws
 * only while the object is active, because Show calls UpdateUI itself after activating.
 */
using UnityEngine;
using DataObj;
using Common;

public class EquipViewController : MonoBehaviour {

    public delegate void EuipViewBtnClickCallback(EquipViewController controller);

    /// <summary>
    /// Secondary attribute rows, filled in order by UpdateUI; only as many are shown as the item
    /// has positive stats.
    /// </summary>
    public UnityEngine.GameObject[] GoOtherAttr = new UnityEngine.GameObject[3];

    public UIButton ButtonFetch;

    public UnityEngine.GameObject GoPrimaryAttr;

    public UILabel LabelEquipName;
    public UILabel LabelEquipLevelAndType;

    public AssetBundleTexture AssetTextureEquip;
    public UISprite SpriteEquipBorder;

 

    public StarComp PanelStar;

    public EuipViewBtnClickCallback FetchBtnClickCallback;

    private EquipObj _equip;

    public EquipObj Equip
    {
        set
        {
            _equip = value;
            if( gameObject.activeSelf )
                UpdateUI();
        }
        get {
            return _equip;
        }
    }

    public int ItemIndex;

    void OnFetchButtonClick()
    {
        if( FetchBtnClickCallback != null && _equip != null )
        {
            FetchBtnClickCallback(this);
        }
    }

    void OnClick()
    {
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // Each Show adds a new TweenScale from near zero to full size over 0.2 s, and the Destroy
        // callback removes that tween component when it ends.
        TweenScale ts = gameObject.AddComponent<TweenScale>();
        ts.from = Constants.ZERO_SCREEN_VECTOR3;
        ts.to = Vector3.one;
        ts.duration = 0.2f;
        ts.method = UITweener.Method.EaseOut;
        ts.onFinished = Destroy;

        UpdateUI();
    }

    public void Hide()
    {

        TweenScale ts = gameObject.AddComponent<TweenScale>();
        ts.from = Vector3.one;
        ts.to = Vector3.zero;
        ts.duration = 0.2f;
        ts.method = UITweener.Method.EaseIn;
        
        // The object is deactivated only after the shrink finishes, so the animation is seen
        // before the view disappears.
        ts.onFinished = (UITweener tween)=>{
            UITweener twn = (tween as TweenScale);
            Destroy(twn);
            gameObject.SetActive(false);
        };
    }

    public void UpdateUI()
    {
        if (_equip == null)
            return;

        AssetTextureEquip.gameObject.SetActive(true);
        AssetTextureEquip.AssetBundleName = "icon_item";
        AssetTextureEquip.AssetName = _equip.Icon;
        AssetTextureEquip.ShowImg();
            

        PanelStar.StarNum = _equip.Quality;
        SpriteEquipBorder.spriteName = GlobalUtils.GetBorderSpriteName(_equip.Quality);
        ButtonFetch.isEnabled = true;
        LabelEquipName.text = GlobalUtils.GetColorByQuality(_equip.Quality) + _equip.Name;
        LabelEquipLevelAndType.text = string.Format("Lv{0} {1}", _equip.Level, _equip.TypeName);

        UpdateAttr(GoPrimaryAttr, _equip.GetAttrType(), _equip.GetAttrBaseValue());

        // All rows are hidden first so rows from a previously shown item do not stay visible.
        foreach(UnityEngine.GameObject go in GoOtherAttr)
        {
            go.SetActive(false);
        }

        // curIndex is the next free row; stats go in the fixed order Intelligence, Stamina, Agile,
        // Strength, skipping zero values. Example: Intelligence 0, Stamina 5, Agile 0, Strength 3
        // puts Stamina in row 0 and Strength in row 1.
        int curIndex = 0;
        if( _equip.Intelligence > 0 )
        {
            GoOtherAttr[curIndex].SetActive(true);
            UpdateAttr(GoOtherAttr[curIndex], Common.AttributeType.Intelligence,_equip.Intelligence);
            curIndex++;
        }
        if (_equip.Stamina > 0)
        {
            GoOtherAttr[curIndex].SetActive(true);
            UpdateAttr(GoOtherAttr[curIndex], Common.AttributeType.Stamina, _equip.Stamina);
            curIndex++;
        }

        if (_equip.Agile > 0)
        {
            GoOtherAttr[curIndex].SetActive(true);
            UpdateAttr(GoOtherAttr[curIndex], Common.AttributeType.Agile, _equip.Agile);
            curIndex++;
        }

        if (_equip.Strength > 0 && curIndex < GoOtherAttr.Length)
        {
            GoOtherAttr[curIndex].SetActive(true);
            UpdateAttr(GoOtherAttr[curIndex], Common.AttributeType.Strength, _equip.Strength);
        }

        NGUITools.MakePixelPerfect(transform);
    }

    /// <summary>
    /// Sets the first UISprite under the row to the attribute icon and the first UILabel to the
    /// value with a leading plus, so 12 shows as "+12".
    /// </summary>
    void UpdateAttr(UnityEngine.GameObject attrGo, Common.AttributeType type, int val)
    {
        attrGo.GetComponentInChildren<UISprite>().spriteName = AtlasUtils.GetAttrIconByType(type);
        attrGo.GetComponentInChildren<UILabel>().text = "+" + val;
    }
 
	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
