/*
 * Fills a UITable with rows for several welfare pages by cloning inactive template objects. Each
 * public Display method calls Clear first, so only one page's rows exist at a time. The login and
 * invite pages fetch data through RemoteClient while a Waiting indicator shows, then build rows in
 * the callback.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using DataObj;
using UnityEngine;

public class WelfareGiftPanel : MonoBehaviour
{
    public UITable Table;
    public GameObject GoWelfareGiftItem;
    public GameObject GoInvitationItem;
    public GameObject GoSystemCdKeyItem;

    private string _currentGift;
    // Use this for initialization

    private void Awake()
    {
    }

    private void Start()
    {
        // Templates are hidden so they never appear as rows; their clones start inactive too and
        // are activated explicitly.
        GoWelfareGiftItem.SetActive(false);
        GoInvitationItem.SetActive(false);
        GoSystemCdKeyItem.SetActive(false);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void Clear()
    {
        // Removes every row, unloads the resource named by _currentGift, and refreshes the panel
        // before new rows arrive.
        Table.gameObject.RemoveChildren(true);
        ResourceLoader.UnloadImmediate(_currentGift);
        GetComponent<UIPanel>().Refresh();
    }

    public void DisplayReward()
    {
        Clear();
    }

    public void DisplayLoginGift()
    {
        Clear();
        Waiting.Display();
        RemoteClient.Instance.GetWelfareGifts(result =>
        {
            // The indicator is removed before the success check, so it also clears when the
            // request fails.
            Waiting.RemoveAll();
            // Data is read as two levels: each inner pair becomes one normal gift row, so an outer
            // entry holding two pairs yields two rows.
            if (result.IsSuccess && result.Data is IDictionary)
            {
                var data = result.Data as IDictionary;
                var list = new List<WelfareGiftObj>();
                foreach (DictionaryEntry entry in data)
                {
                    var dictionary = entry.Value as IDictionary;
                    if (dictionary == null) continue;
                    foreach (DictionaryEntry pair in dictionary)
                    {
                        var giftObj = new WelfareGiftObj();
                        giftObj.InitData(pair);
                        list.Add(giftObj);
                        InitWelfareGiftItem(giftObj);
                    }
                }
                //累积签到
                InitTotalLoginReward();
                InitPaymentGiftItem();

                // The total-login and payment rows come after the server gift rows; Reposition
                // then lays out everything added.
                Table.Reposition();
            }
        });
    }

    private void InitWelfareGiftItem(WelfareGiftObj giftObj)
    {
        InitWelfareGiftItem(giftObj, WelfareGiftItem.GiftType.TypeNormalGift);
    }

    private void InitWelfareGiftItem(WelfareGiftObj giftObj, WelfareGiftItem.GiftType type)
    {
        var go = Instantiate(GoWelfareGiftItem) as GameObject;
        var item = go.GetComponent<WelfareGiftItem>();
        item.ItemInfo = giftObj;
        item.ItemType = type;
        go.AddGameObjectChild(Table.gameObject, false);
        go.SetActive(true);
    }

    private void InitTotalLoginReward()
    {
        // Adds the row only while LastReceivedGiftId is below 7: 6 adds it, 7 returns early.
        if (GlobalData.Player.LoginGiftObj.LastReceivedGiftId >= 7) return;
        var go = Instantiate(GoWelfareGiftItem) as GameObject;
        var item = go.GetComponent<WelfareGiftItem>();
        item.ItemType = WelfareGiftItem.GiftType.TypeTotalLogin;
        go.AddGameObjectChild(Table.gameObject, false);
        go.SetActive(true);
    }

    private void InitPaymentGiftItem()
    {
        // Skips the row only when the player has charged and cannot claim the first-charge gift; a
        // TotalCharge of 0 always adds it.
        if (GlobalData.Player.TotalCharge > 0 && !GlobalData.Player.CanGetFirstChargeGift) return;
        var go = Instantiate(GoWelfareGiftItem) as GameObject;
        var item = go.GetComponent<WelfareGiftItem>();
        item.ItemType = WelfareGiftItem.GiftType.TypePaymentGift;
        go.AddGameObjectChild(Table.gameObject, false);
        go.SetActive(true);
    }

    public void DisplayPackGiftPage()
    {
        Clear();
    }

    private void Invite(RemoteService.RemoteServiceResponseResult result)
    {
        // The invitation row is added before the data check, so it appears even without dictionary
        // data; each top-level entry then becomes an invite row.
        var go = Instantiate(GoInvitationItem) as GameObject;
        go.AddGameObjectChild(Table.gameObject, false);
        go.SetActive(true);

        if (result.Data != null && result.Data is IDictionary)
        {
            var data = result.Data as IDictionary;
            foreach (DictionaryEntry entry in data)
            {
                var welfareGiftObj = new WelfareGiftObj();
                welfareGiftObj.InitData(entry);
                InitWelfareGiftItem(welfareGiftObj, WelfareGiftItem.GiftType.TypeInviteGift);
            }
            Table.Reposition();
        }
    }

    public void DisplayInviteGiftPage()
    {
        Clear();
        Waiting.Display();
        RemoteClient.Instance.GetInvitGiftList(result =>
        {
            Waiting.RemoveAll();
            // On failure nothing is added and the table stays empty.
            if (result.IsSuccess)
            {
                Invite(result);
            }
        });
    }

    public void DisplayInvitationPage()
    {
        Clear();
        var go = Instantiate(GoSystemCdKeyItem) as GameObject;
        go.AddGameObjectChild(Table.gameObject, false);
        go.SetActive(true);
        // Sets the flag rather than calling Reposition, deferring layout to the table.
        Table.repositionNow = true;
    }
}
