/*
 * Guides a player to the daily tasks in two coroutine steps. Step0 waits half a second and points
 * an arrow at the main page's task button. It waits for the "gui_into_task" event before advancing
 * Step. Step1 waits until the task screen's controller exists, then points at its daily button.
 * When "gui_task_into_daily" fires it hides the hint and advances. Each step polls a local flag
 * that its event listener sets.
 */
using System;
using System.Collections;
using Common;
using DataObj;
using UnityEngine;

namespace UI.Guide {
    public class Lesson_DAILYTASK : Lesson {

        public override UserGuide.GuideType Type {
            get { return UserGuide.GuideType.DAILYTASK; }
        }

        protected override Func<IEnumerator>[] Steps {
            get {
                return new Func<IEnumerator>[] {
                    Step0,
                    Step1
                };
            }
        }

        private IEnumerator Step0() {
            yield return WaitSeconds(0.5f);
            var isIn = false;
            // The lambda captures the local flag, and the loop below polls it once per frame until
            // the event arrives.
            EventDespatcher.Instance.addEventListener("gui_into_task",
                evt => {
                    isIn = true;
                });

            TargetGo = MainPageController.Instance.TaskGo;

            // RIGHT makes ShowHint place the arrow at the target's left edge, rotated to point
            // right at it.
            UserGuide hint = UserGuide.Instance.ShowHint("点击【任务】", TargetGo, new Vector3(0, 0, 0), Directs.RIGHT);
            while (!isIn) {
                yield return null;
            }
            // The hint is not hidden here; Step1 reuses the same overlay and moves the arrow.
            Step++;
        }

        private IEnumerator Step1() {
            yield return WaitSeconds(0.5f);
            // The task screen's controller only exists after the screen opens, so its button can't
            // be found until then.
            while(UI.TaskList.TaskMainController.Instance == null) {
                yield return null;
            }
            var isIn = false;
            EventDespatcher.Instance.addEventListener("gui_task_into_daily",
                evt => {
                    isIn = true;
                });

            TargetGo = UI.TaskList.TaskMainController.Instance.DailyTaskBtn.gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【日常】", TargetGo, new Vector3(0, 0, 0), Directs.DOWN);
            while (!isIn) {
                yield return null;
            }

            hint.gameObject.SetActive(false);
            Step++;
        }
    }
}
