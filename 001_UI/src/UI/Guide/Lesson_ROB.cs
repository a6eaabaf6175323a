/*
 * Guides a player to the raid screen in a single coroutine step. It scrolls the bottom bar so
 * button 4 shows, points an arrow at it and locks scrolling. When "gui_into_rob" fires it unlocks
 * scrolling, hides the hint and advances Step.
 */
using System;
using System.Collections;
using Common;
using DataObj;
using UnityEngine;

namespace UI.Guide
{
    public class Lesson_ROB : Lesson
    {
        public override UserGuide.GuideType Type
        {
            get { return UserGuide.GuideType.ROB; }
        }

        protected override Func<IEnumerator>[] Steps
        {
            get
            {
                return new Func<IEnumerator>[]
                {
                    Step0
                };
            }
        }


        private IEnumerator Step0()
        {
            // Index 4 is used both to scroll the bar and, below, to pick the target from
            // Navigation's buttons.
            BottomBtnsComp.Instance.NavigateBtnIntoScreen(4);
            yield return WaitSeconds(0.5f);
            bool isIn = false;
            EventDespatcher.Instance.addEventListener("gui_into_rob",
                evt =>
                {
                    isIn = true;
                });

            TargetGo = Navigation.Instance.ButtonsArr[4].gameObject;
            UserGuide hint = UserGuide.Instance.ShowHint("点击【掠夺】", TargetGo, new Vector3(0, 0, 0), Directs.DOWN);
            // Stays locked until the click event; it is released before the hint is hidden.
            BottomBtnsComp.Instance.SetScrollActive(false);
            while (!isIn)
            {
                yield return null;
            }

            BottomBtnsComp.Instance.SetScrollActive(true);
            hint.gameObject.SetActive(false);
            Step++;
        }
    }
}
