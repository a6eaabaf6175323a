/*
 * Runs a shake-the-phone firecracker activity. Five seconds after Start, init reads the activity
 * config, checks the server hour against the start and end values, and asks the server how many
 * shakes have been used. UpdateUI then shows the remaining count, and the ball starts toggling.
 * Each frame outside the guide, CheckShake counts strong accelerations and sends a shake request
 * while the ball is visible. The reply updates the count and plays an animation before the reward
 * dialog. _inShaking blocks further requests until the previous one is finished.
 */
using UnityEngine;
using System.Collections;
using Common;
using PopupWindows;
using System.Collections.Generic;
using System;

namespace UI.Activity
{
	public class SpringMainController : MonoBehaviour {
		
		public GameObject Ball;
		public UILabel ShakeLabel;

		private bool _isOpen = true;//活动是否开启 由服务器控制
		private System.Random _random = new System.Random ();
		private float _height = Screen.height * 0.5f;
		private int _shakeCount = 0;//检测摇的次数

		private int _hasShakedCount = 0; //已经摇的了的次数
		private int _quota=0;//总共能摇的次数
		private string _startDt = null;
		private string _endDt=null;
		IDictionary _config;
		
		private bool _inShaking=false;//是否在摇着

		// Use this for initialization
		void Start () {
			animationEff.gameObject.SetActive (false);
			
			// Until init runs, _quota and _hasShakedCount are both 0, so each CheckShake call only
			// hides the ball.
			Invoke("init",5);
		}
		
		// Update is called once per frame
		void Update () {
			if(GlobalData.InStatus(GlobalData.GameStatus.InGuide)){
				return;
			}

			CheckShake ();
		}
		
		void Awake() {
		}
		
		void OnDisable() {
		}
		void DeactiveBall(){
			Ball.SetActive(false);
		}
		void toggleBall(){
			Ball.SetActive(!Ball.activeSelf);
		}
		
		
		private void init(){

			DeactiveBall();

			if(GlobalData.InStatus(GlobalData.GameStatus.InGuide)){
				return;
			}

			_config = ConfigUtil.GetConfig<IDictionary>("main/springFestivalFirecrackers");
			if (_config == null) {
				return;
			}
			_isOpen = (bool)_config.GetValue<bool> ("isOpen");
			GameLog.Log(string.Format("_isCanShake: " + _isOpen));
			if (_isOpen ) {

				_startDt = _config.GetValue<string> ("startDt");
				_endDt = _config.GetValue<string> ("endDt");
				_quota = _config.GetValue<int> ("quota");

				
				DateTime currentTime = GlobalUtils.GetServerDateTime ();
				// Start, end and current times are compared as yyyyMMddHH integers, so the
				// activity is open from the start hour up to, but not including, the end hour, and
				// minutes are ignored.
				string strDt = currentTime.ToString ("yyyyMMddHH");
				
				int intStartDt = Convert.ToInt32(_startDt);
				int intEndDt = Convert.ToInt32(_endDt);
				int intCurrentDt = Convert.ToInt32(strDt);
				
				if( intCurrentDt >= intStartDt &&  intCurrentDt < intEndDt ){
//					現在是活動時間
					_isOpen = true;
				}else{
//					現在不是活動時間
					_isOpen = false;
					return;
				}

				// _hasShakedCount is still 0 here because the server count is fetched below, so
				// this stops only when the quota is 0 or less.
				if (_hasShakedCount >= _quota) {
					//已经摇完了
					DeactiveBall ();
					return;
				}
				RemoteClient.Instance.GetFirecrackerInfo (delegate(RemoteService.RemoteServiceResponseResult result) {
				if (result.IsSuccess && result.Data is System.Collections.IDictionary) {

					System.Collections.IDictionary _data = result.Data as System.Collections.IDictionary;
					_hasShakedCount = _data.GetValue<int> ("shakeTimes");
					
					UpdateUI();
						
					// After a 5 second delay, the ball flips visibility every 30 seconds, and a
					// shake counts only while the ball is visible.
					InvokeRepeating("toggleBall",5,30);
					
				}
				});
				
			} else {
				DeactiveBall();
				
			}
			
		}

