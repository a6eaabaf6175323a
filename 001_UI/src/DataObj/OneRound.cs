/*
 * Decodes one action from the battle log: who acted, with which skill, whether it was critical,
 * the damage values, flags for which effects are new, and the status effects in the "dot"
 * sub-dictionary, which are turned into Dot objects.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;

namespace DataObj
{
    public class OneRound
    {
        public bool IsCritical { get; private set; }
        public int SkillId { get; private set; }
        public List<int> Damages { get; private set; }
        public RoundActor Actor { get; private set; }
        public List<Dot> Dots { get; private set; }
        public List<bool> NewDots { get; private set; }

        public OneRound(IDictionary oneRound)
        {
            this.IsCritical = oneRound.GetValue<bool>("cri");
            var plyr = oneRound.GetValue<string>("playerId");
            // Only the exact value "battler1" marks the player; any other value, null included,
            // counts as Enemy.
            this.Actor = plyr == "battler1" ? RoundActor.Player : RoundActor.Enemy;
            this.SkillId = oneRound.GetValue<int>("skillId");
            // Damages and NewDots stay null when their keys are absent.
            if(oneRound.Contains("damage"))
            {
                this.Damages = oneRound.GetValue<List<object>>("damage").Select(p => System.Convert.ToInt32(p)).ToList();
            }
            if(oneRound.Contains("newDot"))
            {
                // A flag counts as new only when it equals 1, so both 0 and 2 give false.
                this.NewDots = oneRound.GetValue<List<object>>("newDot").Select(p => System.Convert.ToInt32(p) == 1).ToList();
            }
            // Dots is filled in a fixed order: attack, defence, hp, disarm, then silence.
            var dot = oneRound.GetValue<IDictionary>("dot");
            if(dot != null)
            {
                this.Dots = new List<Dot>();
                if(dot.Contains("atk"))
                {
                    var atk = dot.GetValue<int>("atk");
                    // A positive value is an increase, while zero or a negative value gives the
                    // Down kind, so atk 0 becomes AtkDown.
                    Dots.Add(Dot.NewDot(atk > 0 ? Dot.DotType.AtkUp : Dot.DotType.AtkDown, atk));
                }
                if(dot.Contains("def"))
                {
                    var def = dot.GetValue<int>("def");
                    Dots.Add(Dot.NewDot(def > 0 ? Dot.DotType.DefUp : Dot.DotType.DefDown, def));
                }
                if(dot.Contains("hp"))
                {
                    var hp = dot.GetValue<int>("hp");
                    Dots.Add(Dot.NewDot(hp > 0 ? Dot.DotType.HpUp : Dot.DotType.HpDown, hp));
                }
                // Disarm and Silence are added only when their flag is present and false, and they
                // carry -1 as their value.
                if(dot.Contains("canAtk") && !dot.GetValue<bool>("canAtk"))
                {
                    Dots.Add(Dot.NewDot( Dot.DotType.Disarm, -1));
                }
                if(dot.Contains("canSkill") && !dot.GetValue<bool>("canSkill"))
                {
                    Dots.Add(Dot.NewDot(Dot.DotType.Silence, -1));
                }
            }
        }

        public enum RoundActor
        {
            Player,
            Enemy
        }
    }

}
