/*
 * Runs the hero rebirth screen: the player picks an owned hero that is open for rebirth, sees its
 * stats beside those of the hero it becomes, and sends the hero and its material heroes to the
 * server. SynthesisData maps a hero id string to an entry with a target id and a material id list.
 * Init, TargetCompIds and GetTargetId all read it, so it must be set before Awake runs. Setting
 * SelectedHero drives the rest: it builds the target hero, fills the material slots and stats, and
 * switches panels through TargetSelectorEnabled and UiDetailEnabled. Clearing it, through the back
 * button or after a successful rebirth, resets the slots and hides the detail view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using System.Collections;

public class HeroSynthesisCtrl : MonoBehaviour
{
    /// <summary>
    /// When more heroes than this are open, the info text shows only a count instead of their
    /// names.
    /// </summary>
    private const int MaxOpenHerosDisplay = 5;

    private const int MaxSynComps = 6;
    public GameObject HeroItemForClone;
    public UILabel TargetInfo;
    public AssetBundleTexture CardTex;
    public MyArrayPage ArrayPage;
    public GameObject MainPanel;
    public GameObject TargetSelector;
    public UIGrid CandidatesGrid;
    public GameObject Title;
    public UIButton SynthesisBtn;
    public List<SynthesisComp> SynthesisComps;
    public GameObject TargetSelected;
    public GameObject TargetUnselected;
    public GameObject Abilities;
    public GameObject Info;
    public UILabel CurrLevel;
    public UILabel TargetLevel;
    public UILabel CurrName;
    public UILabel TargetName;
    public List<PropertyComp> CurrProperties;
    public List<PropertyComp> TargetProperties;
    /// <summary>
    /// Keys are hero ids as strings; each value is read as an IDictionary holding "target" and
    /// "material".
    /// </summary>
    public Dictionary<string, object> SynthesisData { private get; set; }

    private DataObj.HeroObj _selectedHero;

    private DataObj.HeroObj _targetHero;

    /// <summary>
    /// A deferred query built in Init; every enumeration reads the player's heroes again.
    /// </summary>
    private IEnumerable<DataObj.HeroObj> _herosCanBeSynthesized;

    public DataObj.HeroObj SelectedHero
    {
        get { return _selectedHero; }
        set
        {
            _selectedHero = value;

            // The target hero copies level and skills from the selected hero and takes its id from
            // that hero's rebirth entry.
            if (_selectedHero != null)
            {
                _targetHero = new DataObj.HeroObj
                {
                    HeroId = GetTargetId(SelectedHero.HeroId),
                    Level = SelectedHero.Level,
                    Skills = SelectedHero.Skills
                };

                // UpdateUi has to run before UiDetailEnabled, because the button state is read
                // from the Acquired flags that UpdateUi sets through each slot's CompHeroId.
                UpdateUi();
                TargetSelectorEnabled = false;
                UiDetailEnabled = true;
            }
            else
            {
                ResetComps();
                UiDetailEnabled = false;
            }
        }
    }

    private List<int> TargetCompIds
    {
        get
        {
            // Returns null when no hero is selected or no data is set.
            if (SelectedHero == null || SynthesisData == null)
            {
                GameLog.Log("NULL OBJECT");
                return null;
            }

            // The list is parsed again on every access, so the loop in UpdateUi reads the material
            // list anew at each step.
            var ret =
                ((IDictionary)SynthesisData[Convert.ToString(SelectedHero.HeroId)]).GetValue<IEnumerable<object>>("material")
                    .Select(p => Convert.ToInt32(p))
                    .ToList();

            return ret;
        }
    }

    private void Awake()
    {
        // Clearing the selection resets the slots and shows the info view before Init fills the
        // info text.
        SelectedHero = null;
        ResetComps();
        Init();
    }
    private void OnEnable()
    {
        if (SelectedHero != null)
        {
            // Refills the slots and stats for a hero that was already chosen, reading the player's
            // heroes again.
            UpdateUi();
        }
    }

    private void Init()
    {
        // Without data the method logs and returns, so neither the info text nor the candidate
        // query is built.
        if (SynthesisData == null)
        {
            GameLog.LogError("NULL OBJECT");
            return;
        }

        var openIds = SynthesisData.Keys.Select(p => Convert.ToInt32(p)).ToList();

        if (openIds.Count > MaxOpenHerosDisplay)
        {
            // Above five open heroes only the count is shown, coloured with an NGUI colour tag.
            TargetInfo.text = string.Format("5.本期共开启[FF0033]{0}[-]个可转生英雄.", openIds.Count);
        }
        else
        {
            // Otherwise the names are listed with a comma after each one and a full stop after the
            // last, so two named ids give "A, B."; ids without a name are skipped.
            var infoStr = "5.本期可转生英雄: ";
            for (var i = 0; i < openIds.Count; i++)
            {
                var heroName = DataObj.HeroObj.GetHeroName(openIds[i]);

                if (string.IsNullOrEmpty(heroName))
                {
                    continue;
                }

                infoStr += string.Format("[FF0033]{0}[-]{1}", heroName, i < (openIds.Count - 1) ? ", " : ".");
            }

            TargetInfo.text = infoStr;
        }

        var heros = GlobalData.Player.HeroInfo.HeroDic.Values;
        var playerHeroIds = heros.Select(p => p.HeroId);
        // Candidates are owned heroes whose id is open and whose target the player does not own
        // yet; for example, an open id 101 with target 201 lists hero 101 only while hero 201 is
        // missing.
        _herosCanBeSynthesized = from hero in heros
                                 let heroId = hero.HeroId
                                 where openIds.Where(id => !playerHeroIds.Contains(GetTargetId(id))).Contains(heroId)
                                 select hero;
    }

    public void ResetComps()
    {
        foreach (var comp in SynthesisComps)
        {
            comp.Reset();
        }
    }

    private int GetTargetId(int heroId)
    {
        return ((IDictionary)SynthesisData[Convert.ToString(heroId)]).GetValue<int>("target");
    }

    private void SetProperties()
    {
        // Rows 0 to 7 pair the same attribute for the current and the target hero, so both lists
        // need at least eight entries.
        CurrProperties[0].SetProperty(AttributeType.Strength, SelectedHero.NakedStrenth);
        TargetProperties[0].SetProperty(AttributeType.Strength, _targetHero.NakedStrenth);

        CurrProperties[1].SetProperty(AttributeType.Agile, SelectedHero.NakedAgile);
        TargetProperties[1].SetProperty(AttributeType.Agile, _targetHero.NakedAgile);

        CurrProperties[2].SetProperty(AttributeType.Stamina, SelectedHero.NakedStamina);
        TargetProperties[2].SetProperty(AttributeType.Stamina, _targetHero.NakedStamina);

        CurrProperties[3].SetProperty(AttributeType.Intelligence, SelectedHero.NakedIntelligence);
        TargetProperties[3].SetProperty(AttributeType.Intelligence, _targetHero.NakedIntelligence);

        CurrProperties[4].SetProperty(AttributeType.Attack, SelectedHero.NakedAtk);
        TargetProperties[4].SetProperty(AttributeType.Attack, _targetHero.NakedAtk);

        CurrProperties[5].SetProperty(AttributeType.Defense, SelectedHero.NakedDef);
        TargetProperties[5].SetProperty(AttributeType.Defense, _targetHero.NakedDef);

        CurrProperties[6].SetProperty(AttributeType.Hp, SelectedHero.NakedHp);
        TargetProperties[6].SetProperty(AttributeType.Hp, _targetHero.NakedHp);

        CurrProperties[7].SetProperty(AttributeType.BattlePower, SelectedHero.NakedBattlePower);
        TargetProperties[7].SetProperty(AttributeType.BattlePower, _targetHero.NakedBattlePower);
    }

    private void UpdateUi()
    {
        CardTex.AssetBundleName = DataObj.HeroObj.GetAbHeroCard(SelectedHero.HeroId);
        CardTex.Show = true;

        // Only the first slots, up to the material count, receive ids, so SynthesisComps must hold
        // at least that many.
        for (var i = 0; i < TargetCompIds.Count; i++)
        {
            SynthesisComps[i].CompHeroId = TargetCompIds[i];
        }

        CurrLevel.text = string.Format("转生前 Lv{0}", SelectedHero.Level);
        CurrName.text = SelectedHero.HeroName;

        TargetLevel.text = string.Format("转生后 Lv{0}", _targetHero.Level);
        TargetName.text = _targetHero.HeroName;

        SetProperties();
    }

    private void OnSelectTargetClicked()
    {
        // Each candidate gets one cloned list item under the grid, and Title is shown only when
        // there are no candidates.
        if (_herosCanBeSynthesized.Any())
        {
            Title.SetActive(false);

            foreach (var hero in _herosCanBeSynthesized)
            {
                var obj = Instantiate(HeroItemForClone) as GameObject;
                GlobalUtils.AddGameObjectChild(obj, CandidatesGrid.gameObject, false);
                var comp = obj.GetComponent<HeroListItemComp>();
                comp.HeroData = hero;
                comp.SelectButtonEnabled = true;
            }

            // repositionNow makes the grid lay out the new children.
            CandidatesGrid.repositionNow = true;
        }
        else
        {
            Title.SetActive(true);
        }

        TargetSelectorEnabled = true;
    }
    private void OnSynthesisClicked()
    {
        // Any deployed material blocks rebirth before any key is collected; slots beyond the
        // material count keep stale values and are not counted.
        if (SynthesisComps.Take(TargetCompIds.Count).Count(p => p.IsCompHeroInArray) > 0)
        {
            MessageBox.PopupMessage("转生材料中有英雄在阵, 请下阵后进行转生.");
            return;
        }

        // The selected hero's key comes first, followed by the material keys in slot order.
        var keys = new List<string> { SelectedHero.HeroKey };
        keys.AddRange(SynthesisComps.Take(TargetCompIds.Count).Select(comp => comp.CompHeroKey));

        Waiting.Display(-1);
        // The waiting overlay is removed either way; on success, clearing the selection resets the
        // slots and hides the detail view.
        RemoteClient.Instance.ReincarnateHero(keys, 0, result => { Waiting.RemoveAll(); if (result.IsSuccess) SelectedHero = null; });
    }

    public bool TargetSelectorEnabled
    {
        set
        {
            // The main panel and page navigation are visible exactly when the selector is hidden,
            // and the back button only while the selector is shown.
            MainPanel.SetActive(!value);
            ArrayPage.NavigationBtns.SetActive(!value);
            TargetSelector.SetActive(value);

            ArrayPage.BtnBack.gameObject.SetActive(value);

            if (value)
            {
                // Back leaves the selector with no hero selected.
                ArrayPage.BtnBack.onBtnClick = (() =>
                {
                    SelectedHero = null;
                    TargetSelectorEnabled = false;
                });
            }
            else
            {
                // Removing the clones keeps the next opening from adding a second set of list
                // items.
                CandidatesGrid.gameObject.RemoveChildren(false);
            }
        }
    }

    private bool UiDetailEnabled
    {
        set
        {
            Abilities.SetActive(value);
            Info.SetActive(!value);

            TargetSelected.SetActive(value);
            TargetUnselected.SetActive(!value);

            if (value)
            {
                // Rebirth is enabled only when every material slot is acquired. Reset slots keep
                // their last Acquired value, so slots beyond the material count are not counted.
                SynthesisBtn.isEnabled = SynthesisComps.Take(TargetCompIds.Count).Count(p => !p.Acquired) <= 0;
            }
            else
            {
                // With no hero selected the level labels lose their numbers.
                CurrLevel.text = "转生前";
                TargetLevel.text = "转生后";
            }
        }
    }
}
