/*
 * Runs the protection-purchase popup. On start it reads the protection settings from config and
 * gives one entry to each option slot, with the config key as the option's Key. Options report a
 * checked box through OptionSelected. The buy button checks that a choice exists and that the
 * player has enough coin, then calls the server. Closing destroys the popup and then runs the
 * optional callback that the opener sets.
 */
using System.Collections.Generic;
using Common;
using System.Collections;
using UnityEngine;

/// <summary>
/// 购买免战弹出窗.
/// </summary>
public class BuyProtectionPopup : MonoBehaviour
{
    /// <summary>
    /// Slots are filled in the order the config dictionary enumerates, one entry per slot.
    /// </summary>
    public BuyProtectionOption[] buyOptions;

    public OnCloseCallBack onCloseCallback;

    private IDictionary config;
    private string selectedKey;

	void Start ()
	{
	    InitVal();
	}

	void Update () 
	{
	}

    void InitVal()
    {
        config = ConfigUtil.GetConfig<IDictionary>("main/avoidWarSetting");

        int i = 0;
        // The index advances once per config entry, so there must be at least as many slots as
        // entries.
        foreach (DictionaryEntry entry in config)
        {
            buyOptions[i].BuyInfo = entry.Value as IDictionary;
            buyOptions[i].Key = entry.Key.ToString();
            ++i;
        }
    }

    /// <summary>
    /// Reached by SendMessageUpwards from a child option. It records the key and unchecks every
    /// option whose key differs.
    /// </summary>
    void OptionSelected(string Key)
    {
        this.selectedKey = Key;
        foreach (BuyProtectionOption buyOpt in buyOptions)
        {
            if (buyOpt.Key != Key)
            {
                buyOpt.IsSelected = false;
            }
        }
    }

    void OnBuyBtnClick()
    {
        if (string.IsNullOrEmpty(selectedKey))
        {
            MessageBox.PopupMessage("请选择购买的时间");
            return;
        }

        // Price is read again from config by the selected key, not from the option, so both use
        // the same dictionary entry.
        int reqCoin = config.GetValue<IDictionary>(selectedKey).GetValue<int>("coin");
        if (GlobalData.Player.CoinAll < reqCoin) //钻石不足
        {
            MessageBox.PopupMessage("您的钻石不足");
            return;
        }

        Waiting.Display();
        // The popup closes once the request returns, whatever the result; only a success shows the
        // message, for example duration 7200 gives 2 hours.
        RemoteClient.Instance.AvoidWar(selectedKey, (result) =>
        {
            Waiting.RemoveAll();
            OnCloseClick();
            if (result.IsSuccess)
            {
                int hours = config.GetValue<IDictionary>(selectedKey).GetValue<int>("duration") / 3600;
                MessageBox.PopupMessage(string.Format("{0}小时内, 您处于免战状态", hours));
            }
        });
    }

    void OnCloseClick()
    {
        // The callback runs after the destroy request, so the opener can unload the popup's
        // resource and refresh its own state.
        GlobalUtils.DestroyGameObject(gameObject);
        if (onCloseCallback != null)
        {
            onCloseCallback();
        }
    }

    public delegate void OnCloseCallBack();

}
