/*
 * Places or moves a skill's particle object on the battlefield and turns on its child trigger
 * collider at the right moment, growing the collider for area skills. SetEmitPosition chooses the
 * start point from the skill's crashing and magic flags. Play then either flies the object to the
 * target or waits at the target before enabling the collider, and both paths schedule the object's
 * destruction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DataObj;

/// <summary>
/// Particles for playing skill in battle field
/// </summary>
public class SkillEffect : BattleParticle
{
    const float AoeColliderSize = 5.5f;
    const float ExplDelayFactor = 0.2f;
    const float CrashingDurationFactor = 0.2f;
    public Skill Skill { get; set; }

    public Vector3 From { get; set; }
    public Vector3 To { get; set; }

    Vector3 _emitPosForCrashing = new Vector3(0, 6, 0);

    BoxCollider _collider;

    protected override void Init()
    {
        _collider = gameObject.GetComponentInChildren<BoxCollider>();

        if (_collider == null)
        {
            GameLog.LogError("NULL OBJECT");
        }

        // Kept off until Play enables it, so the collider registers no contact before then.
        _collider.enabled = false;
    }

    /// <summary>
    /// For magic magic when go from the bullet to the target, it should
    /// emit from the bottom of the enemy/teammate instead of their feet
    /// </summary>
    protected override void SetEmitPosition()
    {
        Vector3 emitPos;

        if (Skill.IsCrashing)
        {
            if (Skill.IsMagic)
            {
                emitPos = From + _emitPosForCrashing;
            }
            else
            {
                // Emit from the center of the target
                emitPos = To + _emitPosForCrashing;
            }
        }
        else
        {
            emitPos = To;
        }

        gameObject.transform.position = emitPos;
    }

    protected override IEnumerator Play()
    {
        if (Skill.IsCrashing)
        {
            // With a Duration of 1, the flight takes 0.2 seconds and the object is destroyed at
            // 0.7 seconds.
            float flyDuration = Duration * CrashingDurationFactor;
            Destroy(gameObject, flyDuration + 0.5f);

			Hashtable ht = new Hashtable();
			ht.Add("position",To);
			ht.Add("easetype", "easeOutCubic");
			ht.Add("time", flyDuration);
			iTween.MoveTo(gameObject, ht);
            _collider.enabled = true;
        }
        else
        {
            Destroy(gameObject, Duration + 0.2f);

            // Waits a fifth of Duration before enabling the collider.
            yield return new WaitForSeconds(Duration * ExplDelayFactor);

            _collider.enabled = true;
            _collider.transform.position = _collider.transform.position;
        }

        if (Skill.Type == Skill.SkillType.AoeAllAsync)
        {
            // Grows the depth by 5.5/8 every tenth of Duration. Starting from a depth of 0, it
            // needs 8 steps, about 0.8 of Duration.
            while (_collider.size.z < AoeColliderSize)
            {
                yield return new WaitForSeconds(Duration * 0.1f);

                _collider.size += new Vector3(0, 0, AoeColliderSize / 8);
                _collider.transform.position = _collider.transform.position;
            }
        }
        else if (Skill.Type == Skill.SkillType.AoeAllSync)
        {
            // Reaches the full area depth in a single step, so every target inside it is covered
            // at the same moment.
            _collider.size += new Vector3(0, 0, AoeColliderSize);
            _collider.transform.position = _collider.transform.position;
        }
    }
}
