/*
 * Provides the base for a tutorial that runs as a sequence of coroutine steps. DoRun calls the
 * step at index Step and drains that step's iterator, one element per MoveNext. It then runs
 * whatever index the step left in Step, so each step must change Step or it repeats. Run only
 * creates Runner; an outside caller must call MoveNext on it every frame.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace UI.Guide
{
    public abstract class Lesson
    {
        /// <summary>
        /// This holds TargetGo's position from before it was lifted. After a step only its z is
        /// written back, and then it is cleared.
        /// </summary>
        public Nullable<Vector3> OriginPosition = null;
        /// <summary>
        /// This is set only when the TargetGo setter had to add a panel, so cleanup never destroys
        /// a panel the object already had.
        /// </summary>
        public UIPanel AddedPanel = null;

        private GameObject _targetGo;
        public GameObject TargetGo
        {
            get { return _targetGo; }
            set
            {
                _targetGo = value;

                UIPanel panel = TargetGo.GetComponent<UIPanel>();
                if (panel == null)
                {
                    panel = TargetGo.AddComponent<UIPanel>();
                    AddedPanel = panel;
                }
                UIButtonOffset btn = _targetGo.GetComponent<UIButtonOffset>();
                if (btn != null)
                {
                    UnityEngine.Object.Destroy(btn);
                }
                // /修改按钮z轴坐标使其不会被遮挡
                var pos = _targetGo.transform.localPosition;
                OriginPosition = pos;
                // The target is placed 25 less on z than the user-guide popup.
                pos.z = Common.Constants.POPUP_USER_GUIDE_VECTOR3.z - 25f;
                _targetGo.transform.localPosition = pos;

                //  解决显示效果不对的问题，先取消激活后激活才能强制刷新MASK排序
                _targetGo.SetActive(false);
                _targetGo.SetActive(true);
            }
        }

        public abstract UserGuide.GuideType Type { get; }

        protected abstract Func<IEnumerator>[] Steps { get; }

        protected List<GameObject> m_tempObjs = new List<GameObject>();

        public void Run(int initStep)
        {
            // Nothing runs yet: the iterator body, including setting Step, starts on the first
            // MoveNext.
            Runner = DoRun(initStep);
        }

        private IEnumerator DoRun(int initStep)
        {
            Step = initStep;
            Func<IEnumerator>[] steps = Steps;
            // initStep must be a valid index into Steps.
            var func = steps[Step];

            while (func != null)
            {
                var enumer = func();
                GameLog.Log("run lesson: " + this.GetType().ToString() + " setp: " + Step);

                Common.DataTracking.MissionBegin("USER_GUIDE_NAME_" + this.GetType().ToString()+"_STEP_"+Step);
                Common.DataTracking.MissionComplete("USER_GUIDE_NAME_" + this.GetType().ToString() + "_STEP_" + Step);

                while (enumer.MoveNext())
                {
                    yield return null;
                }

                // One more frame passes after the step finishes before the target is restored.
                yield return null;

                if (TargetGo != null)
                {
                    if (AddedPanel != null)
                    {
                        GameObject.Destroy(AddedPanel);
                        AddedPanel = null;
                    }
                    if (OriginPosition.HasValue)
                    {
                        GameLog.Log("run lesson: OriginPosition");
                        var locPos = TargetGo.transform.localPosition;
                        locPos.z = OriginPosition.Value.z;
                        TargetGo.transform.localPosition = locPos;
                        OriginPosition = null;
                    }
                }

                // A negative Step, or one past the last index, ends the run. For example, with
                // five steps, a last step that sets Step to 5 stops the loop.
                if (Step < 0)
                {
                    break;
                }

                if (Step >= steps.Length)
                {
                    break;
                }

                func = steps[Step];
            }
        }
        public int Step { get; protected set; }

        public System.Collections.IEnumerator Runner { get; private set; }

        public virtual void Start()
        {
            Common.DataTracking.MissionBegin("USER_GUIDE_NAME_" + this.GetType());
        }

        public virtual void Update()
        {
        }

        public virtual void End()
        {
            // Null checks also skip objects that have already been destroyed elsewhere.
            foreach (var go in m_tempObjs)
            {
                if (go != null)
                {
                    MonoBehaviour.Destroy(go);
                }
            }

            m_tempObjs.Clear();
            Common.DataTracking.MissionComplete("USER_GUIDE_NAME_" + this.GetType());
            GameLog.Log("Lesson Is Ended");
        }

        /// <summary>
        /// The wait counts down by frame time. A value of 0 or less finishes without yielding.
        /// </summary>
        public IEnumerator WaitSeconds(float timerf)
        {
            var timer = timerf;
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                yield return null;
            }
        }
    }
}
