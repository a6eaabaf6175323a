/*
 * One row of the lineup hero list. Setting HeroKey looks the hero up in the player's HeroDic,
 * fills the image and labels, and refreshes the row. The in-lineup icon is read live from the
 * editing panel's CurrHeroKeys. A click on an enabled row sends the key upward as OnItemClicked,
 * redraws the row, then dispatches a "gui_hero_updown_list" event.
 */
using Common;
using DataObj;
using UnityEngine;

/// <summary>
/// 上阵英雄列表(ArrayHeroList)的一行: 点击把英雄加入或移出正在编辑的阵容; 阵容已满时未上阵的行不可点.
/// </summary>
public class HeroArrayItemInfoComp : MonoBehaviour
{
    public HeroImgInfoComp HeroImgInfo;
    public UILabel LabelName;
    public UILabel LabelPower;
    public UISprite IconIsInArray;
    public UISprite SpriteDisabled;

    private string _heroKey;
    /// <summary>
    /// Rows start clickable until the list sets IsEnabled false.
    /// </summary>
    private bool _isEnabled = true;

    public string HeroKey
    {
        get { return _heroKey; }
        set
        {
            _heroKey = value;
            // The indexer throws KeyNotFoundException if the key is not one of the player's
            // heroes.
            HeroObj hero = GlobalData.Player.HeroInfo.HeroDic[value];
            HeroImgInfo.DisplayDetailOnClick = false;
            HeroImgInfo.HeroInfo = hero;
            LabelName.text = string.Format("Lv{0} {1}", hero.Level, Constants.QualityColorDict[hero.Quality] + hero.HeroName);
            LabelPower.text = "战力: " + hero.BattlePower;
            // Needs ArrayHeroList.Instance to exist, because IsInArray reads its panel.
            RefreshStatus();
        }
    }

    /** 是否在正在编辑的阵容中(未保存) */
    public bool IsInArray
    {
        get { return ArrayHeroList.Instance.ArrayPanel.CurrHeroKeys.Contains(_heroKey); }
    }

    public bool IsEnabled
    {
        get { return _isEnabled; }
        set
        {
            _isEnabled = value;
            RefreshStatus();
        }
    }

    private void RefreshStatus()
    {
        NGUITools.SetActive(IconIsInArray.gameObject, IsInArray);
        NGUITools.SetActive(SpriteDisabled.gameObject, !_isEnabled);
    }

    void OnClick()
    {
        // A disabled row only shows the "lineup full" message and sends nothing upward.
        if (!_isEnabled)
        {
            MessageBox.PopupMessage("上阵英雄已满");
            return;
        }
        SendMessageUpwards("OnItemClicked", _heroKey);
        // SendMessageUpwards runs its handlers immediately, so this redraw shows the lineup as the
        // handler left it.
        RefreshStatus();
        EventDespatcher.Instance.despatch("gui_hero_updown_list", gameObject);
    }
}
