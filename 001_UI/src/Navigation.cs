/*
 * Swaps the single page shown under ContentPanel and offers one entry method per page. Every entry
 * goes through AddContent, which ignores a request for the page already named in the static
 * currentPageName. Otherwise it loads the prefab, and in the loader's callback it destroys the old
 * page, unloads it if it is in the no-cache list, parents the new instance and fires OnContLoaded.
 * AddContentThen hooks that event so that work on a page's controller waits until that page is the
 * current one. Most entries also send a gui_into_* event, and some send tracking events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using DataObj;
using UI.Friends;
using UI.Chat;

public class Navigation: MonoBehaviour {
    /// <summary>
    /// These paths double as page identities: currentPageName and _noCachePrefabs compare against
    /// these exact strings.
    /// </summary>
    public const string PrefabMainPage = "Prefab/MainPage/MainPage";
    public const string PrefabPayment = "Prefab/Payment/PaymentMain";
    public const string PrefabBlacksmith = "Prefab/Blacksmith/PanelBlacksmithMain";
    public const string PrefabResearchHall = "Prefab/ResearchHall/PanelResearchHallMain";
    public const string PrefabShop = "Prefab/Shop/PanelShopMain";
    public const string PrefabInn = "Prefab/Inn/PanelInnMain";
    public const string PrefabTrainingHall = "Prefab/TrainingHall/PanelTrainingHallMain";
    public const string PrefabBackpackItems = "Prefab/BackpackItems/BackpackItemsMain";
    public const string PrefabBackpackEquip = "Prefab/BackpackEquip/BackpackEquipMain";
    public const string PrefabGoldMine = "Prefab/GoldMine/GoldMine";
    public const string PrefabTownHall = "Prefab/TownHall/TownHallPage";
    public const string PrefabHeroArray = "Prefab/HeroArray/HeroArray";
    public const string PrefabTasks = "Prefab/Task/TaskMainPage";
    public const string PrefabActivity = "Prefab/Activity/ActivityMainPage";
    public const string PrefabFriends = "Prefab/Friends/FriendsMainPage";
    public const string PrefabSetting = "Prefab/GameSettings/GameSettings";
    public const string PrefabChat = "Prefab/Chat/ChatMainPage";
    public const string PrefabHelp = "Prefab/Help/HelpMainPage";
    public const string PrefabRob = "Prefab/Rob/RobMainPage";
    public const string PrefabCampaign = "Prefab/Campaign/Campaign";
    public const string PrefabWelfare= "Prefab/Welfare/WelfarePage";
    public const string PrefabUnion= "Prefab/Union/PanelUnion";
    /// <summary>
    /// This is set only once a page has finished loading, so it names the page on show rather than
    /// the last one requested.
    /// </summary>
    public static string currentPageName = string.Empty;

    /// <summary>
    /// A page in this list has its prefab unloaded when another page replaces it; pages outside the
    /// list are left loaded.
    /// </summary>
    private List<string> _noCachePrefabs = new List<string>() { PrefabPayment, PrefabTrainingHall, PrefabTownHall, PrefabGoldMine, PrefabTasks,
        PrefabActivity, PrefabFriends, PrefabSetting, PrefabChat, PrefabHelp, PrefabRob, PrefabCampaign, PrefabWelfare };

    public GameObject ContentPanel;
    public UI.Guide.LessonManager LessonMgr;
    public UIButton[] ButtonsArr;

    private static Navigation instance;
    private GameObject currentContentGo;
    public OnContentLoaded OnContLoaded;
    public delegate void OnContentLoaded();

    public static Navigation Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        ResourceLoader.UnloadImmediate("Login");
    }

    void Start()
    {

        AddContent(PrefabMainPage);
        // The achievement reply fills the player's statistics object; nothing here waits on it.
        RemoteClient.Instance.GetAchievement((res)=>{
                                        StatisticsObj so=
                                            GlobalData.Player.StatObj;
                                        so.InitData((System.Collections.IDictionary)res.Data);
											});
        
        // TopDataPanel.NotifyLevelUp dispatches this event, so a level rise seen in the top bar
        // ends in the level-up popup here.
        EventDespatcher.Instance.addEventListener("player_level_up",
		                                          (evt)=>{
		                                    GameLog.Log("player level up");
		                                    MessageBox.PopupLevelUp();
		                                    });
    }

    private void AddContent(string prefabName)
    {
        GameLog.Log("current prefab name is: "+currentPageName);
        // This guard stops a repeat tap from reloading the page. A request for a different page
        // made before the first one has loaded is not stopped, because currentPageName changes
        // only in the callback.
        if (prefabName.Equals(currentPageName))
        {
            return;
        }
        GlobalUtils.LoadGameObject(prefabName, delegate(UnityEngine.Object o)
        {
            NGUITools.Destroy(currentContentGo);
            // currentPageName still names the outgoing page here, so this unload must run before
            // it is reassigned below.
            if (_noCachePrefabs.Contains(currentPageName))
            {
                GlobalUtils.UnloadGameObject(currentPageName, true);
            }
            
            GameObject goContent = UnityEngine.Object.Instantiate(o) as GameObject;
            GlobalUtils.AddGameObjectChild(goContent, ContentPanel, false);
            currentContentGo = goContent;
            currentPageName = prefabName;
            // Fires after currentPageName is updated; AddContentThen relies on that to check which
            // page arrived.
            if (OnContLoaded != null)
                OnContLoaded();
        }, true);
    }

    /// <summary>
    /// Shows the page and runs onShown once that page is the one on show.
    /// </summary>
    private void AddContentThen(string prefabName, System.Action onShown)
    {
        if (prefabName.Equals(currentPageName))
        {
            onShown();
            return;
        }
        // handler is declared before it is assigned so the delegate can remove itself. It runs
        // once, on the next load of any page, and calls onShown only if that page is prefabName;
        // if another request's page lands first, onShown is dropped.
        OnContentLoaded handler = null;
        handler = delegate()
        {
            OnContLoaded -= handler;
            if (prefabName.Equals(currentPageName))
                onShown();
        };
        OnContLoaded += handler;
        AddContent(prefabName);
    }

    public void DisplayBlacksmith()
    {
        AddContent(PrefabBlacksmith);
        // The event is dispatched as soon as AddContent returns, which can be before the new page
        // exists.
        EventDespatcher.Instance.despatch("gui_into_blacksmith", new object());
    }

    public void DisplayResearchHall()
    {
        AddContent(PrefabResearchHall);
        EventDespatcher.Instance.despatch("gui_into_research", new object());
    }

    public void DisplayInn()
    {
        AddContent(PrefabInn);
        EventDespatcher.Instance.despatch("gui_into_inn", new object());
    }

    public void DisplayTrainingHall()
    {
        AddContent(PrefabTrainingHall);
        DataTracking.SendTrackingEvent("进入训练场", TrackingParam.跟踪3级, TrackingModule.跟踪);
        EventDespatcher.Instance.despatch("gui_into_traininghall", new object());
    }

    public void DisplayMainPage()
    {
        AddContent(PrefabMainPage);
        DataTracking.SendBtnClickEvent("首页", TrackingModule.导航);
        EventDespatcher.Instance.despatch("gui_into_main", new object());
    }

    public void DisplayTownHall()
    {
        AddContent(PrefabTownHall);
        EventDespatcher.Instance.despatch("gui_into_castle", new object());

    }
    public void DisplayGoldMine()
    {
        AddContent(PrefabGoldMine);
        EventDespatcher.Instance.despatch("gui_into_goldmine", new object());
    }

    public void DisplayShop()
    {
        AddContent(PrefabShop);
        EventDespatcher.Instance.despatch("gui_into_shop", new object());
    }

    public void DisplayHeroArray()
    {
        AddContent(PrefabHeroArray);
        DataTracking.SendBtnClickEvent("英雄", TrackingModule.导航);
        EventDespatcher.Instance.despatch("gui_into_hero", new object());
    }

    public void DisplayBattle()
    {
        AddContent(PrefabCampaign);
        DataTracking.SendBtnClickEvent("战役", TrackingModule.导航);
        DataTracking.SendTrackingEvent("进入战役", TrackingParam.跟踪3级, TrackingModule.跟踪);
        EventDespatcher.Instance.despatch("gui_into_campaign", new object());
    }

    public void DisplayTasks()
    {
        AddContent(PrefabTasks);
        EventDespatcher.Instance.despatch("gui_into_task", new object());
    }

    public void DisplayActivity()
    {
        AddContent(PrefabActivity);
        DataTracking.SendBtnClickEvent("秘境", TrackingModule.其他);
        EventDespatcher.Instance.despatch("gui_into_activity", new object());
    }

    public void DisplayWelfare()
    {
        AddContent(PrefabWelfare);
    }
    
    public void DisplayFriends()
    {
        DataTracking.SendBtnClickEvent("好友", TrackingModule.导航);
        AddContent(PrefabFriends);
    }
    public void DisplayFriendsEnemyList()
    {
        DataTracking.SendBtnClickEvent("查看宿敌", TrackingModule.战报);
        // The controller is looked up once the friends page is the one currentContentGo holds.
        AddContentThen(PrefabFriends, delegate()
        {
            if(currentContentGo != null)
            {
                
                // The friends prefab must hold a FriendsMainController somewhere below its root.
                FriendsMainController controller = currentContentGo.GetComponentInChildren<FriendsMainController>(); 
                controller.CurrType = FriendsMainController.FriendsType.Enemy;
            }
        });
    }
    
    public void DisplaySetting()
    {
        DataTracking.SendBtnClickEvent("设置", TrackingModule.导航);
        AddContent(PrefabSetting);
    }

    public void DisplayBackpackItem()
    {
        DataTracking.SendBtnClickEvent("背包", TrackingModule.导航);
        AddContent(PrefabBackpackItems);

    }

    public void DisplayBackpackEquip()
    {
        DataTracking.SendBtnClickEvent("装备", TrackingModule.导航);
        AddContent(PrefabBackpackEquip);
    }

    public void DisplayHelp()
    {
        AddContent(PrefabHelp);
    }

    public void DisplayRob()
    {
        // Below level 22 only an info popup appears, with no page change, event or tracking.
        if (GlobalData.Player.Level < 22)
        {
            MessageBox.PopupClosableInfo(string.Format("掠夺{0}级开放, 请努力升级~", 22), null, null);
        }
        else
        {
            AddContent(PrefabRob);
            EventDespatcher.Instance.despatch("gui_into_rob", new object());
            DataTracking.SendBtnClickEvent("掠夺", TrackingModule.导航);
        }
    }
    
    public void DisplayUnionPage()
    {
        // Same gate as DisplayRob but at level 16, and no gui_into event is sent when the page
        // opens.
        if(GlobalData.Player.Level < 16)
            MessageBox.PopupClosableInfo(string.Format("公会{0}级开放, 请努力升级~", 16), null, null);
        else{
			AddContent(PrefabUnion);
            DataTracking.SendBtnClickEvent("公会", TrackingModule.导航);
		}
    }
    
    public void ToPayment()
    {
        AddContent(PrefabPayment);
    }

    private void OnPayBtnClick()
    {
        ToPayment();
        DataTracking.SendBtnClickEvent("充值",TrackingModule.公共页);
    }

    public void ToChat()
    {
        AddContent(PrefabChat);
    }

    public void ToPrivateChat(string toName)
    {
        // If chat is already on show, the private chat opens at once; otherwise it waits for the
        // chat page to load. The target goes in FromPlayerName, so ToPrivateChat("x") opens a
        // private chat with x.
        AddContentThen(PrefabChat, delegate()
        {
            if (currentContentGo != null)
            {
                ChatMainController chatMainController = currentContentGo.GetComponentInChildren<ChatMainController>();
                ChatMessageObj obj = new ChatMessageObj()
                {
                    FromPlayerName = toName
                };
                chatMainController.GoToPrivateChat(obj);
                GameLog.Log("navigation ToPrivateChat");
            }
        });
    }
}
