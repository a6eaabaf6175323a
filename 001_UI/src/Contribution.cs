/*
 * Shows a ranked list of player donations in a popup. Start asks the remote service for the
 * ranking, parses each entry into an ItemData, sorts the rows by rank, keeps the first three and
 * the player's own rank and total, then clones one row per entry into a table. Whether the player
 * appears in the list, and at which rank, decides how many rows are cloned and whether the view
 * later scrolls to the player's row or to the bottom. Display and Close run scale tweens, and
 * Close reports the chosen button through Callback after destroying the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;
using Object = System.Object;

public class Contribution : PopupWindow
{
	#region 常量值
	/// <summary>
	/// Row limits. 20 is both the number of entries requested from the service and the cut-off rank
	/// that selects the scroll-to-player mode. 25 is the row limit when the player ranks lower.
	/// </summary>
	private const int ItemCount20 = 20;
	private const int ItemCount25 = 25;
	#endregion

	#region 相关成员
	public UILabel MyRankCountLab;
	public UILabel DiamondCountLab;
	public UIPanel ClipPanel;
	public GameObject CloneItem;
	public GameObject ItemsTable;
	public UITable Table;
	/// <summary>
	/// Counts down while rows are cloned. It stays 0 when the player's id is not in the list, and
	/// then every row is cloned.
	/// </summary>
	private int _cloneCount = 0;
	/// <summary>
	/// Set to 20 or 25 together with _cloneCount. It stays 0 when the player is not found, which
	/// sends Start to the scroll-to-bottom branch.
	/// </summary>
	private int _itemCount;
	/// <summary>
	/// One ranking row, read from the entry fields user_id, user_m, rank and coin_q.
	/// </summary>
	private struct ItemData
	{
		public int userRank;
		public string userName;
		public int diamondCount;
		public string userID;
	}
	/// <summary>
	/// The player's own rank and donated total, plus up to the first three rows after sorting.
	/// </summary>
	private struct UserContribution
	{
		public int myRank;
		public int myContribution;
		public IList<ItemData> oneToThreeList;
	}

	//从1到最后一名的数据列表
	private readonly IList<ItemData> itemsDataList = new List<ItemData>();
	private UserContribution userContribution;
	/// <summary>
	/// Raw response data, kept as received.
	/// </summary>
	private Object _dataResult;
	#endregion

	void Start ()
	{
		Waiting.Display();
		// Asks for ItemCount20 entries. Everything below runs in the response callback.
		RemoteClient.Instance.GetTimedDonationInfo(ItemCount20, true, delegate(RemoteService.RemoteServiceResponseResult result)
		{
			// The waiting indicator is removed before the success check, so it also goes away on
			// failure. On failure nothing else changes.
			Waiting.RemoveAll();
			if (result.IsSuccess)
			{
				_dataResult = result.Data;
				IDictionary dic = result.Data as IDictionary;

				// "rank" holds the list of row dictionaries. currentRank and contribution are the
				// player's own figures for the header labels.
				List<object> objList = dic.GetValue<List<object>>("rank");
				userContribution.myRank = dic.GetValue<int>("currentRank");
				userContribution.myContribution = dic.GetValue<int>("contribution");

				foreach (IDictionary data in objList)
				{
					ItemData itemData = new ItemData();
					itemData.userID = data.GetValue<string>("user_id");
					itemData.userName = data.GetValue<string>("user_m");
					itemData.userRank = data.GetValue<int>("rank");
					itemData.diamondCount = data.GetValue<int>("coin_q");
					itemsDataList.Add(itemData);
				}
				// Sorting must come before the top-three copy and the cloning, because both take
				// rows by list position.
				SortDataList();

				//前三名贡献玩家的数据存放
				userContribution.oneToThreeList = new List<ItemData>();
				// With fewer than three rows, whatever is there is copied, so an empty list leaves
				// oneToThreeList empty.
				if (itemsDataList.Count >= 3)
				{
					userContribution.oneToThreeList.Add(itemsDataList[0]);
					userContribution.oneToThreeList.Add(itemsDataList[1]);
					userContribution.oneToThreeList.Add(itemsDataList[2]);
				}
				else
				{
					for (int i = 0; i < itemsDataList.Count; i++)
					{
						userContribution.oneToThreeList.Add(itemsDataList[i]);
					}
				}

				// Finds the player's row by id. For example, a player at rank 12 gets 20 rows and
				// scroll-to-player, and a player at rank 30 gets 25 rows and scroll-to-bottom.
				foreach (ItemData data in itemsDataList)
				{
					if (data.userID.Equals(GlobalData.Player.Id))
					{
						if (data.userRank <= ItemCount20)
						{
							_cloneCount = ItemCount20;
							_itemCount = ItemCount20;
						}
						else
						{
							_cloneCount = ItemCount25;
							_itemCount = ItemCount25;
						}
						break;
					}
				}

                // The header labels are filled from userContribution and the rows are cloned
                // before the delayed scroll runs.
                SetMyContributionInfo();
				CloneItemsToTable();

				// The 0.5 s delay gives the table frames to lay out the new rows before the scroll
				// reads their positions and sizes.
				if (_itemCount == ItemCount20)
				{
					Invoke("MoveToMyPos", 0.5f);
				}
				else
				{
					Invoke("MoveToBottom", 0.5f);
				}
			}
		});
	}

	void Update ()
	{
	}

	/// <summary>
	/// Scrolls the clipped panel so the end of the content lines up with the bottom of the clip
	/// area.
	/// </summary>
	void MoveToBottom()
	{
		Transform localTransform = ClipPanel.transform;
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(localTransform, localTransform);
		Vector3 pos = ClipPanel.transform.localPosition;
		Vector4 clipRange = ClipPanel.clipRange;
		
		// clipRange.w is the visible height, so the panel moves up by the overflow. Example:
		// content 1000 tall in a 400-tall clip moves pos.y by 600. Content shorter than the clip
		// gives a negative shift, and onFinished then constrains the table to the clip bounds.
		pos.y += (bounds.size.y - clipRange.w);


		// SpringPanel animates the panel's local position toward pos with strength 8, and the
		// table is constrained once the motion settles.
		SpringPanel springPanel = SpringPanel.Begin(ClipPanel.gameObject, pos, 8f);
		springPanel.onFinished = delegate()
		{
			ClipPanel.ConstrainTargetToBounds(ItemsTable.transform, true);
		};

	}

	/// <summary>
	/// 让用户自己拥有的那条item固定在最下方
	/// </summary>
	void MoveToMyPos()
	{
		Transform localTransform = ClipPanel.transform;
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(localTransform, localTransform);
		Vector3 pos = ClipPanel.transform.localPosition;
		// The row index times the row height gives the scroll offset. If no row carries the
		// player's id, pos stays as it is and only the constrain step runs.
		for (int i = 0; i < Table.children.Count; i++)
		{
			ItemMnanger mangaer = Table.children[i].GetComponent<ItemMnanger>();
			if (mangaer.UserId.Equals(GlobalData.Player.Id))
			{
				var thisTransform = gameObject.transform.worldToLocalMatrix;
				// The row collider's world-space size is passed through this window's
				// world-to-local matrix, and its y is used as the row step. Example: index 5 with
				// a step of 60 gives pos.y = 300.
				var trans = thisTransform.MultiplyPoint3x4(Table.children[i].collider.bounds.size);
				pos.y = i*trans.y;
				Debug.Log(string.Format("{0}", trans.y));
				break;
			}
		}
		SpringPanel springPanel = SpringPanel.Begin(ClipPanel.gameObject, pos, 8f);
		springPanel.onFinished = delegate()
		{
			ClipPanel.ConstrainTargetToBounds(ItemsTable.transform, true);
		};
	}

	/// <summary>
	/// 临时使用的数据方法，拿到数据以前的pure示例方法
	/// </summary>
	private void InitTempData()
	{
		ItemData data1 = new ItemData();
		ItemData data2 = new ItemData();
		ItemData data3 = new ItemData();
		ItemData data4 = new ItemData();
		ItemData data5 = new ItemData();
		ItemData data6 = new ItemData();
		ItemData data7 = new ItemData();
		ItemData data8 = new ItemData();
		ItemData data9 = new ItemData();
		ItemData data10 = new ItemData();
		ItemData data11 = new ItemData();
		ItemData data12 = new ItemData();
		ItemData data13 = new ItemData();
		ItemData data14 = new ItemData();
		ItemData data15 = new ItemData();
		ItemData data16 = new ItemData();
		ItemData data17 = new ItemData();
		ItemData data18 = new ItemData();
		ItemData data19 = new ItemData();
		ItemData data20 = new ItemData();
		ItemData data21 = new ItemData();
		ItemData data22 = new ItemData();
		ItemData data23 = new ItemData();
		ItemData data24 = new ItemData();
		ItemData datam = new ItemData();
		data1.userRank = 9;
		data1.userName = "王麻子1";
		data1.diamondCount = 100;
		data1.userID = "25";

		data2.userRank = 8;
		data2.userName = "王麻子2";
		data2.diamondCount = 100;
		data2.userID = "2";

		data3.userRank = 7;
		data3.userName = "王麻子3";
		data3.diamondCount = 100;
		data3.userID = "3";

		data4.userRank = 1;
		data4.userName = "王麻子4";
		data4.diamondCount = 100;
		data4.userID = "4";

		data5.userRank = 2;
		data5.userName = "王麻子5";
		data5.diamondCount = 100;
		data5.userID = "5";

		data6.userRank = 10;
		data6.userName = "王麻子666666";
		data6.diamondCount = 10099;
		data6.userID = "6";

		data7.userRank = 3;
		data7.userName = "王麻子7";
		data7.diamondCount = 100;
		data7.userID = "7";

		data8.userRank = 6;
		data8.userName = "王麻子8";
		data8.diamondCount = 100;
		data8.userID = "8";

		data9.userRank = 5;
		data9.userName = "王麻子9";
		data9.diamondCount = 100;
		data9.userID = "9";

		data10.userRank = 4;
		data10.userName = "王麻子10";
		data10.diamondCount = 100;
		data10.userID = "10";

		data11.userRank = 11;
		data11.userName = "王麻子11";
		data11.diamondCount = 100;
		data11.userID = "11";

		data12.userRank = 12;
		data12.userName = "王麻子12";
		data12.diamondCount = 100;
		data12.userID = "12";

		data13.userRank = 13;
		data13.userName = "王麻子13";
		data13.diamondCount = 100;
		data13.userID = "13";

		data14.userRank = 17;
		data14.userName = "王麻子14";
		data14.diamondCount = 100;
		data14.userID = "14";

		data15.userRank = 14;
		data15.userName = "王麻子15";
		data15.diamondCount = 100;
		data15.userID = "15";

		data16.userRank = 15;
		data16.userName = "王麻子16";
		data16.diamondCount = 100;
		data16.userID = "16";

		data17.userRank = 20;
		data17.userName = "王麻子17";
		data17.diamondCount = 100;
		data17.userID = "17";

		data18.userRank = 16;
		data18.userName = "王麻子18";
		data18.diamondCount = 100;
		data18.userID = "18";

		data19.userRank = 18;
		data19.userName = "王麻子19";
		data19.diamondCount = 100;
		data19.userID = "19";

		data20.userRank = 19;
		data20.userName = "王麻子20";
		data20.diamondCount = 100;
		data20.userID = "20";

		data21.userRank = 45;
		data21.userName = "王麻子21";
		data21.diamondCount = 100;
		data21.userID = "21";

		data22.userRank = 47;
		data22.userName = "王麻子22";
		data22.diamondCount = 100;
		data22.userID = "22";

		data23.userRank = 48;
		data23.userName = "王麻子23";
		data23.diamondCount = 100;
		data23.userID = "23";

		data24.userRank = 46;
		data24.userName = "王麻子24";
		data24.diamondCount = 100;
		data24.userID = "24";

		datam.userRank = 49;
		datam.userName = "小鸡鸡有问题25";
		datam.diamondCount = 100;
		datam.userID = "1";
		
		itemsDataList.Add(data1);
		itemsDataList.Add(data2);
		itemsDataList.Add(data3);
		itemsDataList.Add(data4);
		itemsDataList.Add(data5);
		itemsDataList.Add(data6);
		itemsDataList.Add(data7);
		itemsDataList.Add(data8);
		itemsDataList.Add(data9);
		itemsDataList.Add(data10);

		itemsDataList.Add(data11);
		itemsDataList.Add(data12);
		itemsDataList.Add(data13);
		itemsDataList.Add(data14);
		itemsDataList.Add(data15);
		itemsDataList.Add(data16);
		itemsDataList.Add(data17);
		itemsDataList.Add(data18);
		itemsDataList.Add(data19);
		itemsDataList.Add(data20);
		
		
		itemsDataList.Add(data21);
		itemsDataList.Add(data22);
		itemsDataList.Add(data23);
		itemsDataList.Add(data24);
		itemsDataList.Add(datam);
	}

	void OnToDonateClicked(GameObject obj)
	{
		Close(MessageBox.ButtonType.Cancel);
	}

	void OnBackClicked(GameObject obj)
	{
		Close(MessageBox.ButtonType.Cancel);
	}

	/// <summary>
	/// The rank is shown as a plain number and the total with an x prefix, e.g. 350 becomes "x350".
	/// </summary>
	void SetMyContributionInfo()
	{
		MyRankCountLab.text = userContribution.myRank.ToString();
		DiamondCountLab.text = "x" + userContribution.myContribution;
	}

	/// <summary>
	/// Clones the template row for each entry in sorted order and parents it under ItemsTable.
	/// </summary>
	void CloneItemsToTable()
	{
		foreach (ItemData data in itemsDataList)
		{
			GameObject item = Instantiate(CloneItem) as GameObject;
			Common.GlobalUtils.AddGameObjectChild(item, ItemsTable, false);
			ItemMnanger manager = item.GetComponent<ItemMnanger>();
			manager.RankCount = data.userRank;
			manager.UserName = data.userName;
			manager.DiamondCount = data.diamondCount;
			manager.UserId = data.userID;
			item.SetActive(true);
			// Stops once the limit set in Start reaches exactly zero.
			_cloneCount--;
			Debug.Log(string.Format("{0}", _cloneCount));
			if (_cloneCount == 0)
			{
				break;
			}
		}
		// Asks the UITable to lay out its children again. It does so on a later update, not here.
		Table.repositionNow = true;
	}

	/// <summary>
	/// In-place exchange sort by ascending userRank, with O(n²) comparisons. Example: ranks 9, 8, 7
	/// become 7, 8, 9. Equal ranks may swap relative order.
	/// </summary>
	void SortDataList()
	{
		for (int i = 0; i < itemsDataList.Count; i++)
		{
			for (int j = i + 1; j < itemsDataList.Count; j++)
			{
				if (itemsDataList[i].userRank > itemsDataList[j].userRank)
				{
					ItemData temp = itemsDataList[i];
					itemsDataList[i] = itemsDataList[j];
					itemsDataList[j] = temp;
				}
			}
		}
	}

	#region PopupWindow
	/// <summary>
	/// Attaches the window under the shared stretch object, places it at REWARD_WINDOW_CENTER, and
	/// grows it from its current scale to full size over 0.3 s.
	/// </summary>
	public override void Display()
	{
		Common.GlobalUtils.AddGameObjectChild(gameObject, Common.GlobalUtils.GetStretchGameObject(), false);
		gameObject.transform.localPosition = Common.Constants.REWARD_WINDOW_CENTER;
		gameObject.SetActive(true);

		TweenScale ts = gameObject.AddComponent<TweenScale>();
		ts.from = transform.localScale;
		ts.to = Vector3.one;
		ts.duration = 0.3f;
		ts.method = UITweener.Method.BounceIn;
		ts.onFinished = delegate(UITweener tw)
		{
			// The tween component removes itself when done, so the later Close starts on a window
			// without it.
			UnityEngine.Object.Destroy(ts);
		};
	}

	/// <summary>
	/// Both buttons route here with Cancel. The window shrinks to zero width and height over 0.1 s.
	/// Only after the tween finishes is the window destroyed and Callback, if set, given the button
	/// type.
	/// </summary>
	public override void Close(MessageBox.ButtonType type)
	{
		TweenScale ts = gameObject.AddComponent<TweenScale>();
		ts.from = Vector3.one;
		ts.to = new Vector3(0, 0, 1);
		ts.duration = 0.1f;
		ts.method = UITweener.Method.EaseOut;
		ts.onFinished = delegate(UITweener tw)
		{
			UnityEngine.Object.Destroy(gameObject);
			if (Callback != null)
			{
				Callback(type);
			}
		};
	}
	#endregion
}
