/*
 * Drives one row of the backpack list. Assigning Item re-renders the name, count, icon, stars,
 * border and description, and picks which of Use, Combine and Drop appear from the item's type
 * group. Each button handler shows the Waiting overlay, calls RemoteClient, and removes the
 * overlay in the reply. Only on a successful reply does it invoke the matching callback with this
 * row, so the owning list can rebuild itself. Combine also turns the response's result flag and
 * backpack map into a message.
 */
using System;
using Common;
using Common.Linq;
using DataObj;
using fastJSON;
using UnityEngine;

namespace UI.BackpackItems
{
	public class BackpackItemController : MonoBehaviour
	{
		public UILabel LabelName;
		public UILabel LabelDesc;
		public UILabel LabelNum;
		public UIButton ButtonCombine;
		public UIButton ButtonUse;
		public UIButton ButtonDrop;

		public GameObject GoAttribute;
		public StarComp StarPanel;
		public AssetBundleTexture AssetTextureItem;
		public UISprite SpriteItemBorder;

		/// <summary>
		/// These are invoked only after a successful server reply. A null callback means no one is
		/// notified.
		/// </summary>
		public Action<BackpackItemController> UseBtnClickCallback;
		public Action<BackpackItemController> DropBtnClickCallback;
		public Action<BackpackItemController> CombineBtnClickCallback;

		private BackpackItemObj _item;



		public BackpackItemObj Item
		{
			get
			{
				return _item;
			}
			set
			{
				// Every assignment re-renders, even of the same object, so a list refresh picks up
				// a changed Num.
				_item = value;
				UpdateItemUi();
			}
		}

		private void OnUseBtnClick()
		{
			// The tracking event is sent before the null check, so a click on an empty row is
			// still tracked.
			DataTracking.SendBtnClickEvent("使用道具", TrackingModule.背包);
			if (Item == null)
			{
				return;
			}

			// Stamina potions are refused client-side when Afp is 120 or more, so no request is
			// sent. For example, at Afp 120 only the message appears.
			if (Item.Type == "drug" && Item.Category == "afp" && GlobalData.Player.Afp >= 120)
			{
				MessageBox.PopupMessage("当前体力已满, 不需要使用体力药水");
				return;
			}

			Waiting.Display();
			RemoteClient.Instance.UseItem(Item, (RemoteService.RemoteServiceResponseResult result) =>
			{
				// The overlay is removed before the success check, so a failed reply does not
				// leave it on screen.
				Waiting.RemoveAll();
				if (result.IsSuccess)
				{
					MessageBox.PopupRewardDialogFromServerRewardItem(result);
					if (UseBtnClickCallback != null)
					{
						UseBtnClickCallback(this);
					}
				}
			});
		}

		private void OnCombineBtnClick()
		{
			DataTracking.SendBtnClickEvent("合成", TrackingModule.背包);
			if (Item == null)
			{
				return;
			}

			Waiting.Display();
			RemoteClient.Instance.CombineRune(Item.ItemId, (RemoteService.RemoteServiceResponseResult result) =>
			{
				Waiting.RemoveAll();
				if (result.IsSuccess)
				{
					System.Collections.IDictionary data = (System.Collections.IDictionary)result.Data;
					// A false "result" still counts as a successful reply. The combine just did
					// not take, and the message reports how many of the item remain.
					bool combineSuccess = data.GetValue<bool>("result");
					if (!combineSuccess)
					{
						// This item is built from the id alone so its Level and Name can fill the
						// message. The remaining count comes from the player's backpack keyed by
						// the id string, or 0 if the key is gone.
						BackpackItemObj itemParam = new BackpackItemObj
						{
							ItemId = Item.ItemId
						};
						int lastCount = 0;
						if (GlobalData.Player.BackpackItem.ContainsKey(Item.ItemId.ToString()))
						{
							lastCount = GlobalData.Player.BackpackItem[Item.ItemId.ToString()].Num;
						}
						MessageBox.PopupMessage(string.Format("宝石合成失败\n[f1d727]{0}级[-]【{1}】还剩下: {2}个", itemParam.Level, itemParam.Name, lastCount));
					}
					else
					{
						string msg = "宝石合成成功";
						if (result.Data is System.Collections.IDictionary)
						{
							// Each "backpack" entry maps an item id to an object with "num". The
							// combined item's own id is skipped, so only the other items changed
							// by the combine are listed.
							System.Collections.IDictionary backpackStatus = ((System.Collections.IDictionary)result.Data).GetValue<System.Collections.IDictionary>("backpack");
							foreach (System.Collections.DictionaryEntry itemEntry in backpackStatus)
							{
								int itemId = Convert.ToInt32(itemEntry.Key);
								if (itemId == Item.ItemId)
								{
									continue;
								}
								BackpackItemObj itemParam = new BackpackItemObj
								{
									ItemId = itemId
								};
								int newNum = ((System.Collections.IDictionary)itemEntry.Value).GetValue<int>("num");
								msg += string.Format("\n【{1}】增加为: {2}个", itemParam.Level, itemParam.Name, newNum);
							}
						}
						MessageBox.PopupMessage(msg);
					}

					// This fires on any successful reply, whether the combine succeeded or failed,
					// so the list refreshes either way.
					if (CombineBtnClickCallback != null)
					{
						CombineBtnClickCallback(this);
					}
				}
			});
		}

