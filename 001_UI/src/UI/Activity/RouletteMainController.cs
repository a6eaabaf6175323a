/*
 * Runs an eight-slot wheel of fate. Start asks the server for the winning slot and the claimable
 * slots, then keeps a zero-based stop index and a list of one-based slot numbers. From these it
 * shows either the start button or the end label and fills each slot's icon and name from config.
 * StartGO spins the arrow with iTween to land on the stop index, and the tween's completion calls
 * Claim, which highlights that slot and asks the server for the prize.
 */
using System;
using System.Collections;
using Common;
using fastJSON;
using UnityEngine;

namespace UI.Activity
{
	public class RouletteMainController : MonoBehaviour
	{
		public GameObject	ArrowComp;
		public UISprite		ArrowSprite;
		public UIButton		StartButton;
		public UILabel		EndLabel;
		
		public AssetBundleTexture[] ImgArr;
		public GameObject[]			BgSelectedArr;
		public GameObject[]			BgClaimedArr;
		public UIButton[]			ButtonsArr;

		int _stopAtIdx = -1;
		IList _remainIdxList = new ArrayList();

		void Start()
		{
			RemoteClient.Instance.GetFateWheelPrizeId((RemoteService.RemoteServiceResponseResult result) => 
			{
				if (result.IsSuccess)
				{
					var dict = result.Data as IDictionary;
					// {"prizeId":4}
					if (dict != null)
					{
						if (dict.Contains("prizeId"))
						{
							// The server's prizeId is one-based, so prizeId 4 gives stop index 3;
							// without the key the index stays -1, which UpdateUi treats as nothing
							// left to spin.
							_stopAtIdx = dict.GetValue<int>("prizeId") - 1;
						}
						// "remainingRewards":[1,4,7,8] 可领取位置map
						if (dict.Contains("remainingRewards"))
						{
							_remainIdxList.Clear();
							var tmpRemainIdxList = dict.GetValue<IList>("remainingRewards");
							foreach (var item in tmpRemainIdxList)
							{
								// Entries are converted to int so that Contains(i + 1) in
								// ShowItemImgs matches them, because a boxed value of another
								// numeric type would not equal a boxed int.
								_remainIdxList.Add(Convert.ToInt32(item));
							}
							GameLog.Log("_remainIdxList" + _remainIdxList);
							GameLog.Log("_remainIdxList" + _remainIdxList.Contains(7));
						}
					}
					// Both UI updates run only on a successful response; on failure the screen
					// keeps its scene state.
					UpdateUi();
					ShowItemImgs();
				}
			});
		}

		void Update()
		{
		}
		void UpdateUi()
		{
			if (_stopAtIdx > -1)
			{
				StartButton.gameObject.SetActive(true);
				EndLabel.gameObject.SetActive(false);
				ArrowComp.gameObject.SetActive(false);
			}
			else 
			{
				ArrowComp.gameObject.SetActive(true);
				StartButton.gameObject.SetActive(false);
				EndLabel.gameObject.SetActive(true);
			}
		}
		//{"1":{"171300":"1"},"2":{"200400":"2"},"3":{"500300":"3"},"4":{"800800":"2"},"5":{"900300":"3"},"6":{"800800":"2"},"7":{"200400":"2"},"8":{"171300":"1"}}
		void ShowItemImgs()
		{
			var dict = ConfigUtil.GetConfig<IDictionary>("main/wheelOfFate");
			foreach(DictionaryEntry entry in dict)
			{
				// Config keys are one-based slot numbers, and each maps to one item id and count;
				// the inner loop keeps only the last pair.
				int key = Convert.ToInt32(entry.Key) - 1;
				if (key <= 7)
				{
					string itemId = string.Empty;
					string itemNum = string.Empty;
					var tmpDict = entry.Value as IDictionary;
					foreach(DictionaryEntry item in tmpDict)
					{
						itemId = Convert.ToString(item.Key);
						itemNum = Convert.ToString(item.Value);
					}
					var tmpP = ImgArr[key];
					GameLog.Log("key:" + key + "  texture:" + tmpP);
					tmpP.AssetBundleName = "icon_item";
					tmpP.AssetName = ConfigUtil.GetConfig<string>("item/" + itemId + "/icon");
					tmpP.transform.parent.gameObject.GetComponentInChildren<UILabel>().text = ConfigUtil.GetConfig<string>("item/" + itemId + "/name") + "X" + itemNum;
					tmpP.ShowImg();
				}
			}
			for(int i = 0; i < ButtonsArr.Length; i++)
			{
				ButtonsArr[i].isEnabled = true;
				BgClaimedArr[i].SetActive(false);
				// A slot whose one-based number is missing from the remaining list is disabled and
				// marked claimed, so with no remainingRewards every slot is.
				if (!_remainIdxList.Contains(i + 1))
				{
					ButtonsArr[i].isEnabled = false;
					BgClaimedArr[i].SetActive(true);
				}
			}
		}

		void StartRotation()
		{
			Quaternion q = ArrowSprite.transform.localRotation;
			var origRoter = q.eulerAngles;
			ArrowSprite.transform.eulerAngles = origRoter;
			// Adding this amount to the start angle gives a final z of -3240 - 45 * index, which
			// is -45 * index modulo 360 whatever the start: index 3 lands at -135 after nine full
			// turns.
			Vector3 destRoter = new Vector3(0, 0, -3600 - 45 * _stopAtIdx + (360 - origRoter.z));

			Hashtable hash = new Hashtable();
			hash.Add("name", "StartRotation");
			hash.Add("amount", destRoter);
			hash.Add("islocal", true);
			hash.Add("looptype", iTween.LoopType.none);
			hash.Add("easetype", iTween.EaseType.easeInOutCirc);
			hash.Add("speed", 1000);
			// iTween calls Claim on this game object by name when the rotation ends.
			hash.Add("oncomplete", "Claim");
			hash.Add("oncompletetarget", gameObject);
			iTween.RotateAdd(ArrowSprite.gameObject, hash);
		}
		void Claim()
		{
			for(int i = 0; i < BgSelectedArr.Length; i++)
			{
				if (i == _stopAtIdx)
					BgSelectedArr[i].SetActive(true);
				else
					BgSelectedArr[i].SetActive(false);
			}
			RemoteClient.Instance.FetchFateWheelPrize((RemoteService.RemoteServiceResponseResult result) => 
			{
				if (result.IsSuccess)
				{
					var dict = result.Data as IDictionary; 
					// prize:{drops:{"items":[{"170100":1}]}}
					// remainingRewards:[]
					MessageBox.PopupRewardDialogFromIDict(dict, null, null, null);
					EndLabel.gameObject.SetActive(true);
				}
				else
				{
					// On failure the start button shows again because the stop index is still set.
					UpdateUi();
				}
			});
		}
		void ShakeCheck()
		{
			var p = Input.acceleration;
			// A reading above 1.5 on any axis counts as a shake.
			if (p.x > 1.5 || p.y > 1.5 || p.z > 1.5)
			{
				StartGO();
			}
		}

		public void StartGO()
		{
			ArrowComp.gameObject.SetActive(true);
			StartRotation();
			StartButton.gameObject.SetActive(false);
			DataTracking.SendBtnClickEvent("命运轮盘_转动_点击", TrackingModule.秘境);
		}
		void Awake()
		{
			gameObject.SetActive(true);
		}
		void OnDisable()
		{
			// Resetting the arrow to zero on disable means the next spin starts from angle 0.
			iTween.Stop();
			Vector3 p = new Vector3(0, 0, 0);
			ArrowSprite.transform.eulerAngles = p;
		}
	}
}
