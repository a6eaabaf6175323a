/*
 * Guides a player to the special dungeon through the activity screen in two coroutine steps. Step0
 * scrolls the bottom bar so button 5 shows, points at it with scrolling locked, and waits for
 * "gui_into_activity". Step1 waits for the activity screen's controller, points at its special
 * button, and after "gui_activity_into_special" fires it hides the hint and advances Step.
 */
using System;
using System.Collections;
using Common;
using DataObj;
using UnityEngine;

namespace UI.Guide
{
    public class Lesson_SPECIAL : Lesson
    {
        public override UserGuide.GuideType Type
        {
            get { return UserGuide.GuideType.SPECIAL; }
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

            // Scrolls button 5 into view before its position is used for the arrow.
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
            // Locks bar scrolling so the target stays put until the player taps it.
            BottomBtnsComp.Instance.SetScrollActive(false);
            while (!isIn)
            {
                yield return null;
            }

            BottomBtnsComp.Instance.SetScrollActive(true);

            // The hint stays visible; Step1's ShowHint moves the same arrow to the next target.
            Step++;
        }


        private IEnumerator Step1()
        {
            yield return WaitSeconds(0.5f);
            // Waits frame by frame for the activity screen's controller, whose special button is
            // the next target.
            while (UI.Activity.ActivityMainController.Instance == null)
            {
                yield return null;
            }
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_activity_into_special",
                evt =>
                    {
                        isIn = true;
                    });


            TargetGo = UI.Activity.ActivityMainController.Instance.SpecialBtn.gameObject;

            // The "\n" splits the hint over two lines.
            UserGuide hint = UserGuide.Instance.ShowHint("点击\n【特殊副本】", TargetGo, new Vector3(0, 0, 0), Directs.DOWN);


            while (!isIn)
            {
                yield return null;
            }

            hint.gameObject.SetActive(false);
            Step++;
        }
    }
}
