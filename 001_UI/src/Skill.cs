using System;
using System.Linq;
using UnityEngine;
using DataObj;

using Battle;

/// <summary>
/// Skill description containing prefabs, delegations, sound effects and
/// properties regarding skills 
/// </summary>
public class Skill
{
    public enum SkillTargetType
    {
        Hostile,
        Allied
    };

    public enum SkillType
    {
        Single,
        /// <summary>
        /// The numeric values come straight from the config TargetType and Type fields, so the
        /// order of these members must match that data.
        /// </summary>
        AoeOnEach, // AOE targeted on each target applying the same effect
        AoeAllSync, // AOE targeted on all applying effect simultaneously
        AoeAllAsync // AOE targeted on all applying effect one by one
    }

    // Hide
    private Skill(SkillObj skillObj, IAssetBundle effect, IAssetBundle prep)
    {
        Id = skillObj.SkillId;
        Name = skillObj.SkillName;
        TargetType = (SkillTargetType)skillObj.TargetType;
        Type = (SkillType)skillObj.Type;
        IsCrashing = skillObj.IsCrashing;
        IsMagic = skillObj.IsMagic;
        TriggerStatus = (DataObj.Dot.DotType)skillObj.TriggerStatus;

        // Every asset is optional. A missing key, or an asset of the wrong type, leaves that
        // property null.
        if (prep.Contains("sp_prep"))
        {
            SpPrep = prep.Load("sp_prep") as GameObject;
        }

        if (effect.Contains("sp_effect"))
        {
            SpEffect = effect.Load("sp_effect") as GameObject;
        }

        if (effect.Contains("sp_expl"))
        {
            SpExpl = effect.Load("sp_expl") as GameObject;
        }

        if (effect.Contains("img_name"))
        {
            NameTex = effect.Load("img_name") as Texture2D;
        }

        if (effect.Contains("sa_effect"))
        {
            SaEffect = effect.Load("sa_effect") as AudioClip;
        }

        if (effect.Contains("sa_expl"))
        {
            SaExpl = effect.Load("sa_expl") as AudioClip;
        }
    }

    public int Id { get; private set; }
    public string Name { get; private set; }
    public SkillTargetType TargetType { get; private set; }
    public SkillType Type { get; private set; }

    public bool IsCrashing { get; private set; }
    public bool IsMagic { get; private set; }

    public DataObj.Dot.DotType TriggerStatus { get; private set; }

    // Used to prepare this skill, E.g. starting magic charing
    public GameObject SpPrep { get; private set; }

    // Skill effect particle emitter(s) going from caster to target
    public GameObject SpEffect { get; private set; }

    // Happens as soon as the effect hits
    public GameObject SpExpl { get; private set; }

    public Texture2D NameTex { get; private set; }

    // Sounds that will be played. NOTE: Warning this will not
    // be clipped when SE is muted. Play only when SE is unmuted
    public AudioClip SaEffect { get; private set; }

    // Sounds that will be played. NOTE: Warning this will not
    // be clipped when SE is muted. Play only when SE is unmuted
    // Sound being played when skill effect explode
    public AudioClip SaExpl { get; private set; }

    /// <summary>
    /// Returns null when the id has no config. Both bundles must be non-null, because the
    /// constructor queries them directly.
    /// </summary>
    public static Skill NewSkill(int id, IAssetBundle effect, IAssetBundle prep)
    {
        var skillObj = new SkillObj(){SkillId = id};

        return skillObj.SkillConfig != null ? new Skill(skillObj, effect, prep) : null;
    }
}
