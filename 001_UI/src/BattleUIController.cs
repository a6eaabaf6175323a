/*
 * Drives the battle HUD: speed toggle, skip button, names, fighting powers, animated total HP,
 * round banner, win or lose banner, fade mask and story dialogue. Awake reads the time scales from
 * config and applies the saved speed level before Start enables the battle controller. Round and
 * HP animations queue their tweens and then wait on QueueAnimator.
 */
using Battle;
using Common;
using Common.Linq;
using DataObj;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleUIController : MonoBehaviour {
	public enum InitiativeAttacker {
		Player, Enemy
	}
	public delegate void OnAnimationComplete();
	public delegate void OnPopupClosed();

	public BattleController BtlCtrl;
	
	public GameObject GamingUi;
	
	public UILabel SpeedLabel;
	public GameObject Win;
	public GameObject Lose;
	public UILabel PlayerFp;
	public UILabel EnemyFp;
	public UILabel PlayerName;
	public UILabel EnemyName;
	
	public GameObject PlayerAttack;
	public GameObject EnemyAttack;
	
	public GameObject Accelerator;
	
	public GameObject RoundCounter;	
	public GameObject BattleAL;
	public AudioSource BattleAS;
	public UISprite RoundFont;
	
	public Battle.TweenHp ThPlayer;
	public Battle.TweenHp ThEnemy;
	
	private String[] _speedLvDisplays = new String[] { "1", "2" };
	private List<Single> _timeScales;
	
	private Vector3 _screenOffset;
	
	public Int32 PlayerInitHp {
		get;
		set;
	}
	
	public Int32 EnemyInitHp {
		get;
		set;
	}

	public InitiativeAttacker InitAttacker {
		set {
			PlayerAttack.SetActive(value == InitiativeAttacker.Player);
			EnemyAttack.SetActive(value == InitiativeAttacker.Enemy);
		}
	}

	private Int32 _currentSpeedLevel;
	/// <summary>
	/// Setting the level also applies it. The value indexes both _speedLvDisplays and _timeScales,
	/// so only 0 and 1 are valid with the two display entries.
	/// </summary>
	private Int32 CurrentSpeedLevel {
		get {
			return _currentSpeedLevel;
		}
		set {
			_currentSpeedLevel = value;
			SetSpeedLevel();
		}
	}

	private void Awake() {
		_timeScales = ConfigUtil.GetConfig<List<object>>("main/timeScale").Select(p => Convert.ToSingle(p)).ToList();
		
		// Places the round counter just past the right edge, at half the UI width plus the round
		// sprite's X scale; AnimateOut later leaves it at the mirrored spot on the left.
		_screenOffset = new Vector3(Constants.UiSize.x / 2 + RoundFont.gameObject.transform.localScale.x, 0, 0);
		
		Mask.mainTexture = GlobalUtils.BlackImage;
		
		// Set speed level.
		CurrentSpeedLevel = SettingsContoller.LocalPlaySpeedLevel;

		RoundCounter.transform.localPosition = _screenOffset;
		
		// Hide attacker 
		InitAttacker = InitiativeAttacker.Player;
		
		// Reset hp vars.
		PlayerInitHp = EnemyInitHp = 0;
    }

    private void Start() {
        BtlCtrl.enabled = true;
    }

	/// <summary>
	/// Toggles between levels 0 and 1; any other value goes to 1.
	/// </summary>
	private void AccelBtnClicked() {
		switch (CurrentSpeedLevel) {
			case 0:	CurrentSpeedLevel = 1; break;
			case 1:	CurrentSpeedLevel = 0; break;
			default: CurrentSpeedLevel = 1; break;
		}
		
		DataTracking.SendBtnClickEvent("战斗加速_" + CurrentSpeedLevel, TrackingModule.战役);
	}
	
	/// <summary>
	/// Hides the skip button before ending so it cannot trigger a second end.
	/// </summary>
	private void Skip() {
		EnableSkip = false;
		BtlCtrl.EndBattle(true);
	}
	
	private void OnSkipClicked() {
		String btnName = null;
		
		switch (BtlCtrl.BtlSettings.Type) { 
			case PlayType.Normal:
				btnName = "跳过战斗";
				Skip();
				break;
			case PlayType.Replay:
				btnName = "跳过战斗回放";
				Skip();
				break;
			case PlayType.Episode:
				btnName = "跳过剧情动画2";
				// Time stops while the confirmation is open and is set to 1 when any button is
				// pressed.
				Time.timeScale = 0f;
				MessageBox.PopupConfirmableMessage("是否跳过剧情动画", button => {
					Time.timeScale = 1f;
					
					if (button == MessageBox.ButtonType.Confirm) {
						Skip();
					}
				}, null);
				break;
			default:
				break;
		}
		
		DataTracking.SendBtnClickEvent(btnName, TrackingModule.其他);
	}
	
	/// <summary>
	/// Fades the skip mask from transparent to opaque over one second, then removes the tween and
	/// calls back.
	/// </summary>
	public void FadeOutScene(OnAnimationComplete callback) {
		SkipMask.SetActive(true);
		TweenAlpha ta = SkipMask.AddComponent<TweenAlpha>();
		ta.from = 0;
		ta.to = 1;
		ta.duration = 1f;
		ta.method = UITweener.Method.EaseIn;
		ta.onFinished = tween => {
			Destroy(ta);
			
			if (null != callback) {
				callback();
			}
		};
	}
	
	private void SetSpeedLevel() {
	    SpeedLabel.text = _speedLvDisplays[CurrentSpeedLevel];
		
		Time.timeScale = _timeScales[CurrentSpeedLevel];
		SettingsContoller.PlaySpeedLevel = CurrentSpeedLevel;
	}
			
	private List<Dialogue> GetDialog(Int32 dialogId) {
		var dialogs =  ConfigUtil.GetConfig<List<object>>(string.Format("storyDialog/{0}", dialogId));
		var dialogList = new List<Dialogue>();
		
		foreach (IDictionary dialog in dialogs) {
			Int32 id = dialog.GetValue<Int32>("id");
			String role = dialog.GetValue<String>("role");
			String words = dialog.GetValue<String>("dialog"); 
			
			var speaker = role.Equals("Player") ? Dialogue.DialogueSpeaker.Player : Dialogue.DialogueSpeaker.Npc;
			
			Int32 heroId;
			String heroName;
			
			// Dialogue id -1 uses hero 0 with a fixed name, and 0 uses the player's first battle
			// hero. Any other id is taken as a hero id whose name comes from HeroObj.
			switch (id) {
				case -1:
					heroId = 0;
					heroName = "精灵仙女";
					break;
					
				case 0:
					var playerHeroId = GlobalData.Player.HeroInfo.BattleHeroList[0];
					heroId = GlobalData.Player.HeroInfo.HeroDic[playerHeroId].HeroId;
					heroName = GlobalData.Player.HeroInfo.HeroDic[playerHeroId].HeroName;
					break;
					
				default:
					heroId = id;
					heroName = new HeroObj {
						HeroId = id
					}.HeroName;
					break;
			}
			
			dialogList.Add(new Dialogue(speaker, heroId, heroName, words));
		}
		
		return dialogList;
	}
		
	/// <summary>
	/// Each call loads the next config entry: 1001, then 1002, and so on.
	/// </summary>
	private Int32 _dialogId = 1001;
	public void LoadNextDialog() {
		DialogueCtrl.SetDialogs(GetDialog(_dialogId));
		_dialogId += 1;
	}
	
	public GameObject BattleInfo;
	public Boolean BattleInfoVisible {
		set {
			// Hides the panel by alpha, so the object stays active.
			BattleInfo.GetComponent<UIPanel>().alpha = value ? 1f : 0f;
        }
	}
	
	public Boolean AcceleratorVisible {
		set {
            Accelerator.SetActive(value);
        }
	}
	
	public DialogueController DialogueCtrl;
	
	public Boolean EnableBgAudio {
		set {
			BattleAS.enabled = value;
		}
	}

	public Boolean EnableAudioListener {
		set {
			BattleAL.SetActive(value);
		}
	}
	
	public GameObject SkipButton;
	public UILabel SkipText;
	public Boolean EnableSkip {
		set {
			SkipButton.SetActive(value);
		}
	}
	
	public GameObject SkipMask;
	public UITexture Mask;
	
	public void SetInitTotalHps(Int32 player, Int32 enemy) {
		PlayerInitHp = player;
		ThPlayer.FullHp = PlayerInitHp;
		
		EnemyInitHp = enemy;
		ThEnemy.FullHp = EnemyInitHp;
	}
	
	public void SetBattlerNames(String player, String enemy) {
		PlayerName.text = player;
		EnemyName.text = enemy;
	}
	
	/// <summary>
	/// Waits until that side's HP tween is no longer enabled, sets the change, starts a 0.1-second
	/// tween and queues it, then waits on QueueAnimator.
	/// </summary>
	public IEnumerator SetTotalHpVar(Int32 hpVar, Battler.BattlerType type) {
		if (type == Battler.BattlerType.Player) {
			while (ThPlayer.enabled) {
				yield return null;
			}
			
			ThPlayer.HpVar = hpVar;
			UITweener.Begin<Battle.TweenHp>(ThPlayer.gameObject, 0.1f);
			ThPlayer.AddToQueue();
		} else {
			while (ThEnemy.enabled) {
				yield return null;
			}
			
			ThEnemy.HpVar = hpVar;
			UITweener.Begin<Battle.TweenHp>(ThEnemy.gameObject, 0.1f);
			ThEnemy.AddToQueue();
		}
		
		yield return StartCoroutine(QueueAnimator.Wait());
	}

	public void SetFightingPowers(Int32 player, Int32 enemy) {
		PlayerFp.text = string.Format("战斗力: {0}", player);
		EnemyFp.text = string.Format("战斗力: {0}", enemy);
	}
	
	public void ShowBattleResult(BattleResultObj btlResult, MessageBox.PopupClosed callback) {
		MessageBox.PopupBattleResult(btlResult, GamingUi, callback);
	}
		
	/// <summary>
	/// Shows the win or lose object for 1.2 seconds of scaled time, then hides it and calls back.
	/// </summary>
	public IEnumerator PlayResult(Boolean win, OnAnimationComplete callback) {
		var obj = win ? Win : Lose;
		obj.SetActive(true);
		yield return new WaitForSeconds(1.2f);
		obj.SetActive(false);
		
		if (null != callback) {
			callback();
		}
	}
		
	public IEnumerator AnimateRound(Int32 round) {
		// Round 3 selects the sprite named round3.
		RoundFont.spriteName = "round" + round;
		
		yield return StartCoroutine(AnimateInOut(RoundCounter, 1f, 0f, null));
		
		// The counter ends off the left edge, so it is moved back to the right-side start for the
		// next round.
		RoundCounter.transform.localPosition = _screenOffset;
		yield return new WaitForSeconds(0.2f);
	}
	
	private IEnumerator AnimateInOut(GameObject obj, Single delayIn, Single delayOut, OnAnimationComplete callback) {
		AnimateIn(obj, delayIn);
		// The 2-second wait covers the 1-second entry delay and the 0.4-second bounce used by
		// AnimateRound, leaving about 0.6 seconds on screen before the counter leaves.
		yield return new WaitForSeconds(2f);
		
		AnimateOut(obj, delayOut, callback);
		yield return StartCoroutine(QueueAnimator.Wait());
	}
	
	private void AnimateIn(GameObject obj, Single delay) {		
		obj.SetActive(true);
		TweenPosition tp = obj.AddComponent<TweenPosition>();
		// Each call adds a fresh tween that follows the game time scale and destroys itself when
		// done, so tweens do not pile up on the object.
		tp.ignoreTimeScale = false;
		tp.from = obj.transform.localPosition;
		tp.to = Vector3.zero;
		tp.delay = delay;
		tp.duration = 0.4f;
		tp.method = UITweener.Method.BounceOut;
		tp.onFinished = tw => Destroy(tp);

		tp.AddToQueue();
	}
	
	private void AnimateOut(GameObject obj, Single delay, OnAnimationComplete callback) {
		TweenPosition tp = obj.AddComponent<TweenPosition>();
		tp.ignoreTimeScale = false;
		tp.from = obj.transform.localPosition;
		tp.to = -_screenOffset;
		tp.delay = delay;
		tp.duration = 0.4f;
		tp.method = UITweener.Method.BounceIn;
		// After the bounce out, the object is also hidden before the callback runs.
		tp.onFinished = tw => {
			Destroy(tp);
			obj.SetActive(false);
			
			if (null != callback) {
				callback();
			}
		};

		tp.AddToQueue();
	}
}
