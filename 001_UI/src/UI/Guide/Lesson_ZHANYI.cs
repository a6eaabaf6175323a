/*
 * Walks the player from an opening dialogue into the campaign screen, then the first story, its
 * first stage and finally the pre-battle confirm button. Each step registers a listener for the UI
 * event that marks the player's action and points a hint at the control through TargetGo. It then
 * yields a frame at a time until the event sets its flag, and increments Step. Step4 raises Step
 * to 5, the length of Steps, which makes the base class end the run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace UI.Guide
{
    public class Lesson_ZHANYI : Lesson
    {
        public Lesson_ZHANYI()
        {
        }

        public override UserGuide.GuideType Type
        {
            get { return UserGuide.GuideType.ZHANYI; }
        }

        protected override Func<IEnumerator>[] Steps
        {
            get
            {
                // The position in this array is the index that Lesson looks up through Step.
                Func<IEnumerator>[] steps = {
					Step0,
					Step1,
					Step2,
					Step3,
                    Step4,
				};
                return steps;
            }
        }

        
        private IEnumerator Step0()
        {
            yield return WaitSeconds(0.5f);

            //... 对白剧情
            string[] infoList = new string[]
            {
                "欢迎您来到混沌大陆，我的英雄。这片大陆已经被魔王统治，我们需要打败魔王让时空恢复原貌，让英雄们各归其位。",
                "就由我来当您的助手，帮助您一步步发展军团，最终战胜魔王。让我们开始第一步吧。"
            };

            var isGoNext = false;
            var idx = 0;
            var hint = UserGuide.Instance.ShowGuider(infoList[idx], new Vector3(0f, 0f, 0f));
            Common.EventDespatcher.Instance.addEventListener("gui_screen_click", (Common.Event evt) =>
            {
                idx++;
                // Last
                if (idx > infoList.Length - 1)
                {
                    isGoNext = true;
                }
                // Else
                else
                {
                    UserGuide.Instance.ShowGuider(infoList[idx], new Vector3(0f, 0f, 0f));
                }
            });

            while (!isGoNext)
            {
                yield return null;                
            }

            // Next
            Step++;
        }
        
        private IEnumerator Step1()
        {
            // Index 3 is used both here and for the Navigation button targeted below.
            BottomBtnsComp.Instance.NavigateBtnIntoScreen(3);
            yield return WaitSeconds(0.5f);

            var isIn = false;
            Common.EventDespatcher.Instance.addEventListener("gui_into_campaign", (Common.Event evt) =>
            {
                isIn = true;
            });

            // 点击战役

            TargetGo = Navigation.Instance.ButtonsArr[3].gameObject;
            var hint = UserGuide.Instance.ShowHint("点击【战役】", TargetGo,
                new Vector3(0f, 0f, 0f), Common.Directs.DOWN);

            // Bottom-bar scrolling stays off while the hint is shown and comes back once the
            // campaign screen opens.
            BottomBtnsComp.Instance.SetScrollActive(false);
            while (!isIn)
            {                
                yield return null;
            }

            BottomBtnsComp.Instance.SetScrollActive(true);

            // Next
            Step++;
        }
        

        private IEnumerator Step2()
        {
            yield return WaitSeconds(0.5f);

            var isIn = false;
            Common.EventDespatcher.Instance.addEventListener("gui_into_story", (Common.Event evt) =>
            {
                isIn = true;
			});

            // 点击主线

            while (CampaignController.Instance == null)
            {
                yield return null;
            }

            // The first story control becomes the target only after the loop above has seen a
            // CampaignController instance.
            TargetGo = CampaignController.Instance.StorySltr.StoryCtrls[0].gameObject;
			UserGuide.Instance.ShowHint("点击\n【阳光海岸】", TargetGo,
			  new Vector3(0f, 0f, 0f), Common.Directs.DOWN);

            while (!isIn)
            {
                yield return null;
            }

            // Next
            Step++;
        }

        private IEnumerator Step3()
        {
            //等待加载关卡地图
            yield return WaitSeconds(0.5f);

            // Both the stage map controller and the first stage's controller are polled every
            // frame until they exist.
            var stageMapCtrl = CampaignController.Instance.StageSltr.StageMap.GetComponentInChildren<StageMapCtrl>();
            while (stageMapCtrl == null)
            {
                stageMapCtrl = CampaignController.Instance.StageSltr.StageMap.GetComponentInChildren<StageMapCtrl>();
                yield return null;
            }
            var stage = stageMapCtrl.Stages[0].GetComponentInChildren<StageController>();
            while (stage == null)
            {
                stage = stageMapCtrl.Stages[0].GetComponentInChildren<StageController>();
                yield return null;
            }
            
            var isIn = false;
            Common.EventDespatcher.Instance.addEventListener("gui_into_stage", (Common.Event evt) =>
            {
                isIn = true;
			});

			TargetGo = stage.gameObject;
            var hint = UserGuide.Instance.ShowHint("点击\n【1-1初入混沌】", stage.gameObject,
                new Vector3(0f, 0f, 0f), Common.Directs.DOWN);

            while (!isIn)
            {                
                yield return null;
            }

            hint.gameObject.SetActive(false);
            // Next
            Step++;
        }

        private IEnumerator Step4()
        {
            // 等待战前编组面板出来
            while (MessageBox.PopupNormalCampaignWindow == null)
            {
                yield return null;
            }

            // The loop polls until the popup no longer carries a TweenScale component before it
            // looks for the button.
            var ts = MessageBox.PopupNormalCampaignWindow.GetComponent<TweenScale>();
            while (ts != null)
            {
                ts = MessageBox.PopupNormalCampaignWindow.GetComponent<TweenScale>();
                yield return null;
            }

            var isIn = false;
            Common.EventDespatcher.Instance.addEventListener("gui_messagebox_confirm", (Common.Event evt) =>
            {
                isIn = true;
            });

            // This looks up an active object named ConfirmButton anywhere in the scene.
            TargetGo = GameObject.Find("ConfirmButton");

            var hint = UserGuide.Instance.ShowHint("点击【挑战】", TargetGo,
                new Vector3(0f, 0f, 0f), Common.Directs.DOWN);
            while (!isIn)
            {                
                yield return null;
            }

            hint.gameObject.SetActive(false);
            
            // Next
            Step++;
        }
    }
}
