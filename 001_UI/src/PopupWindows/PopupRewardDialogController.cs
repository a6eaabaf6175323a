/*
 * Reward dialog: SetRewardItems fills the grid, Display pops it out at the reward position, and
 * Confirm closes it and dispatches the global confirm event.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace PopupWindows
{
	/// <summary>
	/// 获得奖励弹窗: 列出奖励物品, 点确定关闭并回调 Confirm.
	/// </summary>
	public class PopupRewardDialogController : PopupWindow
	{
		public UILabel Title;
		public UILabel SubTitle;
		public UIButton ConfirmBtn;
		public UIGrid ItemGrid;
		public RewardItemCell ItemTemplate;

		private void Awake()
		{
			// Inactive until specified
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Call before Display; each call adds cells without removing earlier ones.
		/// </summary>
		public void SetRewardItems(List<RewardItemObj> items)
		{
			RewardItemCell.AddTo(ItemGrid, ItemTemplate, items);
		}

		/// <summary>
		/// Pops out at the reward position instead of the default confirm position.
		/// </summary>
		public override void Display()
		{
			PopOut(Constants.REWARD_WINDOW_CENTER);
		}

		private void ConfirmButtonClicked()
		{
			// The event goes out now, and Callback runs only after the close tween finishes.
			Close(MessageBox.ButtonType.Confirm);
			EventDespatcher.Instance.despatch(Constants.GUI_MESSAGEBOX_CONFIRM, new object());
		}
	}
}
