/*
 * Fills a welfare gift from one dictionary entry, whose key becomes the gift id and whose value
 * holds the gift's fields.
 */
namespace DataObj
{
    using System;
    using System.Collections;
    using Common;

	/// <summary>
	/// 福利礼包数据
	/// </summary>
    public class WelfareGiftObj
    {
        public string giftId;
        public string giftName;
        public string giftDesc;
        public string giftIcon;
        public IDictionary giftContent;
        public string startDt;
        public string endDt;
        public bool enabled;
        public bool isReceived;
        public string GiftType;
        public bool DisplayNext;
        /// <summary>
        /// Defaults to true and changes only when the data carries a "canReceive" key.
        /// </summary>
        public bool canReceive = true;
        public IDictionary giftDict;

        public void InitData(DictionaryEntry data)
        {
            // The entry key is taken as text through ToString, so a numeric key becomes its string
            // form.
            giftId = data.Key.ToString();

            // The value must be an IDictionary; otherwise `as` gives null and the first Contains
            // call throws NullReferenceException.
            IDictionary item = data.Value as IDictionary;
            // Keeps the whole raw dictionary alongside the parsed fields, so keys not copied below
            // stay reachable.
            giftDict = item;
            if (item.Contains("name"))
            {
                giftName = item.GetValue<string>("name");
            }
            if (item.Contains("desc"))
            {
                giftDesc = item.GetValue<string>("desc");
            }
            if (item.Contains("icon"))
            {
                giftIcon = item.GetValue<string>("icon");
            }
            if (item.Contains("items"))
            {
                giftContent = item.GetValue<IDictionary>("items");
            }
            if (item.Contains("startDt"))
            {
                startDt = item.GetValue<string>("startDt");
            }
            if (item.Contains("endDt"))
            {
                endDt = item.GetValue<string>("endDt");
            }
            // The config key is "enable" while the field is enabled; like every field here, it
            // keeps its earlier value when its key is absent.
            if (item.Contains("enable"))
            {
                enabled = item.GetValue<bool>("enable");
            }
            if (item.Contains("isReceived"))
            {
                isReceived = item.GetValue<bool>("isReceived");
            }
            if (item.Contains("giftType"))
            {
                GiftType = item.GetValue<string>("giftType");
            }
            if (item.Contains("displayNext"))
            {
                DisplayNext = item.GetValue<bool>("displayNext");
            }
            if (item.Contains("canReceive"))
            {
                canReceive = item.GetValue<bool>("canReceive");
            }
        }
    }
}