        //判断是否摇动并且执行摇的动作
        public void CheckShake(){
			if(_isOpen){
				if(_inShaking){
					return;
				}
				if (_hasShakedCount >= _quota) {
					//已经摇完了
					DeactiveBall ();
					return;
				}
				//如果活动开启了
				Vector3 acceleration = Input.acceleration;
				// Any axis above 1.5 counts as a shake frame. On the fifth such frame the counter
				// resets, and a request is sent only if the ball is visible at that moment.
				if (acceleration.x > 1.5 
				    || acceleration.y > 1.5 
				    || acceleration.z > 1.5) {
					_shakeCount++;
					if (_shakeCount > 4) {
						
						_shakeCount = 0;
						if(IsInScreen()){

							// This blocks more shakes until the reward dialog is closed. If the
							// server call fails, or returns no usable reward, this is cleared
							// when the reply arrives.
							_inShaking=true;
							Handheld.Vibrate ();
							
							//这里需要向服务器请求数据
							
							GetFromServer();
						}
					}
				}
			}
		}
		
		//展现能摇动的次数
		void UpdateUI(){
			// Clamped at 0, so a used count above the quota shows 0 rather than a negative number.
			int _shakeTimes = _quota - _hasShakedCount;
			if (_shakeTimes < 0 ) {
				_shakeTimes = 0;
			}
			ShakeLabel.text ="摇一摇: " + _shakeTimes.ToString();
			if (_shakeTimes > 0) {
				Ball.SetActive (true);
			}
		}
		
		//判断中奖球在不在范围内
		bool IsInScreen(){
			return Ball.activeSelf;
		}
		
        //摇动成功向服务器请求数据
        public void GetFromServer(){
			//隐藏金球

			DeactiveBall();
			
			RemoteClient.Instance.ShakeFirecracker( delegate(RemoteService.RemoteServiceResponseResult result) {
				
				
				if (result.IsSuccess ) {
					//成功
					if ( result.Data is System.Collections.IDictionary  ) {
						IDictionary data = (IDictionary)result.Data;
						
						IDictionary _rewardItems = data.GetValue<IDictionary>("rewardItems");
						
						
						_hasShakedCount = data.GetValue<int> ("shakeTimes");
						UpdateUI();

						//显示奖励的东东
						if( _rewardItems != null  && _rewardItems.Count>0){

							List<RewardItemObj> list = new List<RewardItemObj>();
							foreach (System.Collections.DictionaryEntry k in _rewardItems) {
	                                RewardItemObj rewardItemObj = RewardItemObj.CreateFromItem((string)k.Key, Convert.ToInt32(k.Value));
		                            if (rewardItemObj == null) {
		                                GameLog.LogError("item not find: " + k.Key);
		                                continue;
		                            }
		                            list.Add(rewardItemObj);
	                        }

							if (list.Count > 0) {
								PopupRewardDialog(list);
								// Returns before _inShaking is cleared; the reward dialog's close
								// callback clears it instead.
								return;
							}
							
						}
					}
				} else {
					result.CancelErrorProcess=true;
					
					MessageBox.PopupClosableInfo(result.ErrorMessage);
				}
				// Reached on failure, on a reply that is not a dictionary, or when no reward item
				// could be built, so shaking is allowed again.
				_inShaking=false;

			});
			
		}

		//播放动画后, 显示奖励信息
		void PopupRewardDialog(List <RewardItemObj> list){

			DeactiveBall();
			
			animationEff.gameObject.SetActive (true);
			
			// The dialog opens only when the animation finishes. Its close callback clears
			// _inShaking and shows the remaining shakes, the quota minus the used count.
			animationEff.onPlayComplete = delegate() {
				MessageBox.PopupRewardDialog (list,delegate(MessageBox.ButtonType btn) {
					_inShaking=false;

					if (_hasShakedCount >= _quota) {
						//已经摇完了
						MessageBox.PopupMessage("今天已摇完~明天继续参加哦~");
					}else{
						MessageBox.PopupMessage(string.Format("今天还可再摇{0}次哦~",(_quota - _hasShakedCount) ));
					}
					
				},"春节快乐","恭喜恭喜，获得如下奖励！");
			};
		}
		
		public AnimationHandler animationEff;
		
	}
}
