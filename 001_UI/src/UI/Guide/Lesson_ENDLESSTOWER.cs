/*
 * Guides a player to the tower through the activity screen in two coroutine steps. Step0 scrolls
 * the bottom bar so button 5 shows, points at it and locks scrolling. Once "gui_into_activity"
 * fires it unlocks scrolling and advances. Step1 waits for the activity screen's controller,
 * points at its tower button, and after "gui_activity_into_tower" fires it hides the hint and
 * advances.
 */
using System;
using System.Collections;
using Common;
using DataObj;
using UnityEngine;

namespace UI.Guide
{
    public class Lesson_ENDLESSTOWER : Lesson
    {
        public override UserGuide.GuideType Type
        {
            get { return UserGuide.GuideType.ENDLESSTOWER; }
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
            // Scrolls the bottom bar so button 5 is on screen before its position is read for the
            // arrow.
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
            // Scrolling is locked while the arrow points at the button so the target can't move
            // away from it, and unlocked after the click.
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
            // The activity screen's controller exists only once that screen has loaded, so its
            // tower button is looked up after this wait.
            while (UI.Activity.ActivityMainController.Instance == null)
            {
                yield return null;
            }
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_activity_into_tower",
                evt =>
                    {
                        isIn = true;
                    });


            TargetGo = UI.Activity.ActivityMainController.Instance.TowerBtn.gameObject;

            // The "\n" splits the hint over two lines.
            UserGuide hint = UserGuide.Instance.ShowHint("点击\n【虚幻之塔】", TargetGo, new Vector3(0, 0, 0), Directs.DOWN);


            while (!isIn)
            {
                yield return null;
            }
            hint.gameObject.SetActive(false);
            Step++;
        }
    }
}
