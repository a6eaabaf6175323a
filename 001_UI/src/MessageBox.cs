/*
 * Static front end that builds popups from prefabs fetched in Init and shows queued ones one at a
 * time. Most Popup* methods instantiate a prefab, fill in its controller and pass it to
 * ShowPopupWindow. That method displays the head of the queue only when nothing is showing. A
 * closing window must call RemovePopupWindowFromQueue to clear the flag and bring up the next one.
 * Init must run first, since it creates the queue and loads the prefab references. PopupMessage
 * and PopupEnergyRecovery display directly and skip the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Linq;
using UnityEngine;
using Common;
using DataObj;
using UI.SystemNotice;
using PopupWindows;

public class MessageBox
{
    /// <summary>
    /// Passed to close callbacks to say which button closed the popup.
    /// </summary>
    public enum ButtonType
    {
        Cancel = 0,
        Confirm = 1,
        Functional = 2,
    }

    public delegate void OnComplete();
    public delegate void PopupClosed(ButtonType button);
    public delegate void PopupClosedWithArgs(ButtonType button, object args);

    /// <summary>
    /// Set by Init and applied as the scale of the energy recovery popup.
    /// </summary>
    public static Vector3 InitialScale;
    private const string energyPrefabName = "Prefab/Popups/PopupEnergyUsage_Lua";
    /// <summary>
    /// These fields hold the most recently created popup of their kind and are overwritten on each
    /// call.
    /// </summary>
    public static PopupConfirm PopupConfirmWindow;
    public static PopupWindows.PopupRewardDialogController PopupRewardsWindow;
    public static PopupNormalStageInfo PopupNormalCampaignWindow;

    /// <summary>
    /// Display queue; index 0 is the window that is shown or about to be shown.
    /// </summary>
    private static List<PopupWindow> _popupWindows;
    /// <summary>
    /// True while the head window is displayed; blocks further windows from showing until it is
    /// cleared.
    /// </summary>
    private static bool _isShow;

    private static UnityEngine.Object _pPopupConfirm;
    private static UnityEngine.Object _pPopupInfo;
    private static UnityEngine.Object _pPopupClosableInfo;
    private static UnityEngine.Object _pRewardDialog;
    private static UnityEngine.Object _pNormalCampaign;
    private static UnityEngine.Object _pBossCampaign;
    private static UnityEngine.Object _pPopupLevelUp;

    public MessageBox()
    {
    }

    /// <summary>
    /// Creates the queue and looks up every popup prefab; the other members rely on these fields
    /// being set.
    /// </summary>
    public static void Init()
    {
        InitialScale = new Vector3(0.6f, 0.6f, 1);
        _isShow = false;
        _popupWindows = new List<PopupWindow>();
        _pPopupConfirm = GLCommAsset.GetObject("PopupConfirm");
        _pPopupInfo = GLCommAsset.GetObject("PopupInfo");
        _pPopupClosableInfo = GLCommAsset.GetObject("PopupClosableInfo");
        _pRewardDialog = GLCommAsset.GetObject("PopupRewardItems");
        _pNormalCampaign = GLCommAsset.GetObject("PopupNormalStage");
        _pBossCampaign = GLCommAsset.GetObject("PopupBossStage");
        _pPopupLevelUp = GLCommAsset.GetObject("PopupLevelUp");
    }

    /// <summary>
    /// Walks from the end, so the loop stays in bounds if CloseImmediate removes its window from
    /// the list.
    /// </summary>
    public static void RemoveAutoClosable()
    {
        for (int i = _popupWindows.Count - 1; i > -1; i--)
        {
            AutoClosable ac = _popupWindows[i].gameObject.GetComponent<AutoClosable>();
            if (ac != null)
            {
                ac.CloseImmediate();
            }
        }
    }

    /// <summary>
    /// Shows nothing while a window is up. A head that compares equal to null, as destroyed Unity
    /// objects do, is dropped and the next window is tried.
    /// </summary>
    private static void ShowPopupWindow()
    {
        if (_isShow)
            return;
        if (_popupWindows.Count > 0)
        {
            PopupWindow window = _popupWindows[0];
            if (window == null)
            {
                _popupWindows.Remove(window);
                ShowPopupWindow();
            }
            else
            {
                _popupWindows[0].Display();
                _isShow = true;
            }
        }
    }

    /// <summary>
    /// Enqueues the window; it is shown now only if no other window is displayed, otherwise it
    /// waits its turn.
    /// </summary>
    public static void ShowPopupWindow(PopupWindow window)
    {
        _popupWindows.Add(window);
        ShowPopupWindow();
    }

    /// <summary>
    /// Clears the shown flag whether or not the window was the head, then displays the next queued
    /// window.
    /// </summary>
    public static void RemovePopupWindowFromQueue(PopupWindow window)
    {
        _isShow = false;
        _popupWindows.Remove(window);
        ShowPopupWindow();
    }

    public static void PopupEnergyRecovery() //显示体力可用回复界面
    {
        // Loads the prefab asynchronously, parents the instance under the stretch root, centres
        // and scales it, then calls its Lua Init.
        GlobalUtils.LoadGameObject(energyPrefabName, (o) =>
        {
            GameObject obj = UnityEngine.GameObject.Instantiate(o) as UnityEngine.GameObject;
            GlobalUtils.AddGameObjectChild(obj, GlobalUtils.GetStretchGameObject(), false);
            obj.transform.localPosition = Constants.CONFIRM_WINDOW_CENTER;
            obj.transform.localScale = InitialScale;
            obj.SetActive(true);
            GlobalUtils.DisplayGameObject(obj);
            MonoLua.CallLuaBehaviour(obj, "Init");
        }, true);
    }

    public static void PopupNoEnergyDialog(string preMsg = "", PopupClosed callback = null)
    {
        // Price tier is keyed by the next purchase number, e.g. BuyAfpTimes 2 reads
        // "main/CoinToAfp/3". With no entry for that number, the highest numeric key is used, so
        // with tiers 1 to 5 the sixth purchase costs the same as the fifth.
        IDictionary cfg = ConfigUtil.GetConfig<IDictionary>(String.Format("main/CoinToAfp/{0}", GlobalData.Player.BuyAfpTimes + 1));
        if (cfg == null)
        {
            Dictionary<string, object> confs = ConfigUtil.GetConfig<Dictionary<string, object>>("main/CoinToAfp");
            int maxConf = confs.Select(d => Convert.ToInt32(d.Key)).Max();
            cfg = ((IDictionary)confs).GetValue<IDictionary>(Convert.ToString(maxConf));
        }
        int cash = cfg.GetValue<int>("coin");
        int afp = cfg.GetValue<int>("afp");

        String msg = String.Format("消耗{0}钻石购买{1}点体力?", cash, afp);
        // A non-empty preMsg is placed before the price question, joined by a comma.
        if (!String.IsNullOrEmpty(preMsg))
        {
            msg = preMsg + ", " + msg;
        }

        PopupConfirmableMessage(msg, (button) =>
        {
            // Any button other than Confirm is passed straight to the caller and nothing is
            // bought.
            if (button != ButtonType.Confirm)
            {
                if (callback != null)
                {
                    callback.Invoke(button);
                }
                return;
            }
            // Too few coins: the caller sees Cancel, and the top-up prompt opens instead of the
            // purchase.
            if (GlobalData.Player.CoinAll < cash)
            {
                if (callback != null)
                {
                    callback.Invoke(ButtonType.Cancel);
                }
                PopupNoCoinDialog(null, "钻石不足, 现在去充值?");
                return;
            }
            // The waiting indicator stays up until BuyAfp answers. The caller then gets Confirm
            // whether or not the purchase succeeded; only success shows the message.
            Waiting.Display();
            RemoteClient.Instance.BuyAfp((result)=>{
                Waiting.RemoveAll();
                if(result.IsSuccess){
                    PopupMessage("购买成功");
                }
                if (callback != null)
                {
                    callback.Invoke(ButtonType.Confirm);
                }
            });
        },"购买");
    }

    public static void PopupNoCoinDialog(PopupClosed callback = null, String msg = "钻石不足, 现在去充值?")
    {
        // The caller's callback runs first; on Confirm the game then navigates to the payment
        // screen (when Navigation exists) and records the click.
        PopupConfirmableMessage(msg, (button) =>
        {
            if (callback != null)
            {
                callback.Invoke(button);
            }

            if (button == ButtonType.Confirm && Navigation.Instance != null)
            {
                Navigation.Instance.ToPayment();
                DataTracking.SendBtnClickEvent("充值", TrackingModule.确认框);
            }
        },"充值");
    }

    public static void PopupRewardDialogFromServerRewardItem(RemoteService.RemoteServiceResponseResult svrResult, PopupClosed callback = null, string title = null, string subTitle = null)
    {
        // Returns without any popup unless the call succeeded and its Data is a dictionary with a
        // "rewardItems" key.
        if (!svrResult.IsSuccess || !(svrResult.Data is IDictionary) || !(svrResult.Data as IDictionary).Contains("rewardItems"))
            return;

        IDictionary itemMap = (svrResult.Data as IDictionary).GetValue<IDictionary>("rewardItems");
        if (itemMap != null && itemMap.Count > 0)
        {
            List<RewardItemObj> rewards = new List<RewardItemObj>();

            // Item ids that RewardItemObj cannot resolve are logged and skipped, so the dialog
            // lists only known items.
            foreach (DictionaryEntry kv in itemMap)
            {
                RewardItemObj itemReward = RewardItemObj.CreateFromItem((string)kv.Key, Convert.ToInt32(kv.Value));
                if (itemReward == null)
                {
                    GameLog.LogError("item not find: " + (string)kv.Key);
                    continue;
                }

                rewards.Add(itemReward);
            }

            PopupRewardDialog(rewards, callback, title, subTitle);
        }
    }

    public static void PopupRewardDialogFromIDict(IDictionary data, PopupClosed callback = null, string title = null, string subTitle = null)
    {
        if (data == null)
            return;

        if (data.Contains("rewardItems") && data["rewardItems"] != null)
        {
            IDictionary itemMap = data.GetValue<IDictionary>("rewardItems");
            if(itemMap.Count < 1){
                return;
            }
            // Keys are converted to strings; if two keys convert to the same string, the later
            // value wins.
            IDictionary<string, int> items = new Dictionary<string, int>();
            foreach (DictionaryEntry kv in itemMap)
            {
                items[Convert.ToString(kv.Key)] = Convert.ToInt32(kv.Value);
            }
            List<RewardItemObj> rewards = items.Select(kv => RewardItemObj.CreateFromItem(kv.Key, kv.Value)).ToList();
            PopupRewardDialog(rewards, callback, title, subTitle);
        }
    }

    public static void PopupRewardDialog(List<RewardItemObj> items, PopupClosed callback = null, string title = null, string subTitle = null)
    {
        var obj = UnityEngine.GameObject.Instantiate(_pRewardDialog) as UnityEngine.GameObject;
        var itemDialogController = obj.GetComponent<PopupWindows.PopupRewardDialogController>();
        itemDialogController.SetRewardItems(items);
        itemDialogController.Callback = callback;
        // Empty title or subtitle leaves the prefab's own text.
        if (!string.IsNullOrEmpty(title))
        {
            itemDialogController.Title.text = title;
        }
        if (!string.IsNullOrEmpty(subTitle))
        {
            itemDialogController.SubTitle.text = subTitle;
        }

        PopupRewardsWindow = itemDialogController;
        ShowPopupWindow(itemDialogController);
    }

    public static void PopupConfirmableMessage(string msg, PopupClosed callback = null, 
        string confirmLabel = null, string cancelLabel = null)
    {
        var obj = UnityEngine.GameObject.Instantiate(_pPopupConfirm) as UnityEngine.GameObject;
        var cp = obj.GetComponent<PopupConfirm>();
        cp.Callback = callback;
        cp.MsgLabel.text = msg;
        // Null or empty labels keep the prefab's default button texts.
        if (!String.IsNullOrEmpty(confirmLabel))
        {
            cp.ConfirmBtnLabel.text = confirmLabel;
        }
        if (!String.IsNullOrEmpty(cancelLabel))
        {
            cp.CancelBtnLabel.text = cancelLabel;
        }

        PopupConfirmWindow = cp;
        ShowPopupWindow(cp);
    }

    public static void PopupClosableInfo(string msg, PopupClosed callback = null, string closelLabel = null)
    {
        var obj = UnityEngine.GameObject.Instantiate(_pPopupClosableInfo) as UnityEngine.GameObject;
        var popup = obj.GetComponent<PopupClosableInfo>();
        popup.Callback = callback;
        popup.MsgLabel.text = msg;
        if (!String.IsNullOrEmpty(closelLabel))
        {
            popup.CloseBtnLabel.text = closelLabel;
        }

        ShowPopupWindow(popup);
    }

    public static void PopupWindowNormalStage(Stage stage,PopupClosedWithArgs callback = null)
    {
        // Stores this controller in PopupNormalCampaignWindow; the boss variant below shares the
        // setup but is not stored.
        var obj = UnityEngine.GameObject.Instantiate(_pNormalCampaign) as UnityEngine.GameObject;
        var pCampaign = obj.GetComponent<PopupNormalStageInfo>();
        pCampaign.CorrStage = stage;
        pCampaign.CallbackWithArgs = callback;

        PopupNormalCampaignWindow = pCampaign;
        ShowPopupWindow(pCampaign);
    }
    public static void PopupWindowBossStage(Stage stage, PopupClosedWithArgs callback = null)
    {
        var obj = UnityEngine.GameObject.Instantiate(_pBossCampaign) as UnityEngine.GameObject;
        var pCampaign = obj.GetComponent<PopupBossStageInfo>();
        pCampaign.CorrStage = stage;
        pCampaign.CallbackWithArgs = callback;
        ShowPopupWindow(pCampaign);
    }

    public static void PopupLevelUp(){
        var obj = UnityEngine.GameObject.Instantiate(_pPopupLevelUp) as UnityEngine.GameObject;
        PopupLevelUp popup = obj.GetComponent<PopupLevelUp>();
        popup.transform.localPosition = Common.Constants.POPUP_USER_GUIDE_VECTOR3;
        ShowPopupWindow(popup);
    }

    public static void PopupMessage(string msg)
    {
        // Removes existing info popups first, then displays this one directly, outside the queue.
        PopupInfo.RemoveAll();
        var obj = UnityEngine.GameObject.Instantiate(_pPopupInfo) as UnityEngine.GameObject;
        var popup = obj.GetComponent<PopupInfo>();
        popup.MsgLabel.text = msg;
        popup.Display();
    }

    public static void PopupSystemNoticeDialog(string noticeTxt)
    {
        // The waiting indicator covers the async load. The loaded resource is unloaded when the
        // notice closes, through its callback.
        Waiting.Display();
        ResourceLoader.LoadAsync("SystemNoticeMainPage", (o) =>
        {
            Waiting.RemoveAll();

            var obj = UnityEngine.GameObject.Instantiate(o) as UnityEngine.GameObject;
            var noticeMainController = obj.GetComponent<SystemNoticeMainController>();
            noticeMainController.NoticeLabel.text = noticeTxt;
            noticeMainController.Callback = (button) => {
                ResourceLoader.UnloadImmediate("SystemNoticeMainPage");
            };
            ShowPopupWindow(noticeMainController);
        });
    }

    public static void PopupBattleResult(BattleResultObj battleResult, UnityEngine.GameObject parentObj, PopupClosed callback = null, bool enableReplay = true)
    {
        Waiting.Display();
        ResourceLoader.LoadAsync("BattleResult", (o) =>
        {
            Waiting.RemoveAll();

            var obj = UnityEngine.GameObject.Instantiate(o) as UnityEngine.GameObject;
            var battleResultController = obj.GetComponent<BattleResultMainController>();
            battleResultController.ParentObj = parentObj;
            battleResultController.BtlResult = battleResult;
            // The caller's callback is assigned first and the unload handler is appended, so the
            // unload runs after it; with a null callback only the unload runs.
            battleResultController.Callback = callback;
            battleResultController.Callback += (button) =>
            {
                ResourceLoader.UnloadImmediate("BattleResult");
            };
            battleResultController.EnableReplay = enableReplay;
            ShowPopupWindow(battleResultController);
        });
    }

}
