/*
 * Shows one reward item, with icon, name, quantity and quality stars, from an item key and count.
 * SetItemInfo stores both and redraws. An empty key or a count below 1 hides every part. Keys
 * beginning "hero|" load hero config and the hero icon bundle; any other key loads "item/" config
 * and the item icon bundle.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

using Common;

namespace UI.Payment
{
    public class GiftCompController : MonoBehaviour
    {
        public UILabel LabelName;
        public UILabel LabelNum;
        public StarComp StarPanel;
        public AssetBundleTexture ItemTexture;
        public GameObject BgSelected;
        
        bool _showImg = false;
        string _itemKey;
        int _itemNum;

        public void SetItemInfo(string itemKey, int itemNum)
        {
            _itemKey = itemKey;
            _itemNum = itemNum;
            UpdateUi();
        }

        public void UpdateUi()
        {
            // Null or empty keys and zero or negative counts hide the widgets, leaving the
            // selection background as it is.
            if (String.IsNullOrEmpty(_itemKey) || _itemNum < 1)
            {
                SetStatus(false);
                return;
            }

			SetStatus(true);
                IDictionary itemData = null;
				if( _itemKey.StartsWith("hero|") ) {
					// A key like "hero|x" becomes config path "hero/x", and the icon name is
					// "hero_icon" plus the config's icon value.
					itemData = ConfigUtil.GetConfig<IDictionary>( _itemKey.Replace('|','/') );
					ItemTexture.AssetBundleName = "icon_hero";
					ItemTexture.AssetName = "hero_icon" +  itemData.GetValue<String>( "icon" );
					ItemTexture.ShowImg();
				} else {
					itemData = ConfigUtil.GetConfig<IDictionary>("item/" + _itemKey);
					ItemTexture.AssetBundleName = "icon_item";
					ItemTexture.AssetName = itemData.GetValue<String>("icon");
					ItemTexture.ShowImg();
				}
				

                if (itemData == null)
                {
                    GameLog.LogError("Can't find item: " + _itemKey);
                    return;
                }
				
                LabelName.text = itemData.GetValue<String>("name");
                // Integer division tests for an exact multiple of 10000. 30000 shows as "x3万",
                // while 25000 fails the test (20000 ≠ 25000) and shows as "x25000".
                if (_itemNum/10000*10000 == _itemNum)
                {
                    LabelNum.text = String.Format("x{0}万", _itemNum / 10000);
                }
                else
                {
                    LabelNum.text = String.Format("x{0}", _itemNum);
                }

                // The config's quality value sets how many stars are shown.
                StarPanel.StarNum = itemData.GetValue<int>("quality");
           
        }

        private void SetStatus(bool isActive)
        {
            LabelName.gameObject.SetActive(isActive);
            LabelNum.gameObject.SetActive(isActive);
            StarPanel.gameObject.SetActive(isActive);
            ItemTexture.gameObject.SetActive(isActive);
        }
        
        void Start()
        {
        }
    }
}
