/*
 * Guides a player to the arena through the activity screen in two coroutine steps. Step0 scrolls
 * the bottom bar so button 5 shows, points at it with scrolling locked, and waits for
 * "gui_into_activity". Step1 waits for the activity screen's controller and points at its arena
 * button, again locking the bottom bar's scrolling. After "gui_activity_into_arena" fires it
 * unlocks scrolling, hides the hint and advances Step.
 */
using System;
using System.Collections;
using Common;
using DataObj;
using UnityEngine;

namespace UI.Guide
{
    public class Lesson_JINGJICHANG : Lesson
    {
        public override UserGuide.GuideType Type
        {
            get { return UserGuide.GuideType.JINGJICHANG; }
        }

        protected override Func<IEnumerator>[] Steps
        {
            get
            {
                return new Func<IEnumerator>[]
                {
                    Step0,
                    Step1
                };
            }
        }

        private IEnumerator Step0()
        {
            // Brings button 5 of the bottom bar into view so the arrow has a visible target.
            BottomBtnsComp.Instance.NavigateBtnIntoScreen(5);
            yield return WaitSeconds(0.5f);

            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_into_activity",
                evt =>
                    {
                        isIn = true;
                    });


            TargetGo = Navigation.Instance.ButtonsArr[5].gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint("点击【秘境】", TargetGo, new Vector3(0, 0, 0), Directs.DOWN);

            // Locks the bar while the hint shows so the pointed-at button stays under the arrow.
            BottomBtnsComp.Instance.SetScrollActive(false);
            while (!isIn)
            {
                yield return null;
            }

            BottomBtnsComp.Instance.SetScrollActive(true);

            Step++;
        }


        private IEnumerator Step1()
        {
            yield return WaitSeconds(0.5f);
            // Polls each frame until the activity screen's controller exists, since its arena
            // button is read from it.
            while (UI.Activity.ActivityMainController.Instance == null)
            {
                yield return null;
            }
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_activity_into_arena",
                evt =>
                    {
                        isIn = true;
                    });


            TargetGo = UI.Activity.ActivityMainController.Instance.ArenaBtn.gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint("点击【竞技场】", TargetGo, new Vector3(0, 0, 0), Directs.DOWN);

            // Unlike the tower and special lessons, this step also locks the bottom bar while it
            // waits for the arena click.
            BottomBtnsComp.Instance.SetScrollActive(false);
            while (!isIn)
            {
                yield return null;
            }

            BottomBtnsComp.Instance.SetScrollActive(true);
            // Scrolling is unlocked before the hint is hidden, leaving the bar usable once the
            // lesson ends.
            hint.gameObject.SetActive(false);
            Step++;
        }
    }
}
