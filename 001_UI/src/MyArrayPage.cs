/*
 * Runs the hero screen. It has four tab-like views (the main lineup page, the lineup list, the
 * hero list and the hero reincarnation page), and it loads the skill study and equipment panels as
 * prefab popups. Each Display method switches the same set of child objects on or off and records
 * CurrPage. The tab views also store _prevSelectedTab, so a switch that cannot open can put the
 * tab group back. A static Instance gives other components the shared CurrHeroKey. Popups hide
 * Offset while they are open, and their close callback unloads the prefab and shows Offset again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Common;

public class MyArrayPage : MonoBehaviour {

    public ArrayHeroDetail HeroDetail;
    public GameObject ArrayHeroListPage;
    public TopArrayPanel TopArrayPanel;
    public CurrentArrayPanel CurrentArray;
    public GameObject HeroSynthesis;

    public BackBtn BtnBack;
    public TabGroupButtons TabGroup;
    public GameObject Bgs;
    public Transform Offset;
    public GameObject NavigationBtns; // 切换 我的阵容和英雄列表 的标签
    public HeroListPage HeroListInfoPage;

    /// <summary>
    /// Index of the tab last shown: 0 is the main page, 1 the hero list and 2 reincarnation.
    /// ResetTabGroup uses it to revert the selection.
    /// </summary>
    private int _prevSelectedTab = 0;

    #region page type
    public enum PageType
    {
        Main,
        ArrayList,
        SkillStudy,
        EquipPage,
        HeroListPage,
        HeroSynthesis
    }

    #endregion

    private static MyArrayPage _instance;

    private void Start()
    {
        // Until Start runs, Instance has to find the page by searching the active objects.
        _instance = this;
        DisplayArrayMainPage();
        // The callback is wired after DisplayArrayMainPage, so the first selection arrives with
        // CurrPage already set to Main.
        CurrentArray.onHeroSelected = OnHeroSelected;
        _prevSelectedTab = 0;
    }

    public PageType CurrPage
    {
        get;
        set;
    }

    /// <summary>
    /// On the main page, an empty key opens the lineup list. A key equal to the current one is
    /// ignored, and a new key is stored before HeroDetail.Refresh is called. On the lineup list
    /// page, no key causes any change.
    /// </summary>
    private void OnHeroSelected(string heroKey)
    {
        Resources.UnloadUnusedAssets();
        if (CurrPage == PageType.Main)
        {
            if (string.IsNullOrEmpty(heroKey))
            {
                DisplayHeroArrayListPage();
                return;
            }
            // The CurrHeroKey getter may first fill in the first battle hero, so an empty stored
            // key is compared against that hero.
            if (CurrHeroKey.Equals(heroKey))
            {
                return;
            }
            CurrHeroKey = heroKey;
            HeroDetail.Refresh();
        }
        else if(CurrPage == PageType.ArrayList)
        {
            if (string.IsNullOrEmpty(heroKey))
            { 
                return;
            }
        }

    }

    private void Update()
    {
    }


    public static MyArrayPage Instance
    {
        get
        {
            if (_instance == null)
            {
                // FirstOrDefault yields null when no active page exists, so callers can still get
                // null.
                _instance = NGUITools.FindActive<MyArrayPage>().FirstOrDefault();
            }
            return _instance;
        }
    }

    private string currHeroKey;
    public string CurrHeroKey
    {
        get
        {
            if(string.IsNullOrEmpty(currHeroKey))
            {
                // Needs BattleHeroList to have at least one entry when no key has been set yet.
                currHeroKey = GlobalData.Player.HeroInfo.BattleHeroList[0];
            }
            return currHeroKey;
        }
        set
        {
            currHeroKey = value;
        }
    }

    #region tab group event handler

    /// <summary>
    /// Also the target of BtnBack.onBtnClick from the subpages, so Back returns here and resets the
    /// tab index to 0.
    /// </summary>
    public void DisplayArrayMainPage()
    {
        Resources.UnloadUnusedAssets();
        GameLog.Log("-----------DisplayArrayMainPage ------------ ");
        Bgs.SetActive(true);
        NGUITools.SetActive(NavigationBtns, true);
        NGUITools.SetActive(BtnBack.gameObject, false);
        NGUITools.SetActive(TopArrayPanel.gameObject, true);
        NGUITools.SetActive(HeroDetail.gameObject, true);
        NGUITools.SetActive(ArrayHeroListPage, false);
        NGUITools.SetActive(HeroSynthesis.gameObject, false);
        NGUITools.SetActive(HeroListInfoPage.gameObject, false);

        CurrPage = PageType.Main;
        _prevSelectedTab = 0;
    }


    /// <summary>
    /// Opened from the main page when an empty lineup slot (empty hero key) is chosen. It hides the
    /// tab buttons and shows Back instead.
    /// </summary>
    private void DisplayHeroArrayListPage()
    {
        Resources.UnloadUnusedAssets();
        GameLog.Log("-----------DisplayHeroListPage ------------ ");
        Bgs.SetActive(true);
        NGUITools.SetActive(NavigationBtns, false);
        NGUITools.SetActive(BtnBack.gameObject, true);
        NGUITools.SetActive(TopArrayPanel.gameObject, false);
        NGUITools.SetActive(HeroDetail.gameObject, false);
        NGUITools.SetActive(ArrayHeroListPage, true);
        NGUITools.SetActive(HeroSynthesis.gameObject, false);

        CurrPage = PageType.ArrayList;
        BtnBack.onBtnClick = DisplayArrayMainPage;

        // tracking 
        DataTracking.SendTrackingEvent("进入阵容列表", TrackingParam.跟踪3级, TrackingModule.跟踪);
        DataTracking.SendBtnClickEvent("阵容列表", TrackingModule.英雄);
        EventDespatcher.Instance.despatch("gui_hero_array_list", this.gameObject);
    }

    /// <summary>
    /// Sets the index and then calls ResetButtons, so the buttons redraw to match the restored tab.
    /// </summary>
    private void ResetTabGroup(int prevSelected)
    {
        TabGroup.SelectedIdx = prevSelected;
        TabGroup.ResetButtons();
    }

    /// <summary>
    /// The page switches only when the server reply succeeds and its "open" value converts to true.
    /// Any other reply leaves the current view in place and reverts the tab. For example, from the
    /// hero list (tab 1), a closed reply shows a notice and sets the tab back to 1 when that notice
    /// closes. The tracking event is sent at once, before the reply arrives.
    /// </summary>
    private void DisplayHeroSynthesis()
    {
        Waiting.Display(-1);
        RemoteClient.Instance.GetReincarnationList
            (
                result =>
                {
                    // The waiting indicator is cleared first, so it goes away on every branch.
                    Waiting.RemoveAll();
                    if (result.IsSuccess)
                    {
                        var dict = result.Data as IDictionary;
                        // Data that is not a dictionary counts as closed, the same as an open flag
                        // of false.
                        if (dict == null || !Convert.ToBoolean(dict["open"]))
                        {
                            MessageBox.PopupClosableInfo("敬请期待英雄转生开启时间", button =>
                            {
                                ResetTabGroup(_prevSelectedTab);
                            });

                            return;
                        }
                        // The reincarnation list is handed to the Lua behaviour before the panel
                        // becomes visible.
                        HeroSynthesis.CallLuaBehaviour("SetSynthesisData", dict.GetValue<Dictionary<string, object>>("reincarnationList"));
                        Resources.UnloadUnusedAssets();
                        Bgs.SetActive(true);
                        NGUITools.SetActive(NavigationBtns, true);
                        NGUITools.SetActive(BtnBack.gameObject, false);
                        NGUITools.SetActive(TopArrayPanel.gameObject, false);
                        NGUITools.SetActive(HeroDetail.gameObject, false);
                        NGUITools.SetActive(ArrayHeroListPage, false);
                        NGUITools.SetActive(HeroListInfoPage.gameObject, false);
                        NGUITools.SetActive(HeroSynthesis.gameObject, true);
                        CurrPage = PageType.HeroSynthesis;
                        // Recorded only here, after a successful open.
                        _prevSelectedTab = 2;
                    }
                    else
                    {
                        ResetTabGroup(_prevSelectedTab);
                    }
                }
            );

        DataTracking.SendBtnClickEvent("英雄转生标签", TrackingModule.英雄);
    }

    /// <summary>
    /// Offset stays hidden while the popup is open. The prefab is loaded asynchronously and
    /// parented under this page at the popup centre. The close callback unloads the
    /// "HeroSkillStudy" asset and shows Offset again. HeroSkillStudyPage runs that callback after
    /// destroying itself.
    /// </summary>
    private void DisplaySkillStudyPage()
    {
        Resources.UnloadUnusedAssets();
        Offset.gameObject.SetActive(false);
        Waiting.Display(-1);
        ResourceLoader.LoadAsync("HeroSkillStudy", o =>
        {
            Waiting.RemoveAll();
            if (o == null)
            {
                GameLog.LogError("NULL OBJECT");
                return;
            }
            var prefabObj = Instantiate(o) as GameObject;
            prefabObj.transform.parent = this.transform;
            prefabObj.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
            prefabObj.transform.localPosition = Constants.POPUP_WINDOW_CENTER;
            GlobalUtils.DisplayGameObject(prefabObj);
            var heroSkillStudyPage = prefabObj.GetComponent<HeroSkillStudyPage>();
            heroSkillStudyPage.onCloseCallBack = () =>
            {
                ResourceLoader.UnloadImmediate("HeroSkillStudy");
                Offset.gameObject.SetActive(true);
            };

        });

        // tracking
        DataTracking.SendBtnClickEvent("进入技能学习", TrackingModule.英雄);
    }

    /// <summary>
    /// Follows the same popup pattern as the skill page. The EquipDetailPage is searched in the
    /// prefab's children, gets its close callback and is then told which category to show.
    /// </summary>
    private void DisplayEquipPage(string category)
    {
        Resources.UnloadUnusedAssets();
        Offset.gameObject.SetActive(false);
        Waiting.Display(-1);
        ResourceLoader.LoadAsync("EquipPanelPage", o =>
        {
            Waiting.RemoveAll();
            if (o == null)
            {
                GameLog.LogError("NULL OBJECT");
                return;
            }
            var prefabObj = Instantiate(o) as GameObject;
            prefabObj.transform.parent = this.transform;
            prefabObj.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
            prefabObj.transform.localPosition = Constants.POPUP_WINDOW_CENTER;
            GlobalUtils.DisplayGameObject(prefabObj);
            var equipDetailPage = prefabObj.GetComponentInChildren<EquipDetailPage>();
            equipDetailPage.onCloseCallBack = () =>
            {
                ResourceLoader.UnloadImmediate("EquipPanelPage");
                Offset.gameObject.SetActive(true);
            };
            equipDetailPage.DisplayEquip(category);
			EventDespatcher.Instance.despatch("gui_hero_into_equip_list", new object());
        });

        // tracking
        DataTracking.SendBtnClickEvent("进入装备页面", TrackingModule.英雄);
    }

    /// <summary>
    /// Rebuilds the hero list through DisplayHeroListMain on every visit. Bgs is left in whatever
    /// state the previous view set.
    /// </summary>
    private void DisplayHeroListPage()
    {
        Resources.UnloadUnusedAssets();
        NGUITools.SetActive(NavigationBtns, true);
        NGUITools.SetActive(BtnBack.gameObject, false);
        NGUITools.SetActive(TopArrayPanel.gameObject, false);
        NGUITools.SetActive(HeroDetail.gameObject, false);
        NGUITools.SetActive(ArrayHeroListPage, false);
        NGUITools.SetActive(HeroSynthesis.gameObject, false);
        NGUITools.SetActive(HeroListInfoPage.gameObject, true);
        HeroListInfoPage.DisplayHeroListMain();
        CurrPage = PageType.HeroListPage;
        BtnBack.onBtnClick = DisplayArrayMainPage;
        _prevSelectedTab = 1;

        // tracking
        DataTracking.SendBtnClickEvent("英雄列表", TrackingModule.英雄);
    }

    #region back button handler
    /// <summary>
    /// From the hero list, Back reloads the hero list's main view. From every other page it returns
    /// to the main page.
    /// </summary>
    private void OnBackBtnClick()
    {
        Resources.UnloadUnusedAssets();
        if (CurrPage != PageType.HeroListPage)
        {
            DisplayArrayMainPage();
        }
        else
        {
            DisplayHeroListPage();
        }
    }
    #endregion
    #endregion
    private void OnDestroy()
    {
        // Clearing the static makes the next Instance access search again instead of returning
        // this destroyed page.
        _instance = null;
    }
}
