/*
 * Shows a skill's name, level and description in a panel. The panel fades in over half a second
 * when enabled and, when clicked, fades out and then deactivates itself. Assigning Skill refreshes
 * the labels at once, whether or not the panel is visible.
 */
using DataObj;
using UnityEngine;

namespace UI.HeroDetail
{
    public class SkillDetailController : MonoBehaviour
    {
        public UILabel LabelName;
        public UILabel LabelLevel;
        public UILabel LabelDesc;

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
            // No null check: Skill must hold a non-null SkillObj whenever UpdateUi runs.
            LabelName.text = _skill.SkillName;
            // The level is shown with a dot, as in Lv.3, unlike the Lv3 form in the skill item.
            LabelLevel.text = "Lv." + _skill.Lvl;
            LabelDesc.text = _skill.SkillDesc;
        }

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
        }

        private void OnEnable()
        {
            BoxCollider bc = GetComponent<BoxCollider>();
            // Clicks are re-enabled each time the panel appears, undoing the block set in OnClick.
            bc.enabled = true;
            TweenAlpha ta = GetComponent<TweenAlpha>();
            ta.Reset();
            ta.from = 0;
            ta.to = 1;
            ta.duration = 0.5f;
            ta.enabled = true;
            ta.onFinished = delegate(UITweener tween)
                             {
                                 ta.enabled = false;
                             };
        }

        private void OnClick()
        {
            BoxCollider bc = GetComponent<BoxCollider>();
            // Disabled so the panel cannot be clicked again during the fade-out.
            bc.enabled = false;
            TweenAlpha ta = GetComponent<TweenAlpha>();
            ta.from = 1;
            ta.to = 0;
            ta.duration = 0.5f;
            ta.enabled = true;
            ta.Reset();
            // Deactivating after the fade means the next activation runs OnEnable and fades the
            // panel in again.
            ta.onFinished = delegate(UITweener tween)
                             {
                                 ta.enabled = false;
                                 gameObject.SetActive(false);
                             };
        }
    }
}
