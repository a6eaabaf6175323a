/*
 * Popup window that shows a battle outcome: player name, level, reward exp and gold, stars and a
 * result sprite, and on a win one panel per battling hero. The caller sets ParentObj and
 * BtlResult, then calls Display, which attaches the window to the parent and bounces it from 0.7
 * scale up to full size. Start then fills the UI from BtlResult, so BtlResult must be set before
 * the first frame after Display. Close shrinks and destroys the window, then passes Callback
 * Cancel from the close button or Confirm from the replay button.
 */
using UnityEngine;
using Common;
using System.Collections;
using System.Collections.Generic;
using Battle;
using DataObj;
using System;

public class BattleResultMainController : PopupWindow {
		public GameObject ParentObj { private get; set; }

		public BattleResultObj BtlResult { private get; set; }

		public GameObject ExpDisplay;
		public GameObject GoldDisplay;
		public UISlider PlayerSlider;
		public UILabel PlayerLevel;
		public UILabel PlayerName;
		public UILabel PlayerExp;
		public UILabel PlayerGold;
		public UISprite WinSprite;
		public StarComp StarIcon;
		public GameObject Hero1;
		public GameObject Failed;
		public GameObject Win;
		public GameObject Replay;
		public UIGrid Grid;

		/// <summary>
		/// With replay hidden, the grid's x is reset to 0 before re-layout so the remaining buttons
		/// stay centered.
		/// </summary>
		public bool EnableReplay {
				set {
						Replay.SetActive (value);
						if (!value) {
								Vector3 pos = Grid.transform.localPosition;
								Grid.transform.localPosition = new Vector3 (0, pos.y, pos.z);
						}
						Grid.repositionNow = true;
				}
		}

		void Awake () {
				// Hidden until Display activates it, which also delays Start and UpdateUi until
				// then.
				gameObject.SetActive (false);
				Hero1.SetActive (false);
		}

		void Start () {
				UpdateUi ();
		}

