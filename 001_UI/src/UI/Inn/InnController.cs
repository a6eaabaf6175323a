/*
 * Controls the inn screen and exposes the most recently awakened instance through a static
 * property. Awake shows the normal tab, hides the exchange tab and records the label's base color.
 * Start registers the upgrade callback and then refreshes the building header, the shared counters
 * and both tabs. UpdateCommonInfo also runs after an upgrade or when a child item sends it upward.
 * It animates the hero soul balance and shows the current and next-level hero capacity read from
 * config. The two tab buttons switch which panel is active.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Common;
using DataObj;
using RemoteService;

using System.Linq;
using UI.HeroDetail;

namespace UI.Inn{
	public class InnController : MonoBehaviour {
		private static InnController _instance;
		public static InnController Instance
		{
			get
			{
				return _instance;
			}
		}
		
		public UI.Building.BuildingHeaderController BuildingHeader;
		public UILabel LabelHeroNum;
		public UILabel LabelNextHeroNumTitle;
		public UILabel LabelNextHeroNum;
		
		public GameObject GoInnOffset;
		public PanelNormalInn NormalInn;
		public PanelExchangeInn ExchangeInn;
		
		public GameObject FreeGo
		{
			get { return NormalInn.FreeGo; }
		}
		
		
		public HeroItemController[] HeroItems
		{
			get { return NormalInn.HeroItems; }
		}
		
		
		public UILabel LabelHeroSoulNum;
		
		
		
		void UpgradeCompleteCallback(UI.Building.BuildingHeaderController buildingHeader)
		{
			UpdateCommonInfo();
		}
		
		
		void UpdateBuildingUi()
		{
			// Nothing is drawn until player data exists.
			if (GlobalData.Player == null)
			{
				return;
			}
			
			BuildingHeader.UpdateBuildingUi();
			
			UpdateCommonInfo();
			
			NormalInn.RefreshUi();
			ExchangeInn.RefreshUi();
		}
		
		
		
		int GetMaxHeroNumByLevel(int level)
		{

            // The capacity for each inn level comes from a config path keyed by that level; level
            // 5, for example, reads "main/innLvlHeroNumMap/5".
            return Common.ConfigUtil.GetConfig<int>("main/innLvlHeroNumMap/" + level);

		}
		


		
		private int GetExtraHeroNum()
		{
			return 0;
		}
		
		
		
		void UpdateCommonInfo()
		{
			
			
			RefreshHeroSoul();
			
			
			var info = GlobalData.Player.BuildingInfo;
			var inn = info.Inn;
			
			string curNumStr = null;
			
			string maxNumStr = null;
			var extraHero = GetExtraHeroNum();
			if (extraHero > 0)
			{
				//当前人数
				curNumStr =  GlobalData.Player.HeroInfo.HeroDic.Count.ToString() + "/" + GetMaxHeroNumByLevel(inn.Level) + Common.Constants.ColorInfo  +  "+" + extraHero;
				//下级人数
				maxNumStr =  GetMaxHeroNumByLevel(inn.Level + 1).ToString() + Common.Constants.ColorInfo +  "+"  + extraHero;
			}
			else
			{
				// Produces text such as "12/20": owned heroes over the capacity of the current
				// level. The second label shows the capacity of the next level.
				curNumStr =  GlobalData.Player.HeroInfo.HeroDic.Count.ToString() + "/" + GetMaxHeroNumByLevel(inn.Level);
				maxNumStr =  GetMaxHeroNumByLevel(inn.Level + 1).ToString();
			}
			LabelHeroNum.text = curNumStr;
			LabelNextHeroNum.text = maxNumStr;
			
			// At level 60 or above, the next-level capacity and its title are hidden.
			if(inn.Level >= 60)
			{
				LabelNextHeroNum.gameObject.SetActive(false);
				LabelNextHeroNumTitle.gameObject.SetActive(false);
			}
			
			
		}
		
		
		private void RefreshHeroSoul()
		{
			var newHeroSoul = GlobalData.Player.RefreshHeroGrade;
			
			// A stored value of -1 means nothing has been shown yet, so the first call writes the
			// number directly without animating.
			if(_oldHeroSoul < 0)
			{
				LabelHeroSoulNum.text = newHeroSoul.ToString();
				_oldHeroSoul = newHeroSoul;
				return;
			}
			
			if (newHeroSoul != _oldHeroSoul)
			{
				
				var time = 1.0f;
				// Differences under 20 animate over 0.6 seconds and larger ones over 1 second. For
				// example, going from 100 to 110 takes 0.6 seconds.
				var offset = Math.Abs(newHeroSoul - _oldHeroSoul);
				if(offset < 20)
				{
					time = 0.6f;
				}
				
				StartCoroutine(ShowNumEffect(LabelHeroSoulNum, time, _oldHeroSoul, newHeroSoul));
				_oldHeroSoul = newHeroSoul;
			}
		}
		
		
		
		private Color txtColor;
		
		/// <summary>
		/// Tints the label green while the number rises and red while it falls, which requires a
		/// TweenColor component on the label.
		/// </summary>
		private IEnumerator ShowNumEffect(UILabel label, float time, int fromNum, int toNum)
		{
			float tmpTime = 0;
			TweenColor tc = label.GetComponent<TweenColor>();
			tc.from = txtColor;
			if (toNum > fromNum)
			{
				tc.to = Color.green;
			}
			else
			{
				tc.to = Color.red;
			}
			
			tc.enabled = true;
			
			while (tmpTime < time)
			{
				tmpTime += Time.deltaTime;
				// Counts linearly and truncates the result. For example, going from 100 to 130
				// over 1 second shows 115 at 0.5 seconds. After the loop the exact target is
				// written, so the label always ends at toNum.
				var val = fromNum + (int)((toNum - fromNum) * tmpTime / time);
				label.text = val.ToString();
				yield return null;	
			}
			
			label.text = toNum.ToString();
			tc.from = txtColor;
			// Restores the base color recorded in Awake from LabelHeroNum.
			label.color = txtColor;
			tc.enabled = false;
			
			yield return null;
		}
		

		
		
		
		private int _oldHeroSoul = -1;
		

		

		

		
		void OnHeroHireBtnClick()
		{
			NormalInn.gameObject.SetActive(true);
			ExchangeInn.gameObject.SetActive(false);
			Common.DataTracking.SendBtnClickEvent("英魂招募标签", Common.TrackingModule.酒馆);
		}
		
		void OnHeroSoulBtnClick()
		{
			NormalInn.gameObject.SetActive(false);
			ExchangeInn.gameObject.SetActive(true);
			
			Common.DataTracking.SendBtnClickEvent("英魂兑换标签", Common.TrackingModule.酒馆);
		}
		
		
		void OnDestroy()
		{
			CancelInvoke("FreeFetchTimedown");
		}
		
		
		
		void Awake()
		{
			NormalInn.gameObject.SetActive(true);
			ExchangeInn.gameObject.SetActive(false);
			
			txtColor = LabelHeroNum.color;
			
			// The instance is set in Awake, so other objects can reach it by the time their Start
			// runs.
			_instance = this;
		}
		
		// Use this for initialization
		void Start ()
		{
			// The callback is registered before the first refresh, so any upgrade that completes
			// afterwards redraws the counters.
			BuildingHeader.UpgradeCompleteCallback = new Building.BuildingHeaderController.UpgradeComplete(UpgradeCompleteCallback);
			
			UpdateBuildingUi();
		}
		
		
		
		// Update is called once per frame
		void Update () {
			
			
		}
	}
}
