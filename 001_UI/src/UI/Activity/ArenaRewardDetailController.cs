/*
 * Popup that shows the arena win-reward description from config. Display parents it under the
 * shared stretch object, centres it and bounces its scale from the MessageBox initial scale up to
 * one. Close clears the label, shrinks it to zero, and only then destroys the object and invokes
 * Callback. The text appears half a second after Start.
 */
using UnityEngine;
using DataObj;
using Common;
using PopupWindows;
using RemoteService;

namespace UI.Activity
{
    public class ArenaRewardDetailController : PopupWindow
    {
        public UILabel RewardDetailLabel;
        void Start()
        {
            Invoke("ShowDetail", .5f);
        }
        void Update()
        {
        }

        void Awake()
        {
            this.gameObject.SetActive(true);
        }

        private void ShowDetail()
        {
            RewardDetailLabel.text = ConfigUtil.GetConfig<string>("main/arenaBattleWinRewardDetail");
        }

        public override void Display()
        {
            GlobalUtils.AddGameObjectChild(gameObject, GlobalUtils.GetStretchGameObject(), false);

            gameObject.transform.localPosition = Constants.CONFIRM_WINDOW_CENTER;
            gameObject.transform.localScale = MessageBox.InitialScale;

            gameObject.SetActive(true);

            // The tween is added fresh on each show and removed when it finishes, so later tweens
            // do not stack on it.
            TweenScale ts = gameObject.AddComponent<TweenScale>();
            ts.from = transform.localScale;
            ts.to = Vector3.one;
            ts.duration = .3f;
            ts.method = UITweener.Method.BounceOut;
            ts.onFinished = (tw) =>
            {
                Destroy(ts);
            };
        }

        public override void Close(MessageBox.ButtonType type)
        {
            RewardDetailLabel.text = string.Empty;

            TweenScale ts = gameObject.AddComponent<TweenScale>();
            ts.from = Vector3.one;
            ts.to = new Vector3(0, 0, 1);
            ts.duration = .1f;
            ts.method = UITweener.Method.EaseIn;
            // The callback fires only after the shrink finishes, so callers that unload the prefab
            // run after the object is destroyed.
            ts.onFinished = (tw) =>
            {
                Destroy(gameObject);
                if (Callback != null) Callback(type);
            };
        }

        private void CloseButtonClicked()
        {
            Close(MessageBox.ButtonType.Cancel);
        }

        private void ConfirmButtonClicked()
        {
            Close(MessageBox.ButtonType.Confirm);
        }
    }
}
