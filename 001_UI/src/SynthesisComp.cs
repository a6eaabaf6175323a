/*
 * Shows one rebirth material slot. Setting a positive CompHeroId looks that id up among the
 * player's heroes and sets the icon, the quality border, the Acquired tint, the hero key and
 * whether that hero is deployed. HeroSynthesisCtrl reads Acquired, IsCompHeroInArray and
 * CompHeroKey after it assigns the ids, and Reset empties the slot and turns its click off.
 */
using Common;
using UnityEngine;

public class SynthesisComp : MonoBehaviour
{
    public UIButton Clickable;

    public UISprite IconBorder;

    public AssetBundleTexture IconTex;

    public string CompHeroKey { get; private set; }

    public bool Acquired
    {
        get { return _acquired; }
        set
        {
            _acquired = value;
            // Owned materials show in white and missing ones in grey.
            IconTex.color = _acquired ? Color.white : Color.grey;
        }
    }

    public bool IsCompHeroInArray { get; private set; }
    
    public int CompHeroId
    {
        get { return _compHeroId; }
        set
        {
            _compHeroId = value;
            // -1 marks an empty slot and skips the lookup.
            if (_compHeroId > 0)
            {
                UpdateUi();
            }
        }
    }

    private bool _acquired;

    private int _compHeroId;

    private DataObj.HeroObj _compHero;

    private void Awake()
    {
        CompHeroId = -1;
        Clickable.isEnabled = false;
        IconTex.AssetBundleName = DataObj.HeroObj.GetAbHeroIcon;
    }

    public void Reset()
    {
        _compHero = null;

        CompHeroId = -1;
        Clickable.isEnabled = false;
        IconBorder.spriteName = "Border_Hero_0";
        IconTex.AssetName = string.Empty;
        IconTex.Clear();
    }

    private void UpdateUi()
    {
        _compHero = null;

        foreach (var kvp in GlobalData.Player.HeroInfo.HeroDic)
        {
            // The first owned hero with a matching id is used.
            if (kvp.Value.HeroId == CompHeroId)
            {
                CompHeroKey = kvp.Key;
                _compHero = kvp.Value;
                break;
            }
        }

        if (_compHero == null)
        {
            IsCompHeroInArray = Acquired = false;

            // An unowned material gets a level 1 hero object with default skills, so the border,
            // icon and detail window still have data.
            _compHero = new DataObj.HeroObj { HeroId = CompHeroId, Level = 1 };

            _compHero.FillDefaultSkills();
        }
        else
        {
            Acquired = true;
            IsCompHeroInArray = GlobalData.Player.HeroInfo.BattleHeroList.Contains(CompHeroKey);
        }

        IconBorder.spriteName = "Border_Hero_" + _compHero.Quality;

        IconTex.AssetName = DataObj.HeroObj.GetAssetHeroIcon(_compHero.HeroId);
        IconTex.Show = true;

        // Clicks are enabled only here, after _compHero has been set; Awake and Reset turn them
        // off.
        Clickable.isEnabled = true;
    }

    private void OnIconClicked()
    {
        UI.HeroDetail.HeroDetailMainController.DisplayHeroDetail(_compHero, null);
    }
}
