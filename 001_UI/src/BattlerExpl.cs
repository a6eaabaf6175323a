/*
 * Death explosion for a battler card: it takes the card's position and rotation, plays outside the
 * animation queue, and destroys itself 0.2 s after its Duration.
 */
using System.Collections;
using Battle;
using UnityEngine;

public class BattlerExpl : BattleParticle {

    public BattlerController Target { private get; set; }

    protected override void Init() {
        PlayInQueue = false;
    }

    protected override void SetEmitPosition() {
        gameObject.transform.position = Target.gameObject.transform.position;
        gameObject.transform.rotation = Target.gameObject.transform.rotation;
    }

    protected override IEnumerator Play() {
        Destroy(gameObject, Duration + 0.2f);
        yield break;
    }
}
