/*
 * Displays one reward entry as an icon sprite and a quantity label. UpdateUI only stores the
 * values, and the next Update applies them.
 */
using UnityEngine;

namespace UI.TaskList {
    public class TaskListItemReward: MonoBehaviour {
        public UISprite Icon;
        public UILabel QtyLabel;

        private string _iconName;
        private string _qty;
        private bool _updateUINow = false;

        #region UI Bind

        void Start() {
        }

        void Update() {
            if (_updateUINow) {
                _updateUINow = false;

                _updateUI();
            }
        }

        public void UpdateUI(string iconName, string qty) {
            this._iconName = iconName;
            this._qty = qty;
            // Update runs only while the component is enabled and its object active, so the change
            // waits until then.
            _updateUINow = true;
        }

        private void _updateUI() {
            this.Icon.spriteName = _iconName;
            this.QtyLabel.text = this._qty;
        }

        void Awake() {
        }
        #endregion
    }
}
