/*
 * Runs a scripted tutorial as a chain of coroutine steps: enter the inn, refresh and hire a hero,
 * put the hero into the battle array, then claim task rewards and upgrade the main building. Steps
 * lists the step methods in the order they run. Nearly every step has the same shape. It may wait
 * half a second or until a page or popup exists, then registers a listener for one GUI event that
 * sets a local flag. It then points TargetGo at a UI object, shows a hint or guider text, and
 * polls the flag once per frame. When the flag is set, it adds one to the inherited Step counter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UI.Inn;
using System.Collections;
using UI.HeroDetail;
using UI.TaskList;

namespace UI.Guide
{
    /// <summary>
    /// Tutorial lesson whose steps are coroutines returned by Steps, each driven by GUI events
    /// raised through Common.EventDespatcher.
    /// </summary>
    public class Lesson_JIUGUAN : Lesson
    {
        public Lesson_JIUGUAN ()
        {
        }
        /// <summary>
        /// Identifies this lesson to UserGuide as the JIUGUAN guide type.
        /// </summary>
        public override UserGuide.GuideType Type{ get{ return UserGuide.GuideType.JIUGUAN; } }

        /// <summary>
        /// Runs in array order, so reordering or removing entries changes the tutorial flow; each
        /// getter call builds a fresh array.
        /// </summary>
        protected override Func<IEnumerator>[] Steps
        {
            get
            {
                // Twenty-four entries, with Step16_2 and Step16_3 running between Step16 and
                // Step17.
                return new Func<IEnumerator>[]
                {
                    Step0,Step1,
                    Step2,Step4,Step5,Step6,Step7,Step8,Step9,Step10,Step11,Step12,Step13,
                    Step14,Step15,Step16,Step16_2,Step16_3,Step17,
                    Step18,Step19,Step20,Step21,Step22
                };
            }
        }

        /// <summary>
        /// Opening step: points the player at the inn entry on the main page and ends once the inn
        /// has been entered.
        /// </summary>
        IEnumerator Step0()
        {
            yield return WaitSeconds (0.5f);

            // Captured by the listener lambda, so the event callback can end the polling loop
            // below.
            bool isIn = false;
            // Registered before the hint is shown, so a click that comes right after the hint
            // appears is still caught.
            Common.EventDespatcher.Instance.addEventListener ("gui_into_inn", (evt) => {
                isIn = true;
            });

            // TargetGo is inherited state naming the object the current hint points at; every step
            // sets it before calling ShowHint.
            TargetGo = MainPageController.Instance.ConInn.gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【酒馆】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.DOWN);


            // Yields one frame per pass until the event arrives; nothing else ends this loop.
            while (!isIn) {
                yield return null;
            }
            // Moves the inherited Step counter on once the step has been completed.
            Step += 1;
        }

        /// <summary>
        /// Shows two guider messages in turn, and each screen click moves to the next message.
        /// </summary>
        IEnumerator Step1()
        {
            yield return WaitSeconds (0.5f);

            // Shown in order, and the step ends only after every entry has been clicked past.
            string[] infoList = new string[]{
                "欢迎来到酒馆，被魔王击溃的英雄们有些会出现在您的酒馆中","运气足够好的话传说中的超级英雄也会出现哦"
            };
            // isGoNext ends the loop below; idx is the index of the message now on screen,
            // starting at 0.
            bool isGoNext = false;
            int idx = 0;
            UserGuide hint = UserGuide.Instance.ShowGuider (infoList[idx],new Vector3 (0, 0, 0));
            // Example with 2 messages: the first click sets idx to 1 and shows the second message;
            // the second click sets idx to 2, which is past the last index 1, so the step
            // finishes.
            Common.EventDespatcher.Instance.addEventListener ("gui_screen_click",delegate(Common.Event evt){
                idx++;
                // Once idx passes the last index, the step is flagged done, and ShowGuider is not
                // called with an index out of range.
                if(idx>infoList.Length-1){
                    isGoNext = true;
                    return;
                }
                UserGuide.Instance.ShowGuider(infoList[idx],new Vector3(0,0,0));
            });
            while (!isGoNext) {
                yield return null;
            }

            Step += 1;
        }

        /// <summary>
        /// Points at the inn's free refresh control and waits for the free-refresh click event.
        /// </summary>
        IEnumerator Step2()
        {
            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_inn_free_clicked", (evt) => {
                isIn = true;
            });

            // Read straight from the InnController singleton, so the inn page must exist by this
            // point, which the inn-entry event of Step0 implies.
            TargetGo = InnController.Instance.FreeGo.gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击刷新英雄", TargetGo, new Vector3 (0, 0, 0), Common.Directs.DOWN);


            while (!isIn) {
                yield return null;
            }

            Step += 1;
        }

        IEnumerator Step3()
        {
            while (MessageBox.PopupConfirmWindow == null) {
                yield return null;
            }

            TweenScale ts = MessageBox.PopupConfirmWindow.GetComponent<TweenScale>();
            while (ts != null) {
                ts = MessageBox.PopupConfirmWindow.GetComponent<TweenScale>();
                yield return null;
            }

            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_messagebox_confirm", (evt) => {
                isIn = true;
            });

            TargetGo = MessageBox.PopupConfirmWindow.ConfirmBtnLabel.transform.parent.gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【确定】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.DOWN);


            while (!isIn) {
                yield return null;
            }
            Step += 1;
        }

        /// <summary>
        /// Guides the player to open the first hero card's detail view, not to hire from the card.
        /// </summary>
        IEnumerator Step4()
        {
            yield return WaitSeconds (0.5f);

            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_inn_into_hero_detail", (evt) => {
                isIn = true;
            });

            // Uses the first hero item, so the inn list must hold at least one item after the
            // refresh.
            HeroItemController item = InnController.Instance.HeroItems[0];
            // Disables the card's own hire button while the hint is up, so the click has to open
            // the detail view that Step5 and Step6 rely on.
            item.BtnHire.isEnabled = false;
            TargetGo = item.gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击英雄卡牌", TargetGo, new Vector3 (0, 0, 0), Common.Directs.DOWN);


            while (!isIn) {
                yield return null;
            }
            // Turns the hire button back on only after the detail view has opened.
            item.BtnHire.isEnabled = true;
            Step += 1;
        }

        /// <summary>
        /// Single guider message about the detail page; any screen click ends the step.
        /// </summary>
        IEnumerator Step5()
        {
            yield return WaitSeconds (0.5f);

            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_screen_click", (evt) => {
                isIn = true;
            });

            UserGuide hint = UserGuide.Instance.ShowGuider ("这里显示的是英雄的详细信息",new Vector3 (0, 0, 0));
            while (!isIn) {
                yield return null;
            }

            Step += 1;
        }

        /// <summary>
        /// Points at the hire button in the hero detail view and waits for the hire event.
        /// </summary>
        IEnumerator Step6()
        {
            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_inn_hire_hero", (evt) => {
                isIn = true;
            });

            TargetGo = HeroDetailMainController.Instance.BtnHire.gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("请点击雇佣英雄", TargetGo, new Vector3 (0, 0, 0), Common.Directs.DOWN);
            while (!isIn) {
                yield return null;
            }
            Step += 1;
        }


        /// <summary>
        /// Sends the player back to the main page through the bottom navigation bar.
        /// </summary>
        IEnumerator Step7()
        {

            // Scrolls bottom button 0 into view before the hint points at it.
            BottomBtnsComp.Instance.NavigateBtnIntoScreen(0);
            yield return WaitSeconds (0.5f);
            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_into_main", (evt) => {
                isIn = true;
            });

            TargetGo = Navigation.Instance.ButtonsArr[0].gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【首页】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.LEFT);
            // Stops the bottom bar from scrolling while the hint is up, so the highlighted button
            // stays where the hint points.
            BottomBtnsComp.Instance.SetScrollActive (false);
            while (!isIn) {
                yield return null;
            }
            // Scrolling is turned back on only after the main page has been entered.
            BottomBtnsComp.Instance.SetScrollActive (true);
            Step += 1;
        }

        /// <summary>
        /// Single-click guider message that leads into the array-setup steps.
        /// </summary>
        IEnumerator Step8()
        {
            yield return WaitSeconds (0.5f);

            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_screen_click", (evt) => {
                isIn = true;
            });

            UserGuide hint = UserGuide.Instance.ShowGuider ("英雄要编组进战队才能发挥作用，现在我们去把新招募的英雄编入战队。",new Vector3 (0, 0, 0));
            while (!isIn) {
                yield return null;
            }

            Step += 1;
        }

        /// <summary>
        /// Same navigation pattern as Step7, but with bottom button 1 and the hero page event.
        /// </summary>
        IEnumerator Step9()
        {
            // Button index 1 matches the ButtonsArr index used below.
            BottomBtnsComp.Instance.NavigateBtnIntoScreen(1);
            yield return WaitSeconds (0.5f);
            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_into_hero", (evt) => {
                isIn = true;
            });

            TargetGo = Navigation.Instance.ButtonsArr[1].gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【英雄】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.DOWN);
            BottomBtnsComp.Instance.SetScrollActive (false);
            while (!isIn) {
                yield return null;
            }
            BottomBtnsComp.Instance.SetScrollActive (true);
            Step += 1;
        }

        /// <summary>
        /// Opens the array editor from the hero page's top array panel.
        /// </summary>
        IEnumerator Step10()
        {
            yield return WaitSeconds (0.5f);
            // The page and its top panel may appear on later frames after navigation, so both are
            // polled for before BtnToModifyArray is read.
            while (MyArrayPage.Instance == null) {
                yield return null;
            }

            while (MyArrayPage.Instance.TopArrayPanel == null) {
                yield return null;
            }

            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_hero_array_list", (evt) => {
                isIn = true;
            });

            TargetGo = MyArrayPage.Instance.TopArrayPanel.BtnToModifyArray.gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【布阵】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.RIGHT);
            while (!isIn) {
                yield return null;
            }
            Step += 1;
        }

        /// <summary>
        /// Has the player select a hero in the array hero list.
        /// </summary>
        IEnumerator Step11()
        {
            yield return WaitSeconds (0.5f);
            // Waits for the list singleton, because it is created after the array editor opens.
            while (ArrayHeroList.Instance == null) {
                yield return null;
            }

            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_hero_updown_list", (evt) => {
                isIn = true;
            });

            // Points at the entry at index 1, so itemsList must hold at least two items.
            TargetGo = ArrayHeroList.Instance.itemsList[1].gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击选中此英雄", TargetGo, new Vector3 (0, 0, 0), Common.Directs.DOWN);
            while (!isIn) {
                yield return null;
            }
            Step += 1;
        }

        /// <summary>
        /// Points at the save button of the array hero list page and waits for the save event.
        /// </summary>
        IEnumerator Step12()
        {
            yield return WaitSeconds (0.5f);

            // Polls MyArrayPage's top panel before reading ArrayHeroListPage's save button.
            while (MyArrayPage.Instance.TopArrayPanel == null) {
                yield return null;
            }

            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_hero_updown_list_save", (evt) => {
                isIn = true;
            });

            TargetGo = ArrayHeroListPage.Instance.BtnSave.gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【保存】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.RIGHT);
            while (!isIn) {
                yield return null;
            }
            Step += 1;
        }

        /// <summary>
        /// Returns to the main page with the same scroll-locking pattern as Step7.
        /// </summary>
        IEnumerator Step13()
        {
            BottomBtnsComp.Instance.NavigateBtnIntoScreen(0);
            yield return WaitSeconds (0.5f);
            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_into_main", (evt) => {
                isIn = true;
            });

            TargetGo = Navigation.Instance.ButtonsArr[0].gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【首页】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.LEFT);
            BottomBtnsComp.Instance.SetScrollActive (false);

            while (!isIn) {
                yield return null;
            }
            BottomBtnsComp.Instance.SetScrollActive (true);
            Step += 1;
        }


        /// <summary>
        /// Points at the task entry on the main page.
        /// </summary>
        IEnumerator Step14()
        {
            yield return WaitSeconds (0.5f);
            // Polled here because the main page singleton may not exist yet on the frames right
            // after navigation.
            while (MainPageController.Instance == null) {
                yield return null;
            }
            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_into_task", (evt) => {
                isIn = true;
            });

            TargetGo = MainPageController.Instance.TaskGo;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【任务】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.RIGHT);
            while (!isIn) {
                yield return null;
            }
            Step += 1;
        }

        /// <summary>
        /// Three guider messages about growth tasks, each moved past with a screen click.
        /// </summary>
        IEnumerator Step15()
        {
            yield return WaitSeconds (0.5f);

            // With three entries, the third click sets idx to 3, which is past the last index 2,
            // and ends the step.
            string[] infoList = new string[]{
                "我的英雄，成长任务能够正确地引导您发展您的军团。",
                "您每升一级都会获得新的成长任务，但记住上一级的成长任务都做完才会获得新的成长任务。",
                "有个任务已经完成了，点击领取奖励吧"
            };
            bool isGoNext = false;
            int idx = 0;
            UserGuide hint = UserGuide.Instance.ShowGuider (infoList[idx],new Vector3 (0, 0, 0));
            Common.EventDespatcher.Instance.addEventListener ("gui_screen_click",delegate(Common.Event evt){
                idx++;
                if(idx>infoList.Length-1){
                    isGoNext = true;
                    return;
                }
                UserGuide.Instance.ShowGuider(infoList[idx],new Vector3(0,0,0));
            });
            while (!isGoNext) {
                yield return null;
            }
            Step += 1;
        }
            
        /// <summary>
        /// Points at a task in the task list and waits for the accept event that claims its reward.
        /// </summary>
        IEnumerator Step16()
        {
            yield return WaitSeconds (0.5f);

            // Waits only for the panel itself, then reads its child at index 1 directly.
            while (TaskMainController.Instance.TaskListPanel == null) {
                yield return null;
            }
            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_task_accept", (evt) => {
                isIn = true;
            });

            // Takes the second child of the task list panel as the task to highlight.
            TargetGo = TaskMainController.Instance.TaskListPanel.transform.GetChild (1).gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击任务领取奖励", TargetGo, new Vector3 (0, 0, 0), Common.Directs.DOWN);
            while (!isIn) {
                yield return null;
            }
            Step += 1;
        }

        /// <summary>
        /// Waits for the rewards popup from Step16, then points at its confirm button.
        /// </summary>
        IEnumerator Step16_2()
        {
            // The popup is opened by other code on some later frame, so its static reference is
            // polled until it is set.
            while (MessageBox.PopupRewardsWindow == null) {
                yield return null;
            }

            // Polls each frame until the window no longer has a TweenScale component, so the hint
            // is placed only after that component is gone.
            TweenScale ts = MessageBox.PopupRewardsWindow.GetComponent<TweenScale>();
            while (ts != null) {
                ts = MessageBox.PopupRewardsWindow.GetComponent<TweenScale>();
                yield return null;
            }

            // Listens for the same confirm event that the message box raises.
            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_messagebox_confirm", (evt) => {
                isIn = true;
            });

            TargetGo = MessageBox.PopupRewardsWindow.ConfirmBtn.gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【确定】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.DOWN);
            while (!isIn) {
                yield return null;
            }
            Step += 1;
        }

        /// <summary>
        /// Single guider message; with one entry, the first click sets idx to 1 and ends the step.
        /// </summary>
        IEnumerator Step16_3()
        {
            yield return WaitSeconds (0.5f);

            string[] infoList = new string[]{
                "我的英雄，让我们再完成一个任务看看吧",
            };
            bool isGoNext = false;
            int idx = 0;
            UserGuide hint = UserGuide.Instance.ShowGuider (infoList[idx],new Vector3 (0, 0, 0));
            Common.EventDespatcher.Instance.addEventListener ("gui_screen_click",delegate(Common.Event evt){
                idx++;
                if(idx>infoList.Length-1){
                    isGoNext = true;
                    return;
                }
                UserGuide.Instance.ShowGuider(infoList[idx],new Vector3(0,0,0));
            });
            while (!isGoNext) {
                yield return null;
            }
            Step += 1;
        }

        /// <summary>
        /// Third return to the main page, with the same scroll-locking pattern as Step7.
        /// </summary>
        IEnumerator Step17()
        {

            BottomBtnsComp.Instance.NavigateBtnIntoScreen(0);
            yield return WaitSeconds (0.5f);
            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_into_main", (evt) => {
                isIn = true;
            });

            TargetGo = Navigation.Instance.ButtonsArr[0].gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【首页】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.LEFT);
            BottomBtnsComp.Instance.SetScrollActive (false);
            while (!isIn) {
                yield return null;
            }
            BottomBtnsComp.Instance.SetScrollActive (true);
            Step += 1;
        }

        /// <summary>
        /// Single guider message about the main building's level cap, ended by one click.
        /// </summary>
        IEnumerator Step18()
        {
            yield return WaitSeconds (0.5f);

            string[] infoList = new string[]{
                "大本营是所有建筑的核心，所有建筑等级不能超过大本营等级",
            };
            bool isGoNext = false;
            int idx = 0;
            UserGuide hint = UserGuide.Instance.ShowGuider (infoList[idx],new Vector3 (0, 0, 0));
            Common.EventDespatcher.Instance.addEventListener ("gui_screen_click",delegate(Common.Event evt){
                idx++;
                if(idx>infoList.Length-1){
                    isGoNext = true;
                    return;
                }
                UserGuide.Instance.ShowGuider(infoList[idx],new Vector3(0,0,0));
            });
            while (!isGoNext) {
                yield return null;
            }
            Step += 1;
        }

        /// <summary>
        /// Points at the upgrade button of the castle on the main page and waits for the building
        /// upgrade event.
        /// </summary>
        IEnumerator Step19()
        {
            yield return WaitSeconds (0.5f);
            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_building_upgrade", (evt) => {
                isIn = true;
            });

            // The main page singleton is read without a null wait, relying on Step17 having
            // entered the main page.
            TargetGo = MainPageController.Instance.ConCastle.BtnUpgrade.gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【升级】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.DOWN);
            while (!isIn) {
                yield return null;
            }
            Step += 1;
        }

        /// <summary>
        /// Sends the player back into the task page after the upgrade.
        /// </summary>
        IEnumerator Step20()
        {
            yield return WaitSeconds (0.5f);
            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_into_task", (evt) => {
                isIn = true;
            });

            TargetGo = MainPageController.Instance.TaskGo;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【任务】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.RIGHT);
            while (!isIn) {
                yield return null;
            }
            Step += 1;
        }

        /// <summary>
        /// Points at a task to complete in the task list and waits for the complete event.
        /// </summary>
        IEnumerator Step21()
        {
            yield return WaitSeconds (0.5f);

            // Registered before the waits below, so a completion event raised while they are still
            // polling still ends the step.
            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_task_complete", (evt) => {
                isIn = true;
            });

            // Each level is checked in order, because a later property cannot be read while an
            // earlier one is still null.
            while (TaskMainController.Instance == null) {
                yield return null;
            }

            while (TaskMainController.Instance.TaskListPanel == null) {
                yield return null;
            }

            // Child 1 of the task list is pointed at, so the list must have at least two children
            // before it is read.
            while (TaskMainController.Instance.TaskListPanel.transform.childCount < 2) {
                yield return null;
            }

            // Reads the same index as Step16, now guarded by the child count check above.
            TargetGo = TaskMainController.Instance.TaskListPanel.transform.GetChild (1).gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击完成任务", TargetGo, new Vector3 (0, 0, 0), Common.Directs.DOWN);
            while (!isIn) {
                yield return null;
            }
            Step += 1;
        }

        /// <summary>
        /// Same rewards-popup confirm sequence as Step16_2, run for the reward of the task
        /// completed in Step21.
        /// </summary>
        IEnumerator Step22()
        {
            while (MessageBox.PopupRewardsWindow == null) {
                yield return null;
            }

            // Waits until the popup has no TweenScale component before the hint is placed.
            TweenScale ts = MessageBox.PopupRewardsWindow.GetComponent<TweenScale>();
            while (ts != null) {
                ts = MessageBox.PopupRewardsWindow.GetComponent<TweenScale>();
                yield return null;
            }

            bool isIn = false;
            Common.EventDespatcher.Instance.addEventListener ("gui_messagebox_confirm", (evt) => {
                isIn = true;
            });

            // Confirm button of the rewards window; the step ends on the shared message box
            // confirm event.
            TargetGo = MessageBox.PopupRewardsWindow.ConfirmBtn.gameObject;

            UserGuide hint = UserGuide.Instance.ShowHint ("点击【确定】", TargetGo, new Vector3 (0, 0, 0), Common.Directs.DOWN);
            while (!isIn) {
                yield return null;
            }
            Step += 1;
        }

        IEnumerator Step23()
        {
            yield return WaitSeconds (0.5f);

            string[] infoList = new string[]{
                "这一阶段的引导就到这了，在您需要时我还会继续引导您的英雄之路",
            };
            bool isGoNext = false;
            int idx = 0;
            UserGuide hint = UserGuide.Instance.ShowGuider (infoList[idx],new Vector3 (0, 0, 0));
            Common.EventDespatcher.Instance.addEventListener ("gui_screen_click",delegate(Common.Event evt){
                idx++;
                if(idx>infoList.Length-1){
                    isGoNext = true;
                    return;
                }
                UserGuide.Instance.ShowGuider(infoList[idx],new Vector3(0,0,0));
            });
            while (!isGoNext) {
                yield return null;
            }
            hint.gameObject.SetActive(false);
            Step += 1;
        }
    }
}
