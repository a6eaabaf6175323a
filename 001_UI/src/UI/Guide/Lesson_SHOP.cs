/*
 * Runs a two-step guided sequence for the shop. First it highlights
 * MainPageController.ConMagicStore and waits for the shop-entry event; then it pages through three
 * text panels on screen clicks and hides the guider. Steps returns a new array holding Step0 and
 * Step1 each time it is read. Each of those steps pauses 0.5 seconds with WaitSeconds, blocks
 * frame by frame on a flag set by an EventDespatcher listener, and finishes with Step++.
 */
using System;
using System.Collections;

using Common;

namespace UI.Guide {

    public class Lesson_SHOP : Lesson {

        public Lesson_SHOP() { }

        public override UserGuide.GuideType Type { get { return UserGuide.GuideType.SHOP; } }

        protected override Func<IEnumerator>[] Steps {
            get {
                return new Func<IEnumerator>[]{
                    Step0, Step1
                };
            }
        }

        IEnumerator Step0() {
            yield return WaitSeconds(0.5f);
            bool isIn = false;
            // Registering before ShowHint means an entry event raised while the hint is being
            // built still sets the flag. The closure captures the local isIn, so each run of Step0
            // gets its own flag.
            EventDespatcher.Instance.addEventListener("gui_into_shop", (evt) => {
                isIn = true;
            });
            TargetGo = MainPageController.Instance.ConMagicStore.gameObject;
            // The hint text carries a newline, so the label spans two lines; the offset is zero
            // and the arrow direction is DOWN.
            UserGuide hint = UserGuide.Instance.ShowHint("点击\n【神秘商店】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            Step++;
        }

        IEnumerator Step1() {
            yield return WaitSeconds(0.5f);
            // Three texts give this worked count for the click handler: the first is shown at idx
            // 0, and clicks one and two show indices 1 and 2. The third click makes idx 3, which
            // exceeds Length - 1 = 2, so it sets isGoNext without calling ShowGuider.
            string[] infoList = new string[] { "神秘商店中会出现各种神奇的道具，要经常来这里查看哦", "使用刷新功能可让下一批商品提前到来。刷新需要消耗钻石，考虑好了再使用哦。",
                "这一阶段的引导就到这了，在您需要时我还会继续引导您的英雄之路。" };
            bool isGoNext = false;
            int idx = 0;
            UserGuide hint = UserGuide.Instance.ShowGuider(infoList[idx], new UnityEngine.Vector3(0, 0, 0));
            EventDespatcher.Instance.addEventListener("gui_screen_click", (evt) => {
                idx++;
                if (idx > (infoList.Length - 1)) {
                    isGoNext = true;
                    return;
                }
                UserGuide.Instance.ShowGuider(infoList[idx], new UnityEngine.Vector3(0, 0, 0));
            });
            // Yields null each frame until the click handler sets isGoNext, then hides the guider
            // object returned by the first ShowGuider call before advancing Step.
            while (!isGoNext) { yield return null; }
            hint.gameObject.SetActive(false);
            Step++;
        }

        IEnumerator Step2() {
            yield return WaitSeconds(0.5f);
            while (UI.Shop.ShopMainController.Instance == null) { yield return null; }
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_shop_fetch_item", (evt) => {
                isIn = true;
            });
            TargetGo = UI.Shop.ShopMainController.Instance.Items[0].ButtonBuy.gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【购买】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            hint.gameObject.SetActive(false);
            Step++;
        }

        IEnumerator Step3() {
            while (MessageBox.PopupConfirmWindow == null) { yield return null; }
            TweenScale ts = MessageBox.PopupConfirmWindow.GetComponent<TweenScale>();
            while (ts != null) {
                ts = MessageBox.PopupConfirmWindow.GetComponent<TweenScale>();
                yield return null;
            }
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_messagebox_confirm", (evt) => {
                isIn = true;
            });
            TargetGo = MessageBox.PopupConfirmWindow.ConfirmBtnLabel.transform.parent.gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【确定】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            Step++;
        }

        IEnumerator Step4() {
            yield return WaitSeconds(0.5f);
            string[] infoList = new string[] { "使用刷新功能可让下一批商品提前到来。刷新需要消耗钻石，考虑好了再使用哦。",
                "这一阶段的引导就到这了，在您需要时我还会继续引导您的英雄之路。" };
            bool isGoNext = false;
            int idx = 0;
            UserGuide hint = UserGuide.Instance.ShowGuider(infoList[idx], new UnityEngine.Vector3(0, 0, 0));
            EventDespatcher.Instance.addEventListener("gui_screen_click", (evt) => {
                idx++;
                if (idx > (infoList.Length - 1)) {
                    isGoNext = true;
                    return;
                }
                UserGuide.Instance.ShowGuider(infoList[idx], new UnityEngine.Vector3(0, 0, 0));
            });
            while (!isGoNext) { yield return null; }
            hint.gameObject.SetActive(false);
            Step++;
        }
    }
}
