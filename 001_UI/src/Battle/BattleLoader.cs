/*
 * Loads the assets a battle needs, replaces the current scene object with an instantiated battle
 * scene, and restores it when the battle ends. StartBattle clears any earlier battle, flags the
 * game as in battle and stores the result and settings. LoadAndCache then fills LoadedCardTex and
 * LoadedSkills from bundles, after which SwitchToBattle loads the scene prefab and
 * InstantiateScene hands the stored data to its BattleController. End restores the previous scene
 * and fires the callbacks, and Replay restarts the same result with rewards zeroed.
 */
using Common;
using DataObj;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI.Loading;
using UnityEngine;

namespace Battle {
	/**
	 * Should be attached to global game object.
	 * 1. Asynchronously load battle assets and scene
	 * 2. Instantiate scene and switch to it on complete
	 * 3. Destroy battle scene and switch back to previous scene once the battle is end.
	 * Should be singleton.
	 */
	public class BattleLoader : MonoBehaviour {
		public delegate void OnBattleComplete(bool isSkipped);
		private delegate void OnLoadingComplete();
		
		private const String ScenePrefab = "BattleScene";
		
		private static BattleLoader _instance;
		
		private LoadingMainController _loadingCtrl;
		
		private GameObject _prevScene;
		
		private GameObject _battleScene;
		
		private BattleResultObj _btlResult;
		
		private BattleSettsings _btlSettings;

		public IDictionary<Int32, Skill> LoadedSkills {
			get;
			private set;
		}

		public IDictionary<Int32, Texture2D> LoadedCardTex {
			get;
			private set;
		}
		
		/// <summary>
		/// Lazily finds the BattleLoader on the global game object and adds one if it is absent;
		/// Init runs only for a component added here.
		/// </summary>
		public static BattleLoader Instance {
			get {
				if (null == _instance)    {
					_instance = GlobalData.GlobalGameObject.GetComponent<BattleLoader>();
					
					if (null == _instance) {
						_instance = GlobalData.GlobalGameObject.AddComponent<BattleLoader>();
						_instance.Init();
					}
				}
				
				return _instance;
			}
		}
		
		private void Init() {
			LoadedSkills = new Dictionary<Int32, Skill>();
			LoadedCardTex = new Dictionary<Int32, Texture2D>();
		}

		public void StartBattle(BattleResultObj btlResult, BattleLoader.OnBattleComplete onFinishSwitchBack = null, BattleLoader.OnBattleComplete onStartSwitchBack = null) {
			BattleSettsings settings = new BattleSettsings(PlayType.Normal);
			settings.OnFinishSwitchBack = onFinishSwitchBack;
			settings.OnStartSwitchBack = onStartSwitchBack;
			StartBattle(btlResult, settings);
		}

		/// <summary>
		/// Reset comes first so that a battle controller left from an earlier battle is destroyed
		/// before the new one is built.
		/// </summary>
		public void StartBattle(BattleResultObj result, BattleSettsings settsings) {
			Reset();
			
			GlobalData.Status |= GlobalData.GameStatus.InBattle;
			
			_prevScene = settsings.PrevScene;
			
			// Load necessary assets.
			_btlResult = result.InitLog();
			_btlSettings = settsings;

			// Episode battles show no loading screen and wait for the episode to finish. Other
			// types show one whose range 0 to 0.7 covers the bundle load, and SwitchToBattle later
			// sets 0.71 to 1 for the scene prefab.
			switch (settsings.Type) {
				case PlayType.Episode:
					LoadAndCache(() => {
						StartCoroutine(OnEpisodeLoaded());
					});
					break;

				default:
					_loadingCtrl = LoadingMainController.ShowLoading();
					_loadingCtrl.SetRatio(0, 0.7f);
					_loadingCtrl.UpdateProgress("正在进入战斗..", 0f);
					
					LoadAndCache(SwitchToBattle);
					break;
			}
			
			RemoteClient.Instance.AutoRefreshUserInfo = true;
		}

		private IEnumerator OnEpisodeLoaded() {
			while (!PreCreateRole.IsEpisodeFinished) {
				yield return null;
			}

			SwitchToBattle();
		}

		/// <summary>
		/// Gives the new scene's BattleController the stored result and settings, swaps which scene
		/// is active, and closes the loading screen if one exists.
		/// </summary>
		private void InstantiateScene(UnityEngine.Object o) {
			_battleScene = (GameObject)Instantiate(o);
			var ctrl = _battleScene.GetComponent<BattleController>();
			ctrl.BtlResult = _btlResult;
			ctrl.BtlSettings = _btlSettings;
			
			_prevScene.SetActive(false);
			_battleScene.SetActive(true);
			
			if (null != _loadingCtrl) {
				_loadingCtrl.Close();
			}
		}

		private void SwitchToBattle() {
			if (null != _loadingCtrl) {
				_loadingCtrl.SetRatio(0.71f, 1);	
			}
			
			ResourceLoader.LoadAsync(ScenePrefab, _loadingCtrl, (o) => {
				if (null == o) {
					GameLog.LogError("NULL OBJECT");
					return;
				}

				InstantiateScene(o);
			});
		}
		
		private void ForceRemove() {
			if (null != BattleController.Instance) {
				DestroyImmediate(BattleController.Instance.gameObject);
			}
		}
		
		private void Reset() {
			ForceRemove();
			
			_btlResult = null;
			_btlSettings = null;
			_battleScene = null;
		}
		
