/*
 * Guides the player through the research hall in four coroutine steps: tap the research building
 * on the main page, read one panel, tap the upgrade button of the first tech item, then read and
 * dismiss a closing panel. Each step pauses 0.5 seconds with WaitSeconds and registers an
 * EventDespatcher listener that sets a local flag. It then yields null every frame until that flag
 * is true and advances Step; TargetGo holds the object the current hint points at.
 */
using System;
using System.Collections;
using Common;
using UI.ResearchHall;

namespace UI.Guide {

    public class Lesson_YANJIUYUAN : Lesson {

        public Lesson_YANJIUYUAN() { }

        public override UserGuide.GuideType Type { get { return UserGuide.GuideType.YANJIUYUAN; } }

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
            EventDespatcher.Instance.addEventListener("gui_into_research", (evt) => {
                isIn = true;
            });
            TargetGo = MainPageController.Instance.ConResearch.gameObject;
            // This hint uses an offset of (-40, -40, 0) with a DOWN arrow; the other hint in this
            // lesson uses a zero offset.
            UserGuide hint = UserGuide.Instance.ShowHint("点击【研究院】", TargetGo, new UnityEngine.Vector3(-40, -40, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            Step++;
        }

        IEnumerator Step1() {
            yield return WaitSeconds(0.5f);
            string[] infoList = new string[] { "光有传奇的英雄还不够，我们需要强大的科技支持才能发挥更大的战力。" };
            bool isGoNext = false;
            int idx = 0;
            UserGuide hint = UserGuide.Instance.ShowGuider(infoList[idx], new UnityEngine.Vector3(0, 0, 0));
            // With one text, the first click sets idx to 1, greater than Length - 1 = 0, so
            // isGoNext is set and no further guider is shown.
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
            // Polls until ResearchHallController.Instance is set, because TechItems[0] is read
            // from it next.
            while (ResearchHallController.Instance == null) { yield return null; }
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_research_tech_upgrade", (evt) => {
                isIn = true;
            });
            TargetGo = ResearchHallController.Instance.TechItems[0].ButtonUpgrade.gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【升级】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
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
            // Hides the closing guider before advancing; the earlier steps here leave their hints
            // as they are.
            hint.gameObject.SetActive(false);
            Step++;
        }
    }
}
