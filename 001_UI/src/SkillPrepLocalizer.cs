using System;
using UnityEngine;

using Battle;

/// <summary>
/// How to localize font of skill name(Game object) and locate that so that it will FOLLOW
/// its owner when its owner moves
/// </summary>
public class SkillPrepLocalizer : MonoBehaviour
{
    public UITexture FontTex;

    public Transform Target { private get; set; }
    public Boolean IsPlayer { private get; set; }
    public Texture2D SkillTex { private get; set; }

    void Start()
    {
        // Target, IsPlayer and SkillTex must be set before the first frame, because Start reads
        // them once.
        gameObject.transform.parent = Target;
        // As a dynamic created object, the rotation and position
        // determin when it rotates relatively.

        gameObject.transform.localRotation = Quaternion.Euler(0, IsPlayer ? 0 : 180, 0);
        // Player and enemy sides face opposite ways, so the enemy label is turned 180 degrees and
        // placed at +5 z instead of -5.
        gameObject.transform.localPosition = new Vector3(0, -0.5f, IsPlayer ? -5f : 5f);

        Vector3 realEuler = gameObject.transform.localRotation.eulerAngles;

        // Positive clockwise direction, x - z plane. For y axis, 90 <=> 180
        float realAngle = (realEuler.y - 90);
        float realAngleRad = realAngle / 180 * Mathf.PI;

        FontTex.transform.localRotation = Quaternion.Euler(90, realAngle, 0);
        FontTex.transform.localPosition =
            new Vector3(-Mathf.Sin(realAngleRad) * FontTex.transform.localPosition.x,
                            FontTex.transform.localPosition.y,
                            FontTex.transform.localPosition.z);

        FontTex.mainTexture = SkillTex;
    }
}
