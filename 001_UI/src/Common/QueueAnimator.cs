/*
 * Tracks running particle effects and tweens in static lists, so a coroutine can wait until they
 * and any iTween animations finish. Init must run before Add or Reset, because both lists start
 * null. Add makes each item remove itself when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	public class QueueAnimator
	{
		static List<BattleParticle> _listParticle;//动画队列
		static List<UITweener> _listAnim;

		static bool HasAnimPlaying{
			get{					
				return _listAnim.Count > 0 || _listParticle.Count > 0 || iTween.Count() > 0;
			}
		}

		public static void Init(){
			if (_listAnim == null) {
				_listAnim = new List<UITweener>();
			}
			if (_listParticle == null) {
				_listParticle = new List<BattleParticle>();
			}
			Reset ();
		}

		public static void Add(BattleParticle sp){
			sp.OnFinished += Remove;
			_listParticle.Add (sp);
		}

		static void Remove(BattleParticle sp){
			_listParticle.Remove (sp);
		}

		public static void Add(UITweener tw){			
			// The remove handler is put ahead of any callbacks already set on the tweener.
			UITweener.OnFinished finished = Remove;
			finished += tw.onFinished;
			tw.onFinished = finished;
			_listAnim.Add (tw);
		}

		static void Remove(UITweener tw){			
			_listAnim.Remove (tw);
		}

		public static void Reset(){
			_listAnim.Clear ();
			_listParticle.Clear ();
			iTween.Stop ();
		}
			
		public static IEnumerator Wait(){
			// Checks once per frame until nothing is left playing.
			while (HasAnimPlaying) {
				yield return null;
			}
		}
			
	}

}
