using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataObj;

/// <summary>
/// Particles for skill explosion
/// </summary>
public class SkillExpl : BattleParticle
{
    public Vector3 ExplPosition { get; set; }

    protected override void Init()
    {
    }

    /// <summary>
    /// Emit position has been pre-calculated
    /// </summary>
    protected override void SetEmitPosition()
    {
        gameObject.transform.position = ExplPosition;
    }

    protected override IEnumerator Play()
    {
        // Waits no hit time. It only removes the object 0.2 s after the effect's Duration.
        Destroy(gameObject, Duration + 0.2f);
        yield break;
    }
}
