/*
 * Fills the info block for one equip: icon, name, main attribute, which hero wears it, a notice
 * about the gem kinds it accepts, and extra attributes. Assigning Equip looks up the wearing hero
 * from the equip key (or clears it for null) and then redraws. UpdateUi also runs on Start.
 */
using UnityEngine;
using DataObj;
using Common;

namespace UI.EquipOperation
{
    public class EquipInfoController : MonoBehaviour
    {
        public EquipIconController EquipIcon;
        public UILabel LabelEquipName;
        public PropertyComp PropertyMain;
        public UILabel LabelEquipedHero;
        public UILabel LabelNotice;

        public PropertyComp[] PropertyExtra = new PropertyComp[3];

        private EquipObj _equip;

        private HeroObj _hero;

        public EquipObj Equip
        {
            get
            {
                return _equip;
            }
            set
            {
                this._equip = value;
                if (_equip == null)
                {
                    this._hero = null;
                }
                else
                {
                    _hero = GlobalUtils.GetHeroByEquipKey(this._equip.EquipKey);
                }

                UpdateUi();
            }
        }

        public void UpdateUi()
        {
            // The icon is updated before the null check so it clears when the equip is removed;
            // the name, attribute and hero labels keep their old contents in that case.
            this.EquipIcon.Equip = _equip;
            if (_equip == null)
            {
                return;
            }
            this.LabelEquipName.text = _equip.DisplayName;
            this.EquipIcon.Equip = this._equip;
            this.PropertyMain.PropType = this.Equip.GetAttrType();
            this.PropertyMain.PropVal = this.Equip.GetAttrBaseValue();

            if (_hero == null)
            {
                this.LabelEquipedHero.gameObject.SetActive(false);
            }
            else
            {
                this.LabelEquipedHero.gameObject.SetActive(true);
                this.LabelEquipedHero.text = string.Format("装备于{0}", _hero.HeroName);
            }

            RefreshNotice();

            // All extra slots are hidden first so values from a previous equip do not linger.
            // Entries are then filled from slot 0 in the dictionary's order, so more than three
            // entries would need a larger PropertyExtra.
            foreach (var cpt in PropertyExtra)
            {
                cpt.gameObject.SetActive(false);
            }

            int propertyCmpIdx = 0;

            foreach (var de in _equip.GetExtraAttributeDict())
            {
                PropertyComp cpt = PropertyExtra[propertyCmpIdx];
                cpt.gameObject.SetActive(true);
                cpt.PropType = de.Key;
                cpt.PropVal = de.Value;
                propertyCmpIdx++;
            }
        }

        private void RefreshNotice()
        {
            // LabelNotice is optional; without it no notice is shown.
            if (LabelNotice == null)
            {
                return;
            }

            var category = Equip.Category;
            string posName = null;
            // Categories h and b, a, and d and t each add one more gem name to the notice; any
            // other category gets only the base sentence.
            if (category == "h" || category == "b")
            {
                posName = "防御宝石";
            }
            else if (category == "a")
            {
                posName = "攻击宝石";
            }
            else if (category == "d" || category == "t")
            {
                posName = "生命宝石";
            }

            string notice = "该装备可镶嵌【基础属性宝石】";
            if (!string.IsNullOrEmpty(posName))
            {
                notice += string.Format("和【{0}】", posName);
            }
            LabelNotice.text = notice;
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
