/*
 * Runs the union monster invasion screen. On each enable it reads display texts and two daily
 * "HH:mm" windows from config. If the server time falls inside a window, it fetches the monster
 * list and starts a once-per-second countdown to that window's end. Monsters are shown as pooled
 * copies of a template row. A row calls StartAtk through SendMessageUpwards; that runs the server
 * battle, hides the row on a win and plays the battle. The countdown stops when time runs out or
 * when ShowAllKilledMsg finds every row inactive.
 */
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

using Common;
using DataObj;
using PopupWindows;

namespace UI.Union.Activity
{
	public class MonsterInvadeMainController : MonoBehaviour
	{	
		/// <summary>
		/// Rows are index-aligned with the latest server list; they are never destroyed, only
		/// deactivated and reused.
		/// </summary>
		IList<GameObject> ItemGoPool = new List<GameObject>();
		public GameObject MonsterTablePanel;
		public GameObject MonsterItemGo;
		public GameObject MonsterListGo;
		public UILabel CountDownLabel;
		public UILabel BottomDescLabel;
		public UILabel TopRightLabel;
		/// <summary>
		/// ParseExact with a time-only format fills in the current date, so these windows mean
		/// today's times.
		/// </summary>
		private DateTime _startDt1;
		private DateTime _endDt1;
		private DateTime _startDt2;
		private DateTime _endDt2;
		
		private DateTime _currStartDateTime;
		private DateTime _currEndDateTime;
		
		/// <summary>
		/// Set only by the window check in InitConfig; if the open config is missing, InitConfig
		/// returns first and the value from the previous enable stays.
		/// </summary>
		private bool _isOpen;
		
		private string _countDownDesc;
		private string _bottomDesc;
		private string _topRightDesc;
		
		// Use this for initialization
		void Start ()
		{
			
		}
		
		// Update is called once per frame
		void Update ()
		{
			
		}
	
		void OnEnable()
		{
			GameLog.Log("MonsterInvadeMainController onEnable ==================");
			// The template is hidden so it is never shown as a row; clones are activated
			// explicitly in GetItemGoFromPool.
			MonsterItemGo.SetActive(false);
			
			InitConfig();
			
			
			if(_isOpen)
			{
				GetMonsterList();
				
				// The first tick runs at once, then every second, until TimeCountDown or
				// ShowAllKilledMsg cancels it.
				InvokeRepeating("TimeCountDown",0f,1f);
			}
		}
	
