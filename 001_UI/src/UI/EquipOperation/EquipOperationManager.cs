/*
 * Opens the enhancement, refinement and gem-mounting panels from named prefab assets under a given
 * parent, hands each the equipment and sets up its close behaviour. All three static methods
 * follow the same order: load the prefab, instantiate it, parent it, activate it, set Equip on its
 * controller, then choose the close handling. When the option's start and target positions differ
 * and the duration is positive, the panel slides in and later slides back out before it is
 * destroyed. Otherwise closing deactivates and destroys it at once. In both cases the caller's
 * close callback runs first.
 */
using Common;
using DataObj;
using System;
using UI.EquipOperation;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UI.EquipOperation
{
    public class EquipOperationManager
    {
        /// <summary>
        /// T is the panel's controller type, so the caller gets back the controller that closed.
        /// </summary>
        public delegate void EquipPanelCloseCallback<T>(T equipMountCtrl);

        /// <summary>
        /// Settings for one panel opening. The two positions are equal by default, so the panel
        /// appears with no slide unless the caller sets different positions.
        /// </summary>
        public class DisplayOption<T>
        {
            public EquipObj Equip;
            public GameObject ParentGo;
            public EquipPanelCloseCallback<T> EquipOperationPanelCloseCallback;
            // 目标位置
            public Vector3 TargetPosition = Vector3.zero;
            // 起点的位置
            public Vector3 FromPosition = Vector3.zero;
            /// <summary>
            /// A value of zero or less turns the slide off, even when the positions differ.
            /// </summary>
            public float DisplayDurationSecond = 0.2f;
        }

        /// <summary>
        /// 显示装备升级面板
        /// </summary>
        /// <param name="option">升级界面选项 </param>
        public static void DisplayEquipEnhancePanel(DisplayOption<EquipEnhanceMainController> option)
        {
            // The prefab is cast with as, so an asset that is not a GameObject gives a null
            // panelGo.
            Object prefab = GLCommAsset.GetObject("EquipEnhance");
            GameObject panelGo = Object.Instantiate(prefab) as GameObject;
            GlobalUtils.AddGameObjectChild(panelGo, option.ParentGo, false);

            // Only the enhancement panel is moved to the popup centre here. A slide-in then
            // overrides this by moving it from FromPosition.
            panelGo.transform.localPosition = Constants.POPUP_WINDOW_CENTER;

            panelGo.SetActive(true);
            // 控制器
            EquipEnhanceMainController ctrl = panelGo.GetComponent<EquipEnhanceMainController>();
            ctrl.Equip = option.Equip;

            // Both conditions must hold for the slide. For example, from (0,-600,0) to (0,0,0)
            // over 0.2s slides the panel in with ease-in timing.
            if (option.TargetPosition != option.FromPosition && option.DisplayDurationSecond > 0)
            {
                TweenPosition tp = panelGo.AddComponent<TweenPosition>();
                tp.from = option.FromPosition;
                tp.to = option.TargetPosition;
                tp.duration = option.DisplayDurationSecond;
                tp.method = UITweener.Method.EaseIn;
                // The entry tween removes itself when done, so it does not stay on the panel.
                tp.onFinished = delegate(UITweener tween)
                {
                    Object.Destroy(tp);
                };

                // On close, the panel slides back from TargetPosition to FromPosition over the
                // same duration, and the panel object is destroyed when that slide finishes. The
                // caller's callback runs before the slide starts, while the panel is still
                // visible.
                ctrl.CloseBtnCallback = delegate(EquipEnhanceMainController controller)
                {
                    if (option.EquipOperationPanelCloseCallback != null)
                    {
                        option.EquipOperationPanelCloseCallback(controller);
                    }

                    TweenPosition tp1 = panelGo.AddComponent<TweenPosition>();
                    tp1.from = option.TargetPosition;
                    tp1.to = option.FromPosition;
                    tp1.duration = option.DisplayDurationSecond;
                    tp1.method = UITweener.Method.EaseIn;
                    tp1.onFinished = delegate(UITweener tween)
                    {
                        Object.Destroy(tp);
                        Object.Destroy(controller.gameObject);
                    };
                };
            }
            else
            {
                // With no slide, the panel is hidden and destroyed in the same call, right after
                // the caller's callback.
                ctrl.CloseBtnCallback = delegate(EquipEnhanceMainController controller)
                {
                    if (option.EquipOperationPanelCloseCallback != null)
                    {
                        option.EquipOperationPanelCloseCallback(controller);
                    }

                    controller.gameObject.SetActive(false);
                    Object.Destroy(controller.gameObject);
                };
            }
        }

        /// <summary>
        /// 显示装备精炼面板
        /// </summary>
        /// <param name="option">精炼界面选项</param>
        public static void DisplayEquipRefinePanel(DisplayOption<EquipRefineMainController> option)
        {
            Object prefab = GLCommAsset.GetObject("EquipRefine");
            GameObject panelGo = Object.Instantiate(prefab) as GameObject;
            GlobalUtils.AddGameObjectChild(panelGo, option.ParentGo, false);
            panelGo.SetActive(true);

            // 控制器
            EquipRefineMainController ctrl = panelGo.GetComponent<EquipRefineMainController>();
            // The equipment is set before the close callback is wired, so any refresh the
            // controller runs on Equip happens first.
            ctrl.Equip = option.Equip;

            if (option.TargetPosition != option.FromPosition && option.DisplayDurationSecond > 0)
            {
                TweenPosition tp = panelGo.AddComponent<TweenPosition>();
                tp.from = option.FromPosition;
                tp.to = option.TargetPosition;
                tp.duration = option.DisplayDurationSecond;
                tp.method = UITweener.Method.EaseIn;
                tp.onFinished = delegate(UITweener tween)
                {
                    Object.Destroy(tp);
                };

                ctrl.CloseBtnCallback = delegate(EquipRefineMainController controller)
                {
                    if (option.EquipOperationPanelCloseCallback != null)
                    {
                        option.EquipOperationPanelCloseCallback(controller);
                    }

                    TweenPosition tp1 = panelGo.AddComponent<TweenPosition>();
                    tp1.from = option.TargetPosition;
                    tp1.to = option.FromPosition;
                    tp1.duration = option.DisplayDurationSecond;
                    tp1.method = UITweener.Method.EaseIn;
                    tp1.onFinished = delegate(UITweener tween)
                    {
                        Object.Destroy(tp);
                        Object.Destroy(controller.gameObject);
                    };
                };
            }
            else
            {
                ctrl.CloseBtnCallback = delegate(EquipRefineMainController controller)
                {
                    if (option.EquipOperationPanelCloseCallback != null)
                    {
                        option.EquipOperationPanelCloseCallback(controller);
                    }

                    controller.gameObject.SetActive(false);
                    Object.Destroy(controller.gameObject);
                };
            }
        }

        /// <summary>
        /// 显示宝石镶嵌面板
        /// </summary>
        /// <param name="option">镶嵌界面选项</param>
        public static void DisplayEquipMountPanel(DisplayOption<EquipMountMainController> option)
        {
            Object prefab = GLCommAsset.GetObject("EquipMount");
            GameObject panelGo = Object.Instantiate(prefab) as GameObject;
            GlobalUtils.AddGameObjectChild(panelGo, option.ParentGo, false);
            panelGo.SetActive(true);

            // 控制器
            EquipMountMainController ctrl = panelGo.GetComponent<EquipMountMainController>();
            // Setting Equip here already looks up the hero and draws the slots, before the panel's
            // own Start runs.
            ctrl.Equip = option.Equip;

            // Slide conditions are the same as in the other two panels.
            if (option.TargetPosition != option.FromPosition && option.DisplayDurationSecond > 0)
            {
                TweenPosition tp = panelGo.AddComponent<TweenPosition>();
                tp.from = option.FromPosition;
                tp.to = option.TargetPosition;
                tp.duration = option.DisplayDurationSecond;
                tp.method = UITweener.Method.EaseIn;
                tp.onFinished = delegate(UITweener tween)
                {
                    Object.Destroy(tp);
                };

                ctrl.CloseBtnCallback = delegate(EquipMountMainController controller)
                {
                    if (option.EquipOperationPanelCloseCallback != null)
                    {
                        option.EquipOperationPanelCloseCallback(controller);
                    }

                    TweenPosition tp1 = panelGo.AddComponent<TweenPosition>();
                    tp1.from = option.TargetPosition;
                    tp1.to = option.FromPosition;
                    tp1.duration = option.DisplayDurationSecond;
                    tp1.method = UITweener.Method.EaseIn;
                    tp1.onFinished = delegate(UITweener tween)
                    {
                        Object.Destroy(tp);
                        Object.Destroy(controller.gameObject);
                    };
                };
            }
            else
            {
                ctrl.CloseBtnCallback = delegate(EquipMountMainController controller)
                {
                    if (option.EquipOperationPanelCloseCallback != null)
                    {
                        option.EquipOperationPanelCloseCallback(controller);
                    }

                    controller.gameObject.SetActive(false);
                    Object.Destroy(controller.gameObject);
                };
            }
        }
    }
}
