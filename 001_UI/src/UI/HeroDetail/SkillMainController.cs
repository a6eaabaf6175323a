using DataObj;
using UnityEngine;

namespace UI.HeroDetail
{
    public class SkillMainController : MonoBehaviour
    {
        public SkillDetailController DetailController;

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
        }

        /// <summary>
        /// Fills the detail pop-up with the skill before activating it, so its OnEnable fade-in
        /// starts with the new text shown.
        /// </summary>
        public void OnSkillClick(SkillObj obj)
        {
            DetailController.Skill = obj;
            DetailController.gameObject.SetActive(true);
        }
    }
}