		private void OnDropBtnClick()
		{
			if (Item == null)
			{
				return;
			}

			DataTracking.SendBtnClickEvent("丢弃道具", TrackingModule.背包);

			string msg = string.Format("确定丢弃{0}?", Item.Name);
			MessageBox.PopupConfirmableMessage(msg, delegate(MessageBox.ButtonType button)
			{
				if (button == MessageBox.ButtonType.Confirm)
				{
					Waiting.Display();
					// Item is read when Confirm is pressed, not when Drop was clicked. The request
					// is only sent for Confirm.
					RemoteClient.Instance.DropItem(Item.ItemId, (RemoteService.RemoteServiceResponseResult result) =>
					{
						Waiting.RemoveAll();
						if (result.IsSuccess)
						{
							if (DropBtnClickCallback != null)
							{
								DropBtnClickCallback(this);
							}
						}
					});
				}
			});
		}

		public void UpdateItemUi()
		{
			// Start also calls this, so a row shown before Item is set stays blank.
			if (GlobalData.Player == null || Item == null)
			{
				return;
			}

			//名字
			string typePreString = string.Empty;
			if (Item.Type == "skillbook")
			{
				typePreString = "技能书:";
			}
			var itemName = Item.Name;
			LabelName.text = typePreString + GlobalUtils.GetColorByQuality(Item.Quality) + itemName;
			LabelNum.text = "x" + Item.Num;
			AssetTextureItem.AssetBundleName = "icon_item";
			AssetTextureItem.AssetName = Item.IconName;
			AssetTextureItem.ShowImg();
			StarPanel.StarNum = Item.Quality;			
			SpriteItemBorder.spriteName = GlobalUtils.GetBorderSpriteName(Item.Quality);
			LabelDesc.text = Item.Desc;

			// Everything is first hidden and put back at the default offsets (attribute y -34,
			// description y 9, Use in Drop's slot). This keeps a reused row from carrying its
			// previous item's layout.
			ButtonCombine.gameObject.SetActive(false);
			ButtonUse.transform.localPosition = ButtonDrop.transform.localPosition;
			ButtonUse.gameObject.SetActive(false);
			ButtonDrop.gameObject.SetActive(false);
			GoAttribute.SetActive(false);

			var itemType = Item.Type;

			Vector3 attributePos = GoAttribute.transform.localPosition;
			attributePos.y = -34f;
			GoAttribute.transform.localPosition = attributePos;

			Vector3 labelDescPos = LabelDesc.transform.localPosition;
			labelDescPos.y = 9f;
			LabelDesc.transform.localPosition = labelDescPos;

			// The branches are tested in order and the first match wins. Each test checks whether
			// the item type occurs within the type constant.
			if (Constants.TypeItemSkillBook.Contains(itemType))
			{
				ButtonDrop.gameObject.SetActive(true);
			}
			else if (Constants.TypeItemRune.Contains(itemType))
			{
				ButtonDrop.gameObject.SetActive(true);
				ButtonCombine.gameObject.SetActive(true);
				// Combine is shown for every rune but only enabled with at least 2 copies below
				// level 10. For example, Num 1 or Level 10 leaves it greyed out.
				ButtonCombine.isEnabled = !(Item.Num < 2 || Item.Level >= 10);
				LabelDesc.text = GetRuneDesc(Item);

				GoAttribute.SetActive(true);
				UISprite sprAttributeIcon = GoAttribute.GetComponentInChildren<UISprite>();
				sprAttributeIcon.spriteName = AtlasUtils.TypeConfigVal2AttrIconDict[Item.Category];
				UILabel lbAttributeVal = GoAttribute.GetComponentInChildren<UILabel>();
				lbAttributeVal.text = "+" + Item.ItemConfig.GetValue<int>("v");

				// Rune rows swap the vertical offsets: the attribute moves up to -4 and the
				// description down to -21.
				attributePos.y = -4f;
				GoAttribute.transform.localPosition = attributePos;

				labelDescPos.y = -21f;
				LabelDesc.transform.localPosition = labelDescPos;
			}
			else if (Constants.TypeItemFragment.Contains(itemType))
			{
				ButtonUse.gameObject.SetActive(true);
			}
			else if (Constants.TypeItemChest.Contains(itemType))
			{
				ButtonUse.gameObject.SetActive(true);
			}
			else
			{
				// Other items show Use unless their config marks "unavailable" as 1. Use then
				// takes Combine's empty slot, and Drop is shown in every case.
				if (Item.ItemConfig.GetValue<int>("unavailable") != 1)
				{
					ButtonUse.transform.localPosition = ButtonCombine.transform.localPosition;
					ButtonUse.gameObject.SetActive(true);
				}
				ButtonDrop.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Level 10 or more gives the max-level text. Otherwise, for example, a level 3 rune
		/// describes combining into level 4 of its rune type.
		/// </summary>
		private string GetRuneDesc(BackpackItemObj item)
		{
			string ret = string.Empty;
			int lv = item.Level;
			if (lv >= 10)
			{
				return ret += "最高等级宝石";
			}

			ret += string.Format("可用于合成{0}级{1}", lv + 1, GlobalUtils.GetRuneTypeName(item.Category));
			return string.Format(ret, lv + 1);
		}

		void Start()
		{
			UpdateItemUi();
		}

		// Update is called once per frame
		void Update()
		{

		}
	}
}
