/*
 * Serves as the base for battle particle effects. Awake reads a duration from the first child
 * particle system, or else from an NcAttachPrefab lifetime, then runs the subclass Init and hides
 * the object. Begin places, shows and starts the effect, and any later deactivation reports
 * OnFinished.
 */
using Common;
using System;
using System.Collections;
using UnityEngine;

public abstract class BattleParticle : MonoBehaviour {
	public delegate void OnParticleFinish(BattleParticle sp);
	
	public OnParticleFinish OnFinished;
	
	protected Single Duration;
	
	public Boolean PlayInQueue {
		get;
		set;
	}
	
	protected void Awake() {
		PlayInQueue = true;
		
		var partiSys = gameObject.GetComponentInChildren<ParticleSystem>();
		
		if (null != partiSys) {
			Duration = partiSys.duration;
		} else {
			var npap = gameObject.GetComponentInChildren<NcAttachPrefab>();
			
			if (null != npap) {
				Duration = npap.m_fPrefabLifeTime;
			} else {
				GameLog.LogError("NULL Particle System");
			}
		}
		
		Init();
		gameObject.SetActive(false);
	}
	
	protected abstract void Init();
	
	protected abstract void SetEmitPosition();
	
	protected abstract IEnumerator Play();
	
	public void Begin() {
		SetEmitPosition();
		// The object is activated before StartCoroutine because a coroutine cannot start on an
		// inactive object.
		gameObject.SetActive(true);
		
		if (PlayInQueue) {
			QueueAnimator.Add(this);
		}
		
		StartCoroutine(Play());
	}
	
	public void Begin(Single delay) {
		Invoke("Begin", delay);
	}
	
	private void OnDisable() {
		if (null != OnFinished) {
			OnFinished(this);
		}
	}
}
