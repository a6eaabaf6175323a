/*
 * Shows one rune socket, either as an empty-slot label with icon and property hidden, or as the
 * rune's level, icon and property. UpdateUi runs on Start and on every RuneInfo assignment, so a
 * rune assigned before Start is drawn twice.
 */
using UnityEngine;
using DataObj;

public class RuneItemInfo : MonoBehaviour
{
    public UILabel LabelRuneInfo;
    public AssetBundleTexture SpriteRuneIcon;
    public PropertyComp RuneProperty;


    private RuneObj _rInfo = null;
    // Use this for initialization
    void Start()
    {
        UpdateUi();
    }

    void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
    public RuneObj RuneInfo
    {
        get
        {
            return _rInfo;
        }
        set
        {
            _rInfo = value;
            UpdateUi();
        }
    }

    public void UpdateUi()
    {
        if (_rInfo == null)
        {
            NGUITools.SetActive(SpriteRuneIcon.gameObject, false);
            LabelRuneInfo.text = "宝石插槽";
            NGUITools.SetActive(RuneProperty.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(SpriteRuneIcon.gameObject, true);
            NGUITools.SetActive(RuneProperty.gameObject, true);
            // The level text is "Lv" followed by the number; Level 3 shows Lv3.
            LabelRuneInfo.text = "Lv" + _rInfo.Level;
            SpriteRuneIcon.AssetBundleName = "icon_item";
            SpriteRuneIcon.AssetName = _rInfo.RuneIcon;
            SpriteRuneIcon.ShowImg();
            RuneProperty.PropType = _rInfo.RuneProperty;
            RuneProperty.PropVal = _rInfo.BaseAttrVal;
        }
    }
}
