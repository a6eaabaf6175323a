/*
 * Forwards a checkbox toggle on a refine attribute row to a configured target by message name. The
 * row itself is passed, not the checked state.
 */
using UnityEngine;
using Common;
using DataObj;

namespace UI.EquipOperation
{
    public class EquipRefineAttrItemController : MonoBehaviour
    {
        public GameObject GoCheckChangeTarget;
        public string CheckChangeFunction;

        public PropertyComp Attr;
        public UICheckbox Checkbox;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// isChecked is not forwarded, so the receiver must read Checkbox to learn the state.
        /// </summary>
        void OnActivate(bool isChecked)
        {
            if (GoCheckChangeTarget == null || string.IsNullOrEmpty(CheckChangeFunction))
            {
                return;
            }

            GoCheckChangeTarget.SendMessage(CheckChangeFunction, this);
        }
    }
}
