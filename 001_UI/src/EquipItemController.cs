/*
 * Displays one equipment slot: an icon loaded from the "icon_item" asset bundle, a star count and
 * a border chosen by quality, plus a lock overlay. Assigning Equip redraws the slot at once, and a
 * null item resets it through Clear. Clicks are forwarded to the owner's callbacks with this
 * controller, so the owner can read ItemIndex and Equip.
 */
using UnityEngine;
using Common;
using DataObj;



public class EquipItemController : MonoBehaviour {

    public delegate void EuipBtnClickCallback(EquipItemController controller);

    public int ItemIndex;

    public StarComp PanelStar;

    public AssetBundleTexture AssetTextureEquip;

    public UnityEngine.GameObject GoNormalPanel;
    public UnityEngine.GameObject GoLockPanel;

    public UILabel LabelLock;

    public UIButton ButtonFetch;

    public UISprite SpritEquipBorder;

    public EuipBtnClickCallback FetchEuipClickCallback;
    public EuipBtnClickCallback ShowEquipViewClickCallback;

    private EquipObj _equip;

    /// <summary>
    /// Setting the value always calls UpdateUi, even while the slot is locked, so assigning null is
    /// the way to empty the slot.
    /// </summary>
    public EquipObj Equip
    {
        set{
            _equip = value;
            UpdateUi();
        }
        get {
            return _equip;
        }
    }

    public void OnFetchButtonClick()
    {
        if( _equip != null && FetchEuipClickCallback != null)
        {
            FetchEuipClickCallback(this);
        }
    }
    public void OnEquipClick()
    {
        if (_equip == null || ShowEquipViewClickCallback == null)
            return;
        
        ShowEquipViewClickCallback(this);
    }

    /// <summary>
    /// Resets the look for no item (hidden icon, zero stars, disabled fetch button, quality-0
    /// border) and leaves the lock and normal panels as they are.
    /// </summary>
    public void Clear()
    {
        _equip = null;
        AssetTextureEquip.gameObject.SetActive(false);
        PanelStar.StarNum = 0;
        ButtonFetch.isEnabled = false;
        SpritEquipBorder.spriteName = GlobalUtils.GetBorderSpriteName(0);
    }

    private void UpdateUi()
    {
        if( _equip == null)
        {
            Clear();
            return;
        }

        AssetTextureEquip.gameObject.SetActive(true);
        AssetTextureEquip.AssetBundleName = "icon_item";
        AssetTextureEquip.AssetName = _equip.Icon;
        AssetTextureEquip.ShowImg();

        PanelStar.StarNum = _equip.Quality;
        SpritEquipBorder.spriteName = GlobalUtils.GetBorderSpriteName(_equip.Quality);
        ButtonFetch.isEnabled = true;
    }

    /// <summary>
    /// Swaps to the lock panel and writes the level into its two-line label; Unlock reverses the
    /// swap and redraws from the current item.
    /// </summary>
    public void LockWithLevel(int level)
    {
        GoNormalPanel.SetActive(false);
        GoLockPanel.SetActive(true);
        LabelLock.text = string.Format("铁匠铺\n{0}级开启",level);
    }

    public void Unlock(bool playAnimation)
    {
        GoLockPanel.SetActive(false);
        GoNormalPanel.SetActive(true);
        UpdateUi();
    }


	// Use this for initialization
	void Start () {
        UpdateUi();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