		private void UpdateUi () {
				PlayerName.text = GlobalData.Player.Name;
				PlayerExp.text = Convert.ToString (BtlResult.RewardPlayerExp);
				PlayerGold.text = Convert.ToString (BtlResult.RewardGold);
				PlayerLevel.text = string.Format ("Lv{0}", GlobalData.Player.Level);
				if (BtlResult.Result) {
						Failed.SetActive (false);
						Win.SetActive (true);
						StarIcon.StarNum = BtlResult.BattleGrade;
						// Sprite index is grade minus one: grade 3 picks "Success2".
						WinSprite.spriteName = "Success" + (BtlResult.BattleGrade - 1);
						// Past level 99 no progress bar is shown.
						if (GlobalData.Player.Level > 99) {
								PlayerSlider.gameObject.SetActive (false);
						} else {
								int beginExp = GlobalUtils.GetPlayerExpByLevel (GlobalData.Player.Level);
								int endExp = GlobalUtils.GetPlayerExpByLevel (GlobalData.Player.Level + 1);
								// Fraction of the way from this level's exp to the next: with 1000
								// and 1500 returned and Exp 1200, the slider is 0.4.
								PlayerSlider.sliderValue = (float)(GlobalData.Player.Exp - beginExp) / (endExp - beginExp);
						}

						GameObject heroLayer = this.Hero1.transform.parent.gameObject;
						// Counts down and stops before index 0, destroying every child of the hero
						// layer except the first, which clears panels left from earlier runs.
						for (int i = heroLayer.transform.childCount - 1; i > 0; i--) {
								Destroy (heroLayer.transform.GetChild (i).gameObject);
						}
						Dictionary<string, HeroObj> heroDic = GlobalData.Player.HeroInfo.HeroDic;
						IList<string> battlingHeros = GlobalData.Player.HeroInfo.BattleHeroList;
						for (int i = 0, j = battlingHeros.Count; i < j; i++) {
								HeroObj hero = ((IDictionary)heroDic).GetValue<HeroObj> (battlingHeros [i]);
								GameObject each = Hero1;
								// The template is briefly activated so clones are created active,
								// then deactivated again after the copy.
								Hero1.SetActive (true);
								switch (i) {
								case 0:
										each = ((GameObject)GameObject.Instantiate (Hero1));
										GlobalUtils.AddGameObjectChild (each, Hero1.transform.parent.gameObject);
										// Slots 0 to 4 use fixed positions in two columns, x -260
										// and 85, with rows at y 80, -55 and -190.
										each.transform.localPosition = new Vector3 (-260, 80, 0);
										break;
								case 1:
										each = ((GameObject)GameObject.Instantiate (Hero1));
										GlobalUtils.AddGameObjectChild (each, Hero1.transform.parent.gameObject);
										each.transform.localPosition = new Vector3 (85, 80, 0);
										break;
								case 2:
										each = ((GameObject)GameObject.Instantiate (Hero1));
										GlobalUtils.AddGameObjectChild (each, Hero1.transform.parent.gameObject);
										each.transform.localPosition = new Vector3 (-260, -55, 0);
										break;
								case 3:
										each = ((GameObject)GameObject.Instantiate (Hero1));
										GlobalUtils.AddGameObjectChild (each, Hero1.transform.parent.gameObject);
										each.transform.localPosition = new Vector3 (85, -55, 0);
										break;
								case 4:
										each = ((GameObject)GameObject.Instantiate (Hero1));
										GlobalUtils.AddGameObjectChild (each, Hero1.transform.parent.gameObject);
										each.transform.localPosition = new Vector3 (-260, -190, 0);
										break;
								}
								Hero1.SetActive (false);
								HeroCompPanel panel = each.GetComponent<HeroCompPanel> ();
								// Init adds the reward exp to the hero object itself.
								panel.Init (hero, BtlResult.RewardHeroExp);
						}
						ExpDisplay.SetActive (true);
						GoldDisplay.SetActive (true);
						PlayerSlider.gameObject.SetActive (GlobalData.Player.Level <= 99);
				} else {
						Failed.SetActive (true);
						ExpDisplay.SetActive (false);
						GoldDisplay.SetActive (false);
						PlayerSlider.gameObject.SetActive (false);

						Win.SetActive (false);
						// A loss shows zero stars and the "fail" sprite, and hides the exp, gold
						// and progress displays.
						StarIcon.StarNum = 0;
						WinSprite.spriteName = "fail";
				}
		}

		void OnCloseClicked () {
				Close (MessageBox.ButtonType.Cancel);
		}

		void OnReplayClicked () {
				Close (MessageBox.ButtonType.Confirm);
		}

		public override void Display () {
				GlobalUtils.AddGameObjectChild (gameObject, ParentObj);
				gameObject.transform.localPosition = Constants.REWARD_WINDOW_CENTER;
				gameObject.transform.localScale = new Vector3 (0.7f, 0.7f, 1);
				gameObject.SetActive (true);
				
				TweenScale ts = gameObject.AddComponent<TweenScale> ();
				ts.from = transform.localScale;
				ts.to = Vector3.one;
				ts.duration = 0.3f;
				ts.method = UITweener.Method.BounceIn;
				// The tween component is removed after the bounce-in.
				ts.onFinished = ((UITweener tw) => {
						Destroy (ts);
				});
		}

		public override void Close (MessageBox.ButtonType type) {
				TweenScale ts = gameObject.AddComponent<TweenScale> ();
				ts.from = Vector3.one;
				ts.to = new Vector3 (0, 0, 1);
				ts.duration = 0.1f;
				ts.method = UITweener.Method.EaseOut;
				// The callback runs only after the shrink finishes and the window is destroyed.
				ts.onFinished = ((UITweener tw) => {
						Destroy (gameObject);
						if (this.Callback != null) {
								Callback (type);
						}
				});
		}
}
