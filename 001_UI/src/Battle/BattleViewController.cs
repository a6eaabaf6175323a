/*
 * Plays the skill-announcement sequence for a battler's card and offers camera shakes.
 * FlipBattlerUp records the card's world position and rotation. PlayAnim then moves the card under
 * its side's display anchor, spins it in, shows the skill's preparation effect, and returns it to
 * its battler before clearing the stored state. Target holds a position and a side.
 */
using Common;
using DataObj;
using System;
using System.Collections;
using UnityEngine;

namespace Battle {
	[ExecuteInEditMode]
	/**
	 * Manage effects and skill-related display.
	 */
	public class BattleViewController : MonoBehaviour {
		private const Single MoveDuration = 0.6f;
		private const Single MoveBackDuration = 0.3f;
		private const Single DisplayDuration = 1.2f;
						
		public Camera MainCam;
		
		public Transform PlayerDisplay;
		public Transform EnemyDisplay;
		
		private BattlerController _currBattler;
		private Skill _skill;
		
		private Vector3 _origiPos;
		private Vector3 _origiRot;
				
		/**
		 * Singleton.
		 */
		public static BattleViewController Instance {
			get;
			private set;
		}
		
		/// <summary>
		/// The most recently woken instance becomes Instance.
		/// </summary>
		private void Awake() {
			Instance = this;
		}
		
		public void ShakeScene() {
			// The default shake uses 0.8 on each axis for 0.4 seconds.
			ShakeScene(new Vector3(0.8f, 0.8f, 0.8f), 0.4f);
		}
	
		public void ShakeScene(Vector3 amount, Single duration) {
			iTween.ShakePosition(MainCam.gameObject, new Hashtable {
				{ "amount", amount },
				{ "time", duration },
				{ "oncomplete", "OnShakeComplete" },
				{ "oncompletetarget", gameObject }
			});
		}
		
		
		/// <summary>
		/// Position and rotation are saved in world space before PlayAnim reparents the card, so
		/// the move back lands where the card started.
		/// </summary>
		public IEnumerator FlipBattlerUp(BattlerController battler, Skill s) {
			_currBattler = battler;
			_skill = s;
						
			_origiPos = battler.Card.transform.position;
			
			_origiRot = battler.Card.transform.rotation.eulerAngles;
			
			yield return StartCoroutine(PlayAnim());
		}
		
		private IEnumerator PlayAnim() {
			var isPlayer = _currBattler.CorrBattler.Type == Battler.BattlerType.Player;
			
			var displayPos = isPlayer ? PlayerDisplay : EnemyDisplay;
			
			_currBattler.Card.transform.parent = displayPos;
			_currBattler.Card.transform.localRotation = Quaternion.Euler(Vector3.zero);
			
			// Player cards spin a full turn one way about the X axis and enemy cards spin the
			// other way; for a player the added rotation is (-360, 0, 0).
			var rotDirection = _currBattler.CorrBattler.Type == Battler.BattlerType.Player ? -1 : 1;
			
			var ht = new Hashtable {
				{ "position", Vector3.zero },
				{ "islocal", true },
				{ "easetype", "easeOutExpo" },
				{ "time", MoveDuration }
			};
			iTween.MoveTo(_currBattler.Card, ht); 
			
			var rotataion = new Vector3(360 * rotDirection, 0, 0);
			ht = new Hashtable {
				{ "amount", rotataion },
				{ "islocal", true },
				{ "easetype", "easeOutExpo" },
				{ "time", MoveDuration }
			};
			iTween.RotateAdd(_currBattler.Card, ht);
			
			// The 0.8-second wait outlasts the 0.6-second move and spin, so the effect appears
			// after the card settles.
			yield return new WaitForSeconds(0.8f);
			
			var effect = Instantiate(_skill.SpPrep) as GameObject;
			var spl = effect.GetComponent<SkillPrepLocalizer>();
			spl.Target = _currBattler.Card.transform;
            spl.IsPlayer = isPlayer;
			spl.SkillTex = _skill.NameTex;							
			
			yield return new WaitForSeconds(DisplayDuration);
			
			Destroy(effect);
			
			ht = new Hashtable {
				{ "position", _origiPos }, 
				{ "easetype", "easeInExpo" }, 
				{ "time", MoveBackDuration }
			};
			// The return tweens use world coordinates and the saved rotation. After they finish,
			// the card is parented back under its battler with zeroed local position and rotation.
			iTween.MoveTo(_currBattler.Card, ht);
			
			ht = new Hashtable {
				{ "rotation", _origiRot }, 
				{ "easetype", "easeInExpo" }, 
				{ "time", MoveBackDuration }
			};
			iTween.RotateTo(_currBattler.Card, ht);			
			
			yield return new WaitForSeconds(MoveBackDuration);
			
			_currBattler.Card.transform.parent = _currBattler.gameObject.transform;
			_currBattler.Card.transform.localPosition = Vector3.zero;
			_currBattler.Card.transform.localRotation = Quaternion.Euler(Vector3.zero);
			
			Reset();
		}
		
		private void Reset() {
			_currBattler = null;
			_skill = null;
			
			_origiPos = Vector3.zero;
			_origiRot = Vector3.zero;
		}
	}
	
	/**
	 * Indicate where an action (ie. skill) takes place.
	 */
	public class Target {
		private Target(Vector3 pos, Battler.BattlerType type) {
			Position = pos;
			Type = type;
		}
		
		public Vector3 Position {
			get;
			private set;
		}
		
		public Battler.BattlerType Type {
			get;
			private set;
		}
		
		public static Target NewTarget(Vector3 pos, Battler.BattlerType type) {
			return new Target(pos, type);
		}
		
		/// <summary>
		/// Takes the battler's world position and its battler side.
		/// </summary>
		public static Target NewTarget(BattlerController ctrl) {
			return new Target(ctrl.gameObject.transform.position, ctrl.CorrBattler.Type);
		}
	}
}