		/// <summary>
		/// The previous scene is reactivated a frame before the battle scene is destroyed. The
		/// in-battle flag is cleared one frame later, just before the finish callback.
		/// </summary>
		private IEnumerator SwitchToNavi(bool isSkipped) {
			var sCallback = _btlSettings.OnStartSwitchBack;
			var fCallback = _btlSettings.OnFinishSwitchBack;
			
			if (null != sCallback) {
				sCallback(isSkipped);
			}		
			
			_prevScene.SetActive(true);
			yield return null;
			
			_battleScene.SetActive(false);
			DestroyImmediate(_battleScene);
			yield return null;
			
			// Status is cleared with XOR, which toggles the flag, so the check keeps a flag that
			// is already off from being switched back on.
			if (GlobalData.InStatus(GlobalData.GameStatus.InBattle)) {
				GlobalData.Status ^= GlobalData.GameStatus.InBattle;
			}
			
			if (null != fCallback) {
				fCallback(isSkipped);
			}
			
			ResourceLoader.UnloadImmediate(ScenePrefab);
		}
		
		public void Replay() {
			StartCoroutine(DoReplay());
		}
		
		/// <summary>
		/// Waits one frame, destroys the current battle scene, zeroes the rewards and marks the
		/// settings Replay, then restarts with the same result and settings.
		/// </summary>
		private IEnumerator DoReplay() {
			yield return null;
			
			Destroy(_battleScene);
			
			_btlResult.RewardHeroExp = 0;
			_btlResult.RewardPlayerExp = 0;
			_btlResult.RewardGold = 0;
			_btlSettings.Type = PlayType.Replay;
			
			StartBattle(_btlResult, _btlSettings);
		}
		
		public void End(bool isSkipped) {
			StartCoroutine(SwitchToNavi(isSkipped));
		}
		
		/// <summary>
		/// Undoes what StartBattle set up: closes the loading screen, clears the in-battle flag
		/// with the same guard, and drops the stored battle data.
		/// </summary>
		private void FailLoading() {
			if (null != _loadingCtrl) {
				_loadingCtrl.Close();
			}
			
			if (GlobalData.InStatus(GlobalData.GameStatus.InBattle)) {
				GlobalData.Status ^= GlobalData.GameStatus.InBattle;
			}
			
			Reset();
		}
		
		/// <summary>
		/// Requests, in this order, a hero card per distinct battler among players and enemies, a
		/// skill effect per distinct skill id used in any round, and a skill class per such skill;
		/// the results are matched back by position.
		/// </summary>
		private void LoadAndCache(OnLoadingComplete callback) {
			// Distinct battlers
			List<Int32> distBattlerIds = _btlResult.BtlData.Players.Concat(_btlResult.BtlData.Enemies)
				.GroupBy(p => p.HeroId)
				.Select(p => p.First())
				.Select(p => p.HeroId)
				.ToList();
				
			// Distinct skill --- !!!attention: only consider OutterRounds.InnerRounds.OneRounds.SkillId
			List<Int32> distSkillIds = _btlResult.BtlLog.OutterRounds.SelectMany(
				outter => outter.InnerRounds,
				(outter, inner) => new {
					outter = outter,
					inner = inner
				}).SelectMany(a => a.inner.OneRounds, (a, round) => new {
					outter = a.outter,
					inner = a.inner,
					round = round
				}).Select(a => a.round.SkillId)
					.Distinct()
					.Where(id => id != -999)	// Escape default skill.
					.ToList();

			// Distinct skill classes.
			List<Int32> skillClasses = distSkillIds.Select(
				id => new SkillObj {
					SkillId = id
				}.SkillClass
			).ToList();
			
			// Request order fixes bundle indexes. With 2 battlers and 3 skills, Bundles[0] and [1]
			// are cards and Bundles[2] to [4] are skill effects, hence the offset below; class
			// bundles are found by name.
			BundleOperation bo = new BundleOperation();
			foreach (Int32 id in distBattlerIds) {
				bo.AddRequest(HeroObj.GetAbHeroCard(id));
			}
			
			foreach (Int32 id in distSkillIds) {
				bo.AddRequest("battle_skill_effect_" + id);
			}
			
			foreach (Int32 id in skillClasses) {
				bo.AddRequest("battle_skill_class_" + id);
			}
			
			BundleManager.GetAssetbundleAsync(bo, _loadingCtrl, result => {
				// On failure the callback is never called; instead, the closable popup's button
				// runs FailLoading.
				if (!result.CompleteWithoutError) {
					MessageBox.PopupClosableInfo("加载失败, 请重试.", button => {
						FailLoading();
					}, null);
					return;
				}	
				
				// Cache battler card
				for (int i = 0; i < distBattlerIds.Count; i++) {
					Int32 id = distBattlerIds[i];
					IAssetBundle ab = result.Bundles[i];
					LoadedCardTex[id] = ab.mainAsset as Texture2D;
				}
				
				// Cache skill
				for (int i = 0; i < distSkillIds.Count; i++) {
					Int32 id = distSkillIds[i];
					Int32 sClass = new SkillObj {
						SkillId = id
					}.SkillClass;

					IAssetBundle abSkill = result.Bundles[distBattlerIds.Count + i];
					IAssetBundle abSkillClass = result.GetBundleByName("battle_skill_class_" + sClass);

					LoadedSkills[id] = Skill.NewSkill(id, abSkill, abSkillClass);
				}

				if (null != callback) {
					callback();
				}
			});
		}
	}
}
