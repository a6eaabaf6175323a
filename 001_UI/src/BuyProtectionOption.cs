/*
 * Shows one protection-purchase choice (hours and coin price taken from the dictionary assigned to
 * BuyInfo) with a checkbox. When the box becomes checked, it reports its Key up the hierarchy so
 * the owning popup can clear the other choices.
 */
using System.Collections.Generic;
using Common;
using System.Collections;
using UnityEngine;

/// <summary>
/// 购买免战牌选项.
/// </summary>
public class BuyProtectionOption : MonoBehaviour
{
    public UILabel LabelDesc;
    public UILabel LabelPrice;
    public UICheckbox Checkbox;

    public string Key;

    private IDictionary info;
    private bool isSel;

    void Start()
    {
        Checkbox.isChecked = false;
        // Only a change to checked sends the message, so unchecking a box from code or by hand
        // triggers nothing upward.
        Checkbox.onStateChange = delegate(bool state)
        {
            if (state)
            {
                SendMessageUpwards("OptionSelected", Key);
            }
        };
    }

    public IDictionary BuyInfo
    {
        get { return info; }
        // Assigning the dictionary refreshes both labels at once, so labels always match the
        // latest BuyInfo.
        set
        {
            info = value;
            InitVal();
        }
    }

    void InitVal()
    {
        IDictionary avoidWarSetting = ConfigUtil.GetConfig<IDictionary>("main/avoidWarSetting");
        // Duration is stored in seconds; for example, 28800 gives 28800 / 3600 = 8 hours, and
        // integer division drops any partial hour.
        LabelDesc.text = string.Format("购买免战{0}小时", BuyInfo.GetValue<int>("duration") / 3600);
        LabelPrice.text = BuyInfo.GetValue<int>("coin").ToString();
    }

    public bool IsSelected
    {
        get { return isSel; }
        set 
        { 
            isSel = value;
            // Keeps the visible checkbox in step with the stored flag; the popup uses this to
            // uncheck the other choices.
            Checkbox.isChecked = isSel;
        }
    }

    void Update()
    {
    }
}