		/// <summary>
		/// 配置
		/// </summary>
		private void InitConfig()
		{
			//文字描述
			IDictionary descDic = ConfigUtil.GetConfig<IDictionary>("main/unionMonsterDesc");
			if(descDic != null)
			{
				this._countDownDesc = descDic.GetValue<string>("desc1");
				this._topRightDesc = descDic.GetValue<string>("desc2");
				this._bottomDesc = descDic.GetValue<string>("desc3");
			
				if(!string.IsNullOrEmpty(this._topRightDesc))
				{
					TopRightLabel.text = this._topRightDesc;
				}
				else
				{
					TopRightLabel.text = "全部击杀可获得大量奖励";
				}
			}
			
			
			int totalExp = ConfigUtil.GetConfig<int>("main/unionMonsterLvlUpDuration");
			// The configured duration is turned into whole minutes, so 1800 gives 30 and 90 gives
			// 1.
			int min = Convert.ToInt32(totalExp / 60);
			
			if(!string.IsNullOrEmpty(this._bottomDesc))
			{
				// The configured text takes the minutes as {0}.
				BottomDescLabel.text = string.Format(this._bottomDesc,min);
			}
			else
			{
				BottomDescLabel.text = string.Format("{0}分钟内全部击杀，下次怪物升级",min);
			}
			
			
			//倒计时
			IDictionary openConf = ConfigUtil.GetConfig<IDictionary>("main/unionMosterOpenConf");
			// Without window config, the countdown label is left as it was and the screen is
			// treated as open or closed by the old _isOpen.
			if(openConf == null)
			{
				return;
			}
			IDictionary openConfM1 = openConf.GetValue<IDictionary>("m1");
			string m1start = openConfM1.GetValue<string>("start");
			string m1end = openConfM1.GetValue<string>("end");
			
			IDictionary openConfM2 = openConf.GetValue<IDictionary>("m2");
			string m2start = openConfM2.GetValue<string>("start");
			string m2end = openConfM2.GetValue<string>("end");
			
			GameLog.Log("startDt1:" + m1start);
			
			_startDt1 = DateTime.ParseExact(m1start,"HH:mm",null);
			_endDt1 = DateTime.ParseExact(m1end,"HH:mm",null);
			
			_startDt2 = DateTime.ParseExact(m2start,"HH:mm",null);
			_endDt2 = DateTime.ParseExact(m2end,"HH:mm",null);
			
			DateTime serverTime = GlobalUtils.GetServerDateTime();
			
			// Window 1 is checked first and both ends are inclusive: for 12:00-12:30, a server
			// time of 12:30 still counts as open.
			if(_startDt1.CompareTo(serverTime) <= 0 && _endDt1.CompareTo(serverTime) >= 0)
			{
				_currStartDateTime = _startDt1;
				_currEndDateTime = _endDt1;
				_isOpen = true;
			}
			else if(_startDt2.CompareTo(serverTime) <= 0 && _endDt2.CompareTo(serverTime) >= 0)
			{
				_currStartDateTime = _startDt2;
				_currEndDateTime = _endDt2;
				_isOpen = true;
			}
			else 
			{
				// When the screen is closed, the label lists both daily windows and no fetch or
				// countdown starts.
				CountDownLabel.text = string.Format("每天{0}-{1} {2}-{3}开放",m1start,m1end,m2start,m2end);
				_isOpen = false;
			}
		}
		
		public void TimeCountDown()
		{
			DateTime serverTime = GlobalUtils.GetServerDateTime();
			TimeSpan timeSpan = _currEndDateTime.Subtract(serverTime);
			double totalSecond = timeSpan.TotalSeconds;
			
			// Convert.ToInt32 rounds to nearest, so 125.6 seconds gives 126, shown as "02:06".
			int min = Convert.ToInt32(totalSecond)/60;
			int second = Convert.ToInt32(totalSecond)%60;
			string time = string.Format("{0:D2}:{1:D2}", min, second);
			if(!string.IsNullOrEmpty(_countDownDesc))
			{
				CountDownLabel.text = string.Format(this._countDownDesc,time);	
			}
			else
			{
				CountDownLabel.text = string.Format("{0}后怪物逃跑",time);	
			}
			
			// From zero seconds onward, the text written above is replaced, all rows are hidden
			// and the ticking stops.
			if(totalSecond <= 0)
			{
				InactiveItemGoPool();
				CountDownLabel.text = "怪物已逃跑，下次再来吧";
				CancelInvoke("TimeCountDown");
				MessageBox.PopupClosableInfo("怪物已逃跑，下次再来吧", null, null);
			}
			
		}
		
		public void BackToMain()
		{
			Navigation.Instance.DisplayMainPage();
		}
		
		
		
		
		/// <summary>
		/// 获取怪物列表数据
		/// </summary>
		private void GetMonsterList()
		{
			Waiting.Display();
			
			RemoteClient.Instance.GetUnionMonsterList(GlobalData.Player.UnionId, result => 
			{
				// The spinner is removed before the result is checked, so failures do not leave it
				// showing.
				Waiting.RemoveAll();	
				if(result.IsSuccess)
				{
					
					// Every row is hidden first, so rows left over from a longer earlier list stay
					// hidden.
					InactiveItemGoPool();
					
					IList list = result.Data as IList;
					if(list != null && list.Count > 0)
					{
						int num = list.Count;
						for(int i=0; i < num; i++)
						{
							GameObject go = GetItemGoFromPool(i);
							go.SetActive(true);
							
							GlobalUtils.AddGameObjectChild(go,MonsterTablePanel,true);
							MonsterInvadeListItem monsterItem = go.GetComponent<MonsterInvadeListItem>();
							FriendObj apso = new FriendObj();
							// Each list entry is expected to be an IDictionary of one monster's
							// fields.
							apso.InitData(((IDictionary)list[i]));
							
							monsterItem.initItem(apso);	
						}
					}
					else
					{
						// An empty list leaves every pooled row inactive, so this reports all
						// monsters killed and stops the countdown.
						ShowAllKilledMsg();
					}
					
					// The list panel is shown even when no rows are active.
					ShowMonsterList();
				}
			});	
		}
		
