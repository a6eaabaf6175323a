/*
 * Draws an equip icon with stars and a quality border, redrawing on every Equip assignment and on
 * Start.
 */
using UnityEngine;
using DataObj;
using Common;

namespace UI.EquipOperation
{
    public class EquipIconController : MonoBehaviour
    {
        public AssetBundleTexture AssetTextureEquip;
        public StarComp StarPanel;
        public UISprite SpriteBorder;

        private EquipObj _equip;

        public EquipObj Equip
        {
            get
            {
                return _equip;
            }
            set
            {
                this._equip = value;
                UpdateUi();
            }
        }

        public void UpdateUi()
        {
            // With no equip, the stars and texture are hidden and the border uses the sprite name
            // for quality 0. Otherwise the star count and border both come from Quality, and the
            // texture loads the equip's Icon from the icon_item bundle.
            if (this._equip == null)
            {
                StarPanel.gameObject.SetActive(false);
                AssetTextureEquip.gameObject.SetActive(false);
                this.SpriteBorder.spriteName = GlobalUtils.GetBorderSpriteName(0);
                return;
            }

            StarPanel.gameObject.SetActive(true);
            AssetTextureEquip.gameObject.SetActive(true);
            this.StarPanel.StarNum = _equip.Quality;
            this.SpriteBorder.spriteName = GlobalUtils.GetBorderSpriteName(_equip.Quality);

            this.AssetTextureEquip.AssetBundleName = "icon_item";
            this.AssetTextureEquip.AssetName =this._equip.Icon;
            this.AssetTextureEquip.ShowImg();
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
