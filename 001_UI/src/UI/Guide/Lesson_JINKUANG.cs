/*
 * Walks the player through a four-step guided sequence: tap the highlighted gold-mine building,
 * page through two text panels, tap the collect button on the gold pit page, then dismiss a
 * closing panel. Each step pauses 0.5 seconds through WaitSeconds and registers an EventDespatcher
 * listener whose closure flips a local flag. It then shows a hint or guider through
 * UserGuide.Instance, yields a frame at a time until the flag is set, and ends with Step++. Steps
 * builds a new array of the four step methods on every read.
 */
using System;
using System.Collections;

using Common;

namespace UI.Guide {

    public class Lesson_JINKUANG : Lesson {

        public Lesson_JINKUANG() { }

        public override UserGuide.GuideType Type { get { return UserGuide.GuideType.JINKUANG; } }

        protected override Func<IEnumerator>[] Steps {
            get {
                return new Func<IEnumerator>[]{
                    Step0,  Step1,  Step2,  Step3
                };
            }
        }

        IEnumerator Step0() {
            yield return WaitSeconds(0.5f);
            bool isIn = false;
            // The listener is added before the hint appears, so an entry event fired at any point
            // afterwards ends the wait loop below.
            EventDespatcher.Instance.addEventListener("gui_into_goldmine", (evt) => {
                isIn = true;
            });
            TargetGo = MainPageController.Instance.ConGoldMine.gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【金矿】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            Step++;
        }

        IEnumerator Step1() {
            yield return WaitSeconds(0.5f);
            string[] infoList = new string[] { "金币是发展军团的必要资源，升级金矿与掘金术可提高产量。",
                "每天可使用“淘金”快速获得金币，金矿等级与淘金术等级越高，单次淘金获得金币的数量越多。"
                                                };
            bool isGoNext = false;
            int idx = 0;
            UserGuide hint = UserGuide.Instance.ShowGuider(infoList[idx], new UnityEngine.Vector3(0, 0, 0));
            // Each screen click advances idx, and the first text is already on screen. With two
            // texts, the first click shows the second one; the second click makes idx 2, past the
            // last index 1, and releases the loop.
            EventDespatcher.Instance.addEventListener("gui_screen_click", (evt) => {
                idx++;
                if (idx > (infoList.Length - 1)) {
                    isGoNext = true;
                    return;
                }
                UserGuide.Instance.ShowGuider(infoList[idx], new UnityEngine.Vector3(0, 0, 0));
            });
            while (!isGoNext) { yield return null; }
            Step++;
        }

        IEnumerator Step2() {
            yield return WaitSeconds(0.5f);
            // Polls each frame until GoldPitController.Instance exists, because CollectButton is
            // read from it right after.
            while (GoldPitController.Instance == null) { yield return null; }
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_goldmine_collect", (evt) => {
                isIn = true;
            });
            TargetGo = GoldPitController.Instance.CollectButton.gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【淘金】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            Step++;
        }

        IEnumerator Step3() {
            yield return WaitSeconds(0.5f);
            string[] infoList = new string[] { "这一阶段的引导就到这了，在您需要时我还会继续引导您的英雄之路。" };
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
            // Only this last step hides the guider it showed.
            hint.gameObject.SetActive(false);
            Step++;
        }
    }
}
