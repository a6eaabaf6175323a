/*
 * Drives one row of a friends list. It shows a FriendObj's name, level and VIP mark, and chooses
 * which action buttons are visible from the list type it was given. Init must run first, because
 * it stores the record and type that every click handler reads, and it sets up the UIButtonTween
 * that folds ItemSub open and shut. The battle buttons call RemoteClient and start a battle from
 * the reply. The delete and blacklist buttons pass the record, or just the name, up the hierarchy
 * with SendMessageUpwards for a parent to handle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataObj;
using Battle;
using Common;
using System;

namespace UI.Friends{
	public class FriendsListItem : MonoBehaviour {	
		public UILabel TitleLabel;
		public UILabel LvlLabel;
		public GameObject Vip;
		
		
		public GameObject ItemSub;
		public UIButton AvengeBtn;
		public UIButton DelBlackBtn;
		public UIButton DelEnemyBtn;
		public UIButton OpBtn;
		
		
		private FriendObj FObj;
		
		private UIButtonTween uiBtnTween;
		
		
		private FriendsMainController.FriendsType fType;
		
		void Start () {		
		}
		
		void Update () {		
		}
		
		public void UpdateContent(FriendObj obj){
			GameLog.Log("update content: obj"+(obj==null?"1":obj.Name));
			TitleLabel.text = obj.Name;
			LvlLabel.text = "Lv." + obj.Level.ToString ();
			
			// The VIP level is handed to a Lua behaviour on the Vip object through its RefreshUi
			// function instead of being set here.
			MonoLua.CallLuaBehaviour (Vip, "RefreshUi", new object[]{ obj.Vip });
			
			// A type other than the three listed leaves every button as it was.
			switch(fType){
			case FriendsMainController.FriendsType.GoodFriend:
				OpBtn.gameObject.SetActive (true);
				AvengeBtn.gameObject.SetActive (false);
				DelBlackBtn.gameObject.SetActive (false);
				DelEnemyBtn.gameObject.SetActive (false);
				break;
			case FriendsMainController.FriendsType.Enemy:
				OpBtn.gameObject.SetActive (false);
				AvengeBtn.gameObject.SetActive (true);
				DelBlackBtn.gameObject.SetActive (false);
				DelEnemyBtn.gameObject.SetActive (true);
				break;
			case FriendsMainController.FriendsType.Black:
				OpBtn.gameObject.SetActive (false);
				AvengeBtn.gameObject.SetActive (false);
				DelBlackBtn.gameObject.SetActive (true);
				DelEnemyBtn.gameObject.SetActive (false);
				break;
			}
		}
		
		public void Init(FriendObj obj, FriendsMainController.FriendsType ft){
			FObj = obj;
			fType = ft;
			UpdateContent (obj);
			
			uiBtnTween = gameObject.GetComponent<UIButtonTween> ();
			if(uiBtnTween==null){
				
				// A tween added here toggles ItemSub on each click. The first play enables ItemSub
				// and runs forward; the next runs in reverse and then disables it.
				uiBtnTween = gameObject.AddComponent<UIButtonTween>();
				uiBtnTween.enabled = true;
				uiBtnTween.tweenGroup = 0;
				uiBtnTween.tweenTarget=ItemSub;
				uiBtnTween.trigger = AnimationOrTween.Trigger.OnClick; 
				uiBtnTween.playDirection = AnimationOrTween.Direction.Toggle; 
				uiBtnTween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
				uiBtnTween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay; 
			}
			
			
			// A row that is set up again may still have its sub-panel open, so the tween is played
			// back and ItemSub hidden before the row is reused.
			if(ItemSub.activeSelf){
				PlayToggle();
				ItemSub.SetActive(false);
			}
			// Only good-friend rows keep the tween on, so clicking an enemy or blacklist row does
			// not unfold ItemSub.
			if(!FriendsMainController.FriendsType.GoodFriend.Equals(fType)){
				uiBtnTween.enabled=false;
			} else {
				uiBtnTween.enabled=true;
			}
		}
		
		private void OnItemClick(){
			
			if (FObj != null && uiBtnTween!=null && FriendsMainController.FriendsType.GoodFriend.Equals(fType) ) {
				GameLog.Log("play tween");
				
				PlayToggle();
				
				// Next, every child of the parent, this row included, whose ItemSub is active gets
				// toggled, so any other open rows fold back.
				int childCount = transform.parent.childCount;
				for(int i = childCount-1 ; i>= 0 ; i--){
					FriendsListItem tempItem = transform.parent.GetChild(i).GetComponent<FriendsListItem>();
					if(tempItem!=null && tempItem.ItemSub.activeSelf){
						tempItem.PlayToggle();
					}
				}
				
				
				
			}
			
		}
		
		private void OnChatBtnClick(){
			Navigation.Instance.ToPrivateChat (FObj.Name);
			Common.DataTracking.SendBtnClickEvent("私聊", Common.TrackingModule.好友);
		}
		
		private void OnAtkBtnClick(){
			Common.DataTracking.SendBtnClickEvent("切磋", Common.TrackingModule.好友);
			Waiting.Display ();
			// Waiting.RemoveAll runs whatever the outcome. A battle starts only when the call
			// succeeds and Data is a dictionary; otherwise the tap ends with no visible result.
			RemoteClient.Instance.QieCuoBattle (FObj.Id, res => {
				Waiting.RemoveAll ();
				if (res.IsSuccess) {
					IDictionary result = res.Data as IDictionary;
					if (result != null) {
						BattleResultObj info = BattleResultObj.NewResultWithoutLog (result);
						BattleLoader.Instance.StartBattle (info, isSkipped => {
						}, null);
					}
				}
			});
		}
		
		private void OnAvengeBtnClick(){
			Common.DataTracking.SendBtnClickEvent("复仇", Common.TrackingModule.好友);
			Waiting.Display ();
			RemoteClient.Instance.ReavePlayer (FObj.Id, result => {
				Waiting.RemoveAll ();
				if (result.IsSuccess) {
					IDictionary data = result.Data as IDictionary;
					if (data != null) {
						BattleResultObj battleResult = BattleResultObj.NewResultWithoutLog (data);
						BattleLoader.Instance.StartBattle (battleResult, null, null);
					}
				}
			});
		}
		
		private void OnBlackBtnClick(){
			// Unity delivers this message to a method of that name on this object or any of its
			// ancestors. Blacklisting passes only the name, while the delete handlers pass the
			// whole FObj.
			SendMessageUpwards ("AddBlackListByName", FObj.Name);
			Common.DataTracking.SendBtnClickEvent("拉黑", Common.TrackingModule.好友);
		}
		
		private void OnDelFriendBtnClick(){
			SendMessageUpwards ("DeleteFromFriendList", FObj);
			Common.DataTracking.SendBtnClickEvent("删除好友", Common.TrackingModule.好友);
		}
		
		private void OnDelBlackBtnClick(){
			SendMessageUpwards ("DeleteFromBlackList", FObj);
			Common.DataTracking.SendBtnClickEvent("删除黑名单", Common.TrackingModule.好友);
		}
		
		private void OnDelEnemyBtnClick(){
			SendMessageUpwards ("DeleteFromEnemyList", FObj);
			Common.DataTracking.SendBtnClickEvent("删除敌人", Common.TrackingModule.好友);
		}

		public void PlayToggle(){
			if(uiBtnTween!=null){
				uiBtnTween.Play(true);
			}

		}
		
	}
}
