/*
 * Guides the player through the training hall and then into the story campaign, as nine coroutine
 * steps. The player enters the training hall, reads a panel, taps normal training on the first
 * item, reads a panel, then taps one-click training on the same item. After two closing panels,
 * they open the campaign tab, open the first story entry, and finally tap whichever stage is in
 * progress. Each step blocks frame by frame on a flag that an EventDespatcher listener or a lookup
 * sets, and ends with Step++. The last two steps poll CampaignController parts until they exist
 * before reading them.
 */
using System;
using System.Collections;
using Common;
using UI.TrainingHall;

namespace UI.Guide {

    public class Lesson_XUNLIANCHANG : Lesson {

        public Lesson_XUNLIANCHANG() { }

        public override UserGuide.GuideType Type { get { return UserGuide.GuideType.XUNLIANCHANG; } }

        protected override Func<IEnumerator>[] Steps {
            get {
                return new Func<IEnumerator>[]{
                    Step0,  Step1,  Step2,  Step3, Step4,  Step5,  Step6,  Step7, Step8
                };
            }
        }

        IEnumerator Step0() {
            yield return WaitSeconds(0.5f);
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_into_traininghall", (evt) => {
                isIn = true;
            });
            TargetGo = MainPageController.Instance.ConTrainArea.gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【训练场】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            Step++;
        }

        IEnumerator Step1() {
            yield return WaitSeconds(0.5f);
            string[] infoList = new string[] { "我们可以使用训练场让一名英雄快速成长。" };
            bool isGoNext = false;
            int idx = 0;
            UserGuide hint = UserGuide.Instance.ShowGuider(infoList[idx], new UnityEngine.Vector3(0, 0, 0));
            // One text: the first click makes idx 1, past Length - 1 = 0, and ends the step.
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
            // Waits for TrainingHallController.Instance, since Items[0] is read from it next.
            while (TrainingHallController.Instance == null) { yield return null; }
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_traininghall_train", (evt) => {
                isIn = true;
            });
            TargetGo = TrainingHallController.Instance.Items[0].ButtonNormalTraining.gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【训练】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            Step++;
        }

        IEnumerator Step3() {
            yield return WaitSeconds(0.5f);
            string[] infoList = new string[] { "使用训练英雄将增长升级所需20%的经验，使用一键训练可直接增长99%的经验。"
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
            Step++;
        }

        IEnumerator Step4() {
            yield return WaitSeconds(0.5f);
            // Repeats the same instance wait as Step2 before reading Items[0] again, this time for
            // ButtonOneTraining.
            while (TrainingHallController.Instance == null) { yield return null; }
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_traininghall_auto_train", (evt) => {
                isIn = true;
            });
            TargetGo = TrainingHallController.Instance.Items[0].ButtonOneTraining.gameObject;
            // This hint points RIGHT rather than DOWN, and its text is split over two lines with a
            // newline.
            UserGuide hint = UserGuide.Instance.ShowHint("点击\n【一键训练】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.RIGHT);
            while (!isIn) { yield return null; }
            Step++;
        }

        IEnumerator Step5() {
            yield return WaitSeconds(0.5f);
            string[] infoList = new string[] { "这一阶段的引导就到这了，在您需要时我还会继续引导您的英雄之路。",
                                                "下面让我们继续挑战剧情战役关卡吧。" };
            bool isGoNext = false;
            int idx = 0;
            UserGuide hint = UserGuide.Instance.ShowGuider(infoList[idx], new UnityEngine.Vector3(0, 0, 0));
            // Two texts: click one shows index 1, and click two makes idx 2 > 1, which sets
            // isGoNext.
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

        IEnumerator Step6() {
            // Index 3 is passed to NavigateBtnIntoScreen and also picks ButtonsArr[3] below.
            // Scrolling is switched off while the hint is up and restored after the campaign-entry
            // event.
            BottomBtnsComp.Instance.NavigateBtnIntoScreen(3);
            yield return WaitSeconds(0.5f);
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_into_campaign", (evt) => {
                isIn = true;
            });
            TargetGo = Navigation.Instance.ButtonsArr[3].gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【战役】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            BottomBtnsComp.Instance.SetScrollActive(false);
            while (!isIn) { yield return null; }
            BottomBtnsComp.Instance.SetScrollActive(true);
            Step++;
        }

        IEnumerator Step7() {
            yield return WaitSeconds(0.5f);
            bool isIn = false;
            // The listener goes in before the waits below, so a story-entry event raised while
            // they are still polling still ends the step.
            EventDespatcher.Instance.addEventListener("gui_into_story", (evt) => {
                isIn = true;
            });
            // The three waits run in this order because each one dereferences the field checked by
            // the one before it.
            while (CampaignController.Instance == null) { yield return null; }
            while (CampaignController.Instance.StorySltr == null) { yield return null; }
            while (CampaignController.Instance.StorySltr.StoryCtrls == null) { yield return null; }
            TargetGo = CampaignController.Instance.StorySltr.StoryCtrls[0].gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击\n【阳光海岸】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) { yield return null; }
            Step++;
        }

        IEnumerator Step8() {
            yield return WaitSeconds(0.5f);

            // Re-queries GetComponentInChildren each frame until a StageMapCtrl appears under
            // StageMap.
            StageMapCtrl smCtrl = CampaignController.Instance.StageSltr.StageMap.GetComponentInChildren<StageMapCtrl>();
            while (smCtrl == null) {
                smCtrl = CampaignController.Instance.StageSltr.StageMap.GetComponentInChildren<StageMapCtrl>();
                yield return null;
            }

            // Then waits until the second entry of Stages has a StageController, before scanning
            // all of them.
            StageController stage = smCtrl.Stages[1].GetComponentInChildren<StageController>();
            while (stage == null) {
                stage = smCtrl.Stages[1].GetComponentInChildren<StageController>();
                yield return null;
            }

            // Picks the first stage whose CorrStage.Status is InProgressing; every non-matching
            // pass resets stage to null, so if none match the loop ends with null. For statuses
            // [other, InProgressing, other] it breaks on the second entry.
            foreach (var st in smCtrl.Stages)
            {
                stage = st.GetComponentInChildren<StageController>();
                if (stage.CorrStage.Status == DataObj.Stage.StageStatus.InProgressing)
                { break; }
                stage = null;
            }
            
            bool isIn = false;
            UserGuide hint = null;
            // With a match, the hint text puts the stage name in brackets after a newline and the
            // step waits for the stage-entry event. Without one, isIn is set at once and the step
            // finishes with no hint shown.
            if (stage != null)
            {
                EventDespatcher.Instance.addEventListener("gui_into_stage", (evt) => {
                    isIn = true;
                });
                string name = stage.CorrStage.Name;
                TargetGo = stage.gameObject;
                hint = UserGuide.Instance.ShowHint("点击\n【" + name + "】", TargetGo, new UnityEngine.Vector3(0, 0, 0), Directs.DOWN);
            }
            else {
                isIn = true;
            }
            
            while (!isIn) { yield return null; }
            // hint stays null in the no-match branch, so it is hidden only when one was created.
            if (hint != null) {
                hint.gameObject.SetActive(false);
            }
            Step++;
        }

    }
}
