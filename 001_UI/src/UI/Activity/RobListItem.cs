/*
 * One row in the rob list. It shows a player's level, name, fight power and the gold cost of
 * attacking, and keeps the FriendObj so the row can hand itself to a handler further up.
 */
using UnityEngine;
using System;
using Common;
using DataObj;
using UI;

namespace UI.Activity
{
	public class RobListItem : MonoBehaviour
	{	
		public UILabel Level;
		public UILabel PlayerName;
		public UILabel AtkPower;
		public UILabel GoldNum;
		public UIButton AtkBtn;
		public FriendObj apso;
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
		
		/// <summary>
		/// A null dataObj returns early, leaving apso and all labels as they were.
		/// </summary>
		public void initItem(FriendObj dataObj, int goldCost)
		{
			if(dataObj == null) return;
			apso = dataObj;
			Level.text = "Lv" + Convert.ToString(dataObj.Level);
			PlayerName.text = "[FFFFCC]" + dataObj.Name + "[-]";
			AtkPower.text = "总战力: " + dataObj.FightPower;
            GoldNum.text = "攻击消耗金币: " + Convert.ToString(goldCost);
		}
		
		public void SetViewButtonLabel(String btnLabel)
		{
			// Uses the first UILabel found under the attack button.
			UILabel dbbLabel = (UILabel)AtkBtn.transform.GetComponentInChildren(typeof(UILabel)); 
			dbbLabel.text = btnLabel;
		}
		
		private void AtkBtnClick()
		{
			// Starts at the parent so this row's own components are skipped, and passes this so
			// the receiver of "StartAtk" can read apso.
			base.transform.parent.SendMessageUpwards("StartAtk", this);
		}
	}
}
