using Common;
using DataObj;
using System;
using UnityEngine;


namespace UI.Union.Activity
{
	public class MonsterInvadeListItem : MonoBehaviour {
		
		
		public UILabel Level;
		public UILabel PlayerName;

		public UIButton AtkBtn;//攻打点击
		
		/// <summary>
		/// Kept so the parent can read which monster this row stands for when it attacks.
		/// </summary>
		public FriendObj apso;
		
		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}
	
		/// <summary>
		/// 初始化显示单项
		/// </summary>
		/// <param name="dataObj">Data object.</param>
		public void initItem(FriendObj dataObj)
		{
			// A null entry leaves the row's labels and data as they were.
			if (dataObj == null)
				return;
			
			apso = dataObj;
		
			
			Level.text = "Lv" + Convert.ToString(dataObj.Level);
			PlayerName.text = "[FFFFCC]" + dataObj.Name + "[-]";
		}
		
		/// <summary>
		/// 发送点击事件到父类
		/// </summary>
		private void AtkBtnClick()
		{
			// Goes upwards from the parent, so StartAtk is found on a parent controller, private
			// as it is.
			transform.parent.SendMessageUpwards("StartAtk", this);
		
			//数据统计埋点
			DataTracking.SendBtnClickEvent("怪物入侵攻击点击", TrackingModule.公会);
		}
	
	}
}
