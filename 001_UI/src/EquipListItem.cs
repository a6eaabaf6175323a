/*
 * Drives one row of the hero equipment list. The row has a main part that is always shown and a
 * sub part with rune slots that appears when the row is selected. Button handlers do one of two
 * things. Some ask the server to attach, detach or decompose the equip and refresh on success.
 * Others open an enhance, refine or mount panel, and that panel's close callback writes the edited
 * equip back into this row.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using DataObj;
using Common;

public class EquipListItem : MonoBehaviour
{
    public EquipListItemMain ItemMain;
    public EquipListItemSub ItemSub;
    /// <summary>
    /// Called after a successful decompose, with this row as the argument, before the reward dialog
    /// is shown; when it is null nobody is told.
    /// </summary>
    public OnDecomposeFinish onDecomposeFinish;

    private bool isSelected = false;
    private bool isCurrEquip = false;
    private EquipObj eInfo;

    public delegate void OnDecomposeFinish(EquipListItem item);
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Every row starts collapsed: the sub part is hidden on Awake, and only setting IsSelected to
    /// true shows it again.
    /// </summary>
    void Awake()
    {
        if (ItemSub != null && ItemSub.gameObject.activeInHierarchy)
        {
            NGUITools.SetActive(ItemSub.gameObject, false);
        }
    }

    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            isSelected = value;
            // Selecting shows the sub part. Deselecting does not hide it here; it plays the
            // UIButtonTween found on the main part in the forward direction.
            if (isSelected)
            {
                NGUITools.SetActive(ItemSub.gameObject, true);
            }
            else
            {
                UIButtonTween buttonTween = ItemMain.GetComponent<UIButtonTween>();
                buttonTween.playDirection = AnimationOrTween.Direction.Forward;
                buttonTween.Play(false);
            }
        }
    }

    public bool IsCurrentEquip
    {
        get
        {
            return isCurrEquip;
        }
        set
        {
            isCurrEquip = value;
        }
    }

    /// <summary>
    /// Assigning passes the equip to both ItemMain and ItemSub. ItemMain's setter reads
    /// IsCurrentEquip at that moment, so set IsCurrentEquip before EquipInfo.
    /// </summary>
    public EquipObj EquipInfo
    {
        set
        {
            eInfo = value;
            ItemMain.EquipInfo = eInfo;
            ItemSub.EquipInfo = eInfo;
        }
        get
        {
            return eInfo;
        }
    }   

    void OnItemMainClick()
    {
    }

    /// <summary>
    /// Toggles the equip on the hero picked on MyArrayPage: if this row is marked as that hero's
    /// current equip it detaches, otherwise it attaches.
    /// </summary>
    void OnEquipLoadOrUnLoad()
    {
        HeroObj heroInfo = GlobalData.Player.HeroInfo.HeroDic[MyArrayPage.Instance.CurrHeroKey];
        if (isCurrEquip)
        {
            // The waiting overlay is removed in the callback on both success and failure. Only
            // success shows a message and sends Refresh up the hierarchy so a parent can rebuild
            // the list.
            Waiting.Display(-1);
            RemoteClient.Instance.DetachEquip(heroInfo, eInfo.EquipKey, (RemoteService.RemoteServiceResponseResult result) =>
                {
                    Waiting.RemoveAll();
                    if ((result.IsSuccess))
                    {
                        MessageBox.PopupMessage("卸下成功");
                        SendMessageUpwards("Refresh");
                    }
                }
            );
            // Tracking is sent as soon as the request goes out, not when the server answers.
            DataTracking.SendBtnClickEvent("卸下", TrackingModule.英雄);
        }
        else
        {
            Waiting.Display(-1);
            RemoteClient.Instance.AttachEquip(heroInfo, eInfo.EquipKey, (RemoteService.RemoteServiceResponseResult result) =>
                {
                    Waiting.RemoveAll();
                    if ((result.IsSuccess))
                    {
                        MessageBox.PopupMessage("装备成功");
                        // On attach, the local backpack list is updated here; the detach branch
                        // changes no local list.
                        GlobalData.Player.BackpackEquip.Remove(eInfo.EquipKey);
                        SendMessageUpwards("Refresh");
                    }
                }
            );
            DataTracking.SendBtnClickEvent("装备", TrackingModule.英雄);
            // This dispatch runs right after the request is sent, so listeners are told before the
            // attach result is known.
            EventDespatcher.Instance.despatch("gui_hero_equip_upload", new System.Object());
        }
    }

    /// <summary>
    /// Sign for the start x of the next panel. It begins at 1 and flips after each panel opens, so
    /// successive panels come in from opposite sides.
    /// </summary>
    private int _tmpDirection = 1;
    void OnEnhanceBtnClick()
    {
        // Level gates are decompose 6, enhance 8, refine 9 and mount 12. Below the gate a message
        // shows and nothing opens.
        int enhanceFuncOpenLvl = 8;
        if (GlobalData.Player.Level < enhanceFuncOpenLvl)
        {
            MessageBox.PopupMessage(String.Format("装备强化功能{0}级开放", enhanceFuncOpenLvl));
            return;
        }

        UI.EquipOperation.EquipOperationManager.DisplayOption<UI.EquipOperation.EquipEnhanceMainController> displayOption = new UI.EquipOperation.EquipOperationManager.DisplayOption<UI.EquipOperation.EquipEnhanceMainController>();
        displayOption.Equip = EquipInfo;
        // Start x is the full-screen width times the sign: +width on the first open, -width on the
        // second. Z stays at -20 to match the target position.
        displayOption.FromPosition = new Vector3(_tmpDirection * Constants.FULL_SCREEN_VECTOR3.x, 0, -20); // 右边出现
        // The panel is parented to this row's grandparent, not to the row itself.
        displayOption.ParentGo = transform.parent.parent.gameObject; // 带有UIScreenClipping组件
        displayOption.TargetPosition = new Vector3(0, 0, -20); // 最终位置
        // On close, the panel's equip, which the panel may have changed, is written back through
        // EquipInfo so both row parts redraw; then the panel object is destroyed.
        displayOption.EquipOperationPanelCloseCallback = new UI.EquipOperation.EquipOperationManager.EquipPanelCloseCallback<UI.EquipOperation.EquipEnhanceMainController>((UI.EquipOperation.EquipEnhanceMainController ctrl) =>
        {
            this.EquipInfo = ctrl.Equip;
            Common.GlobalUtils.DestroyGameObject(ctrl.gameObject);
        });
        UI.EquipOperation.EquipOperationManager.DisplayEquipEnhancePanel(displayOption);

        // The sign flips only after a panel actually opens; a click refused by the level gate
        // keeps the current direction.
        _tmpDirection = -_tmpDirection;
        DataTracking.SendBtnClickEvent("去强化", TrackingModule.英雄);
    }

    void OnRefineBtnClick()
    {
        int refineFuncOpenLvl = 9;
        if (GlobalData.Player.Level < refineFuncOpenLvl)
        {
            MessageBox.PopupMessage(String.Format("装备精炼功能{0}级开放", refineFuncOpenLvl));
            return;
        }
        // Set up the same way as the enhance panel. All three panels share _tmpDirection, so
        // opening enhance and then refine also alternates sides.
        UI.EquipOperation.EquipOperationManager.DisplayOption<UI.EquipOperation.EquipRefineMainController> displayOption = new UI.EquipOperation.EquipOperationManager.DisplayOption<UI.EquipOperation.EquipRefineMainController>();
        displayOption.Equip = EquipInfo;
        displayOption.FromPosition = new Vector3(_tmpDirection * Constants.FULL_SCREEN_VECTOR3.x, 0, -20); // 右边出现
        displayOption.ParentGo = transform.parent.parent.gameObject; // 带有UIScreenClipping组件
        displayOption.TargetPosition = new Vector3(0, 0, -20); // 最终位置
        displayOption.EquipOperationPanelCloseCallback = new UI.EquipOperation.EquipOperationManager.EquipPanelCloseCallback<UI.EquipOperation.EquipRefineMainController>((UI.EquipOperation.EquipRefineMainController ctrl) =>
        {
            this.EquipInfo = ctrl.Equip;
            Common.GlobalUtils.DestroyGameObject(ctrl.gameObject);
        });

        UI.EquipOperation.EquipOperationManager.DisplayEquipRefinePanel(displayOption);
        _tmpDirection = -_tmpDirection;

        DataTracking.SendBtnClickEvent("去精炼", TrackingModule.英雄);
    }

    void OnMountBtnClick()
    {
        int mountFuncOpenLvl = 12;
        if (GlobalData.Player.Level < mountFuncOpenLvl)
        {
            MessageBox.PopupMessage(String.Format("宝石镶嵌功能{0}级开放", mountFuncOpenLvl));
            return;
        }
        UI.EquipOperation.EquipOperationManager.DisplayOption<UI.EquipOperation.EquipMountMainController> displayOption = new UI.EquipOperation.EquipOperationManager.DisplayOption<UI.EquipOperation.EquipMountMainController>();
        displayOption.Equip = EquipInfo;
        displayOption.FromPosition = new Vector3(_tmpDirection * Constants.FULL_SCREEN_VECTOR3.x, 0, -20); // 右边出现
        displayOption.ParentGo = transform.parent.parent.gameObject; // 带有UIScreenClipping组件
        displayOption.TargetPosition = new Vector3(0, 0, -20); // 最终位置
        displayOption.EquipOperationPanelCloseCallback = new UI.EquipOperation.EquipOperationManager.EquipPanelCloseCallback<UI.EquipOperation.EquipMountMainController>((UI.EquipOperation.EquipMountMainController ctrl) =>
        {
            this.EquipInfo = ctrl.Equip;
            Common.GlobalUtils.DestroyGameObject(ctrl.gameObject);
        });

        UI.EquipOperation.EquipOperationManager.DisplayEquipMountPanel(displayOption);
        _tmpDirection = -_tmpDirection;

        DataTracking.SendBtnClickEvent("去镶嵌", TrackingModule.英雄);
    }

    /// <summary>
    /// 分解
    /// </summary>
    void OnDecomposeBtnClick()
    {
        int decomposeFuncOpenLvl = 6;
        if (GlobalData.Player.Level < decomposeFuncOpenLvl)
        {
            MessageBox.PopupMessage(String.Format("装备分解功能{0}级开放", decomposeFuncOpenLvl));
            return;
        }
        // Checks run in order: level, missing equip, then worn by a hero. A worn equip must be
        // detached before it can be decomposed.
        if (EquipInfo == null)
        {
            return;
        }
        if (IsCurrentEquip)
        {
            MessageBox.PopupMessage("该装备目前装备于英雄上,请卸下后分解");
            return;
        }
        String msg = String.Format("您确定要分解【{0}】?", EquipInfo.Name);
        // The server call happens only on Confirm. The hero passed is looked up from the equip
        // key, not taken from MyArrayPage.
        MessageBox.PopupConfirmableMessage(msg, (MessageBox.ButtonType btnType) =>
        {
            if (btnType == MessageBox.ButtonType.Confirm)
            {
                Waiting.Display(-1);
                RemoteClient.Instance.DecomposeEquip(EquipInfo, GlobalUtils.GetHeroByEquipKey(EquipInfo.EquipKey), (RemoteService.RemoteServiceResponseResult result) =>
                {
                    Waiting.RemoveAll();
                    if (result.IsSuccess)
                    {
                        // The owner's callback runs before the reward dialog opens.
                        if (onDecomposeFinish != null)
                        {
                            onDecomposeFinish(this);
                        }
                        MessageBox.PopupRewardDialogFromServerRewardItem(result);
                    }
                });
            }
        }
        );
        // Logged on every click that passes the checks, whether or not the user then confirms.
        DataTracking.SendBtnClickEvent("分解", TrackingModule.英雄);
    }
}
