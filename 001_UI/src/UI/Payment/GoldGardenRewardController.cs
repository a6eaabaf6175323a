/*
 * Shows one reward slot of the dice activity: an icon loaded from an asset bundle and an amount
 * label. SetItemInfo stores the item key and amount, and UpdateUi picks the icon. Keys starting
 * with "hero|" use hero config and the hero icon bundle, and other keys are item config entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
namespace UI.Payment
{
    public class GoldGardenRewardController : MonoBehaviour
    {
        public UILabel LabelNum;
        public GameObject BgSelected;
        private string _itemKey;
        private int _itemNum;
        public AssetBundleTexture ItemTexture;
        public void SetItemInfo(string itemKey, int itemNum)
        {
            _itemKey = itemKey;
            _itemNum = itemNum;
            UpdateUi();
        }
        public void UpdateUi()
        {
            IDictionary itemConfig = null;
            if (_itemKey.StartsWith("hero|"))
            {
                // For a key that starts with "hero|", the config path is the key with each '|'
                // turned into '/'.
                itemConfig = Common.ConfigUtil.GetConfig<IDictionary>(_itemKey.Replace('|', '/'));
                ItemTexture.AssetBundleName = "icon_hero";
                ItemTexture.AssetName = "hero_icon" + itemConfig.GetValue<string>("icon");
            }
            else
            {
                itemConfig = Common.ConfigUtil.GetConfig<IDictionary>("item/" + _itemKey);
                ItemTexture.AssetBundleName = "icon_item";
                ItemTexture.AssetName = itemConfig.GetValue<string>("icon");
            }
            if (itemConfig == null)
            {
                GameLog.LogError("Can't find item: " + _itemKey);
                return;
            }
            // An amount that is an exact multiple of 10,000 is shown in units of 万. For example,
            // 50000 shows "x5万" and 12345 shows "x12345".
            if (_itemNum / 10000 * 10000 == _itemNum)
            {
                LabelNum.text = string.Format("x{0}万", _itemNum / 10000);
            }
            else
            {
                LabelNum.text = string.Format("x{0}", _itemNum);
            }
            ItemTexture.ShowImg();
        }
    }
}
