/*
 * Renders one skill slot with a name, level and icon, and hides all three when the assigned skill
 * is null so an empty slot shows nothing. Assigning Skill refreshes the slot immediately. The icon
 * is loaded from the icon_skill asset bundle under the skill's icon name.
 */
using Common;
using DataObj;
using UnityEngine;

namespace UI.HeroDetail
{
    public class SkillItemController : MonoBehaviour
    {
        public UILabel LabelName;
        public UILabel LabelLevel;
        public AssetBundleTexture SpriteSkillIcon;

        private SkillObj _skill;

        public SkillObj Skill
        {
            get { return _skill; }
            set
            {
                _skill = value;
                UpdateUi();
            }
        }

        public void UpdateUi()
        {
            // Null marks an empty slot: the widgets are hidden rather than cleared.
            if (_skill == null)
            {
                LabelName.gameObject.SetActive(false);
                LabelLevel.gameObject.SetActive(false);
                SpriteSkillIcon.gameObject.SetActive(false);
                return;
            }

            // The widgets are re-shown every time because an earlier null assignment may have
            // hidden them.
            LabelName.gameObject.SetActive(true);
            LabelLevel.gameObject.SetActive(true);
            SpriteSkillIcon.gameObject.SetActive(true);

            LabelName.text = _skill.SkillName;
            // Level 3 reads as Lv3.
            LabelLevel.text = string.Format("Lv{0}", _skill.Lvl);
            SpriteSkillIcon.AssetBundleName = "icon_skill";
            SpriteSkillIcon.AssetName = _skill.IconName;
            SpriteSkillIcon.ShowImg();
        }

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
        }
    }
}