		/// <summary>
		/// 开始攻打探险目标
		/// </summary>
		/// <param name="item">Item.</param>
		private void StartAtk(MonsterInvadeListItem item)
		{	
			// Reached through SendMessageUpwards("StartAtk") from
			// MonsterInvadeListItem.AtkBtnClick.
			GameLog.Log("---------StartAtk");
			if(item == null)
			{
				return;
			}
			FriendObj apso = item.apso;
			Waiting.Display();
			
			
			RemoteClient.Instance.BattleUnoinMonster(GlobalData.Player.UnionId,apso.Id, result =>
			{
				Waiting.RemoveAll();	
				if(result.IsSuccess)
				{
					IDictionary obj = result.Data as IDictionary;
					if(obj != null)
					{
						BattleResultObj battleResult = BattleResultObj.NewResultWithoutLog(obj);
						
						if(battleResult.Result) 
						{
							// The row is hidden as soon as the server reports a win, before the
							// battle plays, and the table closes the gap half a second later.
							item.gameObject.SetActive(false);
							
							Invoke("TableRepoistion",0.5f);
							
						}
						Battle.BattleLoader.Instance.StartBattle(battleResult,isSkipped =>{
							
							// Only a win with rewards shows the dialog, and only that dialog's
							// close runs the all-killed check.
							if(battleResult.Result && battleResult.RewardItems.Count > 0)
							{
								List<RewardItemObj> items = battleResult.RewardItems.Select(keyValuePair => RewardItemObj.CreateFromItem(keyValuePair.Key, keyValuePair.Value)).ToList();
								
								MessageBox.PopupRewardDialog(items, 
								                                delegate(MessageBox.ButtonType call) 
								{
									
									ShowAllKilledMsg();
									
								}, null, null);
							}
						});
					}
				}
			});	
		}

		private void RemoveFromList(FriendObj apso)
		{
		}
		
		private void ShowMonsterList()
		{
			MonsterListGo.SetActive(true);
			Invoke("TableRepoistion",0.5f);
		}
		
		/// <summary>
		/// Indices below the pool size reuse a row; others clone the template. With 3 pooled rows
		/// and 5 monsters, indices 3 and 4 are new clones.
		/// </summary>
		private GameObject GetItemGoFromPool(int i)
		{
			GameObject itemGo;
			if(i < ItemGoPool.Count)
			{
				itemGo = ItemGoPool[i];
				itemGo.SetActive(true);
			}
			else
			{
				itemGo = Instantiate(MonsterItemGo) as GameObject;
				itemGo.SetActive(true);
				ItemGoPool.Add(itemGo);
			}
			
			return itemGo;
		}
		
		private void InactiveItemGoPool()
		{
			foreach(GameObject go in ItemGoPool)
			{
				go.SetActive(false);
			}
		}
		
		private void TableRepoistion()
		{
			MonsterTablePanel.GetComponent<UITable>().repositionNow = true;
		}
		
		/// <summary>
		/// 检测怪物是否已经全部被击杀
		/// </summary>
		/// <returns><c>true</c>, if all killed was ised, <c>false</c> otherwise.</returns>
		private bool IsAllKilled()
		{
			// An empty pool also counts as all killed.
			foreach(GameObject go in ItemGoPool)
			{
				if(go.activeSelf)
					return false;
			}
			return true;
		}
		
		/// <summary>
		/// 如果怪物已经全部被击杀，则弹出提示
		/// </summary>
		private void ShowAllKilledMsg()
		{
			if(IsAllKilled())
			{
				CountDownLabel.text = "怪物已被全部击杀";
				MessageBox.PopupClosableInfo("怪物已被全部击杀", null, null);
				 
				CancelInvoke("TimeCountDown");
			}
		}
		
	}
}
