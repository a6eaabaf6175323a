/*
 * Guides the player through the blacksmith and then through equipping a hero, as nine coroutine
 * steps listed in Steps. The player enters the blacksmith, reads a panel, taps the free refresh,
 * fetches the first equipment item and reads another panel. Next they open the hero tab from the
 * bottom navigation, tap the second equipment slot of the hero detail view, tap the load button of
 * the first listed item, and read a closing panel. Every step waits on a flag set by an
 * EventDespatcher listener and ends with Step++, and TargetGo is reassigned to whatever the
 * current hint points at.
 */
using System;
using System.Collections;
using Common;
using UI.TrainingHall;

namespace UI.Guide {

    public class Lesson_TIEJIANGPU : Lesson {

        public Lesson_TIEJIANGPU() { }

        public override UserGuide.GuideType Type { get { return UserGuide.GuideType.TIEJIANGPU; } }

        protected override Func<IEnumerator>[] Steps {
            get {
                return new Func<IEnumerator>[]{
                    Step0,  Step1,  Step2,  Step3, Step4,  Step6,  Step7, Step8, Step9
                };
            }
        }

        IEnumerator Step0() {
            yield return WaitSeconds(0.5f);
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_into_blacksmith", (evt) => {
                isIn = true;
            });
            TargetGo = MainPageController.Instance.ConBlackSmith.gameObject;
            // This hint uses a nonzero offset of (-20, -100, 0) and points RIGHT, unlike the zero
            // offsets used by the later hints in this lesson.
            UserGuide hint = UserGuide.Instance.ShowHint("点击【铁匠铺】", TargetGo, new UnityEngine.Vector3(-20, -100, 0), Directs.RIGHT);
            while (!isIn) { yield return null; }
            Step++;
        }
        IEnumerator Step1() {
            yield return WaitSeconds(0.5f);
            string[] infoList = new string[] { "英雄装备神兵利器可以在战场获得更大的胜利。铁匠铺有时会打造出极品装备供您使用" };
            bool isGoNext = false;
            int idx = 0;
            UserGuide hint = UserGuide.Instance.ShowGuider(infoList[idx], new UnityEngine.Vector3(0, 0, 0));
            // With a single text, the first click makes idx 1, which is greater than Length - 1 =
            // 0, so the step ends without calling ShowGuider again.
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
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_blacksmith_free_clicked", (evt) => {
                isIn = true;
            });
            TargetGo = BlacksmithController.Instance.FreeGo.gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【刷新】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            Step++;
        }
        IEnumerator Step3() {
            yield return WaitSeconds(0.5f);
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_blacksmith_fetch_equip", (evt) => {
                isIn = true;
            });
            // Targets the fetch button of the first entry in EquipItems; this step completes on
            // the fetch event, not on the refresh event that ended the previous step.
            TargetGo = BlacksmithController.Instance.EquipItems[0].ButtonFetch.gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【领取】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            Step++;
        }
        IEnumerator Step4() {
            yield return WaitSeconds(0.5f);
            string[] infoList = new string[] { "有了好的装备就要马上给英雄穿上，让我来引导您如何给英雄穿戴装备" };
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
            Step++;
        }

        IEnumerator Step5() {
            BottomBtnsComp.Instance.NavigateBtnIntoScreen(0);
            yield return WaitSeconds(0.5f);
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_into_main", (evt) => {
                isIn = true;
            });
            TargetGo = Navigation.Instance.ButtonsArr[0].gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【首页】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.LEFT);
            BottomBtnsComp.Instance.SetScrollActive(false);
            while (!isIn) { yield return null; }
            BottomBtnsComp.Instance.SetScrollActive(true);
            Step++;
        }

        IEnumerator Step6() {
            // Index 1 is passed to NavigateBtnIntoScreen before the pause, and the same index
            // selects ButtonsArr[1] below, so the two indices have to stay equal for the hint to
            // land on the button that was navigated to.
            BottomBtnsComp.Instance.NavigateBtnIntoScreen(1);
            yield return WaitSeconds(0.5f);
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_into_hero", (evt) => {
                isIn = true;
            });
            TargetGo = Navigation.Instance.ButtonsArr[1].gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【英雄】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            // Scrolling of the bottom bar is turned off while the hint is shown and turned back on
            // once the hero-entry event arrives.
            BottomBtnsComp.Instance.SetScrollActive(false);
            while (!isIn) { yield return null; }
            BottomBtnsComp.Instance.SetScrollActive(true);
            Step++;
        }

        IEnumerator Step7() {
            yield return WaitSeconds(0.5f);
            // Polls each frame until ArrayHeroDetail.Instance exists, because the target below is
            // read through its EquipsComp.
            while (ArrayHeroDetail.Instance == null) {
                
                yield return null;
            }

            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_hero_into_equip_list", (evt) =>{
                isIn = true;
            });
            // Index 1 picks the second element of Equips, not the first.
            TargetGo = ArrayHeroDetail.Instance.EquipsComp.Equips[1].gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击武器栏", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            Step++;
        }
        IEnumerator Step8() {
            // A manual half-second delay: each frame subtracts UnityEngine.Time.deltaTime. At 60
            // frames per second about 0.0167 comes off per frame, so the loop exits after roughly
            // 30 frames.
            float timer = 0.5f;
            while (timer > 0f)
            {
                timer -= UnityEngine.Time.deltaTime;
                yield return null;
            }

            while (EquipDetailPage.Instance == null) {
                yield return null;
            }
            bool isIn = false;
            // The listener is registered after the EquipDetailPage wait, so an equip event raised
            // before the page exists does not count for this step.
            EventDespatcher.Instance.addEventListener("gui_hero_equip_upload", (evt) => {
                isIn = true;
            });
            // Targets the load button of the first component in ItemsList.CompList once
            // EquipDetailPage.Instance is set.
            TargetGo = EquipDetailPage.Instance.ItemsList.CompList[0].ItemMain.BtnLoad.gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【装备】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            Step++;
        }

        IEnumerator Step9() {
            yield return WaitSeconds(0.5f);
            string[] infoList = new string[] { "这一阶段的引导就到这了，在您需要时我还会继续引导您的英雄之路。"
                                                };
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
            // Hides the closing guider before the final Step++; no earlier step in this lesson's
            // array hides its hint.
            hint.gameObject.SetActive(false);
            Step++;
        }
    }
}
