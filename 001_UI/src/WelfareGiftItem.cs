/*
 * One row of the welfare gift list. The owner sets ItemType and ItemInfo, and Start calls
 * RefreshVal, which fills the row according to its type. The fetch button asks the server for that
 * type's reward and shows the returned items. It then updates the row: it may redraw it, swap in
 * the next gift or remove it. Normal and total-login fetches also record the current server date
 * in local config under reminder/welfare/date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using DataObj;
using PopupWindows;
using UI;
using UnityEngine;

public class WelfareGiftItem : MonoBehaviour {
    /// <summary>
    /// Value 1 is not defined. OnFetchBtnClick compares against 0 for TypeNormalGift.
    /// </summary>
    public enum GiftType {
        TypeEmpty = -1,
        TypeNormalGift = 0,
        TypeTotalLogin = 2,
        TypePaymentGift = 3,
        TypeInviteGift = 4
    }

    public AssetBundleTexture ItemTex;
    public UILabel GiftTitle;
    public UILabel GiftContent;
    public DynamicButton FetchBtn;
    public GameObject ItemBgGo;
    public GameObject ItemBorderGo;
    private GiftType _itemType;
    private WelfareGiftObj _itemInfo;

    // Use this for initialization
    void Start() {
        RefreshVal();
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Write-only. Only TypeEmpty takes effect immediately; the other types are drawn when
    /// RefreshVal runs.
    /// </summary>
    public GiftType ItemType {
        set {
            _itemType = value;
            if (_itemType == GiftType.TypeEmpty) {
                SetItemEmpty();
            }
        }
    }

    public WelfareGiftObj ItemInfo {
        get { return _itemInfo; }
        set { _itemInfo = value; }
    }

    /// <summary>
    /// Invite gifts use the same filler as normal gifts. Any value outside the enum leaves the row
    /// untouched.
    /// </summary>
    void RefreshVal() {
        switch (_itemType) {
            case GiftType.TypeEmpty:
                SetItemEmpty();
                break;
            case GiftType.TypeNormalGift:
                InitWelfareGiftItemValue();
                break;
            case GiftType.TypeTotalLogin:
                InitTotalLoginValue();
                break;
            case GiftType.TypePaymentGift:
                InitPaymentGiftItem();
                break;
            case GiftType.TypeInviteGift:
                InitWelfareGiftItemValue();
                break;
        }

    }

    /// <summary>
    /// Expects result.Data to hold "rewardItems" as a map from item id to count. Unknown ids are
    /// logged and skipped, and no dialog opens when the map is missing or empty.
    /// </summary>
    void DisplayReward(RemoteService.RemoteServiceResponseResult result) {
        var resultRewardDict = IDictionaryExtention.GetValue<IDictionary>((IDictionary)result.Data, "rewardItems");
        if (resultRewardDict != null && resultRewardDict.Count > 0) {
            var itemObjList = new List<RewardItemObj>();
            foreach (DictionaryEntry entry in resultRewardDict) {
                var itemObj = RewardItemObj.CreateFromItem((string)entry.Key, Convert.ToInt32(entry.Value));
                if (itemObj == null) {
                    GameLog.LogError("item not find: " + entry.Key);
                    continue;
                }
                itemObjList.Add(itemObj);
            }
            MessageBox.PopupRewardDialog(itemObjList, null, null, null);
        }
    }

    void OnFetchBtnClick() {
        // Disabled first so that repeated clicks cannot send a second request while one is
        // pending.
        FetchBtn.isEnabled = false;
        Waiting.Display(gameObject, new Vector3(347f, 0f, -100f), 1f);
        if (_itemType == 0) {
            Common.DataTracking.SendBtnClickEvent("精彩大礼_普通", Common.TrackingModule.福利);
            RemoteClient.Instance.FetchWelfareGift(ItemInfo.GiftType, ItemInfo.giftId, result => {
                Waiting.Remove(gameObject);
                if (result.IsSuccess) {
                    DisplayReward(result);
                    // When DisplayNext is set and "nextData" holds entries, only the first entry
                    // becomes the new ItemInfo, and the row redraws with its button state. An
                    // empty nextData removes the row. If nextData is missing, the row stays with
                    // its button disabled. Without DisplayNext, or when Data is not a dictionary,
                    // the row is removed.
                    if (ItemInfo.DisplayNext && result.Data is IDictionary) {
                        var resultDict = (IDictionary)result.Data;
                        if (resultDict.Contains("nextData")) {
                            var nextDict = IDictionaryExtention.GetValue<IDictionary>(resultDict, "nextData");
                            if (nextDict.Count > 0) {
                                foreach (DictionaryEntry entry in nextDict) {
                                    var welfareGiftObj = new WelfareGiftObj();
                                    welfareGiftObj.InitData(entry);
                                    ItemInfo = welfareGiftObj;
                                    RefreshVal();
                                    break;
                                }
                            } else {
                                RemoveItem();
                            }
                        }
                    } else {
                        RemoveItem();
                    }
                    // Runs after every successful normal fetch, whichever branch above was taken.
                    SaveFetchInfo();
                }
            });
        } else if (_itemType == GiftType.TypeTotalLogin) {
            Common.DataTracking.SendBtnClickEvent("精彩大礼_累计登陆", Common.TrackingModule.福利);
            RemoteClient.Instance.GetLoginGift(result => {
                Waiting.Remove(gameObject);
                FetchBtn.isEnabled = false;
                if (result.IsSuccess) {
                    DisplayReward(result);
                    // Stores today's server date in yyMMdd form, the same format
                    // InitTotalLoginValue compares against. The redraw therefore disables the
                    // button and shows the "tomorrow" text.
                    var saveString = GlobalUtils.GetServerDateTime().ToString("yyMMdd");
                    GlobalData.Player.LoginGiftObj.LastReceivedLoginGiftDay = saveString;
                    RefreshVal();
                    SaveFetchInfo();
                }
            });
        } else if (_itemType == GiftType.TypePaymentGift) {
            Common.DataTracking.SendBtnClickEvent("精彩大礼_支付礼包", Common.TrackingModule.福利);
            RemoteClient.Instance.GetFirstChargeGift(result => {
                Waiting.Remove(gameObject);
                if (result.IsSuccess) {
                    // The button is not enabled again here, so the row stays unclickable after the
                    // claim.
                    GlobalData.Player.CanGetFirstChargeGift = false;
                    DisplayReward(result);
                }
            });
        } else if (_itemType == GiftType.TypeInviteGift) {
            Common.DataTracking.SendBtnClickEvent("邀请礼包", Common.TrackingModule.福利);
            var giftDict = ItemInfo.giftDict;
            // Eligibility is checked locally from the gift data before any request. When it fails,
            // the button is enabled again and the message shows the player's invitor count.
            var canReceive = IDictionaryExtention.GetValue<bool>(giftDict, "canReceive");
            if (!canReceive) {
                Waiting.Remove(gameObject);
                FetchBtn.isEnabled = true;
                MessageBox.PopupMessage(string.Format("您当前邀请了[FFF722]{0}[-]个好友\n不满足领取条件", GlobalData.Player.TotalInvitors));
                return;
            }
            RemoteClient.Instance.GetInvitGift(ItemInfo.giftId, result => {
                // The button stays disabled after the reply, on failure as well as on success.
                FetchBtn.isEnabled = false;
                Waiting.Remove(gameObject);
                if (result.IsSuccess) {
                    DisplayReward(result);
                }
            });
        }
    }

    /// <summary>
    /// Compares the stored date with the trimmed server date in yyyyMMdd form and writes only when
    /// they differ, so the config is saved at most once per day.
    /// </summary>
    void SaveFetchInfo() {
        var saveStr = "reminder/welfare/date";
        var lastSaveDateString = ConfigUtil.GetConfig<string>("localConfig/" + saveStr);

        var currentDateString = GlobalUtils.GetServerTrimDate().ToString("yyyyMMdd");
        if (lastSaveDateString == currentDateString) {
            return;
        }
        SaveFetchInfo(saveStr, currentDateString);
    }

    /// <summary>
    /// Splits the key on '/' and walks LocalConfig, creating missing levels as new dictionaries.
    /// For example, "reminder/welfare/date" sets LocalConfig["reminder"]["welfare"]["date"]. A key
    /// without '/' is set at the top level. If an intermediate value is not a dictionary, a warning
    /// is logged and nothing is written.
    /// </summary>
    void SaveFetchInfo(string key, object o) {
        if (string.IsNullOrEmpty(key)) {
            return;
        }

        var current = LocalStorage.Instance.LocalConfig;

        if (key.IndexOf("/") < 0) {
            current[key] = o;
            LocalStorage.Instance.SaveLocalConfig();
            return;
        }
        var keys = key.Split('/');
        var currentDict = (object)current;
        for (var i = 0; i < keys.Length - 1; i++) {
            var k = keys[i];
            if (currentDict is IDictionary) {
                var dict = (IDictionary)currentDict;
                if (!dict.Contains(k)) {
                    dict[k] = new Dictionary<string, object>();
                }
                currentDict = dict[k];
            } else {
                GameLog.LogWarning("warning: trying to access a non-dictionary");
                return;
            }
        }
        var lastDict = (IDictionary)currentDict;
        lastDict[keys[keys.Length - 1]] = o;
        LocalStorage.Instance.SaveLocalConfig();
    }

    void RemoveItem() {
        // The parent table is flagged to reposition and the row is deactivated at once so it
        // leaves the layout. Unity's Destroy itself takes effect only at the end of the frame.
        gameObject.GetComponentInParent<UITable>().repositionNow = true;
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    void InitWelfareGiftItemValue() {
        if (ItemInfo != null) {
            // Enabled only when the gift is not yet received and is receivable. The click handler
            // is reassigned on every redraw.
            FetchBtn.isEnabled = !ItemInfo.isReceived && ItemInfo.canReceive;
            FetchBtn.onBtnClick = OnFetchBtnClick;
            GiftTitle.text = ItemInfo.giftName;
            GiftContent.text = ItemInfo.giftDesc;
            ItemTex.AssetBundleName = "icon_item";
            ItemTex.AssetName = ItemInfo.giftIcon;
            ItemTex.ShowImg();
        }
    }

    void InitPaymentGiftItem() {
        GiftTitle.text = "充值礼包";
        GiftContent.text = "充值任意数值钻石即可获得" + Constants.ColorGolden + "2000[-]钻石、" + Constants.ColorGolden + "20万[-]金币的首充奖励";
        ItemTex.AssetBundleName = "icon_item";
        ItemTex.AssetName = "item_27000";
        ItemTex.ShowImg();
        // A player who has never charged gets a button that opens the payment screen; otherwise
        // the button fetches the first-charge gift.
        if (GlobalData.Player.TotalCharge <= 0) {
            FetchBtn.ButtonText = "充 值";
            FetchBtn.ButtonBg = "Bg_Btn_1";
            FetchBtn.onBtnClick = () => {
                Navigation.Instance.ToPayment();
                Common.DataTracking.SendBtnClickEvent("充值", Common.TrackingModule.福利);
            };
        } else {
            FetchBtn.ButtonText = "领 取";
            FetchBtn.ButtonBg = "Bg_Btn_1";
            FetchBtn.onBtnClick = OnFetchBtnClick;
        }
    }

    /// <summary>
    /// Today's server date in yyMMdd form is compared with the last claim day. If they match,
    /// today's reward is taken, and the text shows the next gift for tomorrow or "all claimed" once
    /// nextId exceeds 7. Otherwise, with LastReceivedGiftId 3, the button is enabled and the text
    /// lists gift 4 from main/TotalLoginGifts/4.
    /// </summary>
    void InitTotalLoginValue() {
        FetchBtn.onBtnClick = OnFetchBtnClick;
        var lastLoginTime = GlobalData.Player.LoginGiftObj.LastReceivedLoginGiftDay;
        var accLogin = GlobalUtils.GetServerDateTime().ToString("yyMMdd");

        GiftTitle.text = "累计登陆奖励";
        GameLog.Log(string.Format("lastdt:{0},nowdt:{1}", lastLoginTime, accLogin));
        var lastId = GlobalData.Player.LoginGiftObj.LastReceivedGiftId;
        var nextId = lastId + 1;

        if (accLogin.Equals(lastLoginTime)) {
            FetchBtn.isEnabled = false;

            if (nextId > 7) {
                GiftContent.text = "全部累计登陆奖励领取完毕";
            } else {
                GiftContent.text = "明天可领取" + GetRewardInfoById(nextId);
            }

        } else {
            FetchBtn.isEnabled = true;
            GiftContent.text = "可领取" + GetRewardInfoById(nextId);
        }

        ItemTex.AssetBundleName = "icon_item";
        ItemTex.AssetName = "item_27000";
        ItemTex.ShowImg();
    }

    /// <summary>
    /// Hides every visual part but leaves the row's own GameObject active.
    /// </summary>
    void SetItemEmpty() {
        FetchBtn.gameObject.SetActive(false);
        ItemTex.gameObject.SetActive(false);
        GiftTitle.gameObject.SetActive(false);
        GiftContent.gameObject.SetActive(false);
        ItemBgGo.SetActive(false);
        ItemBorderGo.SetActive(false);
    }

    /// <summary>
    /// Each config entry maps an item id to a count. For example, an entry with count 5 appends the
    /// item's name and a golden "x5". A missing config entry turns the row into TypeEmpty, hides it
    /// and returns an empty string.
    /// </summary>
    string GetRewardInfoById(int giftId) {
        var rewardStr = string.Empty;
        var configDict = ConfigUtil.GetConfig<IDictionary>("main/TotalLoginGifts/" + giftId);
        if (configDict == null) {
            _itemType = GiftType.TypeEmpty;
            SetItemEmpty();
            return rewardStr;
        }
        foreach (DictionaryEntry entry in configDict) {
            var itemId = GetItemDict(entry.Key.ToString());
            var itemName = IDictionaryExtention.GetValue<string>(itemId, "name");
            var itemNum = int.Parse(entry.Value.ToString());
            rewardStr += string.Format("{0}" + Constants.ColorGolden + "x{1}[-] ", itemName, itemNum);
        }
        return rewardStr;
    }

    /// <summary>
    /// Reads the config node "item/&lt;id&gt;".
    /// </summary>
    IDictionary GetItemDict(string itemId) {
        var itemUrl = "item/" + itemId;
        return ConfigUtil.GetConfig<IDictionary>(itemUrl);
    }

    string GetItemIcon(string itemId) {
        var itemdict = GetItemDict(itemId);
        return IDictionaryExtention.GetValue<string>(itemdict, "icon");
    }
}
