/*
 * Shows one gem slot on the mounting screen: the mounted gem's icon, name and property, or an
 * empty-slot state. Assigning Rune redraws at once, and Start redraws again, so a value set before
 * the object starts is still displayed. The slot's button sends a message to
 * ButtonClickMessageTarget, by default to OnSelectRuneClick, with this controller as the argument.
 */
using Common;
using UnityEngine;
using DataObj;

namespace UI.EquipOperation
{
    public class EquipMountRuneInfoController : MonoBehaviour
    {
        public GameObject ButtonClickMessageTarget;
        public string ButtonClickFunction = "OnSelectRuneClick";

        public UILabel LabelButtonChangeRune;

        public AssetBundleTexture SpriteRune;
        public UILabel LabelRuneName;
        public PropertyComp PropertyRune;
        public UISprite ImgBorder;

        private RuneObj _rune;

        public RuneObj Rune
        {
            get
            {
                return _rune;
            }

            // Assigning null is how a slot is emptied. It switches the display to the cleared
            // state.
            set
            {
                _rune = value;
                UpdateUi();
            }
        }

        public void UpdateUi()
        {
            // The border sprite is fixed for filled and empty slots, whatever the gem's quality.
            if (_rune == null)
            {
                ClearUi();
                return;
            }

            SpriteRune.gameObject.SetActive(true);
            PropertyRune.gameObject.SetActive(true);
            LabelButtonChangeRune.text = "更换宝石";
            SpriteRune.AssetBundleName = "icon_item";
            SpriteRune.AssetName = _rune.RuneIcon;
            SpriteRune.ShowImg();
            LabelRuneName.text = string.Format("{0}", _rune.Name);
            PropertyRune.PropType = _rune.RuneProperty;
            PropertyRune.PropVal = _rune.BaseAttrVal;

            // 道具品质
            ImgBorder.spriteName = "Border_Equip_3";
        }
        void ClearUi()
        {
            SpriteRune.gameObject.SetActive(false);
            LabelRuneName.text = "宝石插槽";
            PropertyRune.gameObject.SetActive(false);
            LabelButtonChangeRune.text = "插入宝石";

            // 道具品质
            ImgBorder.spriteName = "Border_Equip_0";
        }

        /// <summary>
        /// A missing target or a blank function name makes the click do nothing. The receiver gets
        /// this controller and reads its Rune.
        /// </summary>
        void OnSelectRuneBtnClick()
        {
            if (ButtonClickMessageTarget == null || string.IsNullOrEmpty(ButtonClickFunction))
            {
                return;
            }

            ButtonClickMessageTarget.SendMessage(ButtonClickFunction, this);
        }

        // Use this for initialization
        void Start()
        {
            UpdateUi();
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
