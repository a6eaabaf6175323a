/*
 * Shows or hides the activity icon for the special dungeon. On Start it hides the button when the
 * config flag is off. Otherwise it fills the player's dungeon list from the server if that list is
 * empty, and it shows the button only when some dungeon is clickable. The grid is asked to
 * reposition whenever the button's visibility is set. Clicking the icon requires level 19 before
 * the activity page opens.
 */
using System;
using UnityEngine;

using Common;
using DataObj;

namespace UI.Activity
{
	/// <summary>
	/// 活动页的图标, 点击后进入相应的详细页面
	/// </summary>
	public class SpecialDungeonIcon : MonoBehaviour
	{
		public GameObject ButtonGo;
		public UIGrid Grid;

		void Start(){
			StartCheck();
		}

		void Update(){
		}

		void StartCheck(){

			bool isOpen = ConfigUtil.GetConfig<bool>("main/isSpecialCopyActOpen");
			if (!isOpen) {
				ButtonGo.SetActive(false);

				Grid.repositionNow=true;

				return;
			}

			if (GlobalData.Player.DungeonObjList.Count <= 0) {
				RemoteClient.Instance.GetSpecialCopyChristmasAct(delegate(RemoteService.RemoteServiceResponseResult result) {
					if (result.IsSuccess && result.Data is System.Collections.IDictionary) {
						System.Collections.IDictionary _data = result.Data as System.Collections.IDictionary;
						foreach (System.Collections.DictionaryEntry _k in _data) {
							DungeonObj obj = new DungeonObj();
							obj.InitData(_k);

							GlobalData.Player.DungeonObjList.Add(obj);
							GameLog.Log("dungeon: " + obj.desc);
						}

						CheckStatus();
					}
				});
			}

			// Runs at once, even while the request is still pending, so an empty list first hides
			// the button, and the callback runs CheckStatus again once the list is filled.
			CheckStatus();
		}
		void CheckStatus(){
			GameLog.Log("CheckStatus" );

			if (GlobalData.Player.DungeonObjList.Count <= 0) {
				ButtonGo.SetActive(false);

				Grid.repositionNow=true;

				GameLog.Log("CheckStatus false" );
				return;
			}

			bool isClickable=false;
			foreach(DungeonObj obj in GlobalData.Player.DungeonObjList){
				if(obj.clickable){
					isClickable=true;	
					break;
				}
			}

			ButtonGo.SetActive(isClickable);

			Grid.repositionNow=true;

			GameLog.Log("CheckStatus : " + isClickable);
		}

		public void GoToSpecialDungeon(){
			if (GlobalData.Player.Level < 19) {
				MessageBox.PopupClosableInfo(string.Format("圣诞大战{0}级开放, 请努力升级~", 19));
				return;
			}

			DataTracking.SendBtnClickEvent("秘境", TrackingModule.特殊副本);

			Navigation.Instance.DisplayActivity();
			ActivityMainController.Instance.GoToSpecialDungeon();
		}


	}


}
